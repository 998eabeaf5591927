using System;
using System.IO;
using System.Reflection;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace Visifire.Gauges.Commons
{
    /// <summary>
    /// Drawing helpers: value to pixel mapping, angles, brushes, sizes and images.
    /// </summary>
    public static class Graphics
    {
        #region Fields

        public static readonly Brush TRANSPARENT_BRUSH = new SolidColorBrush(Colors.Transparent);

        public static readonly Brush BLACK_BRUSH = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        #endregion

        #region Public Methods

        /// <summary>
        /// Maps value linearly from [minValue, maxValue] to [minPixel, maxPixel]: minValue gives
        /// minPixel and maxValue gives maxPixel (pixels or radians).
        /// </summary>
        public static double ValueToPixelPosition(double minPixel, double maxPixel, double minValue, double maxValue, double value)
        {
            return minPixel + (value - minValue) / (maxValue - minValue) * (maxPixel - minPixel);
        }

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        public static double GetAngleInDegree(double angleInRadian)
        {
            return angleInRadian * 180 / Math.PI;
        }

        /// <summary>
        /// True if both are null, the same brush, or solid colour brushes of the same colour.
        /// </summary>
        public static bool AreBrushesEqual(Brush first, Brush second)
        {
            if (first == null || second == null)
                return first == second;

            if (first == second)
                return true;

            SolidColorBrush firstSolid = first as SolidColorBrush;
            SolidColorBrush secondSolid = second as SolidColorBrush;

            return firstSolid != null && secondSolid != null && firstSolid.Color.Equals(secondSolid.Color);
        }

        /// <summary>
        /// Perceived brightness of the brush, 0 (dark) to 1 (bright): of its colour, or the average
        /// of its gradient stops. Other brushes count as bright.
        /// </summary>
        public static double GetBrushIntensity(Brush brush)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid != null)
                return GetColorIntensity(solid.Color);

            GradientBrush gradient = brush as GradientBrush;
            if (gradient != null && gradient.GradientStops.Count > 0)
            {
                double sum = 0;
                foreach (GradientStop stop in gradient.GradientStops)
                    sum += GetColorIntensity(stop.Color);

                return sum / gradient.GradientStops.Count;
            }

            return 1;
        }

        /// <summary>
        /// Text colour that contrasts with a background of the given intensity: black on bright,
        /// white on dark.
        /// </summary>
        public static Brush GetDefaultFontColor(double intensity)
        {
            if (intensity < 0.5)
                return new SolidColorBrush(Colors.White);

            return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        }

        /// <summary>
        /// The brush's colour (the first stop of a gradient; transparent otherwise) with its alpha
        /// multiplied by opacity.
        /// </summary>
        public static Color GetColorFromBrush(Brush brush, double opacity)
        {
            Color color = Colors.Transparent;

            SolidColorBrush solid = brush as SolidColorBrush;
            GradientBrush gradient = brush as GradientBrush;

            if (solid != null)
                color = solid.Color;
            else if (gradient != null && gradient.GradientStops.Count > 0)
                color = gradient.GradientStops[0].Color;

            return Color.FromArgb((byte)(color.A * opacity), color.R, color.G, color.B);
        }

        /// <summary>
        /// The size the element wants with unlimited room; (0, 0) for null.
        /// </summary>
        public static Size CalculateVisualSize(FrameworkElement visual)
        {
            if (visual == null)
                return new Size(0, 0);

            visual.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            return visual.DesiredSize;
        }

        /// <summary>
        /// Shows the library's embedded image resource of that name (e.g. the print icon) in the Image.
        /// </summary>
        public static void SetImageSource(Image image, string resourceName)
        {
            Stream stream = typeof(Graphics).GetTypeInfo().Assembly.GetManifestResourceStream(resourceName);

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.SetSource(stream.AsRandomAccessStream());

            image.Source = bitmapImage;
        }

        #endregion

        #region Private Methods

        private static double GetColorIntensity(Color color)
        {
            return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
        }

        #endregion
    }
}
