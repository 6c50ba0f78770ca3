/*
 * Edits a field in a TextBox, multiline when the style contains "multi" and limited to the cell's
 * length when that is positive. Changes are reported on Enter, or on leaving when the text differs
 * from oldValue. oldValue holds the last text set or reported, so one edit is not reported twice.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace UI
{
  public class TextBoxFieldManager:FieldManager
  {
    private TextBox box;

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new TextBox();

      if( Cell.Length > 0 )
        box.MaxLength = Cell.Length;

      if( Cell.Style.Contains("multi") )
      {
        box.Multiline = true;
      }

      if( ReadOnly )
      {
        box.ReadOnly = true;
      }
      else if (Cell.Member.Length > 0 && !ReadOnly )
      {
        box.Leave +=new EventHandler(box_Leave);
        box.KeyUp +=new KeyEventHandler(box_KeyUp);
      }
      return box;
    }

    public override void SetValue(object value)
    {
      // A value that is not a string gives null.
      box.Text = value == null ? "" : value as string;
      oldValue = box.Text;
    }

    string oldValue = "";
    private void box_KeyUp(object sender, KeyEventArgs e)
    {
      if( e.KeyCode == Keys.Return )
      {
        oldValue = box.Text;
        ValueChanged( box.Text );
      }
    }

    void box_Leave(object sender, EventArgs e)
    {
      if( box.Text != oldValue )
      {
        oldValue = box.Text;
        ValueChanged( box.Text );
      }
    }
  }
}
