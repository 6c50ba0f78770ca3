/*
 * Static text helpers for culture-fixed date formatting and padding strings to a length. They also
 * spell money amounts and integers in English words, parse decimals written with '.' or ',', check
 * digits and SSN format, and hash passwords with SHA-256. MoneyToText builds on NumberToText,
 * NumberZeroLeft on CharSpaceLeft, and IsSSNFormat on IsNumeric.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{

    public class text
    {
        /// <summary>
        /// A new NumberFormatInfo is culture-independent with '.' as its decimal separator, and
        /// ToSingle parses with it.
        /// </summary>
        public static NumberFormatInfo nfi = new NumberFormatInfo();
        public static CultureInfo English = CultureInfo.CreateSpecificCulture("en-US");

        public static string DateToString(DateTime date, string format)
        {
            return date.ToString(format, English);
        }
        public static string CharSpaceLeft(string text, int needLength, char c)
        {
            if (text == null)
            {
                text = "";
            }
            if (text.Length < needLength)
            {
                // Text already at or over needLength is returned unchanged and is never cut.
                text = new string(c, needLength - text.Length) + text;
            }
            return text;
        }
        public static string CharSpaceRight(string text, int needLength, char c)
        {
            if (text == null)
            {
                text = "";
            }
            if (text.Length < needLength)
            {
                text = text + new string(c, needLength - text.Length);
            }
            return text;
        }
        public static string NumberZeroLeft(int num, int needLength)
        {
            return CharSpaceLeft(num.ToString(), needLength, '0');
        }

        public static string MoneyToText(float money)
        {
            var D = (int)Math.Floor(money);
            // Cents come from rounding the fractional part, so 3.5 gives D 3 and C 50, which reads
            // "Three Dollars Fifty cents".
            var C = (int)Math.Round((money - D) * 100);
            // Zero or negative dollars leave out the dollar part, and exactly 1 keeps the singular
            // form.
            var sD = D <= 0 ? "" : (NumberToText(D) + " Dollar" + (D > 1 ? "s" : ""));
            var sC = C <= 0 ? "" : (NumberToText(C) + " cent" + (C > 1 ? "s" : ""));
            return (sD + " " + sC).Trim();
        }

        static string[] ones = {"", "One", "Two", "Three", "Four", "Five",
                        "Six", "Seven", "Eight", "Nine"};
        static string[] teens = {"Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen",
                     "Sixteen", "Seventeen", "Eighteen", "Nineteen"};
        static string[] tens = { "Twenty", "Thirty", "Forty", "Fifty", "Sixty",
                       "Seventy", "Eighty", "Ninety"};

        public static string NumberToText(int value)
        {
            // Zero spells as empty so that recursive calls drop empty parts, and Trim then removes
            // leftover spaces.
            if (value == 0)
            {
                return "";
            }
            if (value < 10)
            {
                return ones[value];
            }
            if (value < 20)
            {
                return teens[value - 10];
            }
            if (value < 100)
            {
                var remainder = value % 10;
                // value / 10 - 2 maps 20..90 onto tens[0..7], so 45 gives "Forty Five".
                return (tens[value / 10 - 2] + " " + (remainder > 0 ? NumberToText(remainder) : "")).Trim();
            }
            if (value < 1000)
            {
                return (NumberToText(value / 100) + " Hundred " + NumberToText(value % 100)).Trim();
            }
            // Values of 1000 and above split into thousands and remainder, so 2005 gives "Two
            // Thousand Five".
            return (NumberToText(value / 1000) + " Thousand " + NumberToText(value % 1000)).Trim();
        }

        public static float ToSingle(string s)
        {
            // Both '.' and ',' become the decimal separator, so "1,5" and "1.5" both parse as 1.5.
            s = s.Replace(".", nfi.NumberDecimalSeparator);
            s = s.Replace(",", nfi.NumberDecimalSeparator);
            return Convert.ToSingle(s, nfi);
        }
        const string digits = "0123456789";
        public static bool IsNumeric(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            foreach (var c in s)
            {
                // Only ASCII 0-9 count as digits, so signs, spaces and separators make the check
                // fail.
                if (!digits.Contains(c))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool IsSSNFormat(string s)
        {
            // Requires 11 characters with dashes at indexes 3 and 6; once all dashes are removed,
            // the rest must be digits.
            if (string.IsNullOrEmpty(s) || s.Length != 11)
            {
                return false;
            }
            if (s[3] != '-' || s[6] != '-')
            {
                return false;
            }
            return IsNumeric(s.Replace("-", ""));
        }


        public static string EncodeUserPasswordUnicode(string password)
        {
            var hash = new SHA256Managed();
            var bb = hash.ComputeHash(Encoding.Unicode.GetBytes(password));
            // The 32 hash bytes are read back as UTF-16, giving 16 characters rather than readable
            // text, so stored values must be compared using this same method.
            return Encoding.Unicode.GetString(bb);
        }
        public static string EncodeUserPasswordBase64(string password)
        {
            var hash = new SHA256Managed();
            // Hashes the UTF-8 bytes and returns 44 Base64 characters, so the result differs from
            // the Unicode variant for the same password.
            return Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes(password)));
        }
    }
}
