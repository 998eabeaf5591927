using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Visifire.Gauges.Commons.Converters
{
    /// <summary>
    /// Converts a Thickness to its Left as a double (a shape's StrokeThickness), and a double back
    /// to a uniform Thickness.
    /// </summary>
    public class BorderThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            return ((Thickness)value).Left;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            return new Thickness((double)value);
        }
    }
}
