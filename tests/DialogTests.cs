/*
 * Drives three dialogs through the Ui helpers: a check list whose rows carry editable notes, a
 * login form that stays open after a wrong password, and a progress window whose title, range,
 * stop button and log are checked. Each modal test passes its steps to Ui.Modal, which runs them
 * on a timer while the dialog's own modal call blocks. Assertions on the results therefore come
 * after Modal returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Utils.Dialog;
using Utils.Service;
using Utils.UI;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        [Fact]
        public void J19_CheckListDialog()
        {
            // Values 1, 2 and 3 with titles. Only 1 starts checked, and only 1 and 3 have texts,
            // so the expected Texts below still hold key 3 with its empty text.
            var dlg = new AskCheckList(KeyItem.FromArray(1, "one", 2, "two", 3, "three"), new[] { 1 }, new Dictionary<int, string> { { 1, "note" }, { 3, "" } });
            Ui.Modal<AskCheckList>(() => Assert.Equal(DialogResult.OK, dlg.ShowDialog()), d =>
            {
                var gv = Ui.Find<DataGridView>(d);
                // Checks the third row, value 3, directly in column 0, so CheckedValues becomes 1
                // and 3.
                gv[0, 2].Value = true;
                // Double-clicking column 2 of row 0 opens an AskText on value 1's note. The nested
                // Modal answers it before this outer step goes on to press Ok.
                Ui.Modal<AskText>(() => Ui.Raise(gv, "OnCellDoubleClick", new DataGridViewCellEventArgs(2, 0)),
                    a => { Assert.Equal("note", a.Value); a.Value = "changed"; Ui.Click(a, "Ok"); });
                Ui.Click(d, "Ok");
            });
            Assert.Equal(new[] { 1, 3 }, dlg.CheckedValues);
            Assert.Equal(new Dictionary<int, string> { { 1, "changed" }, { 3, "" } }, dlg.Texts);
        }

        [Fact]
        public void J20_LoginDialog()
        {
            var tries = new List<string>();
            Login.LoadUsersMethod users = () => new List<object> { new { Id = 1L, Name = "ann" }, new { Id = 2L, Name = "bob" } };
            Login.LoginUserMethod check = (id, password) => { tries.Add(id + ":" + password); return password == "right"; };
            // Two steps. The first picks bob with a wrong password and closes the message box that
            // Ok raises. The second runs on the same LoginForm, still open, and enters the right
            // password.
            Ui.Modal<LoginForm>(() => Login.Authentificate(users, check),
                f =>
                {
                    var user = Ui.Find<ComboBox>(f);
                    Assert.Equal(new object[] { "ann", "bob" }, user.Items.Cast<object>());
                    user.SelectedIndex = 1;
                    Ui.Find<TextBox>(f).Text = "wrong";
                    Ui.Modal<Form>(() => Ui.Click(f, "Ok"), m => m.Close());
                },
                f =>
                {
                    // a wrong password is told, and the dialog stays open
                    Ui.Find<TextBox>(f).Text = "right";
                    Ui.Click(f, "Ok");
                });
            // The check receives the selected user's Id, 2, so both tries are recorded as bob's.
            Assert.Equal(new[] { "2:wrong", "2:right" }, tries);
        }

        [Fact]
        public void J21_ProgressWindow()
        {
            var f = new ProgressForm();
            f.Show();
            f.Start();
            f.SetTitle("Copy {0} files", 3);
            Assert.Equal("Copy 3 files", f.Text);
            // text without arguments is shown as given
            f.Title("100% {done}");
            Assert.Equal("100% {done}", f.Text);
            f.Message("Reading {backup}.csv");
            Assert.Equal("Reading {backup}.csv", f.Controls["lblTitle"].Text);
            // without the log both buttons are whole
            Assert.True(f.ClientRectangle.Contains(f.Controls["btnClose"].Bounds));
            // Progress 205 lies inside the 200 to 210 range, so Stop stays enabled. Reaching 210
            // later disables Stop and enables Close.
            f.Range(200, 210);
            f.SetSubRange(150, 160);
            f.Progress(205);
            Assert.True(f.Controls["btnStop"].Enabled);
            ((Button)f.Controls["btnStop"]).PerformClick();
            // NeedToStop reads true once after Stop is pressed, and false on the very next read.
            Assert.True(f.NeedToStop);
            Assert.False(f.NeedToStop);
            f.UseLog = true;
            f.Log("step");
            Assert.EndsWith("step", f.Controls["teLog"].Text);
            f.Progress(210);
            Assert.False(f.Controls["btnStop"].Enabled);
            Assert.True(f.Controls["btnClose"].Enabled);
            // Abort returns true here and leaves the form hidden.
            Assert.True(f.Abort());
            Assert.False(f.Visible);
        }
    }
}
