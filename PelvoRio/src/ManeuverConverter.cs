using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Turns a step's maneuver code into its arrow image: "turn-left" gives "turn_left.png".
    /// A step without a code, or with one not listed in Maneuver, goes straight on.
    /// </summary>
    public class ManeuverConverter : IValueConverter
    {
        private const string StraightImage = "straight.png";

        /// <summary>
        /// The codes listed in Maneuver.
        /// </summary>
        private static readonly string[] KnownManeuvers = typeof(Maneuver)
            .GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Select(field => (string)field.GetValue(null))
            .ToArray();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string maneuver = value as string;
            if (!KnownManeuvers.Contains(maneuver))
                return StraightImage;
            return maneuver.Replace("-", "_") + ".png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
