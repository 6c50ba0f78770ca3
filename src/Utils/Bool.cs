/*
 * Converts between an int and its binary digits as a bool array, most significant bit first, so 5
 * becomes [true, false, true] and back.
 */
using System.Linq;

namespace Utils
{
    public static class Bool
    {
        public static bool[] IntToBoolArray(int value)
        {
            return System.Convert.ToString(value, 2).Select(x => x.Equals('1')).ToArray();
        }
        public static int BoolArrayToInt(bool[] array)
        {
            var n = 0;
            for (var i = 0; i < array.Length; i++)
            {
                if (array[i])
                {
                    // Index 0 is the highest bit: for [true, false, true] the shifts are 2 and 0,
                    // giving 5.
                    n |= 1 << (array.Length - 1 - i);
                }
            }
            return n;
        }
    }
}
