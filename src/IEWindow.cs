using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace Browser.Net
{
	/// <summary>
	/// IEWindow 的摘要说明。
	/// </summary>
	public class IEWindow : WeifenLuo.WinFormsUI.DockContent
	{
		private System.ComponentModel.Container components = null;
		public string url;
		public AxSHDocVw.AxWebBrowser b_oa;
		private Thread tr;

		public IEWindow()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			if ( tr != null )
				tr.Abort();
			GC.Collect();
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IEWindow));
			this.b_oa = new AxSHDocVw.AxWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.b_oa)).BeginInit();
			this.SuspendLayout();
			// 
			// b_oa
			// 
			this.b_oa.Dock = System.Windows.Forms.DockStyle.Fill;
			this.b_oa.Enabled = true;
			this.b_oa.Location = new System.Drawing.Point(0, 0);
			this.b_oa.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("b_oa.OcxState")));
			this.b_oa.Size = new System.Drawing.Size(328, 273);
			this.b_oa.TabIndex = 0;
			this.b_oa.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.b_oa_StatusTextChange);
			this.b_oa.OnStatusBar += new AxSHDocVw.DWebBrowserEvents2_OnStatusBarEventHandler(this.b_oa_OnStatusBar);
			this.b_oa.DownloadComplete += new System.EventHandler(this.b_oa_DownloadComplete);
			this.b_oa.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.b_oa_TitleChange);
			this.b_oa.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.b_oa_NewWindow2);
			// 
			// IEWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(328, 273);
			this.Controls.Add(this.b_oa);
			this.Name = "IEWindow";
			this.TabText = "IEWindow";
			this.Text = "无标题";
			this.Load += new System.EventHandler(this.IEWindow_Load);
			((System.ComponentModel.ISupportInitialize)(this.b_oa)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void IEWindow_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Navigation starts from a new thread each time it is called. The thread is kept so Dispose
		/// can abort it.
		/// </summary>
		public void Thred()
		{
			
			tr=new Thread(new ThreadStart(openT));

			tr.Start() ;
		}
		private delegate void OpenHandler(string url,AxSHDocVw.AxWebBrowser ax);

		/// <summary>
		/// The browser control belongs to the window's thread, so openB runs there. Errors from
		/// navigation are shown in a message box instead of ending the thread.
		/// </summary>
		private void openT()
		{
			
			try
			{
				this.Invoke(new OpenHandler(this.openB),new object[]{this.url,this.b_oa}) ;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message) ;
			}
		}

		/// <summary>
		/// Navigate takes its optional arguments by ref. 0 is passed for flags and an empty string
		/// for the rest.
		/// </summary>
		public void openB(string url,AxSHDocVw.AxWebBrowser ax)
		{
		
			object flags =0 ;
			object empty = "";
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			ax.Navigate(url,ref flags,ref empty,ref empty,ref empty);
		
		
		
		}
		/// <summary>
		/// Returning the new tab's browser through ppDisp makes the popup load inside that tab
		/// instead of a separate window. The browser control exists only once the tab is shown.
		/// </summary>
		private void b_oa_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			IEWindow ie=new IEWindow();

			ie.DockableAreas =WeifenLuo.WinFormsUI.DockAreas.Document;
			ie.Show(this.DockPanel );
			e.ppDisp=ie.b_oa.Application ;
		}

		private void button1_Click_1(object sender, System.EventArgs e)
		{
			
		}

		private void b_oa_DownloadComplete(object sender, System.EventArgs e)
		{
		
		}

		private void b_oa_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
		
		}

		private void b_oa_DownloadBegin(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Keeps the tab caption, tooltip and Tag in step with the page. Assumes that the dock
		/// panel's Parent is the MainBrowser.
		/// </summary>
		private void b_oa_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
		    this.TabText=e.text ; 
			this.ToolTipText=e.text ;
			this.Tag=b_oa.LocationURL;

			MainBrowser mb=(MainBrowser)this.DockPanel.Parent ;
			mb.fc_url.Text=b_oa.LocationURL;
		}

		private void b_oa_OnStatusBar(object sender, AxSHDocVw.DWebBrowserEvents2_OnStatusBarEvent e)
		{
			
		
		}

		private void b_oa_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			MainBrowser mb=(MainBrowser)this.DockPanel.Parent ;
			mb.sb_status.Text=this.b_oa.StatusText;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
		}

	}
}
