/*
 * Turns a number or an invariant-culture string into a double for the CircularScale.Radius setter;
 * null gives NaN, and ConvertBack hands the value back unchanged.
 */
using System;
using System.Globalization;
using Windows.UI.Xaml.Data;

namespace Visifire.Gauges.Commons.Converters
{
    /// <summary>
    /// Converts a number, or a string in the invariant culture ("0.5", or "50%" for 0.5), to a
    /// double. Null gives NaN.
    /// </summary>
    public class ObjectToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value == null)
                return Double.NaN;

            string text = value as string;

            if (text != null)
            {
                text = text.Trim();

                // Only a trailing percent sign counts: "50%" parses "50" and divides by 100,
                // giving 0.5.
                if (text.EndsWith("%"))
                    return Double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture) / 100;

                return Double.Parse(text, CultureInfo.InvariantCulture);
            }

            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return value;
        }
    }
}
