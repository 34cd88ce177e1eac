/*
 * Lets the user reorganize the favorites folder on disk through a tree view. The tree is filled
 * recursively from Favorites.FolderPath(), and every node's Tag holds the full path that the
 * delete and drag-and-drop handlers use to change the file system before they change the tree.
 * Renaming and creating folders happen in child dialogs owned by this form. On close, each
 * Favorites pane docked in the owning MainBrowser is cleared and rebuilt so that it shows the
 * changes.
 */
namespace Browser.Net
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;

	public class UpdateFavorites : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each node's Tag is the full disk path of its folder or .url file; the root's Tag is the
		/// favorites folder itself.
		/// </summary>
		public System.Windows.Forms.TreeView tv_colltion;
		private System.Windows.Forms.Button bt_del;
		private System.Windows.Forms.Button bt_new;
		private System.Windows.Forms.Button bt_rename;
		private System.Windows.Forms.Button bt_close;
		private System.Windows.Forms.ImageList il_list;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public UpdateFavorites()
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
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UpdateFavorites));
			this.tv_colltion = new System.Windows.Forms.TreeView();
			this.il_list = new System.Windows.Forms.ImageList(this.components);
			this.bt_del = new System.Windows.Forms.Button();
			this.bt_new = new System.Windows.Forms.Button();
			this.bt_rename = new System.Windows.Forms.Button();
			this.bt_close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tv_colltion
			// 
			this.tv_colltion.AllowDrop = true;
			this.tv_colltion.ImageList = this.il_list;
			this.tv_colltion.Location = new System.Drawing.Point(8, 8);
			this.tv_colltion.Name = "tv_colltion";
			this.tv_colltion.Size = new System.Drawing.Size(336, 248);
			this.tv_colltion.TabIndex = 1;
			this.tv_colltion.DragOver += new System.Windows.Forms.DragEventHandler(this.tv_colltion_DragOver);
			this.tv_colltion.DragEnter += new System.Windows.Forms.DragEventHandler(this.bt_new_DragEnter);
			this.tv_colltion.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tv_colltion_ItemDrag);
			this.tv_colltion.DragDrop += new System.Windows.Forms.DragEventHandler(this.tv_colltion_DragDrop);
			// 
			// il_list
			// 
			this.il_list.ImageSize = new System.Drawing.Size(16,16);
			this.il_list.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_list.ImageStream")));
			this.il_list.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// bt_del
			// 
			this.bt_del.Location = new System.Drawing.Point(360, 16);
			this.bt_del.Name = "bt_del";
			this.bt_del.TabIndex = 2;
			this.bt_del.Text = "删除";
			this.bt_del.Click += new System.EventHandler(this.bt_del_Click);
			// 
			// bt_new
			// 
			this.bt_new.Location = new System.Drawing.Point(360, 48);
			this.bt_new.Name = "bt_new";
			this.bt_new.TabIndex = 3;
			this.bt_new.Text = "新建文件夹";
			this.bt_new.Click += new System.EventHandler(this.bt_new_Click);
			this.bt_new.DragEnter += new System.Windows.Forms.DragEventHandler(this.bt_new_DragEnter);
			// 
			// bt_rename
			// 
			this.bt_rename.Location = new System.Drawing.Point(360, 80);
			this.bt_rename.Name = "bt_rename";
			this.bt_rename.TabIndex = 4;
			this.bt_rename.Text = "重命名";
			this.bt_rename.Click += new System.EventHandler(this.bt_rename_Click);
			// 
			// bt_close
			// 
			this.bt_close.Location = new System.Drawing.Point(360, 112);
			this.bt_close.Name = "bt_close";
			this.bt_close.TabIndex = 5;
			this.bt_close.Text = "关闭";
			this.bt_close.Click += new System.EventHandler(this.bt_close_Click);
			// 
			// UpdateFavorites
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(458, 273);
			this.Controls.Add(this.bt_close);
			this.Controls.Add(this.bt_rename);
			this.Controls.Add(this.bt_new);
			this.Controls.Add(this.bt_del);
			this.Controls.Add(this.tv_colltion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateFavorites";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "整理收藏夹";
			this.Load += new System.EventHandler(this.UpdateFavorites_Load);
			this.Closed += new System.EventHandler(this.UpdateFavorites_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		private void UpdateFavorites_Load(object sender, System.EventArgs e)
		{
			TreeInit();
		}

		private void bt_close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs once from Load, because calling it again would add a second root node beside the
		/// first.
		/// </summary>
		private void TreeInit()
		{
			string root = Favorites.FolderPath();

			TreeNode treeRoot = new TreeNode();
			treeRoot.Text = "我的收藏夹";
			treeRoot.ImageIndex = 0;
			treeRoot.Tag = root;

			tv_colltion.Nodes.Add(treeRoot);
                        GreetTree(treeRoot);

			tv_colltion.Nodes[0].Expand();
		}

		/// <summary>
		/// Builds the tree depth first from the path in trn.Tag, listing subfolders (image 0)
		/// before files (image 1) at each level.
		/// </summary>
		public void GreetTree(TreeNode trn)
		{
			foreach (string dir in System.IO.Directory.GetDirectories(trn.Tag.ToString()))
			{
				TreeNode subTrn	= new TreeNode();

				subTrn.Text	= dir.Substring(dir.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1);
				subTrn.Tag	= dir;
				subTrn.ImageIndex = 0;
				subTrn.SelectedImageIndex = 0; 

				trn.Nodes.Add(subTrn);

				 GreetTree(subTrn);
			}

			foreach (string file in System.IO.Directory.GetFiles(trn.Tag.ToString()))
			{
				TreeNode subTrn	= new TreeNode();

				// Shows only the last path segment with ".url" removed, so "C:\Fav\News\Site.url"
				// appears as "Site".
				subTrn.Text	= file.Substring(file.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1).Replace(".url","");
				subTrn.Tag	= file;
				subTrn.ImageIndex = 1;
				subTrn.SelectedImageIndex = 1; 

				trn.Nodes.Add(subTrn);
			}	
		}

		private void bt_new_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		private void tv_colltion_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// The dragged node itself is the drag data, and the drop handler reads it back with
			// typeof(TreeNode).
			tv_colltion.DoDragDrop(e.Item,DragDropEffects.Move);
		}

		private void tv_colltion_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Selects the node under the cursor while dragging, so the drop handler takes its
			// target from SelectedNode.
			TreeNode node = tv_colltion.GetNodeAt(tv_colltion.PointToClient(MousePosition));
			try
			{
				tv_colltion.SelectedNode = node;
			}
			catch{}
		}

		private void bt_del_Click(object sender, System.EventArgs e)
		{
			// The root is recognized by its display text and can never be deleted.
			if (tv_colltion.SelectedNode == null || tv_colltion.SelectedNode.Text == "我的收藏夹")
				return;

			DialogResult result;
			result=MessageBox.Show("是否要删除？","提示",MessageBoxButtons.OKCancel);
			if (result==DialogResult.OK)
			{
				try
				{
					// The Directory flag chooses between a recursive folder delete and a file
					// delete. If either throws, the node stays in the tree because Remove is
					// skipped.
					if ((System.IO.File.GetAttributes(tv_colltion.SelectedNode.Tag.ToString()) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
						System.IO.Directory.Delete(tv_colltion.SelectedNode.Tag.ToString(),true);
					else
						System.IO.File.Delete(tv_colltion.SelectedNode.Tag.ToString());
					tv_colltion.SelectedNode.Remove();		
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}	
		}

		private void bt_rename_Click(object sender, System.EventArgs e)
		{
			if (tv_colltion.SelectedNode == null)
				return;
			// No node is passed to the dialog; it is given only this form as its Owner.
			ReName rn = new ReName();
			rn.Owner = this;
			rn.ShowDialog();
			rn.Dispose();
		}

		private void tv_colltion_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			TreeNode oldNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
			TreeNode newNode = tv_colltion.SelectedNode;

			// A drop that brings no entry or misses every node does nothing.
			if (oldNode == null || newNode == null)
				return;

			string oldPath	= oldNode.Tag.ToString();

			// A folder or the root receives the drop directly. A file target redirects the drop to
			// that file's parent folder, so dropping A.url onto B.url in the same folder does
			// nothing.
			if (
				((System.IO.File.GetAttributes(newNode.Tag.ToString()) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
				||
				(newNode.Text =="我的收藏夹")
				)
			{
				if (oldNode.Parent == newNode)
					return;
			}
			else
			{
				if (oldNode.Parent == newNode.Parent)
					return;
				newNode = tv_colltion.SelectedNode.Parent;
			}
			// A folder is not moved into itself or a folder below it, and the root stays.
			for (TreeNode up = newNode; up != null; up = up.Parent)
				if (up == oldNode)
					return;

			try
			{
				// A folder is known by its Directory attribute, whatever other flags it has.
				if ((System.IO.File.GetAttributes(oldNode.Tag.ToString()) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
				{
					// The destination is the target's path plus the node's display text, which for
					// a folder node is the folder name.
					System.IO.Directory.Move(oldNode.Tag.ToString(),newNode.Tag.ToString()+System.IO.Path.DirectorySeparatorChar+oldNode.Text);
					oldNode.Tag = newNode.Tag.ToString() + System.IO.Path.DirectorySeparatorChar + oldNode.Text;
					// The nodes underneath are read again from the new place, then the moved node is
					// cloned into the target before removal.
					oldNode.Nodes.Clear();
					GreetTree(oldNode);
					newNode.Nodes.Add((TreeNode)oldNode.Clone());
					oldNode.Remove();
					// After a successful Move the old path is normally gone, and the Exists check
					// keeps Delete from throwing when it is.
					if (System.IO.Directory.Exists(oldPath))
						System.IO.Directory.Delete(oldPath,true);
				}
				else
				{
					// ".url" is appended again because GreetTree stripped it from the node text.
					System.IO.File.Move(oldNode.Tag.ToString(),newNode.Tag.ToString()+System.IO.Path.DirectorySeparatorChar+oldNode.Text+".url");
					oldNode.Tag = newNode.Tag.ToString() + System.IO.Path.DirectorySeparatorChar + oldNode.Text +".url";
					newNode.Nodes.Add((TreeNode)oldNode.Clone());
					oldNode.Remove();
					System.IO.File.Delete(oldPath);
				}		
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void bt_new_Click(object sender, System.EventArgs e)
		{
			// The NewFolder dialog is modal and owned by this form, and it is disposed as soon as
			// it closes.
			NewFolder nf = new NewFolder();
			nf.Owner = this;
			nf.ShowDialog();
			nf.Dispose();
		}

		private void UpdateFavorites_Closed(object sender, System.EventArgs e)
		{
			// Owner must be a MainBrowser. Favorites panes are found by comparing full type names,
			// and each one is cleared before Init so that its nodes are not added twice.
			MainBrowser mb = (MainBrowser)this.Owner;
			foreach (WeifenLuo.WinFormsUI.DockContent fr in mb.dp_main.Contents)
			{
				if (fr.GetType().ToString() == "Browser.Net.Favorites")
				{
					Favorites fav = (Favorites)fr;
					fav.tv_colltion.Nodes.Clear();
					fav.Init();
				}
			}
		}
	}
}
