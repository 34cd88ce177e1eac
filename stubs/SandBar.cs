// Stand-in for TD.SandBar, a toolbar library that can't be had here: a small toolbar of our own,
// with only what this program uses. Items are laid out left to right in the order they were added.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandBar
{
	public abstract class ToolbarItemBase
	{
		// The control that shows the item in the bar; null where the item keeps a space only.
		internal Control control;

		internal abstract int Width { get; }
	}

	public class ItemPadding
	{
		public int Left, Right, Top, Bottom;
	}

	// Keeps ControlWidth pixels and its padding free in the bar; the form lays its own control there.
	public class ComboBoxItem : ToolbarItemBase
	{
		private int controlWidth = 100;
		private ItemPadding padding = new ItemPadding();

		public int ControlWidth
		{
			get { return controlWidth; }
			set { controlWidth = value; }
		}

		public ItemPadding Padding
		{
			get { return padding; }
		}

		internal override int Width
		{
			get { return padding.Left + controlWidth + padding.Right; }
		}
	}

	public class ButtonItem : ToolbarItemBase
	{
		private Icon icon;

		public event EventHandler Activate;

		public ButtonItem()
		{
			Button button = new Button();
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderSize = 0;
			button.AutoSize = true;
			button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			button.TextImageRelation = TextImageRelation.ImageBeforeText;
			button.Click += delegate
			{
				if (Activate != null)
					Activate(this, EventArgs.Empty);
			};
			control = button;
		}

		public Icon Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				((Button)control).Image = value == null ? null : value.ToBitmap();
			}
		}

		public string Text
		{
			get { return control.Text; }
			set { control.Text = value; }
		}

		internal override int Width
		{
			get { return control.Width; }
		}
	}

	public class ToolbarItemCollection : IEnumerable
	{
		private ToolBar bar;
		private ArrayList items = new ArrayList();

		internal ToolbarItemCollection(ToolBar bar)
		{
			this.bar = bar;
		}

		public void AddRange(ToolbarItemBase[] range)
		{
			foreach (ToolbarItemBase item in range)
			{
				items.Add(item);
				if (item.control != null)
					bar.Controls.Add(item.control);
			}
			bar.PerformLayout();
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class ToolBar : Control
	{
		private ToolbarItemCollection buttons;
		private Guid guid;

		public ToolBar()
		{
			buttons = new ToolbarItemCollection(this);
			Dock = DockStyle.Top;
		}

		public ToolbarItemCollection Buttons
		{
			get { return buttons; }
		}

		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int x = 0;
			foreach (ToolbarItemBase item in buttons)
			{
				if (item.control != null)
					item.control.SetBounds(x, 1, item.control.Width, Height - 2);
				x += item.Width;
			}
		}
	}

	public class FlatComboBox : ComboBox
	{
		public FlatComboBox()
		{
			FlatStyle = FlatStyle.Flat;
		}
	}
}
