/*
 * A multi-choice dialog that keeps values_ and the checked list box in step: row i of the box is
 * pair i of values_. Check state therefore maps back to pairs by position. The pairs that Values
 * returns are in the form AddValues takes, so a selection can be passed back in to check it again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Lists the titles of the pairs given, each with a check box; Values is the checked pairs in
    /// list order.
    /// </summary>
    public class AskItemList : Form
    {
        private List<KeyValuePair<object, string>> values_;

        public AskItemList(List<KeyValuePair<object, string>> values)
        {
            InitializeComponent();
            // The list is copied so that AddValues can append pairs without changing the caller's
            // list.
            values_ = values.ToList();
            foreach (var pair in values_)
                clbItems.Items.Add(pair.Value);
        }

        /// <summary>
        /// Checks the pairs given; a pair whose key is not listed yet is added with its own title.
        /// </summary>
        public void AddValues(object[] values)
        {
            // Every element must be a KeyValuePair<object, string>; any other type fails the cast
            // inside the foreach.
            foreach (KeyValuePair<object, string> pair in values)
            {
                // Keys are matched with object.Equals, so a key that is already listed checks its
                // existing row instead of adding a second one.
                int i = values_.FindIndex(x => object.Equals(x.Key, pair.Key));
                if (i < 0)
                {
                    values_.Add(pair);
                    i = clbItems.Items.Add(pair.Value);
                }
                clbItems.SetItemChecked(i, true);
            }
        }

        public object[] Values
        {
            // This Where overload passes each pair's position, which is also its row in clbItems.
            // The pairs come back boxed as object.
            get { return values_.Where((x, i) => clbItems.GetItemChecked(i)).Cast<object>().ToArray(); }
        }

        private System.Windows.Forms.CheckedListBox clbItems;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.clbItems = new System.Windows.Forms.CheckedListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // clbItems
            // 
            this.clbItems.CheckOnClick = true;
            this.clbItems.Location = new System.Drawing.Point(12, 12);
            this.clbItems.Name = "clbItems";
            this.clbItems.Size = new System.Drawing.Size(260, 199);
            this.clbItems.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(12, 226);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 226);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // AskItemList
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.clbItems);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskItemList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select";
            this.ResumeLayout(false);
        }
    }
}
