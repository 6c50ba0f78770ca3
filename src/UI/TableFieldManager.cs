/*
 * Hosts a nested table: a GroupBox captioned by the cell's mask, holding a TableLayoutPanel that
 * the cell's own TableLayoutTemplate fills.
 */
using System.Windows.Forms;

namespace UI
{
  public class TableFieldManager:FieldManager
  {
    private GroupBox box;
    private TableLayoutPanel layout_;

    public override Control Control
    {
      get { return box; }
    }

    public TableLayoutPanel Layout
    {
      get { return layout_; }
    }

    public override Control CreateControl()
    {
      box = new GroupBox();
      box.AutoSize = true;
      box.Padding = new Padding( 5, 0, 5, 5 );
      layout_ = new TableLayoutPanel();
      box.Controls.Add( layout_ );
      layout_.Dock = DockStyle.Fill;
      layout_.AutoSize = true;
    
      if( Cell.Mask.Length > 0 )
      {
        box.Text = Cell.Mask;
      }

      if( Cell.Autosize.Length >0 )
      {
        box.AutoSize = true;
        if( Cell.Autosize == "shrink" )
        {
          box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
      }


      // Set before Make so every nested field is built read-only when this one is.
      Cell.Table.ReadOnly = ReadOnly;
      if (! Cell.Table.Make( layout_, Editor ) )
      {
        // A null control leaves the cell empty in the parent layout, though this manager still
        // stays in the parent's Fields.
        return  null;
      }

      return box;
    }

    public override void SetValue(object value)
    {
    }
  }
}
