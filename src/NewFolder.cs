/*
 * Dialog that creates a folder in the favorites tree of its owner, which must be an
 * UpdateFavorites form. Each tree node's Tag holds a full file-system path. The button creates the
 * directory on disk and then adds a matching node whose Tag is the new path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Browser.Net
{
	public class NewFolder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tb_name;
		/// <summary>
		/// Set in Load from Owner; an owner of any other type makes that cast throw.
		/// </summary>
		private UpdateFavorites uf;

		private System.ComponentModel.Container components = null;

		public NewFolder()
		{
			InitializeComponent();
		}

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
		
		private void InitializeComponent()
		{
			this.tb_name = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tb_name
			// 
			this.tb_name.Location = new System.Drawing.Point(72, 24);
			this.tb_name.Name = "tb_name";
			this.tb_name.Size = new System.Drawing.Size(240, 21);
			this.tb_name.TabIndex = 0;
			this.tb_name.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(320, 24);
			this.button1.Name = "button1";
			this.button1.TabIndex = 1;
			this.button1.Text = "确定";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "文件名：";
			// 
			// NewFolder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(400, 80);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tb_name);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "NewFolder";
			this.Text = "新建文件夹";
			this.Load += new System.EventHandler(this.NewFolder_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			//确定按钮的处理函数
			TreeNode selectNode = uf.tv_colltion.SelectedNode;

			try
			{
				// A folder is known by its Directory attribute, whatever other flags it has; beside
				// a bookmark the new folder goes into the bookmark's folder. The root node always
				// takes the else branch, and with no selection the null node throws.
				if((File.GetAttributes(selectNode.Tag.ToString()) & FileAttributes.Directory) != FileAttributes.Directory & selectNode.Text != "我的收藏夹")
				{
					//主节点
					TreeNode tn  = selectNode.Parent;
					// An empty name checks the parent path with a trailing separator, which
					// exists, so it is reported as a duplicate.
					if(Directory.Exists(tn.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text))
					{
						MessageBox.Show("同名文件夹已经存在，请重新命名。");
						return;
					}
					else
					{
						// The directory is created before the node is added, so a failure leaves
						// the tree unchanged.
						Directory.CreateDirectory(tn.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text);
						TreeNode newNode = new TreeNode();
						newNode.Text = this.tb_name.Text;
						newNode.Tag = tn.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text;
						// The new node goes under the bookmark's parent folder node, as a sibling
						// of the selection.
						tn.Nodes.Add(newNode);
					}
				}
				else
				{
					if(Directory.Exists(selectNode.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text))
					{
						MessageBox.Show("同名文件夹已经存在，请重新命名。");
						return;
					}
					else
					{
						//子节点
						Directory.CreateDirectory(selectNode.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text);
						TreeNode newNode = new TreeNode();
						newNode.Text = this.tb_name.Text;
						newNode.Tag = selectNode.Tag.ToString() + Path.DirectorySeparatorChar + this.tb_name.Text;
						selectNode.Nodes.Add(newNode);
					}
				}
				// Reached only on success; a duplicate name returns early and keeps the dialog
				// open for another name.
				this.Close();
			}
			catch(Exception e1)
			{
				MessageBox.Show(e1.Message);
			}
		}

		private void NewFolder_Load(object sender, System.EventArgs e)
		{
			//窗口载入
			uf = (UpdateFavorites)this.Owner;
		}
	}
}
