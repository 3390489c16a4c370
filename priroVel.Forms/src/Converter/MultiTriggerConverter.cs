using System;
using System.Globalization;
using Xamarin.Forms;

namespace priroVel.Forms.Converter
{
    /// <summary>
    /// Turns a text length into "has data been entered": true when the length is above 0.
    /// </summary>
    public class MultiTriggerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int length && length > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
