/*
 * Wraps a DateTime and collects static helpers for ages, interval tests and hand-built text forms
 * such as MM/dd/yyyy, 12-hour clock text and 14-digit stamps. Date-only helpers read the Date
 * property and so ignore the time of day, while the stamp and clock forms read Value. Interval
 * helpers treat a null DTime or TimeSpan.Zero as an open end. DateTime overloads wrap their
 * arguments in DTime and forward to the DTime forms. The DTime readers return null when input is
 * empty or of the wrong length, and Parse and FromSortUID also return null when the text cannot be
 * read.
 */
using System;
using System.Windows.Forms;

public class DTime
{
	/// <summary>
	/// Midnight of the local current day.
	/// </summary>
	static public DTime Today
	{
		get { return new DTime(DateTime.Now.Date); }
	}

	static public DTime Now
	{
		get { return new DTime(DateTime.Now); }
	}

	/// <summary>
	/// Whole years as of the local current time, by the AgeOn rule.
	/// </summary>
	public static int Age(DTime birthday)
    {
		return AgeOn(DateTime.Now, birthday);
    }

	/// <summary>
	/// Returns whole years and leftover months. Years drop by one before the anniversary, and
	/// months drop by one when the day of month is earlier. For example, someone born on month 8
	/// day 20 and checked on month 3 day 10 gives months of 3 - 8 - 1 = -6.
	/// </summary>
	public static int[] AgeMonths(DateTime dt, DTime birthday)
	{
		if (birthday == null) return new int[] { 0, 0};
		int year = dt.Year - birthday.Date.Year;
		if (dt.Month < birthday.Date.Month || dt.Month == birthday.Date.Month && dt.Day < birthday.Date.Day)
			year--;
		int months = dt.Month - birthday.Date.Month;
		if (dt.Day < birthday.Date.Day)
			months--;
		// Adding 12 before the modulo keeps the result in 0..11. The adjusted difference is never
		// below -12, so -6 becomes 6 and -12 becomes 0.
		months = (months + 12) % 12;

		return new int[] { year,  months };
	}

	/// <summary>
	/// Counts calendar years, minus one when dt's month and day come before the birthday's. For
	/// example, a birthday on month 3 day 15, checked on month 3 day 10 twenty years later, gives
	/// 20 - 1 = 19. A null birthday gives 0.
	/// </summary>
	public static int AgeOn(DateTime dt, DateTime? birthday)
	{
		if (birthday == null) return 0;

		int age = dt.Year - birthday.Value.Year;
		if (dt.Month < birthday.Value.Month || dt.Month == birthday.Value.Month && dt.Day < birthday.Value.Day)
			age--;

		return age;
	}

	/// <summary>
	/// Same rule as the nullable overload, read through the DTime's Date.
	/// </summary>
	public static int AgeOn(DateTime dt, DTime birthday)
    {
		if (birthday == null) return 0;

		int age = dt.Year - birthday.Date.Year;
		if (dt.Month < birthday.Date.Month || dt.Month == birthday.Date.Month && dt.Day < birthday.Date.Day)
			age--;

		return age;
    }
	/// <summary>
	/// Index 0 is January, so a DateTime.Month value needs 1 subtracted before lookup.
	/// </summary>
	static string [] months_ = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
	/// <summary>
	/// Returns the shared array itself, so a change made through it is seen by every later reader.
	/// </summary>
	public static string[] Months
	{
		get { return months_; }
	}

	/// <summary>
	/// Uses TotalHours, so whole days count as hours. For example, 1 h 30 min is 1.5 hours and
	/// rounds up to 2:00.
	/// </summary>
	public static TimeSpan TimeRoundHourUp(TimeSpan ts)
	{
		return new TimeSpan((int) Math.Ceiling(ts.TotalHours), 0, 0);
	}

	/// <summary>
	/// 1.5 hours gives 1:00, while -1.5 floors to -2:00.
	/// </summary>
	public static TimeSpan TimeRoundHourDown(TimeSpan ts)
	{
		return new TimeSpan((int)Math.Floor(ts.TotalHours), 0, 0);
	}

