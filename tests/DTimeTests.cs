/*
 * xUnit tests for DTime's text formats, age arithmetic and range checks. Each fact builds fixed
 * dates and asserts exact strings, spans or nulls. The J facts cover the common path, and the
 * paired facts cover empty or bad text, null bounds and month wrap-around.
 */
using System;
using Xunit;

namespace Tests
{
    public class DTimeTests
    {
        [Fact]
        public void J1_DateAndTimeText()
        {
            var dt = new DTime(new DateTime(2020, 5, 1, 14, 7, 9));
            // The date is zero-padded as MM/dd/yyyy, so May 1 gives 05/01/2020.
            Assert.Equal("05/01/2020", DTime.ToMMddyyyy(dt));
            // Text after the date is ignored, so the 10:00 part does not reach the result.
            Assert.Equal(new DateTime(2020, 5, 1), DTime.fromMMddyyyy("05/01/2020 10:00", "/").Value);
            Assert.Equal("2020/05/01", DTime.ToyyyyMMdd(dt, "/"));
            // The sort UID is yyyyMMddHHmmss, so 14:07:09 ends in 140709 and the text sorts in
            // time order. The time UID below puts month and day first instead.
            Assert.Equal("20200501140709", DTime.ToSortUID(dt));
            Assert.Equal(dt.Value, DTime.FromSortUID("20200501140709").Value);
            Assert.Equal("05012020140709", DTime.ToTimeUID(dt));
            Assert.Equal(dt.Value, DTime.FromTimeUID("05012020140709").Value);
            // Hour 14 is written as 02 PM, and parsing it back returns 14:07 with the seconds
            // gone.
            Assert.Equal("02:07 PM", DTime.ToPM_AM_Time(dt.Value));
            Assert.Equal(new TimeSpan(14, 7, 0), DTime.PM_AMTimeFrom("02:07 PM"));
            // The sign stays in front: minus one hour and thirty minutes gives -01:30, and that
            // text parses back to the same span.
            Assert.Equal("-01:30", DTime.ToTime(new TimeSpan(-1, -30, 0)));
            Assert.Equal(new TimeSpan(-1, -30, 0), DTime.FromTime("-01:30"));
            Assert.Equal(new DateTime(2020, 5, 1), DTime.Parse("2020-05-01").Value);
        }

        [Fact]
        public void TextForms_EdgeCases()
        {
            // Empty or unreadable input gives null instead of throwing. Here that is a month of
            // 13, a UID too short to hold a full date and time, and free text.
            Assert.Null(DTime.fromMMddyyyy("", "/"));
            Assert.Equal("", DTime.ToMMddyyyy((DTime)null));
            Assert.Null(DTime.FromSortUID("20201301000000"));
            Assert.Null(DTime.FromTimeUID("0501"));
            Assert.Null(DTime.Parse("no date"));
            // noon stays 12 PM, midnight is 00 AM, and PM hours come back past 12
            Assert.Equal("12:00 PM", DTime.ToPM_AM_Time(new TimeSpan(12, 0, 0)));
            Assert.Equal("00:15 AM", DTime.ToPM_AM_Time(new TimeSpan(0, 15, 0)));
            Assert.Equal(new TimeSpan(12, 30, 0), DTime.PM_AMTimeFrom("12:30 PM"));
            // 12 AM maps to hour 0, so 12:30 AM comes back as thirty minutes.
            Assert.Equal(new TimeSpan(0, 30, 0), DTime.PM_AMTimeFrom("12:30 AM"));
            // Text without the space and AM or PM part gives TimeSpan.Zero rather than an
            // exception.
            Assert.Equal(TimeSpan.Zero, DTime.PM_AMTimeFrom("1230"));
            // spans over a day keep their hours; short text is padded
            Assert.Equal("27:05", DTime.ToTime(new TimeSpan(1, 3, 5, 0)));
            Assert.Equal(new TimeSpan(5, 30, 0), DTime.FromTime("5:30"));
        }

        [Fact]
        public void J2_Ages()
        {
            var born = new DTime(new DateTime(2000, 6, 15));
            // Born 2000-06-15: the day before the 2020 birthday gives 19, and the birthday itself
            // gives 20.
            Assert.Equal(19, DTime.AgeOn(new DateTime(2020, 6, 14), born));
            Assert.Equal(20, DTime.AgeOn(new DateTime(2020, 6, 15), new DateTime?(born.Value)));
            // Age(born) is expected to equal AgeOn with the current time.
            Assert.Equal(DTime.AgeOn(DateTime.Now, born), DTime.Age(born));
            // On 2020-05-20 the person is 19 years old. Since the 20th is past the 15th, May
            // counts as the eleventh whole month since June 2019.
            Assert.Equal(new[] { 19, 11 }, DTime.AgeMonths(new DateTime(2020, 5, 20), born));
        }

