/*
 * Base for one cell in a template-driven layout: a subclass builds its control and shows values,
 * while the editor fills and stores them. Values reach the control through GetValue or the
 * editor's Fill. Changes leave through SaveValue when it is set, otherwise through the editor's
 * UpdateValue.
 */
using System.Windows.Forms;

namespace UI
{
	public abstract class FieldManager
	{
		public delegate object GetValueDelegate(object item, FieldManager field);
		public GetValueDelegate GetValue { get; set; }

		public delegate void SaveValueDelegate(object newValue, FieldManager field);

		public SaveValueDelegate SaveValue { get; set; }

		public void Fill()
        {
			Editor.Fill(this);
        }
		public ITableLayoutEditor Editor { get; set; }

		public bool ReadOnly { get; set; }

		public abstract void SetValue(object value);

		public TableLayoutTemplate.CellLayoutTemplate Cell { get; set; }

		public abstract Control CreateControl();

		public abstract Control Control { get; }

		/// <summary>
		/// Prefers the cell's Display name and falls back to its Member. With no Cell it is empty,
		/// which makes Fill skip the field unless GetValue is set.
		/// </summary>
		public string DisplayPropertyName
		{
			get { return Cell != null ? (Cell.Display.Length > 0 ? Cell.Display : Cell.Member) : string.Empty; }
		}

		public void SaveFieldValue(object item)
		{
			if (SaveValue != null)
				SaveValue(item, this);
		}

		public void ValueChanged(object newValue)
        {
			if (SaveValue != null)
				SaveValue(newValue, this);
			else
				Editor.UpdateValue(newValue, this);
        }
	}
}
