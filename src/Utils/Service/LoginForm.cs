/*
 * A login dialog that calls loadUsers once, when it is built, and lists each user's name field. Ok
 * checks the chosen user's id and the typed password through loginUser. Fields are read by
 * reflection, so a user can be any type that has public properties with the given names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Utils.Service
{
    /// <summary>
    /// Lists the users by name; Ok closes only when loginUser accepts the chosen user's id and the
    /// password typed.
    /// </summary>
    public class LoginForm : Form
    {
        private List<object> users_;
        private Login.LoginUserMethod loginUser_;
        private string userIdField_;

        public LoginForm(Login.LoadUsersMethod loadUsers, Login.LoginUserMethod loginUser, string userIdField, string userNameField)
        {
            InitializeComponent();
            loginUser_ = loginUser;
            userIdField_ = userIdField;
            users_ = loadUsers();
            foreach (var user in users_)
                cbUser.Items.Add(string.Format("{0}", Field(user, userNameField)));
            if (users_.Count > 0)
                cbUser.SelectedIndex = 0;
        }

        /// <summary>
        /// GetProperty gives null for a name that is not a public property, so a wrong field name
        /// fails here with NullReferenceException.
        /// </summary>
        private static object Field(object item, string name)
        {
            return item.GetType().GetProperty(name).GetValue(item, null);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The id must convert to int; a value outside Int32 range makes Convert.ToInt32 throw
            // OverflowException.
            if (cbUser.SelectedIndex >= 0 && loginUser_(Convert.ToInt32(Field(users_[cbUser.SelectedIndex], userIdField_)), tbPassword.Text))
            {
                // Ok has no DialogResult of its own, so the form stays open after a failed check.
                // Setting it here closes the modal form.
                DialogResult = DialogResult.OK;
            }
            else
            {
                // This message also shows when no user is selected, for example when loadUsers
                // returned an empty list.
                MessageBox.Show("Wrong password");
            }
        }

        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.ComboBox cbUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.lblUser = new System.Windows.Forms.Label();
            this.cbUser = new System.Windows.Forms.ComboBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(12, 15);
            this.lblUser.Name = "lblUser";
            this.lblUser.Text = "User";
            // 
            // cbUser
            // 
            this.cbUser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUser.Location = new System.Drawing.Point(80, 12);
            this.cbUser.Name = "cbUser";
            this.cbUser.Size = new System.Drawing.Size(192, 21);
            this.cbUser.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 42);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(80, 39);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(192, 20);
            this.tbPassword.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(80, 70);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(197, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.cbUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
