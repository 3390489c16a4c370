/*
 * Picks the largest unit, from minutes to days, whose count is at least one, and truncates that
 * count.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Tells how long ago a time was: "just now", "5 minutes ago", "1 hour ago", "3 days ago".
    /// </summary>
    public class DateTimeDifferenceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime time))
                return string.Empty;

            // Only Utc times are compared with UtcNow; Unspecified times count as local. A future
            // time gives a negative age, shown as "just now".
            TimeSpan age = (time.Kind == DateTimeKind.Utc ? DateTime.UtcNow : DateTime.Now) - time;
            if (age.TotalMinutes < 1)
                return "just now";
            // Counts truncate: 59.9 minutes gives "59 minutes ago", and 90 minutes gives "1 hour
            // ago".
            if (age.TotalHours < 1)
                return Ago((int)age.TotalMinutes, "minute");
            if (age.TotalDays < 1)
                return Ago((int)age.TotalHours, "hour");
            return Ago((int)age.TotalDays, "day");
        }

        private static string Ago(int count, string unit)
        {
            // A count of 1 is the only singular; 0 cannot reach here.
            return count + " " + unit + (count == 1 ? "" : "s") + " ago";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
