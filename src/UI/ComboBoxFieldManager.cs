/*
 * Shows a DropDownList ComboBox whose entries are key/value pairs read by reflection from an
 * Editor property named in Cell.Items. A selection reports the chosen pair's key. SetValue selects
 * by key, and the blocked flag keeps that selection from being reported back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace UI
{
  public class ComboBoxFieldManager:FieldManager
  {
    private ComboBox box;
    private List<KeyValuePair<object, string>> items = new List<KeyValuePair<object,string>>();

    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new ComboBox();
      box.DropDownStyle = ComboBoxStyle.DropDownList;
      if (Cell.Member.Length > 0 && !ReadOnly)
      {
        box.SelectedIndexChanged += new EventHandler(box_SelectedIndexChanged);
      }

      if (Cell.Items.Length > 0)
      {
        // The property must hold a List<KeyValuePair<object,string>>, or the cast below throws. A
        // missing property leaves the list empty.
        PropertyInfo p = Editor.GetType().GetProperty(Cell.Items);
        if (p != null)
        {
          items = (List<KeyValuePair<object,string>>)p.GetValue(Editor);
          // Items are added in list order, so a ComboBox index is also an index into items.
          foreach (KeyValuePair<object, string> item in items)
          {
            box.Items.Add(item);
          }
        }
      }
      box.ValueMember = Cell.Key.Length > 0 ? Cell.Key : "Key";
      box.DisplayMember = Cell.Mask.Length > 0 ? Cell.Mask : "Value";
      return box;
    }

    void box_SelectedIndexChanged(object sender, EventArgs e)
    {
      if(! blocked)
        ValueChanged( items[box.SelectedIndex].Key );
    }

    bool blocked;
    public override void SetValue(object value)
    {
      blocked = true;
      if (value == null)
      {
        box.SelectedIndex = -1;
      }
      else
      {
        // Matches with the key's Equals. A value with no matching key gives -1, which clears the
        // selection.
        box.SelectedIndex = items.FindIndex((x) => x.Key != null && x.Key.Equals(value));
      }
      blocked = false;
    }
  }
}
