/*
 * Holds the settings DataGrid reads for one column when drawing and editing a cell: the mapped
 * property, its format or text converter, the input mask, the not-null rule, default-value and
 * one-way encryption hooks, and the value lists with the loaders that fill them once.
 */
using System.Collections.Generic;
using DBMapper;

namespace Utils
{
    public class DataGridColumn
    {
        private MappedProperty property_;
        /// <summary>
        /// With a value list present, the default SwitchValues editor cycles to the next value on
        /// each edit instead of opening a dialog.
        /// </summary>
        public DataGridValuesEditorType ValuesEditorType = DataGridValuesEditorType.SwitchValues;
        public string MultiSelectDelimeter = ";";

        public DataGridColumn(MappedProperty property)
        {
            property_ = property;
        }

        public delegate string OneWayEncryptMethod(string value);
        public OneWayEncryptMethod OneWayEncrypt { get; set; }

        public delegate string ToStringConvert(object value, string format = null);
        public ToStringConvert ToStringConverter { get; set; }

        public delegate object DefaultValueMethod();
        public DefaultValueMethod SetDefaultValue { get; set; }

        public string Caption { get; set; }
        public MappedProperty Property { get { return property_; } }

        public string Mask { get; set; }
        public string Format { get; set; }

        public bool IsNotNull { get; set; }

        public delegate object[] LoadValuesMethod();
        /// <summary>
        /// Filled on first edit from LoadValues if still null, and checked before ValuesWithTitle.
        /// </summary>
        public object[] Values { get; set; }

        public delegate KeyValuePair<object, string>[] LoadValuesWithTitleMethod();
        public KeyValuePair<object, string>[] ValuesWithTitle { get; set; }


        public LoadValuesMethod LoadValues { get; set; }
        public LoadValuesWithTitleMethod LoadValuesWithTitle { get; set; }
    }
}
