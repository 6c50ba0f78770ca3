/*
 * Binds a layout template to one object of type T. The template builds controls into a
 * TableLayoutPanel, Fill copies values from Current into the fields, and edits come back through
 * UpdateValue. Reads and writes go through DBMapper when T is mapped, and through the delegates
 * otherwise. Current must be set before filling.
 */
using System.Windows.Forms;

namespace UI
{
	public class TableLayoutEditor<T> : ITableLayoutEditor where T : new()
	{
		public delegate void ButtonClickDelegate(T item, string name, FieldManager field);
		public delegate object GetFieldDelegate(T item, string name, FieldManager field);
		public delegate void SaveFieldDelegate(T item, object newValue, FieldManager field);

		/// <summary>
		/// Passes the click to ButtonClick with the current object; nothing happens when no handler
		/// is set.
		/// </summary>
		public void FieldClick(string name, FieldManager field)
        {
			if (ButtonClick != null)
				ButtonClick(Current, name, field);
        }

		public void SetTooltip(Control control, string text)
        {
			if (control != null)
				tooltip.SetToolTip(control, text);
        }

		public SaveFieldDelegate SaveField { get; set; }
		public GetFieldDelegate GetField { get; set; }

		public ButtonClickDelegate ButtonClick { get; set; }

		private ToolTip tooltip = new ToolTip();

		public void UpdateValue(object value, FieldManager field)
		{
			// Mapped types get the value in Current's property and are saved through DBMapper;
			// SaveField is used only when the member is not mapped.
			if (DBMapper.MapStorage.IsMapped(typeof(T)))
			{
				DBMapper.MappedProperty mp = DBMapper.MapStorage.Get<T>().GetByPropertyName(field.Cell.Member);
				if (mp != null)
				{
					mp.Property.SetValue(Current, value, null);
					DBMapper.Service.Saver.Update<T>(Current, new DBMapper.MappedProperty[] { mp });
					return;
				}
			}

			if (SaveField != null)
				SaveField(Current, value, field);
		}

		TableLayoutTemplate template_ = new TableLayoutTemplate();
		public TableLayoutTemplate Template
		{
			get { return template_;  }
		}
		 
		/// <summary>
		/// Replaces the template outright, so fields from an earlier layout are no longer reached
		/// by Fill().
		/// </summary>
		public bool LoadTemplate(string xml)
        {
			template_ = new TableLayoutTemplate();
			return template_.Load(xml);
		}

		public bool CreateLayout(TableLayoutPanel layout)
		{
			return template_.Make(layout, this);
		}

		public T Current { get; set; }

		public void Fill(FieldManager field)
        {
			Fill(new FieldManager[] { field });
        }

		/// <summary>
		/// A field's own GetValue wins. Otherwise the display property is read through GetField
		/// when it is set, or else through DBMapper by name. Fields with neither a getter nor a
		/// property name keep their current content.
		/// </summary>
		public void Fill(FieldManager[] fields)
		{
			foreach (FieldManager field in fields)
			{
				if (field.GetValue != null)
				{
					object value = field.GetValue(Current, field);
					field.SetValue(value);
				}
				else
				if (field.DisplayPropertyName.Length > 0)
				{
					object value = GetField == null ? DBMapper.MapStorage.GetPropertyValue(Current, field.DisplayPropertyName) : GetField(Current, field.DisplayPropertyName, field);
					field.SetValue(value);
				}
			}
		}

		public void Fill()
		{
			Fill(template_.AllFields.ToArray());
		}
	}
}
