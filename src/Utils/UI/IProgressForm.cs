/*
 * Holds IProgressForm, an interface with no members.
 */
namespace Utils.UI
{
    public interface IProgressForm
    {
    }
}
