using System;
using System.Windows.Forms;

using New.Data;
using New.Common;

namespace UI
{
  /// <summary>
  /// Radio field; both the change handler and SetValue are empty, so it neither shows nor reports a
  /// value.
  /// </summary>
  public class RadioFieldManager:FieldManager
  {
    private RadioButton box;

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new RadioButton();
      box.Text = Cell.Text;
      box.AutoSize = true;

      if (!ReadOnly)
      {
        box.CheckedChanged += new EventHandler(box_CheckedChanged);
      }
      return box;
    }

    void box_CheckedChanged(object sender, EventArgs e)
    {
    }


    public override void SetValue(object value)
    {
    }
  }
}