	/// <summary>
	/// ToMMddyyyy gives empty text for a null DTime, and the trim of spaces and dashes then removes
	/// the dangling " - ". With one side null only the other date remains, and with both null the
	/// result is empty.
	/// </summary>
	public static string IntervalText(DTime d1, DTime d2)
	{
		return (ToMMddyyyy(d1, "/") + " - " + ToMMddyyyy(d2, "/")).Trim(new char [] { ' ', '-' });
	}

	public static string IntervalText(DateTime d1, DateTime d2)
	{
		return (ToMMddyyyy(d1, "/") + " - " + ToMMddyyyy(d2, "/")).Trim(new char[] { ' ', '-' });
	}

	/// <summary>
	/// Shows a single date when d1 equals d2. The comparison uses the full DateTime including time,
	/// so the same day at different times still prints as a range.
	/// </summary>
	public static string IntervalTextEx(DateTime d1, DateTime d2)
	{
		string s = ToMMddyyyy(d1, "/");
		if (d1 != d2)
		   s += " - " + ToMMddyyyy(d2, "/");
		return s;
	}

	public override string ToString()
	{
		return ToMMddyyyy(this, "/");
	}

	/// <summary>
	/// Expects "h:mm AM" or "h:mm PM". 12 PM stays 12, other PM hours add 12, and 12 AM turns
	/// into 0. Input without a colon or marker returns TimeSpan.Zero.
	/// </summary>
	public static TimeSpan PM_AMTimeFrom(string s)
	{
		// The hour is the text before the first colon; input with no colon goes straight to
		// TimeSpan.Zero.
		int pos = s.IndexOf(":");
		if (pos >= 0)
		{
			int hours = System.Convert.ToInt32(s.Substring(0, pos));
			string result = string.Empty;
			// Finds whichever of PM or AM comes first from the colon on, ignoring case. result
			// receives the pattern from the array, so "pm" in the text still compares equal to
			// "PM".
			int pos1 = Str.IndexOfAny(s, new string [] { "PM",  "AM" }, pos, ref result);

			if (pos1 > pos)
			{
				// For example, "7:45 PM" gives 7 + 12 = 19 and "12:10 AM" gives 0, while 12 PM and
				// other AM hours stay as read.
				if (hours != 12 && result == "PM")
					hours += 12;
				else if (hours == 12 && result == "AM")
					hours = 0;

				// The minutes are the text between the colon and the marker, trimmed of the space
				// before the marker; for "7:45 PM" that is "45".
				int minute = System.Convert.ToInt32(s.Substring(pos+1, pos1 - pos - 1).Trim());
				return new TimeSpan(hours, minute, 0);
			}
		}

		return TimeSpan.Zero;
	}

	/// <summary>
	/// Inclusive at both ends, comparing full values including the time of day.
	/// </summary>
	public static bool IsBetween(DateTime dt, DateTime dt1, DateTime dt2)
	{
		return dt1 <= dt && dt2 >= dt;
	}

	/// <summary>
	/// Compares calendar days only and treats a null bound as open. A null dt1 means no lower
	/// limit, a null dt2 means no upper limit, and both null accept any day.
	/// </summary>
	public static bool IsBetween(DateTime dt, DTime dt1, DTime dt2)
	{
		dt = dt.Date;
		if (dt1 == null && dt2 == null)
			return true;
		if (dt1 == null && dt <= dt2.Date)
			return true;
		if (dt2 == null && dt >= dt1.Date)
			return true;

		return dt1 != null && dt2 != null && dt <= dt2.Date && dt >= dt1.Date;
	}

