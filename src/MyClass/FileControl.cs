using System;
using System.IO;
using System.Text;

namespace Browser.Net.MyClass
{
	/// <summary>
	/// FileControl 的摘要说明。
	/// </summary>
	public class FileControl
	{
		string file;
		public FileControl()
		{

		}

		/// <summary>
		/// Reads the whole file and decodes it as gb2312. Throws if the file does not exist,
		/// because FileMode.Open never creates one.
		/// </summary>
		public static string Read(string path)
		{
			string readStr="";
			using ( FileStream fs = File.Open(path,FileMode.Open))
			{
				byte[] bt = new byte[fs.Length];
				fs.Read(bt,0,bt.Length);

			Encoding enc = Encoding.GetEncoding("gb2312");
			readStr = enc.GetString(bt);
			}
			
			
			return readStr;
		}

		public static void Write(string path,string content)
		{
			// FileMode.Truncate empties the existing file first, so no old bytes are left after
			// the content.
			using ( FileStream fs = File.Open(path,FileMode.Truncate))
			{
			Encoding enc = Encoding.GetEncoding("gb2312");
			byte[] bt = enc.GetBytes(content);
			fs.Write(bt,0,bt.Length);

			}
		}
	}
}
