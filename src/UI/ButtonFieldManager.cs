/*
 * Builds a Button for a layout cell. It reports clicks to the editor by member name instead of
 * pushing a value. The caption comes from the cell's mask or text at creation. SetValue later
 * replaces the caption with the value's text, formatting dates by the mask or as MM/dd/yyyy.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace UI
{
  public class ButtonFieldManager:FieldManager
  {
    private Button box;


    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new Button();
      // The mask serves as a fixed caption here and wins over Text. Text is used only when the
      // cell is bound to a member.
      if( Cell.Mask.Length > 0 )
      {
        box.Text = Cell.Mask;
      }
      else if( Cell.Member.Length > 0 )
      {
        box.Text = Cell.Text;
      }

      if( Cell.Image.Length > 0 )
      {
        box.Image = new Bitmap( Cell.Image );
      }

      if( Cell.Autosize.Length >0 )
      {
        box.AutoSize = true;
        if( Cell.Autosize == "shrink" )
        {
          box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
      }

      // With no member, or in read-only mode, the button gets no handler, so clicks do nothing.
      if( Cell.Member.Length > 0 && !ReadOnly)
      {
        box.Click += new EventHandler(box_Click);
      }

      if( Cell.ToolTip.Length > 0 )
      {
        Editor.SetTooltip(box, Cell.ToolTip);
      }

      return box;
    }

    void box_Click(object sender, EventArgs e)
    {
      Editor.FieldClick( Cell.Member, this );
    }



    public override void SetValue(object value)
    {
      if( value != null )
      {
        if( value.GetType() == typeof( DateTime )  || value.GetType() == typeof( DateTime? ) )
        {
          // For a date the mask is a .NET date format string; with no mask the date shows as
          // month/day/year.
          box.Text = ((DateTime?)(value)).Value.ToString(
            String.IsNullOrEmpty(Cell.Mask) ? "MM/dd/yyyy" : Cell.Mask);
          return;
        }
      }
      box.Text = value == null ? String.Empty : value.ToString();

    }
  }
}
