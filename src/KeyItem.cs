/*
 * Pairs an integer id with a display name and an optional value for use as combo box or list
 * entries. Builders make items from alternating id/name arguments or from an enum's members. The
 * search helpers walk a collection in order and return the first match's index or item, or -1 or
 * null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class KeyItem
{
	object value_;
	public object Value
	{
		get { return value_; }
	}

	int id_;
	public int Id
	{
		get { return id_; }
	}

	string name_ = "";
	public string Name
	{
		get { return name_; }
	}

	/// <summary>
	/// Reads the arguments as id, name pairs, where each id must be a boxed int and each name a
	/// string. An odd last argument is ignored, and (1, "A", 2, "B") gives two items.
	/// </summary>
	public static KeyItem[] FromArray(params object[] arr)
	{
		List<KeyItem> l = new List<KeyItem>();
		for (int i = 0; i < arr.Length - 1; i += 2)
		{
			KeyItem k = new KeyItem((int)arr[i], (string)arr[i + 1]);
			l.Add(k);
		}
		return l.ToArray();
	}

	/// <summary>
	/// Uses each member's numeric value as the id and its enum name as the text, unless rename
	/// supplies another name for that value. With values given, only those members are listed, in
	/// that order; otherwise every enum value is listed. Members must unbox to int.
	/// </summary>
	public static List<KeyItem> FromEnum(Type en, Array values = null, params object[] rename)
	{
		List<KeyItem> list = new List<KeyItem>();

		Dictionary<int, string> names = new Dictionary<int, string>();
		if (rename != null)
		{
			for (int i = 0; i < rename.Length - 1; i += 2)
				names[Convert.ToInt32(rename[i])] = rename[i + 1] as string;
		}

		if (values != null)
		{
			foreach (object k in values)
			{
				KeyItem item = new KeyItem((int)k, names.ContainsKey((int)k) ? names[(int)k] : Enum.GetName(en, k));
				list.Add(item);
			}
		}
		else
		{
			foreach (object k in Enum.GetValues(en))
			{
				KeyItem item = new KeyItem((int)k, names.ContainsKey((int)k) ? names[(int)k] : Enum.GetName(en, k));
				list.Add(item);
			}
		}

		return list;
	}

	public KeyItem(uint id, string name)
		: this((int)id, name)
	{ }

	public KeyItem(uint id, string name, object val)
		: this((int)id, name, val)
	{ }

	public KeyItem(int id, string name)
		: this(id, name, null)
	{ }

	public KeyItem(int id, string name, object val)
	{
		id_ = id; name_ = name; value_ = val;
	}

	public static int IndexOf(uint id, ComboBox cob)
	{
		return IndexOf((int)id, cob);
	}

	/// <summary>
	/// The foreach casts each combo item to KeyItem, so the box must hold only KeyItems or nulls.
	/// Nulls are skipped but still counted in the index.
	/// </summary>
	public static int IndexOf(int id, ComboBox cob)
	{
		int i = 0;
		foreach (KeyItem item in cob.Items)
		{
			if (item != null && item.id_ == id)
				return i;
			i++;
		}
		return -1;
	}

	/// <summary>
	/// Matches through object.Equals, so boxed numbers of different types do not match.
	/// </summary>
	public static int IndexOfValue(object value, ComboBox cob)
	{
		int i = 0;
		foreach (KeyItem item in cob.Items)
		{
			if (item != null && object.Equals(item.Value, value))
				return i;
			i++;
		}
		return -1;
	}

	public static int IndexOf(uint id, List<KeyItem> list)
	{
		int i = 0;
		foreach (KeyItem item in list)
		{
			if (item != null && item.id_ == id)
				return i;
			i++;
		}
		return -1;
	}

	public static int IndexOf(uint id, List<object> list)
	{
		return IndexOf((int)id, list);
	}

	public static int IndexOf(int id, List<object> list)
	{
		int i = 0;
		foreach (KeyItem item in list)
		{
			if (item != null && item.id_ == id)
				return i;
			i++;
		}
		return -1;
	}

	public static KeyItem FindById(uint id, List<object> list)
	{
		return FindById((int)id, list);
	}

	public static KeyItem FindById(int id, List<KeyItem> list)
	{
		foreach (KeyItem item in list)
		{
			if (item != null && item.id_ == id)
				return item;
		}
		return null;
	}

	/// <summary>
	/// Returns the first item with the id, or null when none matches.
	/// </summary>
	public static KeyItem FindById(int id, List<object> list)
	{
		foreach (KeyItem item in list)
		{
			if (item != null && item.id_ == id)
				return item;
		}
		return null;
	}
}
