/*
 * Treats two records as equal when every listed field, read through get, matches by object.Equals;
 * with no fields listed, any two records compare equal.
 */
using System.Linq;
namespace Utils
{
    public class FieldsEqual<T> : IRecordEqualer<T> where T : IRecord
    {
        string[] fields_;

        public FieldsEqual(params string[] fields)
        {
            fields_ = fields.ToArray();
        }
        public override bool Compare(T item1, T item2)
        {
            return fields_.All(f => object.Equals(item1.get(f), item2.get(f)));
        }
    }
}
