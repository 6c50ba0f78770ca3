/*
 * Shows a date as a button whose caption is the date in MM/dd/yyyy and whose Tag holds the value
 * itself. Clicking opens an AskDate dialog. On OK the chosen date, without its time part, is
 * reported and then shown.
 */
using System;
using System.Windows.Forms;

using Utils.Dialog;

namespace UI
{
  public class DateFieldManager:FieldManager
  {
    private Button box;
    public override Control Control
    {
      get { return box; }
    }

    public override Control CreateControl()
    {
      box = new Button();


      if( Cell.Autosize.Length > 0 )
      {
        box.AutoSize = true;
        if( Cell.Autosize == "shrink" )
        {
          box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }
      }

      if( Cell.Member.Length > 0 && !ReadOnly )
      {
        box.Click += new EventHandler(box_Click);
      }

      return box;
    }

    void box_Click(object sender, EventArgs e)
    {
      // A Tag that is not a DateTime gives null, so the dialog starts on today and allows an empty
      // answer.
      DateTime? d = box.Tag as DateTime?;
      AskDate dialog = new AskDate();

      if( d == null || d.GetType() == typeof(DateTime?) )
      {
        dialog.UseEmpty = true;
      }

      dialog.Date = d == null ? DateTime.Today : d.Value.Date ;

      if( dialog.ShowDialog() == DialogResult.OK )
      {
        // Keeps only the date part, so any time of day from the dialog is dropped.
        DateTime? v = dialog.Date == null ? null : new DateTime?(((DateTime) dialog.Date).Date);
        ValueChanged(v);
        SetValue(v);
      }
    }

    public override void SetValue(object value)
    {
      // A non-null value must be a DateTime, or the cast throws.
      box.Text = value == null ? string.Empty : ((DateTime?)(value)).Value.ToString("MM/dd/yyyy");
      box.Tag = value;
    }
  }
}