        [Fact]
        public void Ages_NullAndMonthWrap()
        {
            // A null birth date gives age 0, and [0, 0] from AgeMonths, instead of an exception.
            Assert.Equal(0, DTime.AgeOn(DateTime.Now, (DTime)null));
            Assert.Equal(new[] { 0, 0 }, DTime.AgeMonths(DateTime.Now, null));
            // born 03/20: on 05/10 one whole month, on 03/10 eleven (wrapped from -1)
            var born = new DTime(new DateTime(2010, 3, 20));
            // March 20 has passed by May 10, so the years are 10. May 10 is short of the 20th, so
            // only April counts as a month.
            Assert.Equal(new[] { 10, 1 }, DTime.AgeMonths(new DateTime(2020, 5, 10), born));
            Assert.Equal(new[] { 9, 11 }, DTime.AgeMonths(new DateTime(2020, 3, 10), born));
        }

        [Fact]
        public void J3_Ranges()
        {
            var d = new DateTime(2020, 5, 10);
            Assert.True(DTime.IsBetween(d, new DTime(new DateTime(2020, 5, 1)), new DTime(new DateTime(2020, 5, 31))));
            // January 1–10 and January 5 to February 1 share January 5–10. A second range that
            // starts on January 11 does not overlap.
            Assert.True(DTime.HasIntersection(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10), new DateTime(2020, 1, 5), new DateTime(2020, 2, 1)));
            Assert.False(DTime.HasIntersection(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10), new DateTime(2020, 1, 11), new DateTime(2020, 2, 1)));
            Assert.Equal("05/01/2020 - 05/31/2020", DTime.IntervalText(new DateTime(2020, 5, 1), new DateTime(2020, 5, 31)));
            // The Ex form collapses equal ends to a single date, where IntervalText joins the two
            // dates with " - ".
            Assert.Equal("05/01/2020", DTime.IntervalTextEx(new DateTime(2020, 5, 1), new DateTime(2020, 5, 1)));
            // 25.5 hours rounds up to 26 and down to 25, and hours past 24 are kept.
            Assert.Equal(new TimeSpan(26, 0, 0), DTime.TimeRoundHourUp(TimeSpan.FromHours(25.5)));
            Assert.Equal(new TimeSpan(25, 0, 0), DTime.TimeRoundHourDown(TimeSpan.FromHours(25.5)));
        }

        [Fact]
        public void Ranges_OpenBounds()
        {
            var d = new DateTime(2020, 5, 10);
            var before = new DTime(new DateTime(2020, 5, 1));
            var after = new DTime(new DateTime(2020, 5, 20));
            // With both bounds null, every date counts as between.
            Assert.True(DTime.IsBetween(d, null, null));
            Assert.True(DTime.IsBetween(d, null, after));
            // With only a start of May 20, May 10 falls before it and is outside.
            Assert.False(DTime.IsBetween(d, after, null));
            Assert.False(DTime.IsBetween(d, null, before));
            // any time on the last day is between
            var lastDay = new DateTime(2020, 5, 20, 10, 0, 0);
            Assert.True(DTime.IsBetween(lastDay, before, after));
            Assert.True(DTime.IsBetween(lastDay, null, after));
            // A null end leaves only the start date, with no dash.
            Assert.Equal("05/01/2020", DTime.IntervalText(before, null));

            // null ends are open
            Assert.True(DTime.HasIntersection(null, before, null, after));
            Assert.True(DTime.HasIntersection(null, after, before, null));
            // The ranges up to May 1 and from May 20 onward never meet, whichever range is given
            // first.
            Assert.False(DTime.HasIntersection(null, before, after, null));
            Assert.False(DTime.HasIntersection(after, null, null, before));
            // May 1–20 overlaps the open range that starts on May 10.
            Assert.True(DTime.HasIntersection(before, after, new DTime(d), null));

            // a zero TimeSpan is an open end
            var h = new Func<int, TimeSpan>(x => TimeSpan.FromHours(x));
            Assert.True(DTime.IsBetween(h(5), TimeSpan.Zero, h(6)));
            Assert.False(DTime.IsBetween(h(7), TimeSpan.Zero, h(6)));
            // The range from the open start to 9 h overlaps 8–10 h. The range starting at 11 h
            // does not.
            Assert.True(DTime.HasIntersection(h(8), h(10), TimeSpan.Zero, h(9)));
            Assert.False(DTime.HasIntersection(h(8), h(10), h(11), TimeSpan.Zero));
            Assert.True(DTime.HasIntersection(h(8), h(12), h(9), h(10)));
            // Ranges of 8–9 h and 10–12 h are an hour apart, so they do not intersect. A range
            // nested inside another does.
            Assert.False(DTime.HasIntersection(h(8), h(9), h(10), h(12)));
        }
    }
}
