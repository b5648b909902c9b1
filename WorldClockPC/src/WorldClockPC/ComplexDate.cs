using System;

namespace WorldClockPC
{
	public class ComplexDate
	{
		private Months month;
		private Days day;
		private int? dayCountFromStart;
		private int? dayCountFromEnd;
		private int hour;

		public ComplexDate(Months month, Days day, int? dayCountFromStart, int? dayCountFromEnd, int hour)
		{
			this.month = month;
			this.day = day;
			this.dayCountFromStart = dayCountFromStart;
			this.dayCountFromEnd = dayCountFromEnd;
			this.hour = hour;
		}

		/// <summary>
		/// Start and end rules are resolved separately for each year, so the result depends on the
		/// year passed in. The hour is added only after the day is found.
		/// </summary>
		public DateTime GetDateTime(int year)
		{
			int d = (int) day + 1;
			int m = (int) month + 1;
			int daysInMonth = DateTime.DaysInMonth(year, m);

			// A null dayCountFromEnd means counting from the 1st of the month. dayCountFromStart
			// must then be non-null, or the cast throws.
			if (dayCountFromEnd == null)
			{
				DateTime date = new DateTime(year, m, 1);

				// Monday counts 1 and Sunday 7, so a month that starts on a Sunday has it as its first.
				// The first such weekday is 0 to 6 days on, and each further count a week later.
				int firstDayOfWeek = ((int)date.DayOfWeek + 6) % 7 + 1;
				int dayCount = (d - firstDayOfWeek + 7) % 7 + 7 * ((int)dayCountFromStart - 1);

				date = date.AddDays(dayCount);
				date = date.AddHours(hour);

				return date;
			}
			else
			{
				// Otherwise counting starts from the month's last day and moves backwards.
				// The last such weekday is 0 to 6 days back, and each further count a week earlier.
				DateTime date = new DateTime(year, m, daysInMonth);

				int lastDayOfWeek = (int) date.DayOfWeek;
				int dayCount = (lastDayOfWeek - d + 7) % 7 + 7 * ((int) dayCountFromEnd - 1);

				date = date.Subtract(new TimeSpan(dayCount, 0, 0, 0));
				date = date.AddHours(hour);

				return date;
			}
		}
	}
}
