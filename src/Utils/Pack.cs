/*
 * Byte-level helpers: GZip compression, symmetric encryption, MD5 hex digests, UTF-8 Base64 text,
 * and a small tagged binary format for values, value lists and records. PackTypedObject writes one
 * value as a type byte, a length-field size byte, an 8-byte length and the value bytes.
 * PackTypeObjectList joins these, and UnpackTypeObjectList walks them back with a moving offset.
 * Record packing builds on lists: PackRecord stores alternating keys and values, while
 * PackRecordList stores a field count, the field names, and then all records' values in one flat
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    public class Pack
    {
        /// <summary>
        /// Reads the whole GZip stream into memory one byte at a time. Null input returns null.
        /// </summary>
        public static byte[] GZipDecompress(byte[] input)
        {
            if (input == null)
                return null;

            using (GZipStream source = new GZipStream(new MemoryStream(input), CompressionMode.Decompress))
            {
                List<byte> tmp = new List<byte>();
                int i = source.ReadByte();
                while (i != -1)
                {
                    tmp.Add((byte)i);
                    i = source.ReadByte();
                }

                return tmp.ToArray();
            }
        }

        public static byte[] GZipCompress(byte[] input)
        {
            if (input == null)
                return null;

            using (MemoryStream dest = new MemoryStream())
            {
                // The GZipStream must be disposed before dest.ToArray(), because disposing writes
                // the last compressed block and the GZip trailer; MemoryStream.ToArray still works
                // after the wrapper has closed the stream.
                using (GZipStream dest2 = new GZipStream(dest, CompressionMode.Compress))
                {
                    dest2.Write(input, 0, input.Length);
                }
                return dest.ToArray();
            }
        }

        /// <summary>
        /// Uses the platform's default SymmetricAlgorithm, with the IV taken from the ASCII bytes
        /// of key16 and the key from those of key32. Decrypt needs the same two strings and the
        /// same padding mode to reverse it.
        /// </summary>
        public static byte[] Encrypt(byte[] clearTextBytes, string key16, string key32, PaddingMode padding = PaddingMode.PKCS7)
        {
            if (clearTextBytes == null)
                return null;

            SymmetricAlgorithm sa = SymmetricAlgorithm.Create();

            sa.Padding = padding;

            MemoryStream ms = new MemoryStream();

            byte[] iv = Encoding.ASCII.GetBytes(key16);
            byte[] k = Encoding.ASCII.GetBytes(key32);

            ICryptoTransform encryptor = sa.CreateEncryptor(k, iv);
            CryptoStream writeStream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
            writeStream.Write(clearTextBytes, 0, clearTextBytes.Length);
            // Closing the CryptoStream writes the final padded block into ms before ToArray reads
            // it.
            writeStream.Close();

            return ms.ToArray();
        }


        /// <summary>
        /// Mirrors Encrypt through a write-mode CryptoStream over an empty buffer; Close flushes
        /// the final block and removes its padding before ms is read.
        /// </summary>
        public static byte[] Decrypt(byte[] encryptedTextBytes, string key16, string key32, PaddingMode padding = PaddingMode.PKCS7)
        {
            if (encryptedTextBytes == null)
                return null;

            MemoryStream ms = new MemoryStream();
            SymmetricAlgorithm sa = SymmetricAlgorithm.Create();
            sa.Padding = padding;

            byte[] iv = Encoding.ASCII.GetBytes(key16);
            byte[] k = Encoding.ASCII.GetBytes(key32);

            ICryptoTransform decryptor = sa.CreateDecryptor(k, iv);
            CryptoStream writeStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
            writeStream.Write(encryptedTextBytes, 0, encryptedTextBytes.Length);
            writeStream.Close();

            return ms.ToArray();
        }

        /// <summary>
        /// Returns the digest as 32 lowercase hex characters with no separators; null input returns
        /// null.
        /// </summary>
        public static string MD5(byte[] bb)
        {
            if (bb == null)
                return null;
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bb)).Replace("-", "").ToLower();
            }
        }
        /// <summary>
        /// The text is encoded as ASCII, so any non-ASCII character is hashed as '?'; null text
        /// throws.
        /// </summary>
        public static string MD5(string text) { return MD5(Encoding.ASCII.GetBytes(text)); }

        /// <summary>
        /// Null and empty input both give an empty string.
        /// </summary>
        public static string ToBase64(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            var bb = Encoding.UTF8.GetBytes(s);
            return Convert.ToBase64String(bb);
        }
        /// <summary>
        /// Null or empty gives an empty string; text that is not valid Base64 throws
        /// FormatException.
        /// </summary>
        public static string FromBase64(string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            var bb = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(bb);
        }


        /// <summary>
        /// Byte 0 is the DbType value of the type, and byte 1 is the size of the length field,
        /// always 8 because the length is written as a long. The length follows, then the value
        /// bytes; e.g. the Int32 5 becomes 1 + 1 + 8 + 4 = 14 bytes. A null value becomes one zero
        /// byte, which UnpackTypeObject reads back as null. Types are matched exactly, so any type
        /// not listed, such as an enum or decimal, throws.
        /// </summary>
        public static byte[] PackTypedObject(object o)
        {
            byte[] bytes = null;
            byte type = 0;


            if (o != null)
            {
                if (o.GetType() == typeof(System.Int32))
                {
                    bytes = BitConverter.GetBytes(Convert.ToInt32(o));
                    type = (byte)System.Data.DbType.Int32;
                }
                else
                    if (o.GetType() == typeof(System.UInt32))
                {
                    bytes = BitConverter.GetBytes(Convert.ToUInt32(o));
                    type = (byte)System.Data.DbType.UInt32;
                }
                else
                        if (o.GetType() == typeof(System.Int64))
                {
                    bytes = BitConverter.GetBytes(Convert.ToInt64(o));
                    type = (byte)System.Data.DbType.Int64;
                }
                else
                            if (o.GetType() == typeof(System.UInt64))
                {
                    bytes = BitConverter.GetBytes(Convert.ToUInt64(o));
                    type = (byte)System.Data.DbType.UInt64;
                }
                else
                                if (o.GetType() == typeof(byte[]))
                {
                    // Byte arrays are stored unchanged under the Object tag and come back as
                    // byte[].
                    bytes = (byte[])o;
                    type = (byte)System.Data.DbType.Object;
                }
                else
                                    if (o.GetType() == typeof(System.String))
                {
                    bytes = Encoding.UTF8.GetBytes(o as String);
                    type = (byte)System.Data.DbType.String;
                }
                else
                                        if (o.GetType() == typeof(System.DateTime))
                {
                    // DateTime and DTime share the DateTime tag and both store ticks, so unpacking
                    // always yields a DTime, even for a packed DateTime.
                    bytes = BitConverter.GetBytes((o as DateTime?).Value.Ticks);
                    type = (byte)System.Data.DbType.DateTime;
                }
                else
                                            if (o.GetType() == typeof(DTime))
                {
                    bytes = BitConverter.GetBytes((o as DTime).Value.Ticks);
                    type = (byte)System.Data.DbType.DateTime;
                }
                else
                                                if (o.GetType() == typeof(float))
                {
                    bytes = BitConverter.GetBytes((float)o);
                    type = (byte)System.Data.DbType.Single;
                }
                else
                                                    if (o.GetType() == typeof(double))
                {
                    bytes = BitConverter.GetBytes((double)o);
                    type = (byte)System.Data.DbType.Double;
                }
                else
                                                        if (o.GetType() == typeof(bool))
                {
                    bytes = BitConverter.GetBytes((bool)o);
                    type = (byte)System.Data.DbType.Boolean;
                }
                else
                {
                    throw new Exception("Unknown type of data");
                }
            }

            // This stays a one-element array holding 0 only when o is null, since every non-null
            // path either sets bytes or throws.
            byte[] data = new byte[1];
            if (bytes != null)
            {
                byte[] length = BitConverter.GetBytes((long)bytes.Length);
                data = new byte[1 + 1 + length.Length + bytes.Length];
                data[0] = type;
                data[1] = (byte)length.Length;

                length.CopyTo(data, 2);
                bytes.CopyTo(data, 2 + length.Length);
            }

            return data;
        }

        /// <summary>
        /// Packs the items back to back; a null list throws, and each null item takes one byte.
        /// </summary>
        public static byte[] PackTypeObjectList(object[] list)
        {
            List<byte> bytes = new List<byte>();
            foreach (var o in list)
            {
                bytes.AddRange(Pack.PackTypedObject(o));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads items until UnpackTypeObject sets start to -1 or start passes the end. Null input
        /// returns null, and an empty array gives an empty result.
        /// </summary>
        public static object[] UnpackTypeObjectList(byte[] bb)
        {
            int start = 0;

            if (bb == null)
                return null;

            var list = new List<object>();
            if (bb.Length > 0)
            {
                while (start >= 0 && start < bb.Length)
                {
                    list.Add(Pack.UnpackTypeObject(bb, ref start));
                }
            }

            return list.ToArray();
        }


        public static object UnpackTypeObject(byte[] bb)
        {
            int start = 0;
            return UnpackTypeObject(bb, ref start);
        }
        /// <summary>
        /// Reads one item at start and moves start past it, or sets start to -1 once the end of bb
        /// is reached. A zero type byte returns null after moving start by one. The 8-byte length
        /// field is read with ToInt32, which on little-endian machines takes its low four bytes.
        /// </summary>
        public static object UnpackTypeObject(byte[] bb, ref int start)
        {
            object res = null;
            if (bb != null && bb.Length > start)
            {
                var tmp = new MemoryStream(bb, start, bb.Length - start);

                // type
                byte type = (byte)tmp.ReadByte();
                start += 1;
                if (type == 0)
                    return null;

                byte length = (byte)tmp.ReadByte();
                start += 1;

                byte[] lengthBytes = null;
                byte[] valueBytes = null;

                // PackTypedObject always writes 8 here; with a size of 0, no value bytes are read
                // and valueBytes stays null.
                if (length > 0)
                {
                    lengthBytes = new byte[length];
                    int n = tmp.Read(lengthBytes, 0, lengthBytes.Length);
                    start += lengthBytes.Length;
                    if (n != lengthBytes.Length)
                        throw new Exception("Wrong bytes are readed");

                    int len = BitConverter.ToInt32(lengthBytes, 0);
                    valueBytes = new byte[len];
                    n = tmp.Read(valueBytes, 0, len);
                    start += len;
                    if (n != valueBytes.Length)
                        throw new Exception("Wrong bytes are readed");

                    // Reaching the end sets start to -1, which stops the loop in
                    // UnpackTypeObjectList.
                    if (start >= bb.Length)
                        start = -1;

                    tmp.Close();
                }

                // Unknown tags fall through to a null result, while start has still moved past the
                // item.
                switch ((DbType)type)
                {
                    case DbType.Single:
                        res = BitConverter.ToSingle(valueBytes, 0); break;
                    case DbType.Double:
                        res = BitConverter.ToDouble(valueBytes, 0); break;
                    case DbType.String:
                        // An empty string is packed with zero value bytes and is restored as ""
                        // here.
                        if (valueBytes == null || valueBytes.Length == 0)
                            res = "";
                        else
                            res = Encoding.UTF8.GetString(valueBytes);
                        break;
                    case DbType.DateTime:
                        res = new DTime(new DateTime(BitConverter.ToInt64(valueBytes, 0))); break;
                    case DbType.Int32:
                        res = BitConverter.ToInt32(valueBytes, 0); break;
                    case DbType.UInt32:
                        res = BitConverter.ToUInt32(valueBytes, 0); break;
                    case DbType.Int64:
                        res = BitConverter.ToInt64(valueBytes, 0); break;
                    case DbType.UInt64:
                        res = BitConverter.ToUInt64(valueBytes, 0); break;
                    case DbType.Boolean:
                        res = BitConverter.ToBoolean(valueBytes, 0); break;
                    case DbType.Object:
                        res = valueBytes;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                start = -1;
            }
            return res;
        }



        /// <summary>
        /// Writes alternating key and value items, either for every key or only for the
        /// comma-separated names in fields. The names are used exactly as split, with no trimming,
        /// so "a, b" looks up " b".
        /// </summary>
        public static byte[] PackRecord(Record rec, string fields = null)
        {
            var realFields = (fields == null) ? rec.Keys.ToArray() : fields.Split(new char[] { ',' });

            var objects = new List<object>();
            foreach (var key in realFields)
            {
                objects.Add(key);
                objects.Add(rec[key]);
            }

            return PackTypeObjectList(objects.ToArray());
        }

        /// <summary>
        /// Sets values on rec pair by pair from the unpacked list. Any exception, including the one
        /// from null bb, makes the method return false, and keys already assigned before the
        /// failure stay in rec.
        /// </summary>
        public static bool UnpackRecord(Record rec, byte[] bb)
        {
            try
            {
                var objects = UnpackTypeObjectList(bb);

                for (int t = 0; t < objects.Length; t += 2)
                {
                    // Keys are turned back into strings with ToString; an odd item count reads
                    // past the end and ends in the false result.
                    rec[objects[t].ToString()] = objects[t + 1];
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Works like UnpackRecord but creates the record itself; t is always set, even when false
        /// is returned.
        /// </summary>
        public static bool UnpackRecord<T>(out T t, byte[] bb) where T : Record, new()
        {
            t = new T();
            try
            {
                var objects = UnpackTypeObjectList(bb);

                for (int i = 0; i < objects.Length; i += 2)
                {
                    t[objects[i].ToString()] = objects[i + 1];
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// The layout is the field count, then the first record's field names, then each record's
        /// Values in turn; e.g. 3 fields and 2 records give 1 + 3 + 3 + 3 = 10 items. Only value
        /// counts are checked, and each record's Values are paired with the first record's names by
        /// position. Null or empty input returns null.
        /// </summary>
        public static byte[] PackRecordList(Record[] records)
        {
            if (records == null || records.Length == 0)
                return null;

            var fields = records[0].Keys.ToArray();

            var objects = new List<object>();
            objects.Add(fields.Length);
            objects.AddRange(fields);
            foreach (var rec in records)
            {
                objects.AddRange(rec.Values.ToArray());
                // After each record, the items after the count item must be a multiple of the
                // field count, so a record with a different number of values is logged and
                // rejected.
                if ((objects.Count - 1) % fields.Length != 0)
                {
                    Logger.Log("Error: wrong package");
                    throw new Exception("Error: wrong package");
                }
            }

            Logger.Trace("PackRecord: " + string.Join(", ", fields));
            Logger.Trace("PackRecord: " + objects.Count);

            return Pack.PackTypeObjectList(objects.ToArray());
        }

        /// <summary>
        /// Reverses PackRecordList: item 0 is the field count, the next items are the names, and
        /// the rest are groups of that many values, each group set on a new T through set. Null
        /// bytes give an empty array.
        /// </summary>
        public static T[] UnpackRecordList<T>(byte[] bb) where T : IRecord, new()
        {
            var recordList = new List<T>();

            var objects = Pack.UnpackTypeObjectList(bb);

            if (objects != null)
            {
                var fieldsCount = (int)objects[0];
                // The item total minus the count item must split evenly into groups of
                // fieldsCount; e.g. 10 items with 3 fields leave 9, which is the names plus two
                // records.
                if (((objects.Length - 1) % fieldsCount) == 0)
                {
                    var fields = new string[fieldsCount];
                    for (int t = 0; t < fieldsCount; t++)
                    {
                        fields[t] = objects[1 + t] as string;
                    }

                    int row = fieldsCount + 1;
                    while (row < objects.Length)
                    {
                        T rec = new T();
                        for (int f = 0; f < fieldsCount; f++)
                        {
                            rec.set(fields[f], objects[row + f]);
                        }
                        recordList.Add(rec);
                        row += fieldsCount;
                    }
                }
                else
                {
                    Logger.Log("Error : wrong count of packed records");
                    throw new Exception("Error : wrong count of packed records");
                }
            }

            return recordList.ToArray();
        }

    }
}
