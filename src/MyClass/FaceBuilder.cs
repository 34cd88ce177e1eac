/*
 * Abstract base declaring four menu-building steps, main, left, right and bottom, for subclasses
 * to implement.
 */
namespace Browser.Net.MyClass
{
	/// <summary>
	/// FaceBuilder 的构要说明。
	/// </summary>
	public abstract class FaceBuilder
	{
		public abstract void MainMenu();
		public abstract void LeftMenu();
		public abstract void RightMenu();
		public abstract void BottomMenu();


	}
}
