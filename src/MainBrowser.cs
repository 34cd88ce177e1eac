/*
 * Main window of a tabbed web browser: a toolbar, an address box, a menu, and a dock panel that
 * holds one IEWindow document per opened page, plus a Favorites pane on the left. Load calls Init,
 * which styles the menus, moves the address box onto the toolbar and shows Favorites as an
 * auto-hidden left tab. Pressing Enter in the address box, or choosing a file with Open, goes
 * through greatPage, which always creates a new IEWindow rather than reusing the current one. The
 * toolbar buttons act on the active document's b_oa only when that document is an IEWindow. Save
 * downloads the address box's URL again and writes it to a file the user picks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Dev4Arabs;
using AxSHDocVw;
using TD.SandBar;
using WeifenLuo.WinFormsUI;
using System.Runtime.InteropServices;

namespace Browser.Net
{
	public class MainBrowser : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private TD.SandBar.ToolBar tb_explorer;
		private ComboBoxItem comboBoxItem1;
		private ButtonItem ex_back;
		private ButtonItem ex_forward;
		private ButtonItem ex_stop;
		private ButtonItem ex_home;
		private ButtonItem ex_refresh;
		/// <summary>
		/// Hosts the page windows as documents and the Favorites pane docked left; the toolbar
		/// handlers and the address box sync read its active document.
		/// </summary>
		public DockPanel dp_main;
		private OfficeMenus of_main;
		private MenuItem menuItem1;
		private MenuItem menuItem3;
		private MainMenu mm_main;
		private MenuItem mi_exit;
		/// <summary>
		/// Its Text is read by Enter and by Save, and is overwritten with the active page's Tag
		/// whenever the active document changes.
		/// </summary>
		public FlatComboBox fc_url;
		public StatusBar sb_status;
		private MenuItem menuItem4;
		private MenuItem mi_favorites;
		private MenuItem menuItem5;
		private MenuItem mi_Favor;
		private MenuItem menuItem6;
		private MenuItem mi_about;
		private MenuItem menuItem2;
		private MenuItem menuItem7;
		private OpenFileDialog opf_newfile;
		private SaveFileDialog sfd_save;
		

		public MainBrowser()
		{
			InitializeComponent();
		}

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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainBrowser));
			this.tb_explorer = new TD.SandBar.ToolBar();
			this.comboBoxItem1 = new TD.SandBar.ComboBoxItem();
			this.ex_back = new TD.SandBar.ButtonItem();
			this.ex_forward = new TD.SandBar.ButtonItem();
			this.ex_stop = new TD.SandBar.ButtonItem();
			this.ex_home = new TD.SandBar.ButtonItem();
			this.ex_refresh = new TD.SandBar.ButtonItem();
			this.dp_main = new WeifenLuo.WinFormsUI.DockPanel();
			this.of_main = new Dev4Arabs.OfficeMenus(this.components);
			this.mm_main = new System.Windows.Forms.MainMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mi_exit = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mi_favorites = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mi_Favor = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mi_about = new System.Windows.Forms.MenuItem();
			this.fc_url = new TD.SandBar.FlatComboBox();
			this.sb_status = new System.Windows.Forms.StatusBar();
			this.opf_newfile = new System.Windows.Forms.OpenFileDialog();
			this.sfd_save = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// tb_explorer
			// 
			this.tb_explorer.Buttons.AddRange(new TD.SandBar.ToolbarItemBase[] {
																				   this.comboBoxItem1,
																				   this.ex_back,
																				   this.ex_forward,
																				   this.ex_stop,
																				   this.ex_home,
																				   this.ex_refresh});
			this.tb_explorer.Guid = new System.Guid("2d747dca-55f2-4ddf-8e35-20264d85b438");
			this.tb_explorer.Location = new System.Drawing.Point(0, 0);
			this.tb_explorer.Name = "tb_explorer";
			this.tb_explorer.Size = new System.Drawing.Size(704, 26);
			this.tb_explorer.TabIndex = 16;
			this.tb_explorer.Text = "toolBar1";
			// 
			// comboBoxItem1
			// 
			this.comboBoxItem1.ControlWidth = 400;
			this.comboBoxItem1.Padding.Bottom = 0;
			this.comboBoxItem1.Padding.Left = 1;
			this.comboBoxItem1.Padding.Right = 1;
			this.comboBoxItem1.Padding.Top = 0;
			// 
			// ex_back
			// 
			this.ex_back.Icon = ((System.Drawing.Icon)(resources.GetObject("ex_back.Icon")));
			this.ex_back.Text = "后退";
			this.ex_back.Activate += new System.EventHandler(this.ex_back_Activate);
			// 
			// ex_forward
			// 
			this.ex_forward.Icon = ((System.Drawing.Icon)(resources.GetObject("ex_forward.Icon")));
			this.ex_forward.Text = "前进";
			this.ex_forward.Activate += new System.EventHandler(this.ex_forward_Activate);
			// 
			// ex_stop
			// 
			this.ex_stop.Icon = ((System.Drawing.Icon)(resources.GetObject("ex_stop.Icon")));
			this.ex_stop.Text = "停止";
			this.ex_stop.Activate += new System.EventHandler(this.ex_stop_Activate);
			// 
			// ex_home
			// 
			this.ex_home.Icon = ((System.Drawing.Icon)(resources.GetObject("ex_home.Icon")));
			this.ex_home.Text = "首页";
			this.ex_home.Activate += new System.EventHandler(this.ex_home_Activate);
			// 
			// ex_refresh
			// 
			this.ex_refresh.Icon = ((System.Drawing.Icon)(resources.GetObject("ex_refresh.Icon")));
			this.ex_refresh.Text = "刷新";
			this.ex_refresh.Activate += new System.EventHandler(this.ex_refresh_Activate);
			// 
			// dp_main
			// 
			this.dp_main.ActiveAutoHideContent = null;
			this.dp_main.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dp_main.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.dp_main.Location = new System.Drawing.Point(0, 26);
			this.dp_main.Name = "dp_main";
			this.dp_main.Size = new System.Drawing.Size(704, 357);
			this.dp_main.TabIndex = 17;
			this.dp_main.ActiveDocumentChanged += new System.EventHandler(this.dp_main_ActiveDocumentChanged);
			this.dp_main.Paint += new System.Windows.Forms.PaintEventHandler(this.dp_main_Paint);
			// 
			// of_main
			// 
			this.of_main.ImageList = null;
			// 
			// mm_main
			// 
			this.mm_main.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.menuItem3,
																					this.menuItem4,
																					this.menuItem5,
																					this.menuItem1});
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2,
																					  this.menuItem7,
																					  this.mi_exit});
			this.menuItem3.Text = "文件";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "打开";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "保存";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// mi_exit
			// 
			this.mi_exit.Index = 2;
			this.mi_exit.Text = "退出";
			this.mi_exit.Click += new System.EventHandler(this.mi_exit_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mi_favorites});
			this.menuItem4.Text = "视图";
			// 
			// mi_favorites
			// 
			this.mi_favorites.Index = 0;
			this.mi_favorites.Text = "收藏夹";
			this.mi_favorites.Click += new System.EventHandler(this.mi_favorites_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mi_Favor,
																					  this.menuItem6});
			this.menuItem5.Text = "操作";
			// 
			// mi_Favor
			// 
			this.mi_Favor.Index = 0;
			this.mi_Favor.Text = "添加到收藏夹";
			this.mi_Favor.Click += new System.EventHandler(this.mi_Favor_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "整理收藏夹";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mi_about});
			this.menuItem1.Text = "帮助";
			// 
			// mi_about
			// 
			this.mi_about.Index = 0;
			this.mi_about.Text = "关于";
			this.mi_about.Click += new System.EventHandler(this.mi_about_Click);
			// 
			// fc_url
			// 
			this.fc_url.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.fc_url.ItemHeight = 12;
			this.fc_url.Location = new System.Drawing.Point(80, 8);
			this.fc_url.Name = "fc_url";
			this.fc_url.Size = new System.Drawing.Size(400, 20);
			this.fc_url.TabIndex = 20;
			this.fc_url.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.fc_url_KeyPress);
			// 
			// sb_status
			// 
			this.sb_status.Location = new System.Drawing.Point(0, 383);
			this.sb_status.Name = "sb_status";
			this.sb_status.Size = new System.Drawing.Size(704, 22);
			this.sb_status.TabIndex = 21;
			// 
			// MainBrowser
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(704, 405);
			this.Controls.Add(this.dp_main);
			this.Controls.Add(this.sb_status);
			this.Controls.Add(this.fc_url);
			this.Controls.Add(this.tb_explorer);
			this.IsMdiContainer = true;
			this.Menu = this.mm_main;
			this.Name = "MainBrowser";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Browser.Net Beta——Power by NortaNix";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MainBrowser_Load);
			this.ResumeLayout(false);

		}
		#endregion

		

		//程序入口
		[STAThread]
		private static void Main() 
		{
			// STAThread on Main is required because the form hosts ActiveX controls and opens
			// common file dialogs, and both need a single-threaded apartment.
			System.Windows.Forms.Application.Run(new MainBrowser());
		}

		private void MainBrowser_Load(object sender, System.EventArgs e)
		{
			this.Init();
		}

		//绘制窗口
		private void dp_main_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		//格式化菜单
		private void GreatMenu()
		{

		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
		}

		//退出
		private void mi_exit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		//初始化
		private void Init()
		{
			//OfficeMenu
			of_main.Start(this);
			//地址栏
			fc_url.Location = new Point(3, this.tb_explorer.Location.Y+2);
			//收藏夹窗口
			Favorites favors = Favorites.GetForm();
			// DockableAreas is limited to the left edge before Show; DockState is set after Show,
			// so the pane starts as a collapsed tab on that edge.
			favors.DockableAreas = DockAreas.DockLeft;
			favors.Show(this.dp_main);
			favors.DockState = WeifenLuo.WinFormsUI.DockState.DockLeftAutoHide;
		}

		private void ex_back_Activate(object sender, System.EventArgs e)
		{
			//后退
			try
			{
				// The type is matched by its full name string. With no page open, ActiveDocument
				// is null, and the NullReferenceException is swallowed by the empty catch, so the
				// button does nothing; any failure inside GoBack is swallowed the same way.
				if(this.dp_main.ActiveDocument.GetType().ToString().Equals("Browser.Net.IEWindow"))
				{
					IEWindow ie = (IEWindow)dp_main.ActiveDocument;
					ie.b_oa.GoBack();
				}
			}
			catch(Exception)
			{

			}
		}
		//前进
		private void ex_forward_Activate(object sender, System.EventArgs e)
		{
			try
			{
				// Same guard as Back: no page open, or any failure, ends silently.
				if(this.dp_main.ActiveDocument.GetType().ToString().Equals("Browser.Net.IEWindow"))
				{
					IEWindow ie = (IEWindow)dp_main.ActiveDocument;
					ie.b_oa.GoForward();
				}
			}
			catch(Exception)
			{

			}
		}
		//停止
		private void ex_stop_Activate(object sender, System.EventArgs e)
		{
			try
			{
				// Same guard as Back; stopping an idle page is harmless.
				if(this.dp_main.ActiveDocument.GetType().ToString().Equals("Browser.Net.IEWindow"))
				{
					IEWindow ie = (IEWindow)dp_main.ActiveDocument;
					ie.b_oa.Stop();
				}
			}
			catch(Exception)
			{

			}
		}
		//回首页
		private void ex_home_Activate(object sender, System.EventArgs e)
		{
			try
			{
				// Same guard as Back.
				if(this.dp_main.ActiveDocument.GetType().ToString().Equals("Browser.Net.IEWindow"))
				{
					IEWindow ie = (IEWindow)dp_main.ActiveDocument;
					ie.b_oa.GoHome();
				}
			}
			catch(Exception)
			{

			}
		}
		//刷新
		private void ex_refresh_Activate(object sender, System.EventArgs e)
		{
			try
			{
				if(this.dp_main.ActiveDocument.GetType().ToString().Equals("Browser.Net.IEWindow"))
				{
					IEWindow ie = (IEWindow)dp_main.ActiveDocument;
					// Refresh2 takes its level by reference, so a local variable is needed
					// rather than a literal; 3 is REFRESH_COMPLETELY.
					Object oRefresh = 3;
					ie.b_oa.Refresh2(ref oRefresh);
				}
			}
			catch(Exception)
			{

			}
		}

		//主窗口发生变化
		private void dp_main_ActiveDocumentChanged(object sender, System.EventArgs e)
		{
			try
			{
				// When the active content is not an IEWindow, such as the Favorites pane, the cast
				// throws and the catch leaves the address box unchanged; a null Tag also leaves it
				// unchanged.
				IEWindow web = (IEWindow)dp_main.ActiveContent;
				if(web.Tag != null)
					fc_url.Text = web.Tag.ToString();
			}
			catch
			{
				return;
			}
		}

		private void mi_favorites_Click(object sender, System.EventArgs e)
		{
			// Reopens the Favorites pane docked left, without the auto-hide state that Init sets.
			Favorites favors = Favorites.GetForm();
			favors.DockableAreas = DockAreas.DockLeft;
			favors.Show(this.dp_main);
		}

		private void mi_Favor_Click(object sender, System.EventArgs e)
		{
			//添加到收藏夹的处理函数
			try
			{
				// A null active content skips the dialog. A non-IEWindow content makes the cast
				// throw, and its message is shown.
				IEWindow ie = (IEWindow)dp_main.ActiveContent;
				if(ie != null)
				{
					AddFavorites newAdd = new AddFavorites();
					newAdd.Owner = this;
					newAdd.ShowDialog();
				}
			}
			catch(Exception e1)
			{
				MessageBox.Show(e1.Message);
			}
		}

		private void fc_url_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//网页定位
			if(e.KeyChar == '\r')
				greatPage(fc_url.Text);
		}

		//创建新的窗口，指向
		public void greatPage(string url)
		{
			// MdiParent is needed because this form is an MDI container. url is assigned after
			// Show and before Thred, which takes no argument, so the address reaches the window
			// only through url.
			IEWindow newWindow = new IEWindow();
			newWindow.DockableAreas = DockAreas.Document;
			newWindow.MdiParent = this;
			newWindow.Show(this.dp_main);
			newWindow.url = url;
			newWindow.Thred();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			//整理收藏夹
			UpdateFavorites updates = new UpdateFavorites();
			updates.Owner = this;
			updates.ShowDialog();
		}

		private void mi_about_Click(object sender, System.EventArgs e)
		{
			//关于菜单的处理函数
			About about = new About();
			about.Owner = this;
			about.ShowDialog();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			//菜单项“打开”
			opf_newfile.Multiselect = false;//不允许一次打开多个文件
			// Only *.htm matches this filter; .html files are not listed.
			opf_newfile.Filter = "Html 文件|*.htm";
			if(opf_newfile.ShowDialog() == DialogResult.OK)
			{
				//创建新的浏览窗口
				greatPage(opf_newfile.FileName);
			}
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			//菜单项“保存”
			try
			{
				sfd_save.Filter = "Html 文件|*.htm";
				if(sfd_save.ShowDialog() == DialogResult.OK)
				{
					//对web 进行解析
					System.Net.WebClient wc = new System.Net.WebClient();
					
					// The page is fetched again from whatever text is in the address box, not
					// taken from the displayed document, so edited text saves a different page.
					byte[] bt = wc.DownloadData(fc_url.Text);
					using(System.IO.Stream s = new System.IO.MemoryStream(bt))
					{
						// The text is decoded in the charset that the page declares in its header
						// or its first bytes, and as GB2312 where it declares none.
						System.Text.RegularExpressions.Match charset = System.Text.RegularExpressions.Regex.Match(wc.ResponseHeaders["Content-Type"]+Encoding.ASCII.GetString(bt,0,Math.Min(bt.Length,1024)),"charset=[\"']?([-\\w]+)",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						// For example, a "text/html; charset=utf-8" header gives "utf-8". The
						// header is placed before the first 1024 bytes, so its charset wins; a
						// missing header concatenates as empty.
						System.IO.StreamReader reader = new System.IO.StreamReader(s,Encoding.GetEncoding(charset.Success ? charset.Groups[1].Value : "GB2312"));
						string str;
						string all = "";
						// ReadLine drops each line ending, and the loop appends "\r\n", so LF-only
						// text is saved with CRLF and gains a trailing newline.
						while((str = reader.ReadLine()) != null)
							all += str + "\r\n";
						if(System.IO.File.Exists(sfd_save.FileName))
							System.IO.File.Delete(sfd_save.FileName);
						// Any earlier file is deleted and an empty one is created with CreateNew
						// and closed at once, so FileControl.Write always starts from an empty
						// file.
						using(new System.IO.FileStream(sfd_save.FileName,System.IO.FileMode.CreateNew)){}
						Browser.Net.MyClass.FileControl.Write(sfd_save.FileName,all);
						reader.Close();
					}
				}
			}
			catch(Exception e1)
			{
				// Download, decoding and file errors all end here and leave the dialog closed.
				MessageBox.Show(e1.Message);
			}
		}




	}
}
