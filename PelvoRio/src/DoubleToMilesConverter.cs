/*
 * Formats a number as miles with one decimal place; a null value shows as empty text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Shows a number of miles with one decimal: 1.23 gives "1.2 miles".
    /// </summary>
    public class DoubleToMilesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // The invariant culture keeps "." as the decimal point in every locale. 12 gives "12.0
            // miles".
            return System.Convert.ToDouble(value).ToString("0.0", CultureInfo.InvariantCulture) + " miles";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
