/*
 * Dockable pane that mirrors the favorites folder as a tree, listing folders before .url shortcuts
 * at each level, and opens a shortcut in a new browser tab when its node is selected. GetForm
 * hands out one shared instance, and Dispose clears it so the next call builds a new pane.
 * FolderPath locates the folder, Init and GreetTree walk it recursively and store each full path
 * in the node's Tag, and selection reads that file through FileControl to pull out its URL= line.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Browser.Net
{
	/// <summary>
	/// Favorites 的摘要说明。
	/// </summary>
	public class Favorites : WeifenLuo.WinFormsUI.DockContent
	{
		private System.ComponentModel.IContainer components;
		MyClass.FileControl fc=new Browser.Net.MyClass.FileControl();

		private static string murl;
		public System.Windows.Forms.TreeView tv_colltion;
		private System.Windows.Forms.ImageList il_list;
		/// <summary>
		/// The single shared instance behind GetForm; it is reset to null in Dispose.
		/// </summary>
		private static Favorites ft;

		/// <summary>
		/// Favorites 的构要说明。
		/// </summary>
		public Favorites()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		
		}

		/// <summary>
		/// Creates the pane on the first call or after the previous one was disposed; otherwise it
		/// returns the same instance.
		/// </summary>
		public static Favorites GetForm() 
		{ 
   
			if ( ft == null )
      
				ft = new Favorites(); 

			return ft; 
   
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
			// Clearing the static field makes GetForm build a fresh pane instead of returning a
			// disposed one.
			ft= null;
			

		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Favorites));
			this.tv_colltion = new System.Windows.Forms.TreeView();
			this.il_list = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// tv_colltion
			// 
			this.tv_colltion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tv_colltion.ImageList = this.il_list;
			this.tv_colltion.Location = new System.Drawing.Point(0, 0);
			this.tv_colltion.Name = "tv_colltion";
			this.tv_colltion.Size = new System.Drawing.Size(272, 273);
			this.tv_colltion.TabIndex = 1;
			this.tv_colltion.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_colltion_AfterSelect);
			// 
			// il_list
			// 
			this.il_list.ImageSize = new System.Drawing.Size(16, 16);
			this.il_list.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_list.ImageStream")));
			this.il_list.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Favorites
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(272, 273);
			this.Controls.Add(this.tv_colltion);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Favorites";
			this.TabText = "我的收藏夹";
			this.Text = "我的收藏夹";
			this.Load += new System.EventHandler(this.Favorites_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void Favorites_Load(object sender, System.EventArgs e)
		{
			Init() ; 
		}

		/// <summary>
		/// The favorites folder, which AddFavorites and UpdateFavorites use too: the system's own
		/// where it names one, else built as
		/// &lt;system drive&gt;\Documents and Settings\&lt;user&gt;\Favorites. For example,
		/// C:\WINDOWS\system32 gives C:\Documents and Settings\&lt;user&gt;\Favorites.
		/// </summary>
		public static string FolderPath()
		{
			string favorites=Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
			if (favorites!="")
				return favorites;
			string temp=System.Environment.SystemDirectory;
			temp=temp.Substring(0,temp.IndexOf(System.IO.Path.DirectorySeparatorChar)+1);
			return temp+"Documents and Settings"+System.IO.Path.DirectorySeparatorChar+Environment.UserName +System.IO.Path.DirectorySeparatorChar+"Favorites";
		}

		/// <summary>
		/// Appends to the existing nodes, so callers must clear the tree first.
		/// </summary>
		public void Init()
		{

			string temp=FolderPath();
			foreach ( string str in System.IO.Directory.GetDirectories(temp))
			{
				TreeNode tn = new TreeNode();
				tn.Text = str.Substring(str.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				tn.Tag = str;
				tn.ImageIndex = 0;
				tv_colltion.Nodes.Add(tn);
				GreetTree(tn);
			}

			foreach ( string str in System.IO.Directory.GetFiles(temp))
			{
				TreeNode tn = new TreeNode();
				// Replace drops the .url extension for display, e.g. Home.url shows as Home; other
				// files keep their full names but still get image index 1.
				tn.Text = str.Substring(str.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1).Replace(".url","");
				tn.Tag = str;
				tn.ImageIndex = 1;
				tv_colltion.Nodes.Add(tn);
				
			}

		}

		private void GreetTree(TreeNode trn)
		{
			foreach ( string str in System.IO.Directory.GetDirectories(trn.Tag.ToString()))
			{
				TreeNode tn = new TreeNode();
				tn.Text = str.Substring(str.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				tn.Tag = str;
				tn.ImageIndex = 0;
				trn.Nodes.Add(tn);
				GreetTree(tn);
			}

			// Files are added after the recursive folder pass, so within each folder the
			// subfolders come first.
			foreach ( string str in System.IO.Directory.GetFiles(trn.Tag.ToString()))
			{
				TreeNode tn = new TreeNode();
				tn.Text = str.Substring(str.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1).Replace(".url","");
				tn.Tag = str;
				tn.ImageIndex = 1;
				trn.Nodes.Add(tn);
				
			}

		}

		private void tv_colltion_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string url="";
			// Only a .url file is a shortcut; folder nodes do nothing.
			if ( e.Node.Tag.ToString().EndsWith(".url"))
			{
				// Read decodes the whole file as gb2312 text.
				url = MyClass.FileControl.Read(e.Node.Tag.ToString());
				// Takes the text from the last "URL=" to the end of its line.
				url=url.Substring(url.LastIndexOf("URL=")).Split('\r','\n')[0] ;
				url=url.Replace("URL=","");

				try
				{
					// Errors while opening the tab are shown in a message box instead of leaving
					// the selection event.
					this.greatPage(url);
				}
				catch ( Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				
			}
			

		}
		/// <summary>
		/// Docks the new tab in this pane's own DockPanel, so the pane must itself be docked in a
		/// panel before a shortcut is selected.
		/// </summary>
		public void greatPage(string url)
		{
			IEWindow w_ie=new IEWindow();
			w_ie.DockableAreas =WeifenLuo.WinFormsUI.DockAreas.Document;
			w_ie.Show(this.DockPanel);
			w_ie.url=url;
			w_ie.Thred();
		}

		/// <summary>
		/// Navigates ax directly on the calling thread, with flags 0 and blank strings for the
		/// target frame, post data and headers, and shows the wait cursor meanwhile.
		/// </summary>
		public void openB(string url,AxSHDocVw.AxWebBrowser ax)
		{
		
			object flags =0 ;
			object empty = "";
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			ax.Navigate(url,ref flags,ref empty,ref empty,ref empty);
		
		
		
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		
		}
	}
}
