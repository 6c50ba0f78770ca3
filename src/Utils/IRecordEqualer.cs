/*
 * Null-aware equality base: two nulls are equal, one null is unequal, and Compare only ever
 * receives two non-null items.
 */
namespace Utils
{
    public abstract class IRecordEqualer<T> where T : IRecord
    {
        public abstract bool Compare(T item1, T item2);

        public bool IsEqual(T item1, T item2)
        {
            if (item1 == null && item2 == null)
                return true;
            if (item1 == null || item2 == null)
                return false;

            return Compare(item1, item2);
        }
    }
}
