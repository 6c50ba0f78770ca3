/*
 * Tests DataGrid<Person> against a fresh SQLite table from Db.Create. It covers the record dialog
 * with search, new rows and deletion; the editor each column type opens; the new-item mode; and
 * saving from a form editor. Column indexes follow Person's mapped properties in order. Bound
 * gives a grid a DataGridView of its own without showing a dialog, so EditCell and GetItem can be
 * called directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using UI;
using Utils;
using Utils.Dialog;
using Xunit;

namespace Tests
{
    public class GridTests
    {
        // Person's mapped columns: Id, Name, Born, Active, Vip, Salary, Tags, Code
        const int NameCol = 1, BornCol = 2, ActiveCol = 3, VipCol = 4, SalaryCol = 5, TagsCol = 6;

        /// <summary>
        /// Raises a left double-click through the grid's protected handler, as a user's click
        /// would.
        /// </summary>
        static void DoubleClick(DataGridView grid, int col, int row)
        {
            // The event arguments take the column first, then the row.
            Ui.Raise(grid, "OnCellMouseDoubleClick", new DataGridViewCellMouseEventArgs(col, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
        }

        static List<object> Column(DataGridView grid, int col)
        {
            // Reads the values one column shows, from the top row down.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[col].Value).ToList();
        }

        /// <summary>
        /// A grid over the person table, bound as DataGridDialog binds it, to a view of its own.
        /// </summary>
        static DataGrid<Person> Bound(DataGrid<Person> data)
        {
            // The view's ColumnCount is sized to the grid's columns, so every mapped column index
            // has a cell.
            data.ItemIndex = new DataGridViewItemIndex(new DataGridView { ColumnCount = data.Columns.Count });
            data.Bind();
            return data;
        }

        [Fact]
        public void J18_RecordGridDialog()
        {
            Db.Create("Ann", "Bob");
            // The text filter panel supplies the search box and the Find button used below.
            var data = new DataGrid<Person>("People") { FilterPanel = new TextSearchFilterPanel<Person>() };
            DataGridView grid = null;
            Ui.Modal<DataGridDialog>(() => DataGridDialog.Open(data),
                d =>
                {
                    Assert.Equal("People", d.Text);
                    grid = Ui.Field<DataGridView>(d, "grid");
                    Assert.Equal(new object[] { "Ann", "Bob" }, Column(grid, NameCol));
                    // Typing bo and pressing Find is expected to leave only Bob, so the search
                    // matches part of the name regardless of case.
                    Ui.Find<TextBox>(d).Text = "bo";
                    Ui.Click(d, "Find");
                    Assert.Equal(new object[] { "Bob" }, Column(grid, NameCol));

                    Ui.Field<ToolStripButton>(d, "tbNewItem").PerformClick();
                    // The new row goes at the top and shows * in its Id cell until it is saved.
                    Assert.Equal("*", grid[0, 0].Value);
                    // Double-clicking that row's Name cell opens an AskText, where Cid is typed.
                    Ui.Modal<AskText>(() => DoubleClick(grid, NameCol, 0), a => { a.Value = "Cid"; Ui.Click(a, "Ok"); });
                },
                d =>
                {
                    // This second step runs after the nested dialog has closed. Saving puts the
                    // new key, 3, in the Id cell, since Ann and Bob took 1 and 2.
                    Ui.Field<ToolStripButton>(d, "tbSaveItem").PerformClick();
                    Assert.Equal("3", grid[0, 0].Value);
                    d.Close();
                });
            Assert.Equal("Cid", Db.Exec("SELECT Name FROM person WHERE Id = 3"));

            string error = null;
            // GetItem(1) is expected to be Bob, since this Delete is what removes Bob's row.
            Assert.True(data.Delete(data.GetItem(1), ref error));
            Assert.Null(Db.Exec("SELECT Id FROM person WHERE Name = 'Bob'"));

            Person picked = null;
            // A fresh grid holds Ann and Cid. Double-clicking row 1 picks Cid, and SelectSingle
            // returns it.
            Ui.Modal<DataGridDialog>(() => picked = DataGridDialog.SelectSingle(new DataGrid<Person>(), false),
                d => DoubleClick(Ui.Field<DataGridView>(d, "grid"), NameCol, 1));
            Assert.Equal("Cid", picked.Name);
        }

        [Fact]
        public void Grid_SwitchValuesForBoolAndNullableBool()
        {
            Db.Create("Ann");
            var data = Bound(new DataGrid<Person>());
            var ann = (Person)data.GetItem(0);
            // Editing a bool cell toggles it and writes the change at once, so Active goes from 0
            // to 1.
            data.EditCell(ann, ActiveCol);
            Assert.Equal(1L, Db.Exec("SELECT Active FROM person"));
            var vip = new List<bool?>();
            // Vip starts null, and three edits cycle it through true, false and null.
            for (int i = 0; i < 3; i++)
            {
                data.EditCell(ann, VipCol);
                vip.Add(ann.Vip);
            }
            Assert.Equal(new bool?[] { true, false, null }, vip);
            // marked not-null, a bool? only switches between true and false
            var notNull = Bound(new DataGrid<Person>());
            // NotNull removes null from the cycle.
            notNull.NotNull(p => p.Vip);
            var item = (Person)notNull.GetItem(0);
            vip.Clear();
            for (int i = 0; i < 3; i++)
            {
                notNull.EditCell(item, VipCol);
                vip.Add(item.Vip);
            }
            Assert.Equal(new bool?[] { true, false, true }, vip);
        }

        [Fact]
        public void Grid_EditCellThroughEachEditor()
        {
            Db.Create("Ann");
            var data = new DataGrid<Person>();
            // With this mask, the typed 123456 is stored as 123-456.
            data.Get(p => p.Name).Mask = "000-000";
            // Salary offers two titled values through a combo dialog. Picking index 1, high, sets
            // 3.
            data.Get(p => p.Salary).ValuesWithTitle = new[] { new KeyValuePair<object, string>(1.5m, "low"), new KeyValuePair<object, string>(3m, "high") };
            data.Get(p => p.Salary).ValuesEditorType = DataGridValuesEditorType.ComboboxDialog;
            // Tags load their choices on demand and are edited as a multi-select list.
            data.Get(p => p.Tags).LoadValuesWithTitle = () => new[] { new KeyValuePair<object, string>("a", "A"), new KeyValuePair<object, string>("b", "B"), new KeyValuePair<object, string>("c", "C") };
            data.Get(p => p.Tags).ValuesEditorType = DataGridValuesEditorType.MultiSelect;
            var ann = (Person)Bound(data).GetItem(0);
            // Stores zz, which is not among the choices, in both the table and the item. The
            // dialog is expected to list zz after the known titles.
            Db.Exec("UPDATE person SET tag_list = 'a;zz'");
            ann.Tags = "a;zz";

            Ui.Modal<AskText>(() => data.EditCell(ann, NameCol), a => { a.Value = "123456"; Ui.Click(a, "Ok"); });
            Assert.Equal("123-456", Db.Exec("SELECT Name FROM person"));

            // the date dialog starts at the cell's date, or empty
            Ui.Modal<AskDate>(() => data.EditCell(ann, BornCol), a => { Assert.Null(a.Date); a.Date = new DateTime(2001, 2, 3, 10, 0, 0); Ui.Click(a, "Ok"); });
            // The time part is dropped, so Born keeps only the day.
            Assert.Equal(new DateTime(2001, 2, 3), ann.Born);
            // Reopening starts at the stored day, and Ok without a change keeps it.
            Ui.Modal<AskDate>(() => data.EditCell(ann, BornCol), a => { Assert.Equal(new DateTime(2001, 2, 3), a.Date); Ui.Click(a, "Ok"); });
            Assert.Equal(new DateTime(2001, 2, 3), ann.Born);

            Ui.Modal<AskItem>(() => data.EditCell(ann, SalaryCol), a => { Ui.Find<ListBox>(a).SelectedIndex = 1; Ui.Click(a, "Ok"); });
            Assert.Equal(3m, ann.Salary);

            Ui.Modal<AskItemList>(() => data.EditCell(ann, TagsCol), a =>
            {
                var list = Ui.Find<CheckedListBox>(a);
                // The known titles come in load order, with the unknown zz after them.
                Assert.Equal(new object[] { "A", "B", "C", "zz" }, list.Items.Cast<object>());
                list.SetItemChecked(1, true);
                Ui.Click(a, "Ok");
            });
            // Checking B gives a;b;zz: the checked values in list order joined by semicolons, with
            // zz kept.
            Assert.Equal("a;b;zz", Db.Exec("SELECT tag_list FROM person"));

            // a nullable number is typed as text
            var plain = Bound(new DataGrid<Person>());
            var item = (Person)plain.GetItem(0);
            Ui.Modal<AskText>(() => plain.EditCell(item, SalaryCol), a => { a.Value = "12.5"; Ui.Click(a, "Ok"); });
            // Read back through a newly bound grid, so the value checked is the one stored, not
            // just the item's.
            Assert.Equal(12.5m, ((Person)Bound(new DataGrid<Person>()).GetItem(0)).Salary);

            // a cancelled dialog changes nothing
            Ui.Modal<AskText>(() => plain.EditCell(item, SalaryCol), a => Ui.Click(a, "Cancel"));
            // The item keeps its earlier value.
            Assert.Equal(12.5m, item.Salary);
        }

        [Fact]
        public void Grid_NewItemModeAndConnectionDelegate()
        {
            var cs = Db.Create("Ann");
            // GetConnection replaces the default connection string; here it opens the same file.
            var data = Bound(new DataGrid<Person> { GetConnection = () => new SqliteConnection(cs) });
            string error = null;
            data.CreateNewItem();
            var added = (Person)data.NewItem;
            // a rebind keeps the pending new item's row
            data.Bind();
            // The pending item keeps row 0 across the rebind, which puts Ann at row 1.
            Assert.Equal(0, data.GetIndex(added));
            var ann = data.GetItem(1);
            // While an item is pending, Delete refuses and sets this message in error.
            Assert.False(data.Delete(ann, ref error));
            Assert.Equal("Can't delete while new item not saved or cancelled", error);

            // edits of a new item stay in memory until it is saved; a saved row's are written
            data.EditCell(added, ActiveCol);
            data.EditCell(ann, ActiveCol);
            Assert.True(added.Active);
            // The count stays 1, because the new item's Active changed only in memory.
            Assert.Equal(1L, Db.Exec("SELECT COUNT(*) FROM person"));
            Assert.Equal(1L, Db.Exec("SELECT Active FROM person"));
            data.CancelNewItem();
            Assert.False(data.IsNewItemMode);
            // Cancelling removes the pending row, so Ann is back at index 0.
            Assert.Equal(0, data.GetIndex(ann));

            data.CreateNewItem();
            added = (Person)data.NewItem;
            Assert.True(data.SaveNewItem(ref error));
            // Saving puts the generated key, 2, into the item, since Ann holds 1.
            Assert.Equal(2L, added.Id);
            Assert.Equal(2L, Db.Exec("SELECT COUNT(*) FROM person"));
            data.EditCell(added, ActiveCol);
            Assert.Equal(1L, Db.Exec("SELECT Active FROM person WHERE Id = 2"));

            // After Ann is deleted, only Id 2 remains, and the saved item moves to row 0.
            Assert.True(data.Delete(ann, ref error));
            Assert.Equal(2L, Db.Exec("SELECT Id FROM person"));
            Assert.Equal(0, data.GetIndex(added));

            // a failed save keeps the new item for another try
            data.GetConnection = () => new SqliteConnection("Data Source=" + System.IO.Path.GetTempFileName());
            data.CreateNewItem();
            Assert.False(data.SaveNewItem(ref error));
            Assert.Contains("person", error);
            Assert.True(data.IsNewItemMode);
        }

        [Fact]
        public void Editor_MappedItemIsSavedThroughDBMapper()
        {
            Db.Create("Ann");
            // A mapped Person taken from a bound grid.
            var ann = Bound(new DataGrid<Person>()).GetItem(0) as Person;
            var editor = new TableLayoutEditor<Person> { Current = ann };
            editor.LoadTemplate("<table><tr><td type='text' member='Name' name='name'></td></tr></table>");
            editor.CreateLayout(new TableLayoutPanel());
            editor.Fill();
            var box = editor.Template.GetControl("name");
            Assert.Equal("Ann", box.Text);
            box.Text = "Anna";
            // With no SaveField set, leaving the box is expected to change both the item and the
            // stored row.
            Ui.Raise(box, "OnLeave", EventArgs.Empty);
            Assert.Equal("Anna", ann.Name);
            Assert.Equal("Anna", Db.Exec("SELECT Name FROM person"));
        }
    }
}
