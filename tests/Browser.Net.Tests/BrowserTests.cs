/*
 * End-to-end checks of the browser's main window. Each test writes pages into a folder, starts the
 * program and drives its menus, toolbar buttons, address box, links and dialogs. Page loads run on
 * their own threads, so the tests wait with Until for a tab title to change, or pump queued work,
 * before they assert. Dialogs are answered by callbacks set up ahead of the handler that shows
 * them. Most assertions read tab texts, the address box, the status bar and the docking panel's
 * contents.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using Xunit;

namespace Browser.Net.Tests
{
	public class BrowserTests : UiTest
	{
		private Control Toolbar
		{
			get { return (Control)Get(Main, "tb_explorer"); }
		}

		[Fact]
		public void StartShowsMenusToolbarAndAutoHiddenFavorites()
		{
			Start();
			Assert.Equal(new[] { "文件", "视图", "操作", "帮助" }, Main.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.Equal(new[] { "后退", "前进", "停止", "首页", "刷新" }, Toolbar.Controls.Cast<Control>().Select(c => c.Text));
			Assert.True(Main.fc_url.Visible);
			// DockPanel.Add makes the pane active when it places it, but moving it to
			// DockLeftAutoHide hands activeContent back to ActiveDocument, which is null while no
			// tab is open, and the next assertion checks exactly that.
			Assert.Equal(DockState.DockLeftAutoHide, Contents<Favorites>().Single().DockState);
			Assert.Null(Main.dp_main.ActiveContent);
		}

		[Fact]
		public void AddressAndEnterOpensPageInNewTab()
		{
			string a = Page("a.htm", "Page A", "");
			string b = Page("b.htm", "Page B", "");
			Start();
			IEWindow first = Type(a);
			Assert.Equal("Page A", first.TabText);
			Assert.Equal("Page A", first.ToolTipText);
			Assert.Equal(a, Main.fc_url.Text);
			IEWindow second = Type(b);
			Assert.NotSame(first, second);
			Assert.Equal(b, Main.fc_url.Text);
			Assert.Equal(2, Contents<IEWindow>().Count());
		}

		[Fact]
		public void ToolbarButtonsActOnActiveTabAndDoNothingWithoutOne()
		{
			string a = Page("a.htm", "Page A", "<a href=\"b.htm\">B</a>");
			Page("b.htm", "Page B", "");
			Environment.SetEnvironmentVariable("BROWSER_HOME", Page("home.htm", "Home", ""));
			Start();
			// With no tab open, none of the five buttons may throw or open a page; Pump lets
			// anything they queued run before ActiveDocument is checked.
			foreach (string button in new[] { "后退", "前进", "停止", "首页", "刷新" })
				Press(Toolbar, button);
			Pump();
			Assert.Null(Main.dp_main.ActiveDocument);
			IEWindow ie = Type(a);
			Follow(Link(ie, "B"));
			Until(() => ie.TabText == "Page B");
			Press(Toolbar, "后退");
			Until(() => ie.TabText == "Page A");
			Press(Toolbar, "前进");
			Until(() => ie.TabText == "Page B");
			// b.htm is rewritten under the same name, so only a real reload from disk can bring in
			// the new title.
			Page("b.htm", "Page B again", "");
			Press(Toolbar, "刷新");
			Until(() => ie.TabText == "Page B again");
			Press(Toolbar, "首页");
			Until(() => ie.TabText == "Home");
			ie.openB(a, ie.b_oa);
			// Stop is pressed straight after the call above, and after pumping the tab must still
			// read Home: whatever that call started never reaches the view.
			Press(Toolbar, "停止");
			Pump();
			Assert.Equal("Home", ie.TabText);
		}

		[Fact]
		public void SwitchingOrClosingTabsShowsTheActiveTabsAddress()
		{
			string a = Page("a.htm", "Page A", "");
			string b = Page("b.htm", "Page B", "");
			Start();
			IEWindow first = Type(a);
			Type(b);
			// Showing a content that is already docked only selects its tab again, and the address
			// box must follow the newly active tab.
			first.Show(Main.dp_main);
			Assert.Equal(a, Main.fc_url.Text);
			first.Close();
			Pump();
			Assert.Equal(b, Main.fc_url.Text);
			Assert.Single(Contents<IEWindow>());
		}

		[Fact]
		public void BlankTargetOpensNewTabAndPointingAtLinkShowsItsAddressInStatusBar()
		{
			string a = Page("a.htm", "Page A", "<a href=\"b.htm\" target=\"_blank\">B</a>");
			Page("b.htm", "Page B", "");
			Start();
			IEWindow ie = Type(a);
			// OnMouseEnter is called directly because no real mouse is used. The expected status
			// is the absolute file URI because the link's href is resolved against the page's own
			// address.
			Call(Link(ie, "B"), "OnMouseEnter", EventArgs.Empty);
			Pump();
			Assert.Equal(new Uri(Path.Combine(Dir, "b.htm")).AbsoluteUri, Main.sb_status.Text);
			Assert.Empty(Unexpected);
			Follow(Link(ie, "B"));
			// The _blank link raises NewWindow2, and the browser handed back becomes the active
			// tab, while the first tab keeps Page A.
			IEWindow popup = (IEWindow)Main.dp_main.ActiveDocument;
			Until(() => popup.TabText == "Page B");
			Assert.Equal("Page A", ie.TabText);
		}

		[Fact]
		public void OpenMenuOpensChosenFileInNewTab()
		{
			string a = Page("a.htm", "Page A", "");
			Start();
			AnswerFile(Get(Main, "opf_newfile"), a, "Open");
			Handle(Main, "menuItem2_Click");
			IEWindow ie = (IEWindow)Main.dp_main.ActiveDocument;
			Until(() => ie.TabText == "Page A");
			Assert.Equal(a, Main.fc_url.Text);
		}

		[Fact]
		public void SaveMenuWritesPageAtAddressAsGb2312AndReportsUnreadableAddress()
		{
			Encoding gb2312 = Encoding.GetEncoding("GB2312");
			string page = Path.Combine(Dir, "c.htm");
			File.WriteAllBytes(page, gb2312.GetBytes("<title>中文</title>\n你好"));
			string utf8 = Path.Combine(Dir, "u.htm");
			File.WriteAllBytes(utf8, Encoding.UTF8.GetBytes("<meta charset=\"utf-8\">你好"));
			string saved = Path.Combine(Dir, "saved.htm");
			Start();
			Main.fc_url.Text = page;
			AnswerFile(Get(Main, "sfd_save"), saved, "Save");
			Handle(Main, "menuItem7_Click");
			// The saved file is GB2312 with CRLF line ends and a trailing line break, even though
			// the source had a bare LF.
			Assert.Equal(gb2312.GetBytes("<title>中文</title>\r\n你好\r\n"), File.ReadAllBytes(saved));
			Main.fc_url.Text = utf8;
			AnswerFile(Get(Main, "sfd_save"), utf8 + ".saved", "Save");
			Handle(Main, "menuItem7_Click");
			// A page that declares UTF-8 is still written out as GB2312, with its Chinese text
			// intact.
			Assert.Equal(gb2312.GetBytes("<meta charset=\"utf-8\">你好\r\n"), File.ReadAllBytes(utf8 + ".saved"));
			// Writing shorter text must replace the file entirely, so no tail of the earlier,
			// longer content remains.
			Browser.Net.MyClass.FileControl.Write(saved, "短");
			Assert.Equal(gb2312.GetBytes("短"), File.ReadAllBytes(saved));
			Main.fc_url.Text = Path.Combine(Dir, "missing.htm");
			AnswerFile(Get(Main, "sfd_save"), Path.Combine(Dir, "other.htm"), "Save");
			AnswerMessage("OK");
			Handle(Main, "menuItem7_Click");
			// An address that cannot be read gives exactly one message, and nothing is written to
			// the chosen file.
			Assert.Single(Messages);
			Assert.False(File.Exists(Path.Combine(Dir, "other.htm")));
		}

		[Fact]
		public void ExitMenuClosesProgram()
		{
			Start();
			Handle(Main, "mi_exit_Click");
			Assert.True(Main.IsDisposed);
		}

		[Fact]
		public void AboutLinksOpenBlogAndSiteInNewTabs()
		{
			Start();
			Answer<About>(about =>
			{
				Follow((LinkLabel)Get(about, "linkLabel1"));
				Follow((LinkLabel)Get(about, "linkLabel2"));
				about.Close();
			});
			Handle(Main, "mi_about_Click");
			// Each About link opens its own tab, in the order clicked, and nothing unexpected is
			// shown on the way.
			Assert.Equal(new[] { "http://blog.example", "http://www.site.example" }, Contents<IEWindow>().Select(w => w.url));
			Assert.Empty(Unexpected);
		}
	}
}
