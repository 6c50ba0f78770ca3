/*
 * A string-keyed dictionary of values with typed accessors. get supports a dotted path: the part
 * before the first dot names a nested record returned by getIRecord. Here getIRecord returns null,
 * so dotted lookups return null unless a subclass overrides it. Typed getters return a default
 * when the value is absent and otherwise convert with Convert. Check-list values are strings of
 * '0' and '1', one character per index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    public class Record : Dictionary<string, object>, IRecord
    {
        public Record(Dictionary<string, object> d)
        {
            foreach(string key in d.Keys)
            {
                set(key, d[key]);
            }
        }

        public Record()
        {
        }

        public Record(params object[] pp)
        {
            // Arguments alternate key and value. A null array or an odd count leaves the record
            // empty, and a non-string key becomes null, which makes set throw.
            if (pp != null && pp.Length % 2 == 0)
            {
                for (var i = 0; i < pp.Length; i+=2)
                {
                    this.set(pp[i] as string, pp[i + 1]);
                }
            }
        }

        /// <summary>
        /// Clears the target first, then copies the keys that are in forCopy (all keys when it is
        /// null) and not in forSkip; the values themselves are shared, not cloned.
        /// </summary>
        public static void copy(Record from, Record to, string[] forCopy = null, string[] forSkip = null)
        {
            to.Clear();
            foreach (string key in from.Keys)
            {
                if (forCopy == null || forCopy.Contains(key))
                {
                    if (forSkip == null || !forSkip.Contains(key))
                    {
                        to[key] = from[key];
                    }
                }
            }
        }
        public virtual IRecord getIRecord(string member)
        {
            return null;
        }

        public object get(string member)
        {
            // Only the first dot splits the path: for "a.b.c", getIRecord("a") is asked and its
            // get receives "b.c".
            var i = member.IndexOf(".");
            if (i < 0)
            {
                if (!ContainsKey(member))
                {
                    return null;
                }
                return this[member];
            }
            else
            {
                var c = member.Substring(0, i);
                var m = member.Substring(i + 1);
                var rec = getIRecord(c);
                if (rec != null)
                {
                    return rec.get(m);
                }
            }
            return null;
        }

        public void set(string member, object value)
        {
            this[member] = value;
        }

        public string[] keys()
        {
            return this.Keys.ToArray();
        }
        public uint getUInt(string member, uint def)
        {
            var o = get(member);
            if (o == null)
            {
                return def;
            }
            // Convert.ToUInt32 throws for negative numbers or text that does not parse; only a
            // missing or null value yields def.
            return Convert.ToUInt32(o);
        }
        public uint getUInt(string member)
        {
            return getUInt(member, 0);
        }

        public ulong getULong(string member, ulong def)
        {
            var o = get(member);
            if (o == null)
            {
                return def;
            }
            return Convert.ToUInt64(o);
        }
        public ulong getULong(string member)
        {
            return getULong(member, 0);
        }

        public int getInt(string member, int def)
        {
            var o = get(member);
            if (o == null)
            {
                return def;
            }
            return Convert.ToInt32(o);
        }
        public int getInt(string member)
        {
            return getInt(member, 0);
        }

        public byte[] getBlob(string member)
        {
            // The cast throws if the stored value is not a byte array; a missing member yields
            // null.
            return (byte[])get(member);
        }

        public bool getCheckListValue(string member, int index)
        {
            var val = getString(member);
            // A missing member reads as an empty string, so every index reads as unchecked.
            return val.Length > index && index >= 0 && val[index] == '1';
        }

        public void setCheckListValue(string member, int index, bool val)
        {
            var ss = getString(member);
            set(member, addCheckListValue(ss, index, val));
        }
        /// <summary>
        /// Returns value with the character at index set to '1' or '0', padding with '0' first. For
        /// "10", index 3 and true, the value is padded to "1000" and the result is "1001". A
        /// negative index returns null.
        /// </summary>
        public static string addCheckListValue(string value, int index, bool val)
        {
            if (index >= 0)
            {
                if (index >= value.Length)
                {
                    value += new string('0', index - value.Length + 1);
                }
                var newval = "";
                if (index > 0)
                {
                    newval += value.Substring(0, index);
                }
                newval += (val ? '1' : '0').ToString();
                // This step is skipped when index is the last character, since nothing follows it.
                if (index < value.Length - 1)
                {
                    newval += value.Substring(index + 1);
                }
                return newval;
            }
            return null;
        }
        public static bool asCheckListValue(object o, int index)
        {
            var val = asString(o);
            return val.Length > index && index >= 0 && val[index] == '1';
        }

        public string getString(string member)
        {
            return asString(get(member));
        }
        public static string asString(object o)
        {
            if (o != null)
            {
                return o.ToString();
            }
            return "";
        }
        public static DTime asDate(object val)
        {
            // Any value that is not a DTime yields null.
            return val as DTime;
        }
        public DTime getDate(string member)
        {
            return asDate(get(member));
        }

        public static bool asBool(object o)
        {
            // Only values that convert to 1 count as true, so 0, 2 and null are false; text that
            // is not a number throws.
            return o != null && Convert.ToUInt32(o) == 1;
        }
        public bool getBool(string member)
        {
            return asBool(get(member));
        }

        public float getFloat(string member, float def)
        {
            var o = get(member);
            if (o == null)
            {
                return def;
            }
            return (float)Convert.ToDouble(o);
        }
        public float getFloat(string member)
        {
            return getFloat(member, 0);
        }

        public double getDouble(string member, double def)
        {
            var o = get(member);
            if (o == null)
            {
                return def;
            }
            return Convert.ToDouble(o);
        }
        public double getDouble(string member)
        {
            return getDouble(member, 0.0);
        }
        public bool equals(string member, object value)
        {
            // Two nulls count as equal, including a missing member compared with null. Otherwise
            // the stored value's Equals decides, so an int 1 and a long 1 differ.
            if (get(member) == null && value == null)
            {
                return true;
            }
            return get(member) != null && (get(member).Equals(value));
        }
    }
}
