/*
 * Tests the Utils packing and record helpers. It covers compression, encryption, hashing and
 * Base64 in Pack, typed byte packing of object lists and Record fields, and Record's typed getters
 * and check-list strings. It also covers dotted member paths through nested records, field-wise
 * equality with FieldsEqual, and reading one XML element with XMLNodeReader. Every test builds its
 * inputs inline and checks a round trip or a fixed value.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Utils;
using Xunit;
using Record = Utils.Record;

namespace Tests
{
    public class RecordTests
    {
        /// <summary>
        /// Order overrides getIRecord so that a dotted path such as Customer.Name reaches the
        /// nested record. Any other member yields null, which get passes on for Supplier.Name.
        /// </summary>
        class Order : Record
        {
            public Record Customer = new Record("Name", "Ann");

            public override IRecord getIRecord(string member)
            {
                return member == "Customer" ? Customer : null;
            }
        }

        [Fact]
        public void J9_Packing()
        {
            var data = Encoding.ASCII.GetBytes("packed text packed text");
            Assert.Equal(data, Pack.GZipDecompress(Pack.GZipCompress(data)));
            // Decrypt needs the same 16- and 32-character strings that were given to Encrypt.
            var secret = Pack.Encrypt(data, "0123456789abcdef", "0123456789abcdef0123456789abcdef");
            Assert.NotEqual(data, secret);
            Assert.Equal(data, Pack.Decrypt(secret, "0123456789abcdef", "0123456789abcdef0123456789abcdef"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Pack.MD5("abc"));
            Assert.Equal("żółw", Pack.FromBase64(Pack.ToBase64("żółw")));

            Assert.Equal(new object[] { 1, "żółw", null, true }, Pack.UnpackTypeObjectList(Pack.PackTypeObjectList(new object[] { 1, "żółw", null, true })));

            var rec = new Record("Id", 7, "Name", "Ann", "Score", 1.5);
            var back = new Record();
            // Only the fields in the comma-separated list are packed, so Score does not come back,
            // and keys keeps the order Id, Name.
            Assert.True(Pack.UnpackRecord(back, Pack.PackRecord(rec, "Id,Name")));
            Assert.Equal(new[] { "Id", "Name" }, back.keys());
            Assert.Equal("Ann", back.getString("Name"));

            // Going by the malformed package in Pack_WrongPackage, a list is packed as a field
            // count, the field names, and then each record's values in turn.
            var list = Pack.UnpackRecordList<Record>(Pack.PackRecordList(new[] { rec, new Record("Id", 8, "Name", "Bob", "Score", 2.5) }));
            Assert.Equal(2, list.Length);
            Assert.Equal(2.5, list[1].getDouble("Score"));
            Assert.Equal(7, list[0].getInt("Id"));
        }

        [Fact]
        public void Pack_RoundTripOfEachType()
        {
            var when = new DateTime(2020, 5, 1, 10, 30, 0);
            var values = new object[] { -5, 5u, -6L, 6UL, new byte[] { 1, 2 }, "", when, new DTime(when), 1.25f, 2.5, false };
            var back = Pack.UnpackTypeObjectList(Pack.PackTypeObjectList(values));
            Assert.Equal(values.Length, back.Length);
            // Each integer width and signedness must come back as the same type, because object
            // equality fails between, say, 5u and 5.
            Assert.Equal(new object[] { -5, 5u, -6L, 6UL, new byte[] { 1, 2 }, "" }, back.Take(6));
            // dates come back as DTime
            Assert.Equal(when, ((DTime)back[6]).Value);
            Assert.Equal(when, ((DTime)back[7]).Value);
            Assert.Equal(new object[] { 1.25f, 2.5, false }, back.Skip(8));

            Assert.Null(Pack.UnpackTypeObject(Pack.PackTypedObject(null)));
            // char is not a packable type, so packing it throws.
            Assert.Throws<Exception>(() => Pack.PackTypedObject('c'));
            Assert.Null(Pack.GZipCompress(null));
            Assert.Equal("", Pack.ToBase64(null));
        }

        [Fact]
        public void Pack_WrongPackage()
        {
            // Every record in a list must carry the same fields; the second record lacks b, so
            // packing throws.
            Assert.Throws<Exception>(() => Pack.PackRecordList(new[] { new Record("a", 1, "b", 2), new Record("a", 1) }));
            // two fields, then three values: not a whole number of records
            var bad = Pack.PackTypeObjectList(new object[] { 2, "a", "b", 1, 2, 3 });
            Assert.Throws<Exception>(() => Pack.UnpackRecordList<Record>(bad));
            // A package that ends partway through is reported by returning false instead of
            // throwing.
            Assert.False(Pack.UnpackRecord(new Record(), new byte[] { (byte)System.Data.DbType.Int32, 8, 4 }));
            Assert.Null(Pack.PackRecordList(new Record[0]));
            Assert.Empty(Pack.UnpackRecordList<Record>(null));
        }

        [Fact]
        public void J10_Records()
        {
            // Price is stored as a string, yet getFloat parses it; Big is beyond int range and is
            // read with getULong.
            var rec = new Record("Count", 3, "Price", "2.5", "Flag", 1, "Big", 5000000000L);
            Assert.Equal(3, rec.getInt("Count"));
            Assert.Equal(3u, rec.getUInt("Count"));
            Assert.Equal(5000000000UL, rec.getULong("Big"));
            Assert.Equal(2.5f, rec.getFloat("Price"));
            Assert.Equal(9, rec.getInt("Missing", 9));
            Assert.True(rec.getBool("Flag"));
            Assert.Equal("", rec.getString("Missing"));
            Assert.True(rec.equals("Count", 3));
            Assert.True(rec.equals("Missing", null));

            // The check list is a string of 0 and 1 characters, padded with 0 up to the index, so
            // setting index 2 on an absent field gives 001.
            rec.setCheckListValue("Checks", 2, true);
            Assert.Equal("001", rec.getString("Checks"));
            Assert.True(rec.getCheckListValue("Checks", 2));
            Assert.False(rec.getCheckListValue("Checks", 1));

            var order = new Order();
            Assert.Equal("Ann", order.get("Customer.Name"));
            Assert.Null(order.get("Supplier.Name"));

            var copy = new Record("Old", 1);
            // Afterwards the target holds only the source's fields, in source order, without those
            // in the last argument: Old is gone and Big is skipped.
            Record.copy(rec, copy, null, new[] { "Big" });
            Assert.Equal(new[] { "Count", "Price", "Flag", "Checks" }, copy.keys());

            var sameFields = new FieldsEqual<Record>("Count", "Flag");
            Assert.True(sameFields.IsEqual(rec, copy));
            Assert.True(sameFields.IsEqual(null, null));
            Assert.False(sameFields.IsEqual(rec, null));
        }

        [Fact]
        public void Records_CheckListAndFieldsEqual()
        {
            // Setting index 1 in 0000 gives 0100. A negative index gives null, and reading past
            // the end gives false.
            Assert.Equal("0100", Record.addCheckListValue("0000", 1, true));
            Assert.Equal("010", Record.addCheckListValue("110", 0, false));
            Assert.Null(Record.addCheckListValue("1", -1, true));
            Assert.True(Record.asCheckListValue("01", 1));
            Assert.False(Record.asCheckListValue("01", 5));

            // equal only when every named field is equal
            var eq = new FieldsEqual<Record>("Id", "Name");
            Assert.False(eq.IsEqual(new Record("Id", 1, "Name", "a"), new Record("Id", 1, "Name", "b")));
            Assert.False(eq.IsEqual(new Record("Id", 1, "Name", "a"), new Record("Id", 2, "Name", "b")));
            // A field set to null counts as equal to a field that is absent.
            Assert.True(eq.IsEqual(new Record("Id", 1, "Name", null), new Record("Id", 1)));
        }

        [Fact]
        public void J13_ReadingOneTag()
        {
            var r = new XmlTextReader(new StringReader("<root><item id=\"5\" name=\"x\">body</item></root>"));
            // The reader must already be positioned on the element; Parse then exposes its
            // attributes by name and its inner text as Body.
            r.ReadToFollowing("item");
            var node = new XMLNodeReader();
            Assert.True(node.Parse(r, "item"));
            Assert.Equal("5", node["id"]);
            Assert.Equal("x", node["name"]);
            Assert.Equal("body", node.Body);
        }
    }
}
