/*
 * Holds one item's font, text and colors, black on white by default.
 */
using System.Drawing;

public class DrawUnit
{
	public Font Font;
	public Color BackColor = Color.White;
	public Color ForeColor = Color.Black;
	public string Text = "";

	public DrawUnit() { }
}