	/// <summary>
	/// TimeSpan.Zero acts as an open bound here, the way null does in the DTime overload; the
	/// closed bounds are inclusive.
	/// </summary>
	public static bool IsBetween(TimeSpan dt, TimeSpan dt1, TimeSpan dt2)
	{
		if (dt1 == TimeSpan.Zero && dt2 == TimeSpan.Zero)
			return true;
		if (dt1 == TimeSpan.Zero && dt <= dt2)
			return true;
		if (dt2 == TimeSpan.Zero && dt >= dt1)
			return true;

		return dt1 != TimeSpan.Zero && dt2 != TimeSpan.Zero && dt <= dt2 && dt >= dt1;
	}

	/// <summary>
	/// Tests whether two ranges overlap, with TimeSpan.Zero as an open end. A range open at both
	/// ends overlaps anything, and so do two ranges open on the same side. With one open end, a
	/// single comparison of closed ends decides. For example, from1 open and to1 = 10:00 against
	/// from2 = 9:00 overlap because 10:00 &gt;= 9:00.
	/// </summary>
	public static bool HasIntersection(TimeSpan from1, TimeSpan to1, TimeSpan from2, TimeSpan to2)
	{
		if (from1 == TimeSpan.Zero && to1 == TimeSpan.Zero || from1 == TimeSpan.Zero && from2 == TimeSpan.Zero || to1 == TimeSpan.Zero && to2 == TimeSpan.Zero || from2 == TimeSpan.Zero && to2 == TimeSpan.Zero)
			return true;

		if (from1 == TimeSpan.Zero && to2 == TimeSpan.Zero)
			return to1 >= from2;
		if (from2 == TimeSpan.Zero && to1 == TimeSpan.Zero)
			return to2 >= from1;

		if (from1 == TimeSpan.Zero)
			return to1 >= from2;
		if (from2 == TimeSpan.Zero)
			return to2 >= from1;

		if (to1 == TimeSpan.Zero)
			return from1 <= to2;
		if (to2 == TimeSpan.Zero)
			return from2 <= to1;

		// Both ranges are closed, so they overlap when any endpoint lies inside the other range,
		// ends included. Ranges that only touch, such as 8:00-9:00 and 9:00-10:00, therefore count
		// as overlapping.
		return IsBetween(from1, from2, to2) || IsBetween(to1, from2, to2) || IsBetween(from2, from1, to1) || IsBetween(to2, from1, to1);
	}

	/// <summary>
	/// The wrapped DateTime ends are never null, so only the second range can have open ends.
	/// </summary>
	public static bool HasIntersection(DateTime from1, DateTime to1, DTime from2, DTime to2)
	{
		return HasIntersection(new DTime(from1), new DTime(to1), from2, to2);
	}

	/// <summary>
	/// All four ends are wrapped, so none is open and the result comes from the endpoint comparison
	/// of calendar days.
	/// </summary>
	public static bool HasIntersection(DateTime from1, DateTime to1, DateTime from2, DateTime to2)
	{
		return HasIntersection(new DTime(from1), new DTime(to1), new DTime(from2), new DTime(to2));
	}

	/// <summary>
	/// Same case order as the TimeSpan overload, with null as the open end. Every comparison uses
	/// calendar days, so ranges on the same day overlap whatever their times.
	/// </summary>
	public static bool HasIntersection(DTime from1, DTime to1, DTime from2, DTime to2)
	{
		if (from1 == null && to1 == null || from1 == null && from2 == null || to1 == null && to2 == null || from2 == null && to2 == null)
			return true;

		if (from1 == null && to2 == null)
			return to1.Date >= from2.Date;
		if (from2 == null && to1 == null)
			return to2.Date >= from1.Date;

		if (from1 == null)
			return to1.Date >= from2.Date;
		if (from2 == null)
			return to2.Date >= from1.Date;

		if (to1 == null)
			return from1.Date <= to2.Date;
		if (to2 == null)
			return from2.Date <= to1.Date;

		// For example, days 1-5 and 5-9 of a month overlap because day 5 lies inside both ranges.
		return IsBetween(from1.Date, from2.Date, to2.Date) || IsBetween(to1.Date, from2.Date, to2.Date) || IsBetween(from2.Date, from1.Date, to1.Date) || IsBetween(to2.Date, from1.Date, to1.Date);
	}
	/// <summary>
	/// Holds the full date and time; Value returns it unchanged, while Date drops the time.
	/// </summary>
	DateTime value_ = DateTime.Now;

