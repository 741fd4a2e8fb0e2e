// Stand-in for System.Globalization.ISOWeek, which .NET Framework 4.8 does not have (it came with
// .NET Core 3.0). Only the member the program uses: the ISO 8601 week number of a date.
namespace System.Globalization
{
    internal static class ISOWeek
    {
        /// <summary>
        /// ISO 8601 week of the year (1 to 53): weeks start on Monday and week 1 is the week that
        /// holds the year's first Thursday, so 1 January can fall in week 52 or 53 of the year
        /// before, and 31 December in week 1 of the next.
        /// </summary>
        public static int GetWeekOfYear(DateTime date)
        {
            int week = (date.DayOfYear - IsoDayOfWeek(date) + 10) / 7;
            if (week < 1)
            {
                return WeeksInYear(date.Year - 1);
            }
            if (week > WeeksInYear(date.Year))
            {
                return 1;
            }
            return week;
        }

        /// <summary>Monday 1 to Sunday 7.</summary>
        private static int IsoDayOfWeek(DateTime date)
        {
            int day = (int)date.DayOfWeek;
            return day == 0 ? 7 : day;
        }

        /// <summary>53 when the year starts on a Thursday, or is a leap year starting on a Wednesday; else 52.</summary>
        private static int WeeksInYear(int year)
        {
            if (P(year) == 4 || P(year - 1) == 3)
            {
                return 53;
            }
            return 52;
        }

        private static int P(int year)
        {
            return (year + year / 4 - year / 100 + year / 400) % 7;
        }
    }
}
