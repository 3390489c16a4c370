using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Turns a yes/no flag into the index of the yes/no radio group: true is 0 ("yes"), false is
    /// 1 ("no"); back again, index 0 is true.
    /// </summary>
    public class BoolToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? 0 : 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int index && index == 0;
        }
    }
}
