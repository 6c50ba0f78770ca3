/*
 * Shows a cell as a label whose text starts as the cell's text and is later replaced by SetValue.
 */
using System.Windows.Forms;

namespace UI
{
	public class LabelFieldManager : FieldManager
    {
		Label box;

		public override Control Control
        {
            get
            {
				return box;
            }
        }


		/// <summary>
		/// Must run before SetValue, which writes to the label created here. An Align of "center"
		/// or "right" changes the alignment; any other value stays left.
		/// </summary>
		public override Control CreateControl()
		{
			box = new Label();
		
			box.Text = Cell.Text;
			box.AutoSize = true;
			box.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			if (Cell.Align == "center")
				box.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			else if (Cell.Align == "right")
				box.TextAlign = System.Drawing.ContentAlignment.MiddleRight;


			return box;
		}
		public override void SetValue(object value)
		{
			box.Text = value == null ? "" : value.ToString();
		}
	}
}
