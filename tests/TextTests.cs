/*
 * Tests the Utils text helpers with fixed expected values. It covers KeyItem lists built from
 * arrays and enums and looked up in a WinForms ComboBox, and marker-delimited substring search in
 * Str. It also covers number and money spelling, padding, format checks and password encoding in
 * text, bit arrays in Bool, and Triple DES string encryption in Crypto3DES.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Utils;
using Xunit;

namespace Tests
{
    public class TextTests
    {
        [Fact]
        public void J4_KeyItems()
        {
            // The arguments are read as id, name pairs; the trailing 3 has no name and is dropped,
            // so two items come back.
            var items = KeyItem.FromArray(1, "one", 2, "two", 3);
            Assert.Equal(2, items.Length);
            // The last two arguments rename one value: Sunday, value 0, shows as Sun while Monday
            // keeps its enum name.
            var days = KeyItem.FromEnum(typeof(DayOfWeek), new[] { DayOfWeek.Monday, DayOfWeek.Sunday }, 0, "Sun");
            Assert.Equal(new[] { "Monday", "Sun" }, days.ConvertAll(k => k.Name));
            Assert.Equal(7, KeyItem.FromEnum(typeof(DayOfWeek)).Count);

            var cob = new ComboBox();
            cob.Items.Add(new KeyItem(5, "five", "v5"));
            cob.Items.Add(new KeyItem(6, "six", "v6"));
            Assert.Equal(1, KeyItem.IndexOf(6, cob));
            Assert.Equal(-1, KeyItem.IndexOf(7, cob));
            Assert.Equal(1, KeyItem.IndexOfValue("v6", cob));
            Assert.Equal("two", KeyItem.FindById(2, new List<KeyItem>(items)).Name);
            Assert.Null(KeyItem.FindById(9, new List<object>(items)));
        }

        [Fact]
        public void J5_TextSearch()
        {
            var html = "<tr><td>a</td><td>NEEDLE b</td></tr>";
            int pos = 0;
            // The start marker matches regardless of case. The result includes both markers, and
            // pos receives the match's start, index 4.
            Assert.Equal("<td>a</td>", Str.getSubstring(html, "<TD>", "</td>", 0, ref pos));
            Assert.Equal(4, pos);
            Assert.Equal("a", Str.getInnerString(html, "<td>", "</td>", 0));
            // The first marker pair whose text contains needle is returned, matched regardless of
            // case.
            Assert.Equal("<td>NEEDLE b</td>", Str.getOuterString(html, "<td>", "</td>", "needle", 0));
            string found = null;
            // The earliest match wins: a< at index 8 precedes the first </td> at 9, and found
            // receives it.
            Assert.Equal(8, Str.IndexOfAny(html, new[] { "</td>", "a<" }, 0, ref found));
            Assert.Equal("a<", found);
            // Searching backward from the last index finds the closing </td> that starts at 26.
            Assert.Equal(26, Str.LastIndexOfAny(html, new[] { "</td>", "<td>" }, html.Length - 1));
            Assert.Equal("1;2", Str.Join(new List<int> { 1, 2 }, ";"));
        }

        [Fact]
        public void TextSearch_NoMatch()
        {
            int pos = 0;
            // With no end marker, the result is empty and pos becomes -1.
            Assert.Equal("", Str.getSubstring("<td>a", "<td>", "</td>", 0, ref pos));
            Assert.Equal(-1, pos);
            Assert.Equal("", Str.getInnerString("<td></td>", "<td>", "</td>", 0));
            Assert.Equal("", Str.getOuterString("<td>a</td>", "<td>", "</td>", "zz", 0));
            Assert.Equal(-1, Str.IndexOfAny("abc", new[] { "x" }, 0, StringComparison.Ordinal));
        }

        [Fact]
        public void J6_TextUtilities()
        {
            Assert.Equal("One Thousand Two Hundred Thirty Four", text.NumberToText(1234));
            // Zero cents are left out, as One Dollar shows.
            Assert.Equal("Twelve Dollars Fifty cents", text.MoneyToText(12.5f));
            Assert.Equal("One Dollar", text.MoneyToText(1f));
            Assert.Equal("Nineteen Dollars Ninety Nine cents", text.MoneyToText(19.99f));
            Assert.Equal("One Dollar One cent", text.MoneyToText(1.01f));
            Assert.Equal("..ab", text.CharSpaceLeft("ab", 4, '.'));
            Assert.Equal("ab..", text.CharSpaceRight("ab", 4, '.'));
            Assert.Equal("abcde", text.CharSpaceLeft("abcde", 4, '.'));
            Assert.Equal("007", text.NumberZeroLeft(7, 3));
            Assert.True(text.IsNumeric("0123"));
            Assert.False(text.IsNumeric("12a"));
            Assert.True(text.IsSSNFormat("123-45-6789"));
            Assert.False(text.IsSSNFormat("123-456-789"));
            Assert.Equal(1.5f, text.ToSingle("1,5"));
            Assert.Equal("May 01 2020", text.DateToString(new DateTime(2020, 5, 1), "MMM dd yyyy"));
            Assert.Equal("unqTe93Cu+fGVDVoSs8bG4UBXgOMY4mlpDW/QfQCFu6=", text.EncodeUserPasswordBase64("abc"));
            // The Unicode form gives 16 values here and changes when one character of the input
            // changes.
            Assert.Equal(16, text.EncodeUserPasswordUnicode("abc").Length);
            Assert.NotEqual(text.EncodeUserPasswordUnicode("abc"), text.EncodeUserPasswordUnicode("abd"));
        }

        [Fact]
        public void J7_BitFlags()
        {
            // The array lists the bits of 11 (binary 1011) from the most significant down.
            Assert.Equal(new[] { true, false, true, true }, Bool.IntToBoolArray(11));
            Assert.Equal(11, Bool.BoolArrayToInt(new[] { true, false, true, true }));
        }

        [Fact]
        public void J8_DesEncryption()
        {
            var des = new Crypto3DES("8bytekey");
            var secret = des.Encrypt3DES("a secret text");
            Assert.NotEqual("a secret text", secret);
            Assert.Equal("a secret text", des.Decrypt3DES(secret));
            Assert.NotEqual("a secret text", new Crypto3DES("otherkey").Decrypt3DES(secret));
            // both ways read the key with the Encoding property
            var latin = new Crypto3DES("clé12345") { Encoding = Encoding.GetEncoding("iso-8859-1") };
            Assert.Equal("café", latin.Decrypt3DES(latin.Encrypt3DES("café")));
        }
    }
}
