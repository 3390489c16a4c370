using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Shows a step's distance, given in metres (a StepDistance or a number), in miles: "0.4 miles".
    /// </summary>
    public class DoubleDistanceToMilesStringConverter : IValueConverter
    {
        private const double MetresPerMile = 1609.344;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            double metres = value is StepDistance distance ? distance.value : System.Convert.ToDouble(value);
            return (metres / MetresPerMile).ToString("0.0", CultureInfo.InvariantCulture) + " miles";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
