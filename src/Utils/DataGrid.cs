/*
 * Loads mapped entities of type T into a grid view and writes each cell edit, insert and delete
 * straight to the database. The view is reached only through the item index and the OnCellBound
 * event. Columns come from the mapping of T and can be narrowed in the constructor. Their order in
 * Columns is the column index that both FillLine and EditCell use. Bind picks a data source,
 * BindData refills the index row by row, and FillLine turns each property into text. One pending
 * new item is tracked in newItem_: edits to it stay in memory until SaveNewItem or CancelNewItem,
 * and Delete is refused while it exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using Utils;
using Utils.Dialog;
using DBMapper;
using DBMapper.Service;

namespace Utils
{
    public class DataGrid<T> : IDataGrid
            where T : new()
    {
        /// <summary>
        /// Keyed by property name, which is how Get, Exclude and NotNull find a column.
        /// </summary>
        private Dictionary<string, DataGridColumn> columns_ = new Dictionary<string, DataGridColumn>();

        private IDataGridItemIndex index_;

        public CustomMethod CustomFunction { get; set; }
        public GetConnectionMethod GetConnection { get; set; }

        public int GetIndex(object item)
        {
            // ItemIndex throws if no index was assigned, so set ItemIndex before binding, looking
            // up rows or editing.
            return ItemIndex.GetIndex(item);
        }
        public object GetItem(int rowIndex)
        {
            return ItemIndex.GetItem(rowIndex);
        }

        public IDataGridItemIndex ItemIndex
        {
            get
            {
                if (index_ == null)
                    throw new Exception("Item Index is not assigned");
                return index_;
            }
            set
            {
                index_ = value;
            }
        }

        string title_ = null;

        public delegate List<T> LoadMethod<T>(int? pageSize = null, int? page = null, SqlOrder<T> order = null)
              where T : new();
        public delegate List<T> LoadAllMethod<T>();

        public LoadMethod<T> Load { get; set; }
        public LoadAllMethod<T> LoadAll { get; set; }

        public int? PageSize { get; set; }
        public int? Page { get; set; }

        public SqlOrder<T> Order { get; set; }

        public FilterPanel<T> FilterPanel { get; set; }

        public IFilterPanel GetFilterPanel { get { return FilterPanel; } }

        public Type Type { get { return typeof(T); } }

        public string Title
        {
            get
            {
                // A null title falls back to the mapped table name, which is cached in title_ on
                // first read.
                return title_ == null ? title_ = MapStorage.Get<T>().DBTable : title_;
            }
            set
            {
                title_ = value;
            }
        }

        public static List<PropertyInfo> GetMembers(params Expression<Func<T, object>>[] properties)
        {
            if (properties != null)
            {
                // Passing no lambdas gives an empty array, not null, so the null branch is reached
                // only when null is passed explicitly.
                return properties.Select(p => GetMember(p)).ToList();
            }
            return new List<PropertyInfo>();
        }

        public static PropertyInfo GetMember(Expression<Func<T, object>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("method");
            }
            MemberExpression memberExpression = null;
            // A lambda returning a value-type property as object has a boxing Convert node around
            // the member access, e.g. x => x.Id with an int Id. A reference-type property comes
            // through as a plain member access.
            if (property.Body.NodeType == ExpressionType.Convert)
            {
                memberExpression = (property.Body as UnaryExpression).Operand as MemberExpression;
            }
            else if (property.Body.NodeType == ExpressionType.MemberAccess)
            {
                memberExpression = property.Body as MemberExpression;
            }
            if (memberExpression == null)
            {
                throw new ArgumentException("method");
            }

            // A field access passes the checks above but yields null here, because only properties
            // cast to PropertyInfo.
            return memberExpression.Member as PropertyInfo;
        }

        public List<DataGridColumn> Columns
        {
            // Builds a new list on each call, so reordering or removing items in it does not
            // change the grid, but the column objects themselves are shared.
            get { return columns_.Values.ToList(); }
        }

        public DataGridColumn Get(Expression<Func<T, object>> column)
        {
            var pi = GetMember(column);
            // Throws KeyNotFoundException for a property that was excluded or left out by the
            // constructor's filter.
            return columns_[pi.Name];
        }

        public void Exclude(params Expression<Func<T, object>>[] columns)
        {
            var properties = GetMembers(columns);
            if (properties.Any())
            {
                // Names that are not present are ignored, because Dictionary.Remove just returns
                // false.
                properties.ForEach(f => columns_.Remove(f.Name));
            }
        }

        public void NotNull(params Expression<Func<T, object>>[] columns)
        {
            var properties = GetMembers(columns);
            if (properties.Any())
            {
                // Unlike Exclude, this indexer throws for a column that is not in the grid.
                properties.ForEach(f => columns_[f.Name].IsNotNull = true);
            }
        }

        public DataGrid(string title = null, params Expression<Func<T, object>>[] columns)
        {
            Title = title;

            var filtered = GetMembers(columns);

            // With no lambdas, every mapped column is kept; otherwise only the named ones are
            // kept. IsNotNull starts true only for non-nullable value types: int gives true, while
            // int? and string give false.
            this.columns_ = (from col in MapStorage.Get<T>().Columns
                             where filtered.Any() == false
                                 || filtered.Any(f => f.Name == col.Property.Name)
                             select new DataGridColumn(col) { Caption = col.Property.Name, IsNotNull = col.Property.PropertyType.IsValueType && (!col.Property.PropertyType.IsGenericType || !col.Property.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>))) }).ToDictionary(x => x.Property.Property.Name, x => x);
        }

        protected List<T> DefaultLoad()
        {
            // The database filter is used only when the panel has ApplyOnDB set; BindData makes
            // the opposite choice, so a panel filters in exactly one place.
            FilterPanel<T> fp = FilterPanel == null ? null : FilterPanel.ApplyOnDB ? FilterPanel : null;
            var q = fp == null ? new SQLQuery<T>() : fp.Query();

            // With no GetConnection delegate, null is passed as the connection.
            return Loader.LoadList<T>(SQLCommandFactory.Current.Select(q).CreateCommand(GetConnection == null ? null : GetConnection(), null));
        }


        protected void BindData(IEnumerable<T> items)
        {
            // Rebinding replaces every row but a pending new item's. In-memory filtering happens only
            // when the panel doesn't filter on the database.
            ItemIndex.Clear();
            // The pending item is put back first so it survives a rebind.
            if (IsNewItemMode)
                InsertItem(newItem_);

            FilterPanel<T> fp = FilterPanel == null ? null : FilterPanel.ApplyOnDB ? null : FilterPanel;

            foreach (T it in items)
            {
                if (fp == null || fp.IsValid(it))
                    AddItem(it);
            }
        }

        protected void AddItem(T it)
        {
            ItemIndex.Add(it);
            FillLine(it);
        }

        protected void InsertItem(T it)
        {
            ItemIndex.Insert(it);
            FillLine(it);
        }

        protected string ValueToString(DataGridColumn column, object value)
        {
            if (column.ToStringConverter == null)
            {
                // Format is spliced into a composite format: "N2" becomes "{0:N2}", so 3.5 shows
                // as 3.50 in a culture with a dot separator. A null value shows as an empty
                // string.
                if (string.IsNullOrEmpty(column.Format))
                    return string.Format("{0}", value);
                else
                    return string.Format("{0:" + column.Format + "}", value);
            }
            else
                return column.ToStringConverter(value, column.Format);
        }

        protected void FillLine(T item)
        {
            int colIndex = 0;
            foreach (var c in Columns)
            {
                var value = c.Property.Property.GetValue(item, null);
                string textVal = ValueToString(c, value);
                // An identity property still at its default value marks a row not yet saved, so it
                // shows "*" instead of, e.g., 0.
                if (c.Property.IsIdentity && MapStorage.Get<T>().IsDefaultValue(item, c.Property.Property))
                {
                    textVal = "*";
                }
                // colIndex counts every column, including ones with no subscriber, so it matches
                // the index EditCell receives.
                OnCellBound?.Invoke(item, colIndex++, value, textVal);
            }
        }

        public bool IsNewItemMode { get { return newItem_ != null; } }

        private T newItem_ = default(T);
        public object NewItem { get { return newItem_; } }

        public void CreateNewItem()
        {
            newItem_ = new T();
            foreach (var col in Columns)
            {
                // Columns filled here are later skipped by EditCell, so their value cannot be
                // edited by hand.
                if (col.SetDefaultValue != null)
                {
                    col.Property.Property.SetValue(newItem_, col.SetDefaultValue(), null);
                }
            }

            // The new row is inserted with Insert rather than Add, the same call BindData uses for
            // the pending item.
            InsertItem(newItem_);
            NewItemModeChanged?.Invoke();
        }

        /// <summary>
        /// Returns true with nothing done when no item is pending. On failure the item stays
        /// pending and error holds the exception message.
        /// </summary>
        public bool SaveNewItem(ref string error)
        {
            if (IsNewItemMode)
            {
                try
                {
                    if (GetConnection == null)
                        Saver.Save<T>(newItem_);
                    else
                        SaverWC.SaveInTransaction<T>(newItem_, GetConnection());
                    // Redraws the row after saving, so any values the save wrote onto the item
                    // replace what was shown.
                    FillLine(newItem_);
                    newItem_ = default(T);

                    NewItemModeChanged?.Invoke();
                    return true;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                return false;
            }

            return true;
        }

        public void CancelNewItem()
        {
            if (IsNewItemMode)
            {
                // Removes the row only from the index; the item was never written to the database.
                ItemIndex.Delete(newItem_);
                newItem_ = default(T);

                NewItemModeChanged?.Invoke();
            }
        }

        public bool Delete(object item, ref string error)
        {
            if (IsNewItemMode)
            {
                // Blocked so that a rebind or index change cannot lose the unsaved item.
                error = "Can't delete while new item not saved or cancelled";
                return false;
            }
            try
            {
                if (GetConnection == null)
                    Remover.Delete<T>((T)item);
                else
                    RemoverWC.DeleteInTransaction<T>((T)item, GetConnection());
                // The row leaves the index only after the database delete succeeds, so a failed
                // delete keeps it visible.
                ItemIndex.Delete(item);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return false;
        }

        private void LoadValues(DataGridColumn column)
        {
            // Loaders run only while the list is null, so each column loads its values once and
            // then reuses them.
            if (column.LoadValues != null && column.Values == null)
                column.Values = column.LoadValues();

            if (column.LoadValuesWithTitle != null && column.ValuesWithTitle == null)
                column.ValuesWithTitle = column.LoadValuesWithTitle();

            if (column.Values == null)
            {
                var t = column.Property.Property.PropertyType;
                var tu = Nullable.GetUnderlyingType(t);

                // A fallback for columns without a value list: bool, or bool? marked not-null,
                // cycles true/false, while a nullable bool? also offers null.
                if (t == typeof(bool) || (tu == typeof(bool) && column.IsNotNull))
                    column.Values = new object[] { true, false };
                else if (tu == typeof(bool))
                    column.Values = new object[] { null, true, false };
            }
        }

        private bool ProcessSwitchValues(object[] values, ref object value)
        {
            // Moves to the next value and wraps around. With {null, true, false}, true becomes
            // false and false becomes null. A value not in the list gives index -1, which becomes
            // 0, the first entry. It always reports a change.
            int index = Array.IndexOf(values, value);
            index = (index + 1) % values.Length;
            value = values[index];

            return true;
        }

        private bool ProcessComboBoxValues(List<KeyValuePair<object, string>> values, ref object value)
        {
            AskItem f = new AskItem(values);

            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // On Cancel this returns false and value keeps its old content, so EditCell stops
                // without saving.
                value = f.PairValue.Key;
                return true;
            }

            return false;
        }

        private bool ProcessMultiSelectValues(List<KeyValuePair<object, string>> values, ref object value, string delimeter)
        {
            // ToDictionary throws if two entries share a key.
            var dict = values.ToDictionary(x => x.Key, x => x.Value);

            // Splits the stored string on the delimiter, e.g. "a;b" with ";" gives a and b. Each
            // part is labelled with its title if its key is in the list; otherwise the part itself
            // is used as the label.
            var split = (from string x in ((string)value ?? string.Empty).Split(new string[] { delimeter }, System.StringSplitOptions.RemoveEmptyEntries)
                         select new KeyValuePair<object, string>(x, dict.ContainsKey(x) ? dict[x] : x));

            AskItemList f = new AskItemList(values);
            if (split.Any())
                f.AddValues(split.Cast<object>().ToArray());

            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Keys are cast back to string for joining, so this path needs string keys.
                value = string.Join(delimeter, f.Values.Select(x => (KeyValuePair<object, string>)x).Select(x => (string)x.Key));
                return true;
            }

            return false;
        }

        private bool ProcessValuesWithTitle(DataGridColumn column, ref object value)
        {
            // Same dispatch as ProcessValues, but over keyed entries. An editor type that matches
            // no branch, or MultiSelect on a non-string property, returns false, and EditCell then
            // changes nothing.
            if (column.ValuesEditorType == DataGridValuesEditorType.SwitchValues)
            {
                return ProcessSwitchValues(column.ValuesWithTitle.Select(x => x.Key).ToArray(), ref value);
            }
            else if (column.ValuesEditorType == DataGridValuesEditorType.ComboboxDialog)
            {
                return ProcessComboBoxValues(column.ValuesWithTitle.ToList(), ref value);
            }
            else if (column.ValuesEditorType == DataGridValuesEditorType.MultiSelect && column.Property.Property.PropertyType == typeof(string))
            {
                return ProcessMultiSelectValues(column.ValuesWithTitle.ToList(), ref value, column.MultiSelectDelimeter);
            }
            return false;
        }

        private bool ProcessValues(DataGridColumn column, ref object value)
        {
            if (column.ValuesEditorType == DataGridValuesEditorType.SwitchValues)
            {
                // Values is checked before ValuesWithTitle in EditCell, so a column with both uses
                // this path. Labels come from ValueToString.
                return ProcessSwitchValues(column.Values, ref value);
            }
            else if (column.ValuesEditorType == DataGridValuesEditorType.ComboboxDialog)
            {
                return ProcessComboBoxValues(column.Values.Select(v => new KeyValuePair<object, string>(v, ValueToString(column, v))).ToList(), ref value);
            }
            else if (column.ValuesEditorType == DataGridValuesEditorType.MultiSelect && column.Property.Property.PropertyType == typeof(string))
            {
                return ProcessMultiSelectValues(column.Values.Select(v => new KeyValuePair<object, string>(v, ValueToString(column, v))).ToList(), ref value, column.MultiSelectDelimeter);
            }

            return false;
        }

        public void EditCell(object item, int colIndex)
        {
            var col = Columns[colIndex];
            // Identity, generated and default-filled columns are read-only here.
            if (col.Property.IsIdentity || col.Property.IsGenerated)
                return;

            if (col.SetDefaultValue != null)
                return;

            object origValue = col.Property.Property.GetValue(item, null);
            object newValue = origValue;
            var colType = col.Property.Property.PropertyType;
            var underType = Nullable.GetUnderlyingType(colType);

            LoadValues(col);
            if (col.Values != null && col.Values.Any())
            {
                // A false result means the dialog was cancelled or no editor applied, so nothing
                // is written.
                if (ProcessValues(col, ref newValue) == false)
                    return;
            }
            else if (col.ValuesWithTitle != null && col.ValuesWithTitle.Any())
            {
                if (ProcessValuesWithTitle(col, ref newValue) == false)
                    return;
            }
            else if (colType == typeof(string))
            {
                AskText f = new AskText();
                if (col.OneWayEncrypt != null)
                {
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The dialog is not prefilled because only an encrypted value is stored.
                        // Blank input stores "" rather than an encrypted blank.
                        newValue = f.Value.Trim().Length == 0 ? "" : col.OneWayEncrypt(f.Value);
                    }
                }
                else
                {
                    f.Value = newValue as string;
                    if (!string.IsNullOrEmpty(col.Mask))
                        f.Mask = col.Mask;

                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        newValue = f.Value.Trim();
                    }
                }
                // This also runs when the dialog was cancelled, so a not-null column that was
                // empty still shows the message.
                if (col.IsNotNull && string.IsNullOrEmpty(newValue as string))
                {
                    System.Windows.Forms.MessageBox.Show("Value can not be empty");
                    return;
                }
            }
            else if (colType == typeof(DateTime) || underType == typeof(DateTime))
            {
                AskDate f = new AskDate();
                // An empty date is allowed only for a nullable column that is not marked not-null.
                if (underType != null && !col.IsNotNull)
                    f.UseEmpty = true;
                f.Date = newValue as DateTime?;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the date part is kept; the time of day is dropped.
                    newValue = f.Date != null ? new DateTime?(f.Date.Value.Date) : default(DateTime?);
                }
            }
            else
            {
                AskText f = new AskText();

                f.Value = string.Format("{0}", newValue);
                if (col.Mask != null)
                    f.Mask = col.Mask;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Converts the text to the underlying type of a nullable column, e.g. "42" for
                    // an int? column becomes 42.
                    newValue = Convert.ChangeType(f.Value, underType ?? colType);
                }
            }

            col.Property.Property.SetValue(item, newValue, null);

            // The pending new item stays in memory until SaveNewItem. Other rows save only the
            // edited column.
            if (!ReferenceEquals(item, newItem_))
            {
                try
                {
                    if (GetConnection == null)
                        Saver.Update<T>((T)item, new MappedProperty[] { col.Property });
                    else
                        SaverWC.UpdateInTransaction<T>((T)item, GetConnection(), new MappedProperty[] { col.Property });
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    // If saving fails, the old value is put back so the row and the database stay
                    // the same.
                    col.Property.Property.SetValue(item, origValue, null);
                }
            }
            FillLine((T)item);

        }

        public void Bind() { Bind(null); }

        /// <summary>
        /// Sources are tried in this order: explicit items, then the paged Load with PageSize, Page
        /// and Order, then LoadAll, then the mapping-based default query.
        /// </summary>
        public void Bind(List<object> items)
        {
            if (items != null)
            {
                // Every item must be a T, or the cast throws during binding.
                BindData(items.Cast<T>());
            }
            else if (Load != null)
            {
                BindData(Load(PageSize, Page, Order));
            }
            else if (LoadAll != null)
            {
                BindData(LoadAll());
            }
            else
            {
                BindData(this.DefaultLoad());
            }
        }

        public event DataGridInit OnInit;
        public void Init()
        {
            // Hands subscribers a fresh copy of the column list.
            OnInit?.Invoke(Columns);
        }

        public event DataGridEvent NewItemModeChanged;
        public event DataGridCellBound OnCellBound;

    }
}
