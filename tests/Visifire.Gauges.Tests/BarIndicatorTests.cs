/*
 * Checks where a BarIndicator draws its fill on linear and circular scales by reading the bar's
 * Geometry after Host.Show has laid the gauge out. Each test compares geometry bounds or corner
 * points with places worked out from the scale's size, margins or angles. Value is changed after
 * showing without a forced layout pass, so the geometry must follow a new value at once.
 */
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class BarIndicatorTests
    {
        [Theory]
        [InlineData(Orientation.Vertical)]
        [InlineData(Orientation.Horizontal)]
        public void BarFillsFromTheMinimumEndToItsValueAndFollowsNewValues(Orientation orientation)
        {
            bool vertical = orientation == Orientation.Vertical;
            var scale = new LinearScale { Minimum = 0, Maximum = 100, Orientation = orientation };
            var bar = new BarIndicator { Value = 40, Placement = PlacementTypes.Inside, LabelEnabled = true };
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(scale);
            gauge.Indicators.Add(bar);
            Host.Show(gauge, vertical ? 120 : 300, vertical ? 300 : 120);

            double length = vertical ? scale.ActualHeight : scale.ActualWidth;
            // On a vertical scale the minimum sits at the bottom margin and the maximum at the top
            // one. For example, with a 300 pixel length and both margins at 0.1, start is 270 and
            // end is 30, so a value of 40 lands at 270 - 240 * 0.4 = 174.
            double start = vertical ? length - length * scale.EndMargin : length * scale.StartMargin;
            double end = vertical ? length * scale.StartMargin : length - length * scale.EndMargin;

            foreach (double value in new[] { 40.0, 80.0 })
            {
                bar.Value = value;
                Rect bounds = bar.Geometry.Bounds;
                // A vertical bar grows upward, so its fill begins at the bottom edge of its bounds
                // and reaches the top edge; a horizontal one runs from left to right.
                double from = vertical ? bounds.Y + bounds.Height : bounds.X;
                double to = vertical ? bounds.Y : bounds.X + bounds.Width;
                Assert.Equal(start, from, 0);
                Assert.Equal(start + (end - start) * value / 100, to, 0);

                // the label stands across the middle of the bar
                Border label = Host.Named<Border>(bar, "LabelBorder");
                // The label is compared across the bar, not along it: its horizontal centre for a
                // vertical bar, its vertical centre for a horizontal one.
                double labelMiddle = vertical ? Canvas.GetLeft(label) + label.DesiredSize.Width / 2 : Canvas.GetTop(label) + label.DesiredSize.Height / 2;
                Assert.Equal(vertical ? bounds.X + bounds.Width / 2 : bounds.Y + bounds.Height / 2, labelMiddle, 0);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ThermometerDrawsTheBarAndItsBulbAtTheMinimumEnd(bool animated)
        {
            var bar = new BarIndicator { Value = 40 };
            var gauge = new Gauge { Type = GaugeTypes.Linear, DefaultTemplate = DefaultTemplates.Thermometer, AnimationEnabled = animated };
            gauge.LinearScales.Add(new LinearScale { Minimum = 0, Maximum = 100 });
            gauge.Indicators.Add(bar);
            Host.Show(gauge, 120, 300);

            // the filled tube rises from the bulb to the value, where the scale's label for 40 stands
            var tube = Host.Corners(((PathGeometry)bar.Geometry).Figures[0]);
            ScaleLabel forty = Host.Descendants<ScaleLabel>(gauge).Single(l => l.Text == "40");
            // The smallest Y among the tube's corners is its top end.
            Assert.Equal(Canvas.GetTop(forty) + forty.ActualHeight / 2, tube.Min(p => p.Y), 0);

            // the bulb is drawn below the tube and is wider than it
            Rect bulb = bar.ThermometerGeometry.Bounds;
            // Half a pixel of slack lets the bulb's top touch the tube's lowest corner.
            Assert.True(bulb.Y >= tube.Max(p => p.Y) - 0.5);
            Assert.True(bulb.Width > tube.Max(p => p.X) - tube.Min(p => p.X));
        }

        [Fact]
        public void BarOnADialIsAnArcFromTheStartAngleToItsValueTaperedByItsWidths()
        {
            var bar = new BarIndicator { Value = 50, StartWidth = 0.05, EndWidth = 0.2 };
            var gauge = new Gauge();
            gauge.CircularScales.Add(new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 });
            gauge.Indicators.Add(bar);
            Host.Show(gauge, 300, 300);

            foreach (double value in new[] { 50.0, 80.0 })
            {
                bar.Value = value;
                var band = Host.Polar(bar.Geometry, new Point(150, 150), 135);
                // A sweep of 270 degrees over a range of 100 gives 2.7 degrees per unit, so 50
                // ends at 270, straight up since angles run clockwise in screen coordinates, and
                // 80 ends at 351.
                double endAngle = 135 + 2.7 * value;
                Assert.Equal(135, band.Min(p => p.Angle), 1);
                Assert.Equal(endAngle, band.Max(p => p.Angle), 1);
                // The band's radial width at its end over its width at the start must match
                // EndWidth over StartWidth: 0.2 / 0.05 = 4.
                Assert.Equal(4, Host.WidthAt(band, endAngle) / Host.WidthAt(band, 135), 1);
            }
        }
    }
}
