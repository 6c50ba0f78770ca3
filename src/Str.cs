/*
 * Static helpers for finding marked spans in text and the first or last of several patterns,
 * matching case-insensitively unless a StringComparison is given. The span finders return an empty
 * string when a marker is missing. DTime's 12-hour parsing relies on IndexOfAny to report which
 * pattern matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Str
{
	public static string Join(List<int> ids, string separator = ",")
    {
		return string.Join(separator, ids.Select(x => x.ToString()));
	}

	

	public Str()
    {
    }

	/// <summary>
	/// Same search, discarding the start position.
	/// </summary>
	public static string getSubstring(string text, string begin, string end, int startIndex)
	{
		int pos = - 1;
		return getSubstring(text, begin, end, startIndex, ref pos);
	}

	/// <summary>
	/// Returns the text from begin through end, markers included, and sets pos to where begin
	/// starts. When nothing is found it returns an empty string and pos is -1. For example,
	/// "a&lt;b&gt;x&lt;/b&gt;" with begin "&lt;b&gt;" and end "&lt;/b&gt;" gives
	/// "&lt;b&gt;x&lt;/b&gt;" and pos 1.
	/// </summary>
	public static string getSubstring(string text, string begin, string end, int startIndex, ref int pos)
	{
		string fragment = "";
		pos = -1;

		int index = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
		if (index >= 0)
		{
			int end_index = text.IndexOf(end, index + begin.Length, StringComparison.OrdinalIgnoreCase);
			if (index >= 0 && end_index > index)
			{
				fragment = text.Substring(index, end_index + end.Length - index);
				pos = index;
			}
		}

		return fragment;
	}

	/// <summary>
	/// Same search, but returns only the text between the markers; adjacent markers with nothing
	/// between them give an empty string.
	/// </summary>
	public static string getInnerString(string text, string begin, string end, int startIndex)
	{
		string fragment = "";

		int index = text.IndexOf(begin, startIndex, StringComparison.OrdinalIgnoreCase);
		if (index >= 0)
		{
			int end_index = text.IndexOf(end, index + begin.Length, StringComparison.OrdinalIgnoreCase);
			if (index >= 0 && end_index > index + begin.Length)
			{
				fragment = text.Substring(index + begin.Length, end_index - index - begin.Length);
			}
		}

		return fragment;
	}

	public static int IndexOfAny(string text, string [] anyOf, int startIndex, ref string result)
    {
		return IndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase, ref result);
	}


		/// <summary>
		/// Keeps the lowest index over all patterns together with the pattern that produced it. On
		/// a tie the earlier pattern in anyOf wins because the comparison is strict. When nothing
		/// matches, result keeps the value passed in.
		/// </summary>
		public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp, ref string result)
    {
		int result_index = -1;
		foreach(string s in anyOf)
        {
			int index = text.IndexOf(s, startIndex, comp);
			if (index >= 0)
            {
				if (index < result_index || result_index < 0)
                {
					result_index = index;
					result = s;
				}
            }
        
        }

		return result_index;
    }
	public static int IndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
    {
		string s = "";
		return IndexOfAny(text, anyOf, startIndex, comp, ref s);
    }

	public static int LastIndexOfAny(string text, string[] anyOf, int startIndex)
    {
		return LastIndexOfAny(text, anyOf, startIndex, StringComparison.OrdinalIgnoreCase);
    }

	/// <summary>
	/// Returns the highest index at which any pattern starts, searching backward from startIndex.
	/// </summary>
	public static int LastIndexOfAny(string text, string[] anyOf, int startIndex, StringComparison comp)
	{
		int result_index = -1;
		foreach (string s in anyOf)
		{
			int index = text.LastIndexOf(s, startIndex, comp);
			if (index >= 0)
			{
				if (index > result_index)
				{
					result_index = index;
				}
			}

		}

		return result_index;
	}

	/// <summary>
	/// Finds middle from index, then the last begin at or before it and the first end after it, and
	/// returns begin through end. For example, "&lt;td&gt;ab&lt;/td&gt;" with begin "&lt;td&gt;",
	/// middle "ab" and end "&lt;/td&gt;" returns the whole cell.
	/// </summary>
	public static string getOuterString(string html, string begin, string end, string middle, int index)
	{
		string text = "";


		int middle_index = html.IndexOf(middle, index, StringComparison.OrdinalIgnoreCase);
		if (middle_index >= 0)
		{
			int start_index = html.LastIndexOf(begin, middle_index, StringComparison.OrdinalIgnoreCase);
			int end_index = html.IndexOf(end, middle_index + middle.Length, StringComparison.OrdinalIgnoreCase);
			if (start_index >= 0 && end_index > start_index)
			{
			    text = html.Substring(start_index, end_index - start_index + end.Length);
			}
		}

		return text;
	}
}
