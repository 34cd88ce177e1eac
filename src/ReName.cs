/*
 * Dialog that renames the selected favorites node in its owner UpdateFavorites form, moving the
 * folder or the bookmark file on disk and then updating the node's Text and Tag path. Load fills
 * the box with the current node text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Browser.Net
{
	public class ReName : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox tb_name;
		private System.Windows.Forms.Button button1;
		private UpdateFavorites uf;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReName()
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
			this.tb_name = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tb_name
			// 
			this.tb_name.Location = new System.Drawing.Point(64, 24);
			this.tb_name.Name = "tb_name";
			this.tb_name.Size = new System.Drawing.Size(192, 21);
			this.tb_name.TabIndex = 0;
			this.tb_name.Text = "";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(264, 24);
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
			this.label1.TabIndex = 3;
			this.label1.Text = "文件名：";
			// 
			// ReName
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(360, 77);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tb_name);
			this.Name = "ReName";
			this.Text = "重命名";
			this.Load += new System.EventHandler(this.ReName_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ReName_Load(object sender, System.EventArgs e)
		{
			uf = (UpdateFavorites)this.Owner;
			// With no node selected, SelectedNode is null and Load throws.
			this.tb_name.Text = uf.tv_colltion.SelectedNode.Text;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			//确认按钮，实现文件（或文件夹）重命名
			TreeNode tn = uf.tv_colltion.SelectedNode;
			// The root node is recognised by its text and is never renamed.
			if (tn.Text == "我的收藏夹")
				this.Close();
			else
			{
				try
				{
					// A folder is known by its Directory attribute, whatever other flags it has.
					if((File.GetAttributes(tn.Tag.ToString()) & FileAttributes.Directory) == FileAttributes.Directory)
					{
						//文件夹
						DirectoryInfo dir = new DirectoryInfo(tn.Tag.ToString());
						// The folder stays in the same parent; for example, …\News renamed to
						// Daily becomes …\Daily.
						dir.MoveTo(dir.Parent.FullName + Path.DirectorySeparatorChar + this.tb_name.Text);
						tn.Text = this.tb_name.Text;
						tn.Tag = dir.Parent.FullName + Path.DirectorySeparatorChar + this.tb_name.Text;
						// The nodes underneath are read again from the new path.
						tn.Nodes.Clear();
						uf.GreetTree(tn);
					}
					else
					{
						//文件
						FileInfo file = new FileInfo(tn.Tag.ToString());
						// ".url" is always appended, so typing Daily gives Daily.url, and a name
						// already ending in .url gets the extension twice.
						file.MoveTo(file.Directory.FullName + Path.DirectorySeparatorChar + this.tb_name.Text + ".url");
						tn.Text = this.tb_name.Text;
						tn.Tag = file.Directory.FullName + Path.DirectorySeparatorChar + this.tb_name.Text + ".url";
					}
					// Reached only on success; a failed move, such as an existing target, shows
					// its message and keeps the dialog open.
					this.Close();
				}
				catch(Exception e1)
				{
					MessageBox.Show(e1.Message);
				}
			}
		}
	}
}
