using System;
using System.Windows.Forms;

namespace UI
{
  /// <summary>
  /// Button field whose click is wired only when the field is editable; it shows its value as the
  /// caption and reports a click as ButtonFieldManager does.
  /// </summary>
  public class CharButtonFieldManager:FieldManager
  {
    private Button box;

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new Button();

      if( Cell.Autosize.Length >0 )
      {
        box.AutoSize = true;
        // Any non-empty autosize turns sizing on; only the exact value "shrink" also lets it
        // shrink below its initial size.
        if( Cell.Autosize == "shrink" )
        {
          box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
      }

      if( ! ReadOnly )
      {
        box.Click += new EventHandler(box_Click);
      }

      return box;
    }

    void box_Click(object sender, EventArgs e)
    {
      Editor.FieldClick( Cell.Member, this );
    }

    public override void SetValue(object value)
    {
      box.Text = value == null ? String.Empty : value.ToString();
    }
  }
}
