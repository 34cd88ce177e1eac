// Stand-in for IWshRuntimeLibrary, the Windows Script Host's shortcuts (COM), which can't be had
// here: it writes Internet Shortcut (.url) files, with only what this program uses.
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
	public interface IWshShell_Class
	{
		object CreateShortcut(string PathLink);
	}

	public interface IWshURLShortcut
	{
		string TargetPath { get; set; }
		void Save();
	}

	public class IWshShell_ClassClass : IWshShell_Class
	{
		public object CreateShortcut(string PathLink)
		{
			if (!PathLink.EndsWith(".url", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("A shortcut path must end with .url: " + PathLink);
			return new WshURLShortcut(PathLink);
		}
	}

	internal class WshURLShortcut : IWshURLShortcut
	{
		private string path;
		private string targetPath = "";

		public WshURLShortcut(string path)
		{
			this.path = path;
		}

		public string TargetPath
		{
			get { return targetPath; }
			set { targetPath = value; }
		}

		public void Save()
		{
			File.WriteAllText(path, "[InternetShortcut]\r\nURL=" + targetPath + "\r\n");
		}
	}
}
