/*
 * Declares the contract DataGridDialog uses on grid data, along with the delegates and enums the
 * two sides share. IDataGrid binds rows, edits cells and runs a new-item mode that has its own
 * change event. IDataGridItemIndex maps between row indexes and items. IFilterPanel builds a panel
 * and raises OnFilter.
 */
using System.Collections.Generic;
using System.Data;

namespace Utils
{
    public delegate void DataGridInit(List<DataGridColumn> columns);
    public delegate void DataGridEvent();
    /// <summary>
    /// The handler receives both the raw value and the text shown for it, plus the item and the
    /// column index.
    /// </summary>
    public delegate void DataGridCellBound(object item, int columnIndex, object value, string displayedValue);
    public delegate void FilterPanelEvent();
    public delegate IDbConnection GetConnectionMethod();
    public delegate void CustomMethod();

    public enum DataGridValuesEditorType { SwitchValues, ComboboxDialog, MultiSelect }
    public enum DataGridDialogSelectMode { None, Single }

    /// <summary>
    /// What DataGridDialog calls on the grid data it shows.
    /// </summary>
    public interface IDataGrid
    {
        string Title { get; }
        IFilterPanel GetFilterPanel { get; }
        /// <summary>
        /// This is settable, so the dialog or caller can swap in its own mapping between rows and
        /// items.
        /// </summary>
        IDataGridItemIndex ItemIndex { get; set; }
        /// <summary>
        /// IsNewItemMode and NewItem describe the pending row that CreateNewItem starts and that
        /// SaveNewItem or CancelNewItem ends.
        /// </summary>
        bool IsNewItemMode { get; }
        object NewItem { get; }

        void Bind();
        void Init();
        object GetItem(int rowIndex);
        int GetIndex(object item);
        void EditCell(object item, int colIndex);
        void CreateNewItem();
        /// <summary>
        /// Failure is reported through the false return with text in error, the same way Delete
        /// reports it.
        /// </summary>
        bool SaveNewItem(ref string error);
        void CancelNewItem();
        bool Delete(object item, ref string error);

        event DataGridEvent NewItemModeChanged;
        event DataGridCellBound OnCellBound;
        event DataGridInit OnInit;
    }

    public interface IDataGridItemIndex
    {
        void Insert(object item);
        void Add(object item);
        void Clear();
        int GetIndex(object item);
        object GetItem(int rowIndex);
        void Delete(object item);
    }

    public interface IFilterPanel
    {
        System.Windows.Forms.Panel Create();
        event FilterPanelEvent OnFilter;
    }
}
