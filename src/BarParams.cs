/*
 * Holds layout values for drawing a gauge bar: radii, a radian angle range and a center for a
 * circular bar, and a pixel range, an edge position and a thermometer size for a linear bar, plus
 * lists of points with angles under integer keys. Every member is a plain settable property with
 * no checks.
 */
namespace Visifire.Gauges
{
    using System.Collections.Generic;
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Shapes;

    internal class BarParams
    {
        public BarParams()
        {
            // Only the current collection is created here, so it starts empty rather than null.
            DictionaryOfPointsCollection = new Dictionary<int, List<PointInfo>>();
        }

        public double ActualRadius { get; set; }

        public double OuterRadius { get; set; } // Bar Outer radius

        public double InnerRadius { get; set; } // Bar Inner radius

        public double StartAngleInRadian { get; set; }

        public double EndAngleInRadian { get; set; }

        public Point Center { get; set; }

        public double MinPixelValue4LinearBar { get; set; }

        public double MaxPixelValue4LinearBar { get; set; }

        public double LeftPosition4VerticalBar { get; set; }

        public double TopPosition4HorizontalBar { get; set; }

        public double ThermometerWidthInPixel4VerticalBar { get; set; }

        public double ThermometerHeightInPixel4HorizontalBar { get; set; }

        public Dictionary<int, List<PointInfo>> DictionaryOfPointsCollection { get; set; }

        /// <summary>
        /// Stays null until a caller assigns it, so readers must check before use.
        /// </summary>
        public Dictionary<int, List<PointInfo>> DictionaryOfOldPointsCollection { get; set; }
    }
}
