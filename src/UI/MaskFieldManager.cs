/*
 * Edits text through a MaskedTextBox using the cell's mask. Changes are reported on Enter, or on
 * leaving when the text differs from oldValue, which tracks the last text set or reported.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace UI
{
  public class MaskFieldManager:FieldManager
  {
    private MaskedTextBox box;
    string oldValue = "";

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new MaskedTextBox();
      box.Mask = Cell.Mask;
      
      if( Cell.Length > 0 )
        box.MaxLength = Cell.Length;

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

    void box_KeyUp(object sender, KeyEventArgs e)
    {
      if( e.KeyCode == Keys.Return )
      {
        oldValue = box.Text;
        // Hyphens and spaces are trimmed from both ends, e.g. "-12-3 " is reported as "12-3".
        // oldValue keeps the untrimmed text.
        ValueChanged( box.Text.Trim("- ".ToCharArray()) );
      }
    }

    void box_Leave(object sender, EventArgs e)
    {
      if( box.Text != oldValue )
      {
        oldValue = box.Text;
        ValueChanged( box.Text.Trim("- ".ToCharArray()) );
      }
    }

    public override void SetValue(object value)
    {
      // A value that is not a string gives null.
      box.Text = value == null ? string.Empty : (value as string);
      oldValue = box.Text;
    }
  }
}
