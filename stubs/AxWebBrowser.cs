// Plain stand-in for AxSHDocVw.AxWebBrowser, Internet Explorer's ActiveX browser, which can't be had
// here: it loads a page through System.Net or from disk, shows its text and its links (each can be
// clicked), keeps a history and raises the events this program handles. It renders nothing else.
// As the ActiveX control, it exists once its window is made and is driven from that window's thread.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_NewWindow2Event
	{
		public object ppDisp;
		public bool cancel;

		public DWebBrowserEvents2_NewWindow2Event(object ppDisp, bool cancel)
		{
			this.ppDisp = ppDisp;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_OnStatusBarEvent
	{
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
	}

	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);
	public delegate void DWebBrowserEvents2_OnStatusBarEventHandler(object sender, DWebBrowserEvents2_OnStatusBarEvent e);

	public class AxWebBrowser : Control, ISupportInitialize
	{
		private const RegexOptions Html = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		private FlowLayoutPanel view = new FlowLayoutPanel();
		private ArrayList history = new ArrayList();
		private int current = -1, load;
		private string locationURL = "", statusText = "";
		private AxHost.State ocxState;

		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
		public event DWebBrowserEvents2_OnStatusBarEventHandler OnStatusBar;
		public event EventHandler DownloadComplete;

		public AxWebBrowser()
		{
			view.Dock = DockStyle.Fill;
			view.AutoScroll = true;
			view.BackColor = Color.White;
			view.MouseDown += delegate { Focus(); };
			Controls.Add(view);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		public object Application
		{
			get
			{
				if (!IsHandleCreated)
					throw new InvalidOperationException("The browser control has not been created.");
				return this;
			}
		}

		public string LocationURL
		{
			get { return locationURL; }
		}

		public string StatusText
		{
			get { return statusText; }
		}

		/// <summary>
		/// Flags, TargetFrameName, PostData and Headers are ignored in this stub, unlike the
		/// ActiveX control, which uses them; a page is always fetched with a plain GET or read from
		/// disk.
		/// </summary>
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			Open(URL, -1);
		}

		public void GoBack()
		{
			if (current < 1)
				throw new InvalidOperationException("There is no page to go back to.");
			Open((string)history[current - 1], current - 1);
		}

		public void GoForward()
		{
			if (current + 1 >= history.Count)
				throw new InvalidOperationException("There is no page to go forward to.");
			Open((string)history[current + 1], current + 1);
		}

		/// <summary>
		/// The home page comes from the BROWSER_HOME environment variable, or about:blank when that
		/// is unset, unlike the ActiveX control, which opens the home page set in Internet
		/// Explorer.
		/// </summary>
		public void GoHome()
		{
			Open(Environment.GetEnvironmentVariable("BROWSER_HOME") ?? "about:blank", -1);
		}

		// The level is a number, as IE's REFRESH_* constants.
		public void Refresh2(ref object Level)
		{
			// The level only has to convert to a number and is then ignored, so every refresh
			// reloads the page; in the ActiveX control the level decides how far the cache is
			// bypassed.
			Convert.ToInt32(Level);
			if (current >= 0)
				Open((string)history[current], current);
		}

		// The load under way is not shown.
		public void Stop()
		{
			// The fetch thread still downloads the whole page and only its result is dropped by
			// Show, whereas the ActiveX control stops the download itself.
			load++;
		}

		// Loads url on a thread of its own and shows it on the control's thread; index is the
		// history entry it stands for, -1 for a new one.
		private void Open(string url, int index)
		{
			if (InvokeRequired)
				throw new InvalidOperationException("The browser control is used from a thread other than its own.");
			if (!IsHandleCreated)
				CreateHandle();
			int id = ++load;
			url = url.Trim();
			Thread thread = new Thread(delegate()
			{
				string html = Fetch(url);
				try
				{
					BeginInvoke((MethodInvoker)delegate { Show(url, html, index, id); });
				}
				catch (InvalidOperationException)
				{
					// The browser was closed while the page loaded.
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private static string Fetch(string url)
		{
			try
			{
				if (url == "about:blank")
					return "";
				Uri uri;
				string type = "";
				byte[] data;
				if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
				{
					WebClient client = new WebClient();
					data = client.DownloadData(uri);
					type = client.ResponseHeaders["Content-Type"];
				}
				else
					data = File.ReadAllBytes(uri == null ? url : uri.LocalPath);
				Match charset = Regex.Match(type + Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 2048)), "charset=[\"']?([-\\w]+)", RegexOptions.IgnoreCase);
				Encoding encoding = Encoding.UTF8;
				try
				{
					if (charset.Success)
						encoding = Encoding.GetEncoding(charset.Groups[1].Value);
				}
				catch (ArgumentException)
				{
				}
				return encoding.GetString(data);
			}
			catch (Exception e)
			{
				// As IE shows its error page: the page tells what went wrong.
				return WebUtility.HtmlEncode("The page cannot be displayed: " + e.Message);
			}
		}

		private void Show(string url, string html, int index, int id)
		{
			if (id != load)
				return;
			if (index < 0)
			{
				history.RemoveRange(current + 1, history.Count - current - 1);
				current = history.Add(url);
			}
			else
				current = index;
			locationURL = url;
			Uri page;
			if (!Uri.TryCreate(url, UriKind.Absolute, out page))
				page = new Uri(Path.GetFullPath(url == "" ? "." : url));
			view.SuspendLayout();
			while (view.Controls.Count > 0)
				view.Controls[0].Dispose();
			html = Regex.Replace(html, "<(script|style)\\b.*?</\\1>", "", Html);
			string title = url;
			Match match = Regex.Match(html, "<title[^>]*>(.*?)</title>", Html);
			if (match.Success)
			{
				title = PlainText(match.Groups[1].Value).Trim();
				html = html.Remove(match.Index, match.Length);
			}
			int at = 0;
			foreach (Match link in Regex.Matches(html, "<a\\s([^>]*)>(.*?)</a>", Html))
			{
				AddText(html.Substring(at, link.Index - at));
				at = link.Index + link.Length;
				Match href = Regex.Match(link.Groups[1].Value, "href\\s*=\\s*[\"']?([^\"'\\s>]+)", RegexOptions.IgnoreCase);
				Uri uri;
				if (!href.Success || !Uri.TryCreate(page, WebUtility.HtmlDecode(href.Groups[1].Value), out uri))
				{
					AddText(link.Groups[2].Value);
					continue;
				}
				string target = uri.AbsoluteUri;
				string text = PlainText(link.Groups[2].Value).Trim();
				bool blank = Regex.IsMatch(link.Groups[1].Value, "target\\s*=\\s*[\"']?_blank", RegexOptions.IgnoreCase);
				LinkLabel label = new LinkLabel();
				Add(label, text == "" ? target : text);
				label.LinkClicked += delegate { Follow(target, blank); };
				label.MouseEnter += delegate
				{
					statusText = target;
					if (StatusTextChange != null)
						StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(target));
				};
			}
			AddText(html.Substring(at));
			view.ResumeLayout();
			if (TitleChange != null)
				TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(title));
			if (DownloadComplete != null)
				DownloadComplete(this, EventArgs.Empty);
		}

		// A link with target="_blank" goes to the browser that the NewWindow2 handler hands back.
		private void Follow(string url, bool blank)
		{
			if (!blank)
			{
				Open(url, -1);
				return;
			}
			DWebBrowserEvents2_NewWindow2Event e = new DWebBrowserEvents2_NewWindow2Event(null, false);
			if (NewWindow2 != null)
				NewWindow2(this, e);
			AxWebBrowser browser = e.ppDisp as AxWebBrowser;
			if (!e.cancel && browser != null)
				browser.Open(url, -1);
		}

		private static string PlainText(string html)
		{
			html = Regex.Replace(html, "\\s+", " ");
			html = Regex.Replace(html, "<(br|p|div|li|tr|h\\d)\\b[^>]*>", "\n", RegexOptions.IgnoreCase);
			return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
		}

		private void AddText(string html)
		{
			string[] lines = PlainText(html).Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i].Trim() != "")
					Add(new Label(), lines[i].Trim());
				if (i < lines.Length - 1 && view.Controls.Count > 0)
					view.SetFlowBreak(view.Controls[view.Controls.Count - 1], true);
			}
		}

		private void Add(Control control, string text)
		{
			control.Text = text;
			control.AutoSize = true;
			control.MouseDown += delegate { Focus(); };
			control.MaximumSize = new Size(Math.Max(view.ClientSize.Width - 30, 200), 0);
			view.Controls.Add(control);
		}
	}
}
