/*
 * Parses a string "x,y" in the invariant culture into a Point; any other value, a Point included,
 * is returned unchanged, as is any value given to ConvertBack.
 */
using System;
using System.Globalization;
using Windows.Foundation;
using Windows.UI.Xaml.Data;

namespace Visifire.Gauges.Commons.Converters
{
    /// <summary>
    /// Converts a Point, or a string "x,y" in the invariant culture, to a Point.
    /// </summary>
    public class ObjectToPointConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            string text = value as string;

            if (text != null)
            {
                string[] parts = text.Split(',');

                // Only the first two comma-separated parts are used: "0.5, 0.7" gives (0.5, 0.7),
                // because Double.Parse accepts the leading space.
                return new Point(Double.Parse(parts[0], CultureInfo.InvariantCulture), Double.Parse(parts[1], CultureInfo.InvariantCulture));
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
