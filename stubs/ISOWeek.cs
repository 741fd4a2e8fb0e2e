// Stand-in for System.Globalization.ISOWeek, which .NET Framework 4.8 lacks (it arrived in .NET Core 3.0).
// Only GetWeekOfYear is provided: the ISO 8601 week number (weeks start on Monday, week 1 holds the
// year's first Thursday), as the settings-backup and project-backup periods use it.
namespace System.Globalization
{
    internal static class ISOWeek
    {
        public static int GetWeekOfYear(DateTime date)
        {
            // Monday = 1 .. Sunday = 7.
            int dayOfWeek = ((int)date.DayOfWeek + 6) % 7 + 1;
            int week = (date.DayOfYear - dayOfWeek + 10) / 7;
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

        private static int WeeksInYear(int year)
        {
            // A year has 53 weeks when it starts on a Thursday, or is a leap year starting on a Wednesday.
            static int P(int y) => (y + y / 4 - y / 100 + y / 400) % 7;
            return P(year) == 4 || P(year - 1) == 3 ? 53 : 52;
        }
    }
}
