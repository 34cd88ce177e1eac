// Plain stand-in for Dev4Arabs.OfficeMenus, a menu renderer that can't be had here. It draws
// nothing: Start leaves the form's menus as Windows Forms draws them.
using System.ComponentModel;
using System.Windows.Forms;

namespace Dev4Arabs
{
	public class OfficeMenus : Component
	{
		private ImageList imageList;

		public OfficeMenus(IContainer container)
		{
			container.Add(this);
		}

		public ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; }
		}

		public void Start(Form form)
		{
		}
	}
}
