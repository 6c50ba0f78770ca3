/*
 * Declares an empty XMLParser class with no members or behavior.
 */
namespace Utils
{
    public class XMLParser
    {
    }
}
