/*
 * Saves the current page as a .url shortcut in the favorites folder or one of its subfolders. On
 * load it takes the active IEWindow tab of the owning MainBrowser, proposes its tab text as the
 * name, and fills the tree with the favorites folder as root and every subfolder beneath it. OK
 * turns the chosen node into a path relative to that folder, makes the name a valid file name and
 * writes the shortcut through the Windows Script Host. Closing refreshes every open Favorites pane
 * so the new entry appears there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Browser.Net
{
	/// <summary>
	/// Summary description for AddFavorites.
	/// </summary>
	public class AddFavorites : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.TextBox tb_name;
		MainBrowser mb;
		private System.Windows.Forms.TreeView tv_colltion;
		private System.Windows.Forms.ImageList il_list;
		private System.ComponentModel.IContainer components;

		public AddFavorites()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddFavorites));
			this.tv_colltion = new System.Windows.Forms.TreeView();
			this.il_list = new System.Windows.Forms.ImageList(this.components);
			this.tb_name = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tv_colltion
			// 
			this.tv_colltion.ImageList = this.il_list;
			this.tv_colltion.Location = new System.Drawing.Point(56, 48);
			this.tv_colltion.Name = "tv_colltion";
			this.tv_colltion.Size = new System.Drawing.Size(280, 160);
			this.tv_colltion.TabIndex = 0;
			// 
			// il_list
			// 
			this.il_list.ImageSize = new System.Drawing.Size(16, 16);
			this.il_list.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_list.ImageStream")));
			this.il_list.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tb_name
			// 
			this.tb_name.Location = new System.Drawing.Point(56, 16);
			this.tb_name.Name = "tb_name";
			this.tb_name.Size = new System.Drawing.Size(280, 21);
			this.tb_name.TabIndex = 1;
			this.tb_name.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(32, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "名称";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "创建到";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(368, 24);
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "确定";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(368, 64);
			this.button2.Name = "button2";
			this.button2.TabIndex = 5;
			this.button2.Text = "取消";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// AddFavorites
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(472, 221);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_name);
			this.Controls.Add(this.tv_colltion);
			this.Name = "AddFavorites";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "添加到收夹";
			this.Load += new System.EventHandler(this.AddFavorites_Load);
			this.Closed += new System.EventHandler(this.AddFavorites_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		private void button2_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void AddFavorites_Load(object sender, System.EventArgs e)
		{
			mb = (MainBrowser)this.Owner;
			// Requires the active content of dp_main to be an IEWindow; any other content makes
			// this cast throw.
			IEWindow ie=(IEWindow)mb.dp_main.ActiveContent;
			tb_name.Text = ie.TabText;
			Init();

		}

		private void Init()
		{
			string path=Favorites.FolderPath();
			TreeNode tnd = new TreeNode();
			tnd.Text="Favorites"; 
			tnd.ImageIndex=0;
			tnd.Tag=path;
			this.tv_colltion.Nodes.Add(tnd);
			GreetTree(tnd);

		}

		/// <summary>
		/// Adds one child node per subfolder of the folder held in trn.Tag and recurses
		/// depth-first, so the whole subtree is built; files are not listed, so only folders can be
		/// chosen.
		/// </summary>
		private void GreetTree(TreeNode trn)
		{
			foreach ( string str in System.IO.Directory.GetDirectories(trn.Tag.ToString()))
			{
				TreeNode tn = new TreeNode();
				// Text is the last path segment, e.g. a path ending in \Favorites\News\Tech shows
				// as Tech.
				tn.Text = str.Substring(str.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				tn.Tag = str;
				tn.ImageIndex = 0;
				trn.Nodes.Add(tn);
				GreetTree(tn);
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			string url=mb.fc_url.Text ;
			string path=Favorites.FolderPath();
			// A folder is given by its path under the favorites folder, the root by its Text
			// "Favorites". Throws if no node is selected.
			string savepath=tv_colltion.SelectedNode.Parent==null ? tv_colltion.SelectedNode.Text : tv_colltion.SelectedNode.Tag.ToString().Substring(path.Length+1) ;
			// Characters that a file name can't hold become "-".
			string filename=tb_name.Text.Replace("://","--");
			foreach (char c in System.IO.Path.GetInvalidFileNameChars())
				filename=filename.Replace(c,'-');
			addFavorites(url,filename,savepath);
			this.Close();
		}
		public void addFavorites(string url , string filename, string savepath)
		{   
			

			string path=Favorites.FolderPath();
			// Does nothing when a shortcut with that name already exists in the target folder, so
			// an existing favorite is not overwritten. E.g. savepath "News" and filename "Home"
			// check <favorites>\News\Home.url, while savepath "Favorites" checks
			// <favorites>\Home.url.
			if ( !System.IO.File.Exists(path+System.IO.Path.DirectorySeparatorChar+(savepath=="Favorites" ? "" : savepath+System.IO.Path.DirectorySeparatorChar)+filename+".url")){

					
			IWshRuntimeLibrary.IWshShell_Class shell = new IWshRuntimeLibrary.IWshShell_ClassClass();
			IWshRuntimeLibrary.IWshURLShortcut iws;
			
			if ( savepath=="Favorites"){
			iws = shell.CreateShortcut(path+System.IO.Path.DirectorySeparatorChar+filename+".url") as IWshRuntimeLibrary.IWshURLShortcut;
			}
			else
			{
				iws = shell.CreateShortcut(path+System.IO.Path.DirectorySeparatorChar+savepath+System.IO.Path.DirectorySeparatorChar+filename+".url") as IWshRuntimeLibrary.IWshURLShortcut;
			}
			
			
			// TargetPath holds the address written into the .url file, and Save creates the file
			// on disk.
			iws.TargetPath = url;
			iws.Save();
			}
		}

		private void AddFavorites_Closed(object sender, System.EventArgs e)
		{
			// Each open pane of type Favorites is cleared before Init, because Init appends nodes
			// to whatever the tree already holds.
			foreach ( WeifenLuo.WinFormsUI.DockContent dc in mb.dp_main.Contents )
				if ( dc.GetType().ToString()=="Browser.Net.Favorites") 
				{
					Favorites fr=(Favorites)dc;
					fr.tv_colltion.Nodes.Clear();
					fr.Init() ;
				}
		}
	}
}
