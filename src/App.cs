// Stand-in for the host program's application class, which this library is a part of: only the
// icon that the login dialog reads.
using System.Drawing;

namespace TELBELIA
{
	/// <summary>
	/// Icon is null until the caller sets it.
	/// </summary>
	public static class App
	{
		public static Icon Icon { get; set; }
	}
}
