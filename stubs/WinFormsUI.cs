// Stand-in for WeifenLuo.WinFormsUI (DockPanel Suite 1.x), which can't be had here: a small docking
// panel of our own, with only what this program uses. Documents are tabs in its centre; panes sit in
// an area at the left, right or bottom edge, or, auto-hidden, as a button on a strip at that edge
// that brings them out. Double-clicking a tab closes its content.
using System;
using System.Collections;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI
{
	[Flags]
	public enum DockAreas
	{
		Document = 1,
		DockLeft = 2,
		DockRight = 4,
		DockBottom = 8
	}

	// Each docked state is followed, three further on, by its auto-hide state.
	public enum DockState
	{
		Unknown,
		Document,
		DockLeft,
		DockRight,
		DockBottom,
		DockLeftAutoHide,
		DockRightAutoHide,
		DockBottomAutoHide
	}

	public class DockContent : Form
	{
		internal TabPage page = new TabPage();
		internal Button button;
		internal DockState dockState;
		internal DockPanel dockPanel;
		private Form mdiParent;
		private DockAreas dockableAreas = DockAreas.Document | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockBottom;

		public DockContent()
		{
			page.Tag = this;
		}

		// Kept here and not handed to Form: the panel hosts the content in a tab, MDI child or not.
		public new Form MdiParent
		{
			get { return mdiParent; }
			set { mdiParent = value; }
		}

		public DockAreas DockableAreas
		{
			get { return dockableAreas; }
			set { dockableAreas = value; }
		}

		public DockPanel DockPanel
		{
			get { return dockPanel; }
		}

		public DockState DockState
		{
			get { return dockState; }
			set
			{
				if (dockPanel == null)
					dockState = value;
				else
					dockPanel.SetState(this, value);
			}
		}

		public string TabText
		{
			get { return page.Text; }
			set
			{
				page.Text = value;
				if (button != null)
					button.Text = value;
			}
		}

		public string ToolTipText
		{
			get { return page.ToolTipText; }
			set { page.ToolTipText = value; }
		}

		public void Show(DockPanel panel)
		{
			panel.Add(this);
		}
	}

	public class DockPanel : Panel
	{
		private TabControl documents = new TabControl();
		private TabControl[] areas = new TabControl[3];
		private FlowLayoutPanel[] strips = new FlowLayoutPanel[3];
		private ArrayList contents = new ArrayList();
		private DockContent activeContent, activeAutoHideContent, lastDocument;

		public event EventHandler ActiveDocumentChanged;

		public DockPanel()
		{
			DockStyle[] edges = { DockStyle.Left, DockStyle.Right, DockStyle.Bottom };
			Init(documents, DockStyle.Fill);
			for (int i = 0; i < 3; i++)
			{
				areas[i] = new TabControl();
				Init(areas[i], edges[i]);
				areas[i].Width = 220;
				areas[i].Height = 160;
				strips[i] = new FlowLayoutPanel();
				strips[i].Dock = edges[i];
				strips[i].FlowDirection = i < 2 ? FlowDirection.TopDown : FlowDirection.LeftToRight;
				strips[i].AutoSize = true;
				strips[i].Visible = false;
				Controls.Add(strips[i]);
			}
		}

		private void Init(TabControl tabs, DockStyle dock)
		{
			tabs.Dock = dock;
			tabs.ShowToolTips = true;
			tabs.Visible = dock == DockStyle.Fill;
			tabs.SelectedIndexChanged += delegate
			{
				if (tabs.SelectedTab != null)
					activeContent = (DockContent)tabs.SelectedTab.Tag;
				CheckDocument();
			};
			tabs.MouseDoubleClick += delegate(object sender, MouseEventArgs e)
			{
				for (int i = 0; i < tabs.TabCount; i++)
					if (tabs.GetTabRect(i).Contains(e.Location))
					{
						((DockContent)tabs.TabPages[i].Tag).Close();
						return;
					}
			};
			Controls.Add(tabs);
		}

		// Auto-hidden contents are not among the panel's controls, so each content is disposed here.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				foreach (DockContent content in contents.ToArray())
					content.Dispose();
			base.Dispose(disposing);
		}

		public DockContent ActiveDocument
		{
			get { return documents.SelectedTab == null ? null : (DockContent)documents.SelectedTab.Tag; }
		}

		public DockContent ActiveContent
		{
			get { return activeContent; }
		}

		public IList Contents
		{
			get { return ArrayList.ReadOnly(contents); }
		}

		// The auto-hidden content that is brought out beside its strip; null when none is.
		public DockContent ActiveAutoHideContent
		{
			get { return activeAutoHideContent; }
			set
			{
				DockContent old = activeAutoHideContent;
				activeAutoHideContent = value;
				if (old != null && old.dockState >= DockState.DockLeftAutoHide)
				{
					// Sliding back keeps the content's button on its strip.
					Unplace(old);
					strips[((int)old.dockState - 2) % 3].Controls.Add(old.button);
				}
				if (value != null)
					Place(value, areas[((int)value.dockState - 2) % 3]);
				UpdateAreas();
			}
		}

		internal void Add(DockContent content)
		{
			if (!contents.Contains(content))
			{
				content.TopLevel = false;
				content.FormBorderStyle = FormBorderStyle.None;
				content.Dock = DockStyle.Fill;
				content.page.Controls.Add(content);
				content.dockPanel = this;
				contents.Add(content);
				Watch(content, content);
				content.Disposed += delegate { Remove(content); };
				content.Show();
				int first = 0;
				while (((int)content.DockableAreas & (1 << first)) == 0 && first < 3)
					first++;
				SetState(content, (DockState)(first + 1));
			}
			else if (content.dockState >= DockState.DockLeftAutoHide)
				SetState(content, content.dockState - 3);
			else
				Place(content, (TabControl)content.page.Parent);
			CheckDocument();
		}

		// A content is entered when any control in it takes the focus.
		private void Watch(Control control, DockContent content)
		{
			control.GotFocus += delegate { activeContent = content; };
			control.ControlAdded += delegate(object sender, ControlEventArgs e) { Watch(e.Control, content); };
			foreach (Control child in control.Controls)
				Watch(child, content);
		}

		internal void SetState(DockContent content, DockState state)
		{
			if (activeAutoHideContent == content)
				activeAutoHideContent = null;
			Unplace(content);
			content.dockState = state;
			if (state == DockState.Document)
				Place(content, documents);
			else if (state < DockState.DockLeftAutoHide)
				Place(content, areas[(int)state - 2]);
			else
			{
				if (content.button == null)
				{
					content.button = new Button();
					content.button.AutoSize = true;
					content.button.Text = content.TabText;
					content.button.Click += delegate
					{
						ActiveAutoHideContent = activeAutoHideContent == content ? null : content;
					};
				}
				strips[((int)state - 2) % 3].Controls.Add(content.button);
				if (activeContent == content)
					activeContent = ActiveDocument;
			}
			UpdateAreas();
			CheckDocument();
		}

		private void Place(DockContent content, TabControl tabs)
		{
			if (content.page.Parent != tabs)
				tabs.TabPages.Add(content.page);
			tabs.SelectedTab = content.page;
			activeContent = content;
		}

		private void Unplace(DockContent content)
		{
			TabControl tabs = content.page.Parent as TabControl;
			if (tabs != null)
			{
				// A neighbour is selected first: Mono shows no page when the selected one is removed.
				int index = tabs.TabPages.IndexOf(content.page);
				if (tabs.SelectedIndex == index && tabs.TabCount > 1)
					tabs.SelectedIndex = index == 0 ? 1 : index - 1;
				tabs.TabPages.Remove(content.page);
			}
			if (content.button != null && content.button.Parent != null)
				content.button.Parent.Controls.Remove(content.button);
		}

		private void Remove(DockContent content)
		{
			if (!contents.Contains(content))
				return;
			contents.Remove(content);
			if (activeAutoHideContent == content)
				activeAutoHideContent = null;
			Unplace(content);
			if (activeContent == content)
				activeContent = ActiveDocument;
			UpdateAreas();
			CheckDocument();
		}

		private void UpdateAreas()
		{
			for (int i = 0; i < 3; i++)
			{
				areas[i].Visible = areas[i].TabCount > 0;
				strips[i].Visible = strips[i].Controls.Count > 0;
			}
		}

		private void CheckDocument()
		{
			if (ActiveDocument == lastDocument)
				return;
			lastDocument = ActiveDocument;
			if (ActiveDocumentChanged != null)
				ActiveDocumentChanged(this, EventArgs.Empty);
		}
	}
}
