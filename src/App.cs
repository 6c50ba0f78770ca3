using System.Drawing;

namespace TELBELIA
{
	/// <summary>
	/// The host program's application class, of which the library reads only the icon for its
	/// dialogs; null until the caller sets it.
	/// </summary>
	public static class App
	{
		public static Icon Icon { get; set; }
	}
}
