using System;
using System.Globalization;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Turns a station's brand into its icon file, named like the map pins: lower case, no spaces,
    /// "-" as "_" ("Shell" gives "shell.png", "Gulf Oil-X" gives "gulfoil_x.png"). A brand the app
    /// has no icon for gets the generic pin.
    /// </summary>
    public class BrandIconUpperToLowerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string brand = value as string;
            if (string.IsNullOrWhiteSpace(brand))
                return "generic_pin.png";

            string iconName = brand.ToLower().Replace(" ", "").Replace("-", "_");
            return DependencyService.Get<IFileHelper>().IsFileExist(iconName) ? iconName + ".png" : "generic_pin.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
