/*
 * A modal date dialog. The picker holds the date, and the No date check box makes Date read as
 * null and disables the picker while checked. The check box is shown only when UseEmpty is on.
 */
using System;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Asks for a date. With UseEmpty the user may also choose no date, and Date then comes back
    /// null.
    /// </summary>
    public class AskDate : Form
    {
        public AskDate()
        {
            InitializeComponent();
        }

        private bool useEmpty_;
        public bool UseEmpty
        {
            get { return useEmpty_; }
            set
            {
                useEmpty_ = value;
                // The box starts hidden in InitializeComponent. Without UseEmpty, Date ignores its
                // state even if it is checked.
                cbEmpty.Visible = value;
            }
        }

        public DateTime? Date
        {
            // Only the date part is returned, so a picker value of 14:30 reads back as midnight.
            get { return useEmpty_ && cbEmpty.Checked ? (DateTime?)null : dtDate.Value.Date; }
            set
            {
                cbEmpty.Checked = value == null;
                // A date earlier than the picker's MinDate still clears the box but leaves the
                // picker at its current value. Null only checks the box.
                if (value != null && value.Value >= dtDate.MinDate)
                    dtDate.Value = value.Value;
            }
        }

        private void cbEmpty_CheckedChanged(object sender, EventArgs e)
        {
            dtDate.Enabled = !cbEmpty.Checked;
        }

        private System.Windows.Forms.DateTimePicker dtDate;
        private System.Windows.Forms.CheckBox cbEmpty;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.dtDate = new System.Windows.Forms.DateTimePicker();
            this.cbEmpty = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // dtDate
            // 
            this.dtDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtDate.Location = new System.Drawing.Point(12, 12);
            this.dtDate.Name = "dtDate";
            this.dtDate.Size = new System.Drawing.Size(200, 20);
            this.dtDate.TabIndex = 0;
            // 
            // cbEmpty
            // 
            this.cbEmpty.AutoSize = true;
            this.cbEmpty.Location = new System.Drawing.Point(12, 40);
            this.cbEmpty.Name = "cbEmpty";
            this.cbEmpty.Size = new System.Drawing.Size(66, 17);
            this.cbEmpty.TabIndex = 1;
            this.cbEmpty.Text = "No date";
            this.cbEmpty.Visible = false;
            this.cbEmpty.CheckedChanged += new System.EventHandler(this.cbEmpty_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(12, 68);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Ok";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // AskDate
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 103);
            this.Controls.Add(this.dtDate);
            this.Controls.Add(this.cbEmpty);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskDate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Date";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
