/*
 * Shows a field as an autosized RadioButton captioned with the cell text. Unlike the check box it
 * stays enabled when read-only; it just gets no handler.
 */
using System;
using System.Windows.Forms;

namespace UI
{
  /// <summary>
  /// Radio field that takes and reports its value as CheckboxFieldManager does.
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

    /// <summary>
    /// Set while SetValue changes Checked, so that programmatic change is not reported back through
    /// ValueChanged.
    /// </summary>
    private bool blocked;
    void box_CheckedChanged(object sender, EventArgs e)
    {
      if (!blocked)
        ValueChanged(box.Checked);
    }


    public override void SetValue(object value)
    {
      blocked = true;
      bool? check = CheckboxFieldManager.ToChecked(value);
      if (check != null)
        box.Checked = check.Value;
      blocked = false;
    }
  }
}
