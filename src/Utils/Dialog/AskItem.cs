/*
 * A single-choice dialog. The list box shows each pair's title in the order given, so its selected
 * index points straight into the stored pairs.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Lists the titles of the pairs given; PairValue is the pair picked.
    /// </summary>
    public class AskItem : Form
    {
        private List<KeyValuePair<object, string>> values_;

        public AskItem(List<KeyValuePair<object, string>> values)
        {
            InitializeComponent();
            // The caller's list is kept by reference, so changing it afterwards changes which pair
            // an index maps to.
            values_ = values;
            foreach (var pair in values)
                lbItems.Items.Add(pair.Value);
            if (values.Count > 0)
                lbItems.SelectedIndex = 0;
        }

        public KeyValuePair<object, string> PairValue
        {
            // With no items the index is -1 and the list indexer throws. For this reason the first
            // item is selected up front whenever the list is not empty.
            get { return values_[lbItems.SelectedIndex]; }
        }

        private System.Windows.Forms.ListBox lbItems;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.lbItems = new System.Windows.Forms.ListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbItems
            // 
            this.lbItems.Location = new System.Drawing.Point(12, 12);
            this.lbItems.Name = "lbItems";
            this.lbItems.Size = new System.Drawing.Size(260, 199);
            this.lbItems.TabIndex = 0;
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
            // AskItem
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.lbItems);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskItem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select";
            this.ResumeLayout(false);
        }
    }
}
