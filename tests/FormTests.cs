/*
 * Builds WinForms editors from an HTML-like table template and checks three things: the control
 * each cell type makes, how the cells lay out, and how they bind to an Item. Editor loads the
 * template into an ItemEditor, lays it out on a shown form and records every SaveField call as
 * Member=value, so tests can compare what the editor wrote back. ItemEditor supplies the Kinds
 * list that the combo cell names in its items attribute. The signature test draws with raised
 * mouse events and checks the saved image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using UI;
using Utils.Dialog;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plain bound object; each property is the member of one template cell.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }
        public bool Flag { get; set; }
        public bool On { get; set; }
        public string Code { get; set; }
        public int Kind { get; set; }
        public DateTime? Born { get; set; }
        public string Sign { get; set; }
        public string Note { get; set; }
    }

    public class ItemEditor : TableLayoutEditor<Item>
    {
        /// <summary>
        /// Named by the kind cell's items attribute. Key 2 is the second entry, so an Item with
        /// Kind 2 selects combo index 1.
        /// </summary>
        public List<KeyValuePair<object, string>> Kinds
        {
            get { return new List<KeyValuePair<object, string>> { new KeyValuePair<object, string>(1, "one"), new KeyValuePair<object, string>(2, "two") }; }
        }
    }

    public class FormTests
    {
        /// <summary>
        /// The date cell is expected to become a Button and the nested table a GroupBox. The style
        /// attribute makes note read-only and secret hidden.
        /// </summary>
        const string Template = @"<table>
  <tr><td>Name</td><td type='text' member='Name' name='name' width='120' height='40'></td></tr>
  <tr><td type='checkbox' member='Flag' name='flag'>Flag</td><td type='radio' member='On' name='on'>On</td></tr>
  <tr><td type='mask' member='Code' mask='000' name='code'></td><td type='combo' member='Kind' items='Kinds' name='kind'></td></tr>
  <tr><td type='date' member='Born' name='born'></td><td type='button' member='Go' mask='Go' name='go' tooltip='Press'></td></tr>
  <tr><td type='charbutton' member='Sign' name='sign'></td><td type='list' name='list'></td></tr>
  <tr><td type='listbox' name='list2'></td><td type='table' colspan='2' name='inner' mask='Inner'>
    <table><tr><td type='text' member='Note' name='note' style='readonly'></td><td type='text' name='secret' style='hidden'></td></tr></table>
  </td></tr>
</table>";

        /// <summary>
        /// An editor with the template laid out on a shown form; saved gets each SaveField call.
        /// </summary>
        static ItemEditor Editor(Item current, List<string> saved)
        {
            var editor = new ItemEditor { Current = current };
            // Records the bound cell's Member with the value, so a name edit arrives as Name=Bob.
            editor.SaveField = (item, value, field) => saved.Add(field.Cell.Member + "=" + value);
            Assert.True(editor.LoadTemplate(Template));
            var form = new Form();
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill };
            form.Controls.Add(layout);
            Assert.True(editor.CreateLayout(layout));
            // Shown before returning, because a WinForms control only reads as Visible when its
            // parent form is shown.
            form.Show();
            return editor;
        }

        [Fact]
        public void J15_SignaturePad()
        {
            var pic = new PictureBox { Width = 400, Height = 100 };
            var pad = new SignPad(pic);
            // A left-button stroke from (20,20) to (300,80) on the 400 by 100 box.
            Ui.Raise(pic, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0));
            Ui.Raise(pic, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 300, 80, 0));
            Ui.Raise(pic, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 300, 80, 0));
            var signed = (Bitmap)SignPad.Load(pad.Save());
            // The saved image is half the box's size. The stroke passes (160,50) in the box, which
            // lands at (80,25) in the image, where a dark pixel is expected.
            Assert.Equal(new Size(200, 50), signed.Size);
            Assert.True(signed.GetPixel(80, 25).GetBrightness() < 0.5f);
            pad.Clear();
            // After Clear, the same pixel is bright again.
            Assert.True(((Bitmap)SignPad.Load(pad.Save())).GetPixel(80, 25).GetBrightness() > 0.9f);
        }

        [Fact]
        public void J16_FormFromMarkup()
        {
            var t = Editor(new Item(), new List<string>()).Template;
            var expected = new Dictionary<string, Type>
            {
                { "name", typeof(TextBox) }, { "flag", typeof(CheckBox) }, { "on", typeof(RadioButton) },
                { "code", typeof(MaskedTextBox) }, { "kind", typeof(ComboBox) }, { "born", typeof(Button) },
                { "go", typeof(Button) }, { "sign", typeof(Button) }, { "list", typeof(ListBox) },
                { "list2", typeof(ListBox) }, { "inner", typeof(GroupBox) }, { "note", typeof(TextBox) },
            };
            foreach (var e in expected)
                Assert.IsType(e.Value, t.GetControl(e.Key));
            // The name is given in capitals, and the test still expects GetField to find the inner
            // table.
            Assert.IsType<TableFieldManager>(t.GetField("INNER"));
            Assert.Equal(14, t.AllFields.Count);
            Assert.True(((TextBox)t.GetControl("note")).ReadOnly);
            Assert.False(t.GetControl("secret").Visible);
            Assert.True(t.GetControl("name").Visible);
            // The width and height attributes become the control's minimum size.
            Assert.Equal(new Size(120, 40), t.GetControl("name").MinimumSize);

            int clicks = 0;
            t.Click("go", (s, e) => clicks++);
            t.GetButton("go").PerformClick();
            Assert.Equal(1, clicks);
            // GetButton returns null for a name whose control is not a button.
            Assert.Null(t.GetButton("name"));
        }

        [Fact]
        public void Template_ColspanUnknownTypeAndReadOnly()
        {
            var t = new TableLayoutTemplate { ReadOnly = true };
            Assert.False(t.Load("<div></div>"));
            // Row one holds a bogus cell and two text cells. Row two holds a text cell spanning
            // three columns. Row three holds a button with inner text and an unnamed nested table.
            Assert.True(t.Load("<table><tr><td type='bogus'></td><td type='text' name='after'/><td type='text' name='next'/></tr>"
                + "<tr><td type='text' colspan='3' name='wide'></td></tr>"
                + "<tr><td type='button' member='Print' name='print'>Print</td>"
                + "<td type='table'><table><tr><td type='text' name='inner'></td></tr></table></td></tr></table>"));
            var layout = new TableLayoutPanel();
            // Make builds the controls into the layout for the given editor. Load returned false
            // just above, for markup whose root is not a table.
            Assert.True(t.Make(layout, new ItemEditor()));
            // the unknown cell stays empty and adds no field, but takes its column; an empty cell
            // ends where it stands
            Assert.Equal(5, t.Fields.Count);
            // The bogus cell keeps column 0, so after and next land in columns 1 and 2, and wide's
            // span of 3 sets ColumnCount to 3.
            Assert.Equal(1, layout.GetColumn(t.GetControl("after")));
            Assert.Equal(2, layout.GetColumn(t.GetControl("next")));
            Assert.Equal(3, layout.GetColumnSpan(t.GetControl("wide")));
            Assert.Equal(3, layout.ColumnCount);
            // The cell's inner text becomes the button caption.
            Assert.Equal("Print", t.GetButton("print").Text);
            // a read-only table makes the fields of its nested tables read-only too
            Assert.True(t.AllFields.All(f => f.ReadOnly));
            Assert.True(((TextBox)t.GetControl("inner")).ReadOnly);
        }

        [Fact]
        public void J17_BindingAFormToAnItem()
        {
            var saved = new List<string>();
            // Kind 2 should select combo index 1, and the born button should show the date as
            // month/day/year text.
            var editor = Editor(new Item { Name = "Ann", Flag = true, On = true, Code = "123", Kind = 2, Born = new DateTime(2020, 5, 1), Sign = "S", Note = "n" }, saved);
            editor.Fill();
            var t = editor.Template;
            Assert.Equal("Ann", t.GetControl("name").Text);
            Assert.True(((CheckBox)t.GetControl("flag")).Checked);
            Assert.True(((RadioButton)t.GetControl("on")).Checked);
            Assert.Equal(1, ((ComboBox)t.GetControl("kind")).SelectedIndex);
            Assert.Equal("05/01/2020", t.GetControl("born").Text);
            Assert.Equal("S", t.GetControl("sign").Text);
            Assert.Equal("n", t.GetControl("note").Text);
            // Fill only loads the controls and reports nothing through SaveField.
            Assert.Empty(saved);

            t.GetControl("name").Text = "Bob";
            // Leaving the box is what reports the text edit.
            Ui.Raise(t.GetControl("name"), "OnLeave", EventArgs.Empty);
            Assert.Equal(new[] { "Name=Bob" }, saved);
        }

        [Fact]
        public void Editor_FieldsReportEdits()
        {
            var saved = new List<string>();
            var clicked = new List<string>();
            var editor = Editor(new Item(), saved);
            // ButtonClick receives the cell's member, Go or Sign, not the control's name.
            editor.ButtonClick = (item, name, field) => clicked.Add(name);
            editor.Fill();
            var t = editor.Template;
            ((CheckBox)t.GetControl("flag")).Checked = true;
            ((RadioButton)t.GetControl("on")).Checked = true;
            ((ComboBox)t.GetControl("kind")).SelectedIndex = 0;
            t.GetControl("code").Text = "42";
            // The masked box reports its text on Return. The check box, radio button and combo
            // reported as soon as they changed, in that order. Kind=1 is the key behind combo
            // index 0.
            Ui.Raise(t.GetControl("code"), "OnKeyUp", new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "Flag=True", "On=True", "Kind=1", "Code=42" }, saved);

            t.GetButton("go").PerformClick();
            t.GetButton("sign").PerformClick();
            Assert.Equal(new[] { "Go", "Sign" }, clicked);
            // The tooltip attribute ends up in the editor's private tooltip field, which is read
            // here by reflection.
            Assert.Equal("Press", Ui.Field<ToolTip>(editor, "tooltip").GetToolTip(t.GetControl("go")));
        }

        [Fact]
        public void Editor_PerFieldValueAndDateDialog()
        {
            var saved = new List<string>();
            var editor = Editor(new Item { Name = "Ann" }, saved);
            var name = editor.Template.GetField("name");
            // A per-field GetValue replaces reading the member. A per-field SaveValue takes the
            // edit in place of the editor's SaveField, so saved stays empty.
            name.GetValue = (item, field) => "from GetValue";
            object ownSave = null;
            name.SaveValue = (value, field) => ownSave = value;
            editor.Fill();
            Assert.Equal("from GetValue", name.Control.Text);
            name.Control.Text = "typed";
            Ui.Raise(name.Control, "OnLeave", EventArgs.Empty);
            Assert.Equal("typed", ownSave);
            Assert.Empty(saved);

            // with no date set, the dialog also offers no date
            var born = editor.Template.GetButton("born");
            // Ticking the visible check box and pressing Ok records Born with an empty value.
            Ui.Modal<AskDate>(born.PerformClick, d => { Ui.Find<CheckBox>(d, c => c.Visible).Checked = true; Ui.Click(d, "Ok"); });
            // Setting a date saves it as the DateTime's own string, and the button shows it as
            // month/day/year.
            Ui.Modal<AskDate>(born.PerformClick, d => { d.Date = new DateTime(2021, 3, 4); Ui.Click(d, "Ok"); });
            Assert.Equal(new[] { "Born=", "Born=" + new DateTime(2021, 3, 4) }, saved);
            Assert.Equal("03/04/2021", born.Text);
        }
    }
}
