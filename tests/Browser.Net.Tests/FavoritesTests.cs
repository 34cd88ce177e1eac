/*
 * Tests for the favorites pane, the add-to-favorites dialog and the organize window, all working
 * on .url shortcut files under FavoritesDir. Helpers write shortcut files, find tree nodes by
 * their text path, and answer the new-folder, rename and delete prompts before the handler that
 * raises them runs. The tests check the pane's tree, the dialogs' effects on disk and whether
 * nodes still point at the right files after renames and moves. An entry acted on through a node
 * that was renamed or moved is the usual proof that the node's path was updated.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using Xunit;

namespace Browser.Net.Tests
{
	public class FavoritesTests : UiTest
	{
		/// <summary>
		/// Creates any missing folders on the way. modified adds a Modified line, so tests can
		/// cover shortcuts with and without it.
		/// </summary>
		private string Bookmark(string name, string url, bool modified)
		{
			string path = Path.Combine(FavoritesDir, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, "[InternetShortcut]\r\nURL=" + url + "\r\n" + (modified ? "Modified=D0B5E8A3C2\r\n" : ""));
			return path;
		}

		private Favorites Pane
		{
			get { return Contents<Favorites>().Single(); }
		}

		/// <summary>
		/// Walks down one level per text; Single throws when a level has no node, or more than one,
		/// with that text. For example, ("Target", "t") finds Target at the top and then t beneath
		/// it.
		/// </summary>
		private static TreeNode Node(TreeNodeCollection nodes, params string[] texts)
		{
			TreeNode node = nodes.Cast<TreeNode>().Single(n => n.Text == texts[0]);
			return texts.Length == 1 ? node : Node(node.Nodes, texts.Skip(1).ToArray());
		}

		/// <summary>
		/// The organize window is shown modelessly and owned by the main form, so tests can act on
		/// its tree directly between calls.
		/// </summary>
		private UpdateFavorites Organize()
		{
			Start();
			UpdateFavorites organize = new UpdateFavorites();
			organize.Owner = Main;
			organize.Show();
			return organize;
		}

		private void AnswerNewFolder(string name)
		{
			Answer<NewFolder>(dialog =>
			{
				((TextBox)Get(dialog, "tb_name")).Text = name;
				Press(dialog, "确定");
				dialog.Close();
			});
		}

		/// <summary>
		/// The node is selected first because the rename is run through the selection; the dialog's
		/// answer is queued before the handler that shows it.
		/// </summary>
		private void Rename(UpdateFavorites organize, TreeNode node, string name)
		{
			organize.tv_colltion.SelectedNode = node;
			Answer<ReName>(dialog =>
			{
				((TextBox)Get(dialog, "tb_name")).Text = name;
				Press(dialog, "确定");
			});
			Handle(organize, "bt_rename_Click");
		}

		/// <summary>
		/// The node meant as the target is made the selection before the drop, and the event
		/// carries only the dragged node, at a point of 0,0. A null onto leaves nothing selected.
		/// </summary>
		private static void Drag(UpdateFavorites organize, TreeNode node, TreeNode onto)
		{
			organize.tv_colltion.SelectedNode = onto;
			Call(organize, "tv_colltion_DragDrop", organize.tv_colltion, new DragEventArgs(new DataObject(node), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
		}

		/// <summary>
		/// Deletion is confirmed with OK; a test that wants Cancel queues its own answer.
		/// </summary>
		private void Delete(UpdateFavorites organize, TreeNode node)
		{
			organize.tv_colltion.SelectedNode = node;
			AnswerMessage("OK");
			Handle(organize, "bt_del_Click");
		}

		[Fact]
		public void FavoritesMenuShowsFoldersFirstThenBookmarksWithoutUrl()
		{
			Bookmark("a.url", "http://a.example/", true);
			Bookmark(Path.Combine("Zed", "z.url"), "http://z.example/", true);
			Directory.CreateDirectory(Path.Combine(FavoritesDir, "Zed", "Inner"));
			Start();
			Handle(Main, "mi_favorites_Click");
			Assert.Equal(DockState.DockLeft, Pane.DockState);
			// Zed comes before a although it sorts after it, because folders are listed first;
			// names lose their .url, and the empty Inner folder is still listed.
			Assert.Equal(new[] { "Zed", "a" }, Texts(Pane.tv_colltion.Nodes));
			Assert.Equal(new[] { "Inner", "z" }, Texts(Pane.tv_colltion.Nodes[0].Nodes));
		}

		[Fact]
		public void SelectingBookmarkOpensItsUrlInNewTab()
		{
			Bookmark("A.url", new Uri(Page("a.htm", "Page A", "")).AbsoluteUri, true);
			Start();
			// Selecting the node alone is enough to open the bookmark's address as a new active
			// tab.
			Pane.tv_colltion.SelectedNode = Pane.tv_colltion.Nodes[0];
			IEWindow ie = (IEWindow)Main.dp_main.ActiveDocument;
			Until(() => ie.TabText == "Page A");
		}

		[Fact]
		public void BookmarkWithoutModifiedLineOpensAndFolderNamedLikeUrlOpensNothing()
		{
			Bookmark("A.url", new Uri(Page("a.htm", "Page A", "")).AbsoluteUri, false);
			// Curling contains the letters url, so a check on the name alone would take this
			// folder for a bookmark; selecting it must open no tab.
			Directory.CreateDirectory(Path.Combine(FavoritesDir, "Curling"));
			Start();
			Pane.tv_colltion.SelectedNode = Node(Pane.tv_colltion.Nodes, "A");
			IEWindow ie = (IEWindow)Main.dp_main.ActiveDocument;
			Until(() => ie.TabText == "Page A");
			Pane.tv_colltion.SelectedNode = Node(Pane.tv_colltion.Nodes, "Curling");
			Assert.Single(Contents<IEWindow>());
		}

		[Fact]
		public void AddToFavoritesWritesShortcutNamedAfterTitleAndRebuildsPane()
		{
			string a = Page("a.htm", "Page A/B", "");
			Start();
			// With no tab open, adding a favorite must show nothing unexpected and write nothing.
			Handle(Main, "mi_Favor_Click");
			Assert.Empty(Unexpected);
			Type(a);
			string name = null;
			Answer<AddFavorites>(dialog =>
			{
				name = ((TextBox)Get(dialog, "tb_name")).Text;
				TreeView folders = (TreeView)Get(dialog, "tv_colltion");
				folders.SelectedNode = folders.Nodes[0];
				Press(dialog, "确定");
			});
			Handle(Main, "mi_Favor_Click");
			Assert.Equal("Page A/B", name);
			// The dialog is filled in with the page title, and the slash becomes a hyphen in the
			// file name. Choosing the top node writes the file straight into FavoritesDir, and the
			// pane is rebuilt to show it.
			Assert.Equal("[InternetShortcut]\r\nURL=" + a + "\r\n", File.ReadAllText(Path.Combine(FavoritesDir, "Page A-B.url")));
			Assert.Equal(new[] { "Page A-B" }, Texts(Pane.tv_colltion.Nodes));
		}

		[Fact]
		public void AddToFavoritesWritesIntoNestedFolderAndKeepsAnExistingShortcut()
		{
			Directory.CreateDirectory(Path.Combine(FavoritesDir, "News", "Local"));
			// A shortcut with this name already exists at the top level. It must keep its content,
			// while the same page is still added in the nested folder.
			File.WriteAllText(Path.Combine(FavoritesDir, "Page A.url"), "old");
			Start();
			Type(Page("a.htm", "Page A", ""));
			foreach (string[] folder in new[] { new[] { "Favorites" }, new[] { "Favorites", "News", "Local" } })
			{
				Answer<AddFavorites>(dialog =>
				{
					TreeView folders = (TreeView)Get(dialog, "tv_colltion");
					// The dialog's top node reads Favorites, whereas the organize window's top
					// node reads 我的收藏夹.
					folders.SelectedNode = Node(folders.Nodes, folder);
					Press(dialog, "确定");
				});
				Handle(Main, "mi_Favor_Click");
			}
			Assert.Empty(Unexpected);
			Assert.Equal("old", File.ReadAllText(Path.Combine(FavoritesDir, "Page A.url")));
			Assert.True(File.Exists(Path.Combine(FavoritesDir, "News", "Local", "Page A.url")));
		}

		[Fact]
		public void OrganizeFavoritesMakesFolderAndRebuildsPaneOnClose()
		{
			Start();
			// Inside the organize window, the new-folder button shows the NewFolder dialog, which
			// is answered by the callback queued next; closing the organize window then rebuilds
			// the pane.
			Answer<UpdateFavorites>(organize =>
			{
				organize.tv_colltion.SelectedNode = organize.tv_colltion.Nodes[0];
				Press(organize, "新建文件夹");
				Press(organize, "关闭");
			});
			AnswerNewFolder("Fresh");
			Handle(Main, "menuItem6_Click");
			Assert.True(Directory.Exists(Path.Combine(FavoritesDir, "Fresh")));
			Assert.Equal(new[] { "Fresh" }, Texts(Pane.tv_colltion.Nodes));
		}

		[Fact]
		public void DeleteAsksFirstAndLeavesTheRoot()
		{
			string a = Bookmark("a.url", "http://a.example/", true);
			Bookmark(Path.Combine("Old", "b.url"), "http://b.example/", true);
			UpdateFavorites organize = Organize();
			TreeNode root = organize.tv_colltion.Nodes[0];
			organize.tv_colltion.SelectedNode = root;
			// Deleting the top node shows no prompt and keeps the favorites folder itself.
			Handle(organize, "bt_del_Click");
			Assert.Empty(Unexpected);
			Assert.True(Directory.Exists(FavoritesDir));
			organize.tv_colltion.SelectedNode = Node(root.Nodes, "a");
			AnswerMessage("Cancel");
			Handle(organize, "bt_del_Click");
			Assert.True(File.Exists(a));
			Delete(organize, Node(root.Nodes, "a"));
			// Deleting a folder takes its bookmarks with it, on disk and in the tree.
			Delete(organize, Node(root.Nodes, "Old"));
			Assert.Empty(Directory.GetFileSystemEntries(FavoritesDir));
			Assert.Empty(root.Nodes);
		}

		[Fact]
		public void NewFolderRefusesEmptyOrDuplicateNameAndBesideBookmarkGoesToItsFolder()
		{
			Bookmark(Path.Combine("News", "b.url"), "http://b.example/", true);
			UpdateFavorites organize = Organize();
			organize.tv_colltion.SelectedNode = organize.tv_colltion.Nodes[0];
			foreach (string name in new[] { "", "News" })
			{
				AnswerNewFolder(name);
				AnswerMessage("OK");
				// An empty name and a duplicate name are both refused with the same message, and
				// no folder is made.
				Handle(organize, "bt_new_Click");
			}
			Assert.Equal(new[] { "同名文件夹已经存在，请重新命名。", "同名文件夹已经存在，请重新命名。" }, Messages);
			// With a bookmark selected, the new folder goes into that bookmark's folder, here
			// News, not beside the top node.
			organize.tv_colltion.SelectedNode = Node(organize.tv_colltion.Nodes, "我的收藏夹", "News", "b");
			AnswerNewFolder("Sub");
			Handle(organize, "bt_new_Click");
			Assert.True(Directory.Exists(Path.Combine(FavoritesDir, "News", "Sub")));
			Assert.Equal(new[] { "我的收藏夹" }, Texts(organize.tv_colltion.Nodes));
		}

		[Fact]
		public void RenameChangesFolderAndBookmarkAndEntriesUnderTheFolderFollow()
		{
			Bookmark(Path.Combine("Old", "b.url"), "http://b.example/", true);
			Bookmark("a.url", "http://a.example/", true);
			UpdateFavorites organize = Organize();
			TreeNode root = organize.tv_colltion.Nodes[0];
			Rename(organize, root, "Root");
			// Renaming the top node is refused, and its text stays as it was.
			Assert.Equal("我的收藏夹", root.Text);
			Rename(organize, Node(root.Nodes, "a"), "Renamed");
			Rename(organize, Node(root.Nodes, "Old"), "New");
			// b now lies under the renamed folder, and renaming it works only if its node carries
			// the folder's new path; the delete after it checks the same thing.
			Rename(organize, Node(root.Nodes, "New", "b"), "c");
			Assert.True(File.Exists(Path.Combine(FavoritesDir, "Renamed.url")));
			Assert.True(File.Exists(Path.Combine(FavoritesDir, "New", "c.url")));
			Delete(organize, Node(root.Nodes, "New", "c"));
			Assert.Empty(Directory.GetFiles(Path.Combine(FavoritesDir, "New")));
		}

		[Fact]
		public void DragMovesIntoFolderOrBesideBookmarkAndEntriesUnderMovedFolderFollow()
		{
			Bookmark("a.url", "http://a.example/", true);
			Bookmark(Path.Combine("Target", "t.url"), "http://t.example/", true);
			// A folder whose name starts with a dot has the Hidden flag beside Directory.
			Bookmark(Path.Combine(".Old", "b.url"), "http://b.example/", true);
			Bookmark(Path.Combine("Other", "o.url"), "http://o.example/", true);
			UpdateFavorites organize = Organize();
			TreeNode root = organize.tv_colltion.Nodes[0];
			Drag(organize, Node(root.Nodes, "a"), Node(root.Nodes, "Target"));
			// Dropping onto a bookmark moves the entry into that bookmark's folder, beside it.
			Drag(organize, Node(root.Nodes, "Other", "o"), Node(root.Nodes, "Target", "t"));
			Drag(organize, Node(root.Nodes, ".Old"), Node(root.Nodes, "Target"));
			Assert.Equal(new[] { "a.url", "o.url", "t.url" }, Directory.GetFiles(Path.Combine(FavoritesDir, "Target")).Select(Path.GetFileName).OrderBy(n => n));
			Assert.True(File.Exists(Path.Combine(FavoritesDir, "Target", ".Old", "b.url")));
			// b's node sits under the moved .Old folder, so deleting it works only if the node
			// followed the move.
			Delete(organize, Node(root.Nodes, "Target", ".Old", "b"));
			Assert.Empty(Directory.GetFiles(Path.Combine(FavoritesDir, "Target", ".Old")));
		}

		[Fact]
		public void DragOffNodesIntoItselfOrOfTheRootMovesNothingAndANameInUseIsReported()
		{
			Bookmark("a.url", "http://a.example/", true);
			Bookmark(Path.Combine("Target", "a.url"), "http://t.example/", true);
			Directory.CreateDirectory(Path.Combine(FavoritesDir, "Target", "Inner"));
			UpdateFavorites organize = Organize();
			TreeNode root = organize.tv_colltion.Nodes[0];
			TreeNode target = Node(root.Nodes, "Target");
			// Four drops that move nothing: no target, the folder onto itself, onto its own child,
			// and the top node into a folder.
			Drag(organize, target, null);
			Drag(organize, target, target);
			Drag(organize, target, Node(target.Nodes, "Inner"));
			Drag(organize, root, target);
			AnswerMessage("OK");
			// Target already holds an a.url, so this drop gives exactly one message and leaves
			// both files where they are, the one in Target with its own URL.
			Drag(organize, Node(root.Nodes, "a"), target);
			Assert.Single(Messages);
			Assert.Empty(Unexpected);
			Assert.Equal(new[] { "Target", "a" }, Texts(root.Nodes));
			Assert.Equal(new[] { "Inner", "a" }, Texts(target.Nodes));
			Assert.Contains("\r\nURL=http://t.example/\r\n", File.ReadAllText(Path.Combine(FavoritesDir, "Target", "a.url")));
		}
	}
}
