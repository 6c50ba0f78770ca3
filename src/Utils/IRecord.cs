/*
 * Lets a record be read and written by member name as object.
 */
namespace Utils
{
    public interface IRecord
    {
        object get(string member);
        void set(string member, object value);
    }
}
