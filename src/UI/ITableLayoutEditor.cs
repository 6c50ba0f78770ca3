using System.Windows.Forms;

namespace UI
{
	/// <summary>
	/// What the field managers call on the editor that binds them to an item.
	/// </summary>
	public interface ITableLayoutEditor
	{
		void SetTooltip(Control control, string text);
		void FieldClick(string name, FieldManager field);
		void UpdateValue(object value, FieldManager field);
		void Fill(FieldManager field);
	}
}
