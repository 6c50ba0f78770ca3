/*
 * Creates a ListBox with optional value and display members taken from the cell's Key and Mask. It
 * wires no events and SetValue does nothing, so it never reports or shows a field value.
 */
using System.Windows.Forms;

namespace UI
{
  public class ListBoxFieldManager:FieldManager
  {
    private ListBox box;

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new ListBox();

      if (Cell.Key.Length > 0 )
      {
        box.ValueMember = Cell.Key;
      }

      if (Cell.Mask.Length > 0 )
      {
        box.DisplayMember = Cell.Mask;
      }

      return box;
    }

    public override void SetValue(object value)
    {
    }
  }
}