	public DateTime Value
	{
		get { return value_; }
	}

	/// <summary>
	/// Setting Date stores midnight of the given day and discards any time that Value held.
	/// </summary>
	public DateTime Date
	{
		set { value_ = value.Date; }
		get { return value_.Date; }
	}

	public DTime(DateTime dt)
	{
		value_ = dt;
	}

	public string DateText
	{
		get { return ToMMddyyyy(value_, "/"); }
	}

	/// <summary>
	/// Splits on the delimiter, spaces and colons, then reads month, day and year from the first
	/// three parts. A trailing hh:mm part is therefore ignored, and the result is at midnight. Null
	/// or empty text gives null. Fewer than three parts, or a non-numeric part, throws.
	/// </summary>
	public static DTime fromMMddyyyy(string s, string delimeter)
    {
		if (s == null || s.Length == 0)
			return null;

		string [] v = s.Split(new string [] { delimeter, " ", ":" }, StringSplitOptions.None);
		int mon = Convert.ToInt32(v[0]);
		int day = Convert.ToInt32(v[1]);
		return new DTime(new DateTime(Convert.ToInt32(v[2]), mon, day, 0, 0, 0));
    }

	/// <summary>
	/// Ordered Sunday first to match DayOfWeek numbering, so (int)DayOfWeek indexes it directly.
	/// </summary>
	public static string[] WeekDayNames3 = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };

	/// <summary>
	/// A null value gives empty text.
	/// </summary>
	public static string ToMMddyyyy(DateTime? dt, string delimeter = "/")
	{
		return ToMMddyyyy(dt != null ? new DTime(dt.Value) : null, delimeter);
	}


	/// <summary>
	/// Pads month and day to two digits by hand and writes the year as is. A null DTime gives empty
	/// text, which the IntervalText trim relies on.
	/// </summary>
	public static string ToMMddyyyy(DTime dt, string delimeter = "/")
    {
		if (dt == null)
			return "";

		string s = "";
		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();
		s += delimeter;

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();
		s += delimeter;

		s += dt.Date.Year.ToString();

		return s;
    }

	/// <summary>
	/// Year first with padded month and day, so for four-digit years the text sorts in date order.
	/// </summary>
	public static string ToyyyyMMdd(DTime dt, string delimeter)
	{
		if (dt == null)
			return "";

		string s = "";
		s += dt.Date.Year.ToString();
		s += delimeter;

		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();
		s += delimeter;

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();

		return s;
	}

	/// <summary>
	/// Keeps the year text after its first two characters, so a four-digit year keeps its last two
	/// digits.
	/// </summary>
	public static string ToMMddyy(DTime dt, string delimeter)
	{
		if (dt == null)
			return "";

		string s = "";
		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();
		s += delimeter;

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();
		s += delimeter;
		s += dt.Date.Year.ToString().Substring(2);

		return s;
	}

	/// <summary>
	/// Wraps the value and formats it as month/day/year followed by 24-hour time.
	/// </summary>
	public static string ToMMddyyyyHHmmSS(DateTime dt, string delimeter)
	{
		return ToMMddyyyyHHmmSS(new DTime(dt), delimeter);
	}

	/// <summary>
	/// Reads the 14-digit MMddyyyyHHmmss stamp written by ToTimeUID. Null or any other length gives
	/// null, while non-digit text or an impossible date throws.
	/// </summary>
	public static DTime FromTimeUID(string s)
	{
		if (s == null || s.Length != 14)
			return null;

		int mon = Convert.ToInt32(s.Substring(0, 2));
		int day = Convert.ToInt32(s.Substring(2, 2));
		int year = Convert.ToInt32(s.Substring(4, 4));
		int hours = Convert.ToInt32(s.Substring(8, 2));
		int min = Convert.ToInt32(s.Substring(10, 2));
		int sec = Convert.ToInt32(s.Substring(12, 2));
		return new DTime(new DateTime(year, mon, day, hours, min, sec));
	}

	/// <summary>
	/// Writes month, day and four-digit year, then the 24-hour hour, minute and second. Every field
	/// except the year is padded to two digits, and there are no separators.
	/// </summary>
	public static string ToTimeUID(DTime dt)
	{
		if (dt == null)
			return "";

		string s = "";
		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();

		s += dt.Date.Year.ToString();

		if (dt.Value.Hour < 10)
			s += "0";
		s += dt.Value.Hour.ToString();

		if (dt.Value.Minute < 10)
			s += "0";
		s += dt.Value.Minute.ToString();

		if (dt.Value.Second < 10)
			s += "0";
		s += dt.Value.Second.ToString();

		return s;
	}

	/// <summary>
	/// Reads yyyyMMddHHmmss. Bad digits or an impossible date are caught and give null, as does a
	/// length other than 14.
	/// </summary>
	public static DTime FromSortUID(string s)
	{
		if (s.Length != 14)
			return null;

		try
		{
			return new DTime(new DateTime(Convert.ToInt32(s.Substring(0, 4)), Convert.ToInt32(s.Substring(4, 2)), Convert.ToInt32(s.Substring(6, 2)),
										Convert.ToInt32(s.Substring(8, 2)), Convert.ToInt32(s.Substring(10, 2)), Convert.ToInt32(s.Substring(12, 2))));
		}
		catch (Exception)
		{ }
		return null;
	}

	/// <summary>
	/// The largest field comes first at fixed width, so for four-digit years string order equals
	/// time order.
	/// </summary>
	public static string ToSortUID(DTime dt)
	{
		if (dt == null)
			return "";

		string s = "";

		s += dt.Date.Year.ToString();

		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();

		if (dt.Value.Hour < 10)
			s += "0";
		s += dt.Value.Hour.ToString();

		if (dt.Value.Minute < 10)
			s += "0";
		s += dt.Value.Minute.ToString();

		if (dt.Value.Second < 10)
			s += "0";
		s += dt.Value.Second.ToString();

		return s;
	}

	/// <summary>
	/// Uses DateTime.TryParse with the current culture's rules; unreadable text gives null instead
	/// of an exception.
	/// </summary>
	public static DTime Parse(string s)
    {
		DateTime dt;
		if (DateTime.TryParse(s, out dt))
			return new DTime(dt);

		return null;
    }

	/// <summary>
	/// Month/day/year with the given delimiter, then a space and 24-hour hh:mm:ss.
	/// </summary>
	public static string ToMMddyyyyHHmmSS(DTime dt, string delimeter)
	{
		if (dt == null)
			return "";

		string s = "";
		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();
		s += delimeter;

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();
		s += delimeter;

		s += dt.Date.Year.ToString();
		s += " ";

		if (dt.Value.Hour < 10)
			s += "0";
		s += dt.Value.Hour.ToString();
		s += ":";

		if (dt.Value.Minute < 10)
			s += "0";
		s += dt.Value.Minute.ToString();
		s += ":";

		if (dt.Value.Second < 10)
			s += "0";
		s += dt.Value.Second.ToString();

		return s;
	}

	/// <summary>
	/// Turns hours 13-23 into 1-11 and marks hour 12 and later as PM. For example, 13:05 gives
	/// "01:05 PM" and 12:30 gives "12:30 PM". PM_AMTimeFrom reads this form back.
	/// </summary>
	public static string ToPM_AM_Time(DateTime dt)
	{
		string s = "";
		int h = dt.Hour > 12 ? dt.Hour - 12 : dt.Hour;
		if (h < 10)
			s += "0";
		s += h.ToString();
		s += ":";

		if (dt.Minute < 10)
			s += "0";
		s += dt.Minute.ToString();
		s += " ";

		if (dt.Hour >= 12)
			s += "PM";
		else
			s += "AM";

		return s;
	}

	/// <summary>
	/// Same rules as the DateTime form, but read from the Hours and Minutes components, so whole
	/// days in the span are not shown.
	/// </summary>
	public static string ToPM_AM_Time(TimeSpan dt)
	{
		string s = "";
		int h = dt.Hours > 12 ? dt.Hours - 12 : dt.Hours;
		if (h < 10)
			s += "0";
		s += h.ToString();
		s += ":";

		if (dt.Minutes < 10)
			s += "0";
		s += dt.Minutes.ToString();
		s += " ";

		if (dt.Hours >= 12)
			s += "PM";
		else
			s += "AM";

		return s;
	}

	/// <summary>
	/// Year-first date with the given delimiter, then a space and 24-hour hh:mm:ss.
	/// </summary>
	public static string Toyyyy_MM_ddHHmmSS(DTime dt, string delimeter)
	{
		if (dt == null)
			return "";

		string s = "";
		s += dt.Date.Year.ToString();
		s += delimeter;

		if (dt.Date.Month < 10)
			s += "0";
		s += dt.Date.Month.ToString();
		s += delimeter;

		if (dt.Date.Day < 10)
			s += "0";
		s += dt.Date.Day.ToString();
		s += " ";

		if (dt.Value.Hour < 10)
			s += "0";
		s += dt.Value.Hour.ToString();
		s += ":";

		if (dt.Value.Minute < 10)
			s += "0";
		s += dt.Value.Minute.ToString();
		s += ":";

		if (dt.Value.Second < 10)
			s += "0";
		s += dt.Value.Second.ToString();

		return s;
	}

	public static string ToMMddyyyy(DateTime dt, string delimeter = "/")
    {
		return ToMMddyyyy(new DTime(dt), delimeter);
    }

	public static string ToMMddyy(DateTime dt, string delimeter = "/")
	{
		return ToMMddyy(new DTime(dt), delimeter);
	}


	/// <summary>
	/// Hours come from TotalHours truncated toward zero, so days fold into hours and 125 hours
	/// print as "125:00". The sign is taken from either part because a span under an hour has zero
	/// hours. For example, -30 minutes gives hours 0, minutes -30 and the text "-00:30".
	/// </summary>
	public static string ToTime(TimeSpan ts)
	{
		int min = ts.Minutes;
		int hours = (int)ts.TotalHours;
		int sign = min < 0 || hours < 0 ? -1 : 1;
		string s = Math.Abs(hours).ToString() + ":";

		// Pads the minutes after the colon, then the hours before it, so each has at least two
		// digits. A positive value gets a space in place of the sign, and the final Trim removes
		// it.
		if (Math.Abs(min) < 10)
				s += "0";
		if (Math.Abs(hours) < 10)
			s = "0" + s;

		s += Math.Abs(min).ToString();
		s = (sign < 0 ? "-" : " ") + s;
	
		return s.Trim();
	}

	/// <summary>
	/// Expects the "shh:mm" form from ToTime, where s is a minus, a space or nothing and the hours
	/// may have more than two digits. Shorter text is left-padded with zeros to six characters,
	/// e.g. "5:30" becomes "005:30".
	/// </summary>
	public static TimeSpan FromTime(string s)
	{
		// Spaces become zeros first, so a leading space from an untrimmed ToTime string reads as a
		// zero digit.
		string t = s.Replace(" ", "0");
		if(t.Length < 6)
		    t = new string('0', 6 - t.Length) + t;
		// The sign comes from the first character, and the hours are parsed with any minus and
		// then made positive. For example, "-01:30" yields -1 h and -30 min, which is minus 90
		// minutes.
		int sign = t[0] == '-' ? -1 : 1;
		int h = Math.Abs(System.Convert.ToInt32(t.Substring(0, t.IndexOf(':'))));
		int m = System.Convert.ToInt32(t.Substring(t.IndexOf(':') + 1, 2));

		return new TimeSpan(sign*h, sign*m, 0);
	}

}
