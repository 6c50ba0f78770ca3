/*
 * Shows a bool field as an autosized CheckBox captioned with the cell text, disabled when
 * read-only. Values come in through SetValue, converted by ToChecked, and user toggles go out
 * through ValueChanged. The blocked flag keeps the two apart, so setting a value is not echoed
 * back as a change.
 */
using System;
using System.Windows.Forms;


namespace UI
{
  public class CheckboxFieldManager:FieldManager
  {
    private CheckBox box;

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new CheckBox();
      box.Text = Cell.Text;
      box.AutoSize = true;

      if( !ReadOnly )
      {
        box.CheckedChanged += new EventHandler(box_CheckedChanged);
      }
      box.Enabled = ! ReadOnly;

      return box;
    }

    /// <summary>
    /// True only while SetValue is setting Checked, which raises CheckedChanged synchronously.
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
      bool? check = ToChecked( value );
      // A null result from ToChecked keeps the current check state.
      if( check != null )
      {
        box.Checked = check.Value;
      }
      blocked = false;
    }

    /// <summary>
    /// Null clears the box and unknown types give null, which leaves it unchanged; numbers are
    /// checked when they are non-zero, for example 2 gives true and 0 gives false.
    /// </summary>
    internal static bool? ToChecked( object value )
    {
      if( value == null )
      {
        return false;
      }
      else if( value.GetType() == typeof( bool ))
      {
        return (bool)value;
      }
      else if( value.GetType() == typeof( bool? ))
      {
        return ((bool?)value).Value;
      }
      else if( value is int || value is uint || value is sbyte || value is byte || value is short || value is ushort
       || value is long || value is ulong || value is float || value is double || value is decimal )
      {
        // Covers every built-in numeric type; anything else, such as a string, falls through to
        // null.
        return Convert.ToBoolean( value );
      }
      return null;
    }
  }
}
