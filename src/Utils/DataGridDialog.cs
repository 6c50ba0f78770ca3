/*
 * Shows an IDataGrid in a modal form, either to browse and edit its rows or to pick one row. Open
 * creates the dialog, hooks it to the data through Init, and then shows it. The data object drives
 * the grid through events: OnInit builds the columns, OnCellBound fills cells, and
 * NewItemModeChanged swaps the toolbar buttons. The form passes user actions back as GetItem,
 * EditCell, Delete, CreateNewItem, SaveNewItem and CancelNewItem calls. Init must run before the
 * form loads, because the Load handler calls data_.Bind() and then sizes the window from the
 * columns already built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Utils
{
    public partial class DataGridDialog : Form
    {
        /// <summary>
        /// Opens the dialog in Single mode and casts the chosen row to T. SelectedItem is only set
        /// by a left double-click in Single mode, so closing the dialog any other way leaves it
        /// null.
        /// </summary>
        public static T SelectSingle<T>(DataGrid<T> data, bool canAddNewItem = true, int? width = null, int? height = null) where T : new()
        {
            return (T) Open(data, DataGridDialogSelectMode.Single, canAddNewItem, width, height);
        }

        /// <summary>
        /// Blocks until the modal form closes. The title comes from the data object, and the return
        /// value is whatever SelectedItem holds when the form closes.
        /// </summary>
        public static object Open(IDataGrid data, DataGridDialogSelectMode mode = DataGridDialogSelectMode.None, bool canAddNewItem = true, int? width = null, int? height = null)
        {
            var dlg = new DataGridDialog(mode, canAddNewItem, width, height);
            dlg.Init(data);
            dlg.Text = data.Title;
            dlg.ShowDialog();
            return dlg.SelectedItem;
        }

        public object SelectedItem { get; set; }
        DataGridDialogSelectMode mode_;

        int? width_;
        int? height_;

        IDataGrid data_;

        bool canAddNewItem_ = true;

        private DataGridDialog(DataGridDialogSelectMode mode, bool canAddNewItem, int? width = null, int? height = null)
        {
            InitializeComponent();
            width_ = width;
            height_ = height;
            mode_ = mode;
            canAddNewItem_ = canAddNewItem;

            // Any given width, even zero or negative, gives a normal window that the Load handler
            // can size and place; with no width the form stays maximized.
            WindowState = width_.HasValue ? FormWindowState.Normal : FormWindowState.Maximized;

            StartPosition = FormStartPosition.CenterScreen;
        }
        public bool CanAddNewItem { get { return canAddNewItem_; } }

        /// <summary>
        /// Editing, through the context menu or a double-click, is only offered in None mode; in
        /// Single mode a double-click picks the row instead.
        /// </summary>
        public bool CanEditItem { get { return mode_ == DataGridDialogSelectMode.None; } }


        /// <summary>
        /// Runs only when the data supplies a filter panel. The panel goes in row 1, column 0 of
        /// the layout, between the toolbar in row 0 and the grid in row 2, and a Find button goes
        /// in the auto-sized column 1. Both the button and the panel's OnFilter event rebind the
        /// data, so either way of applying the filter reloads the grid.
        /// </summary>
        private void CreateFilterPanel()
        {
            if (data_.GetFilterPanel != null)
            {
                var panel = data_.GetFilterPanel.Create();
                panel.Dock = DockStyle.Fill;
                layout.Controls.Add(panel, 0, 1);

                var findButton = new Button();
                findButton.Text = "Find";
                findButton.Dock = DockStyle.Fill;
                findButton.AutoSize = true;
                layout.Controls.Add(findButton, 1, 1);
                findButton.Click += (s, e) => { data_.Bind(); };

                data_.GetFilterPanel.OnFilter += () => { data_.Bind(); };

                panel.Focus();
            }
        }

        /// <summary>
        /// Called once, before the form is shown. The handlers and ItemIndex are set before
        /// data_.Init() runs, so any events it raises already reach this dialog.
        /// </summary>
        public void Init(IDataGrid data)
        {
            data_ = data;

            CreateFilterPanel();

            // Hiding the strip also hides Save and Cancel, since all three buttons sit in it.
            tsNewItemPanel.Visible = CanAddNewItem;

            data_.NewItemModeChanged += data__NewItemModeChanged;

            data_.OnCellBound += data__OnCellBound;

            data_.OnInit += data__OnInit;

            data_.ItemIndex = new DataGridViewItemIndex(grid);

            data_.Init();
        }

        /// <summary>
        /// Builds one text column per DataGridColumn, named after its property and tagged with the
        /// DataGridColumn itself; an asterisk in the header marks IsNotNull columns. Columns with
        /// SetDefaultValue are added but hidden, so grid column indexes still match positions in
        /// the columns list. The mouse handlers are attached here, after the columns exist.
        /// </summary>
        void data__OnInit(List<DataGridColumn> columns)
        {
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToOrderColumns = false;
            grid.ReadOnly = true;
            grid.AutoSize = true;
            foreach (var c in columns)
            {
                var column = new DataGridViewTextBoxColumn
                {
                    Name = c.Property.Property.Name,
                    HeaderText = (c.IsNotNull ? "*" : "") + c.Caption,
                    Tag = c
                };
                grid.Columns.Add(column);

                if (c.SetDefaultValue != null)
                {
                    column.Visible = false;
                }
            }
            grid.CellMouseDoubleClick += grid_CellMouseDoubleClick;
            grid.CellMouseClick += grid_CellMouseClick;

        }

        /// <summary>
        /// Only a right-click on a data row opens the Delete/Edit menu; clicks on the header row
        /// (rowIndex -1) and left clicks do nothing here.
        /// </summary>
        void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {

            int rowIndex = e.RowIndex;
            int columnIndex = e.ColumnIndex;

            if (rowIndex >= 0 && e.Button == MouseButtons.Right)
            {
                var item = data_.GetItem(rowIndex);

                // ignore row edit
                if (data_.IsNewItemMode && item == data_.NewItem)
                    return;

                if (!CanEditItem)
                    return;

                // Строим контекстное меню
                var menu = new ContextMenu();
                // Each menu item carries its target in Tag, which DeleteItem and EditItem read
                // back: the row index for Delete, a {row, column} pair for Edit.
                var delItem = menu.MenuItems.Add("Delete");
                delItem.Click += DeleteItem;
                delItem.Tag = rowIndex;

                var editItem = menu.MenuItems.Add("Edit");
                editItem.Click += EditItem;
                editItem.Tag = new int[] { rowIndex, columnIndex };
                // A click on the row header has no column to edit.
                editItem.Visible = columnIndex >= 0;


                // The menu opens at the top-left corner of the clicked cell's visible rectangle,
                // in grid coordinates.
                Rectangle rec = grid.GetCellDisplayRectangle(columnIndex, rowIndex, false);

                menu.Show(grid, new Point(rec.X, rec.Y));

            }

        }

        /// <summary>
        /// Delete reports failure through the ref string, and that text is shown to the user
        /// unchanged; no rebind is done here.
        /// </summary>
        void DeleteItem(object sender, EventArgs e)
        {
            string result = string.Empty;

            int rowIndex = (int)(sender as MenuItem).Tag;

            var item = data_.GetItem(rowIndex);
            if (!data_.Delete(item, ref result))
                MessageBox.Show(result);
        }

        void EditItem(object sender, EventArgs e)
        {
            var param = (int[])(sender as MenuItem).Tag;
            int rowIndex = param[0];
            int colIndex = param[1];

            var item = data_.GetItem(rowIndex);
            data_.EditCell(item, colIndex);
        }

        /// <summary>
        /// Only a left double-click on a data cell counts. Editing takes priority when allowed, and
        /// also while a new item is being entered, so in Single mode the unsaved new row is edited
        /// rather than picked. Otherwise Single mode stores the row and closes the form, and that
        /// row is what SelectSingle returns.
        /// </summary>
        void grid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {

            int rowIndex = e.RowIndex;
            int columnIndex = e.ColumnIndex;

            if (columnIndex >= 0 && rowIndex >= 0 && e.Button == MouseButtons.Left)
            {
                if (CanEditItem || data_.IsNewItemMode)
                {
                    var item = data_.GetItem(rowIndex);
                    data_.EditCell(item, columnIndex);
                }
                else if (mode_ == DataGridDialogSelectMode.Single)
                {
                    SelectedItem = data_.GetItem(rowIndex);
                    Close();
                }
            }
        }

        /// <summary>
        /// Puts the display text, not the raw value, into the row that data_.GetIndex reports for
        /// the item. The column index matches the DataGridColumn order built in data__OnInit.
        /// </summary>
        void data__OnCellBound(object item, int columnIndex, object value, string displayedValue)
        {
            grid[columnIndex, data_.GetIndex(item)].Value = displayedValue;
        }

        /// <summary>
        /// Shows either the New button or the Save/Cancel pair, so only the actions that fit the
        /// current mode are visible.
        /// </summary>
        void data__NewItemModeChanged()
        {
            tbCancelItem.Visible = data_.IsNewItemMode;
            tbSaveItem.Visible = data_.IsNewItemMode;
            tbNewItem.Visible = !data_.IsNewItemMode;

        }

        /// <summary>
        /// Binds the data first, then sizes the window. If width &gt; 0, the window uses that
        /// width, and height_ or else three quarters of the primary screen's working area, centred
        /// on that area; e.g. a working area 1040 high gives height 780 and top 130. If width == 0,
        /// the width is fitted to the columns. With a negative width or no width, nothing is
        /// resized and the window keeps the state set in the constructor.
        /// </summary>
        private void DataGridDialog_Load(object sender, EventArgs e)
        {
            data_.Bind();

            if (width_.HasValue && width_.Value > 0)
            {
                this.Height = height_.HasValue ? height_.Value : (Screen.PrimaryScreen.WorkingArea.Height * 3) / 4;
                this.Top = (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;
                this.Width = width_.Value;
                this.Left = (Screen.PrimaryScreen.WorkingArea.Width - width_.Value) / 2;
            }
            else if (width_.HasValue && width_.Value == 0)
            {
                // compute dialog width
                var width = grid.RowHeadersWidth + 100;
                // Width is the row header width plus 100, plus each column's width plus 5, hidden
                // columns included; e.g. a 41-pixel header and three 100-pixel columns give 41 +
                // 100 + 3 × 105 = 456.
                foreach (DataGridViewColumn c in grid.Columns)
                {
                    width += c.Width + 5;
                }
                this.Width = width;
                this.Height = height_.HasValue ? height_.Value : (Screen.PrimaryScreen.WorkingArea.Height * 3) / 4;
                this.Top = (Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;
                this.Left = (Screen.PrimaryScreen.WorkingArea.Width - width) / 2;
            }

        }

        /// <summary>
        /// The toolbar buttons only pass the action on to the data object; which buttons are
        /// visible follows from NewItemModeChanged.
        /// </summary>
        private void tbNewItem_Click(object sender, EventArgs e)
        {
            data_.CreateNewItem();
        }

        private void tbSaveItem_Click(object sender, EventArgs e)
        {
            string result = string.Empty;
            // SaveNewItem reports failure through the ref string, which is shown unchanged.
            if (!data_.SaveNewItem(ref result))
                MessageBox.Show(result);
        }

        private void tbCancelItem_Click(object sender, EventArgs e)
        {
            data_.CancelNewItem();
        }
    }


}
