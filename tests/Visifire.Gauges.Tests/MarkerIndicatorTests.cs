/*
 * Checks where a MarkerIndicator is placed and which shape it shows, by reading the Canvas
 * position and size of its MarkerShape grid after the gauge is shown. The linear tests compare
 * that centre with the scale's margins, and the dial test measures its angle around the centre.
 * One test also reads the key frames of the marker's first animation.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class MarkerIndicatorTests
    {
        static Point MarkerCentre(MarkerIndicator marker)
        {
            Grid shape = Host.Named<Grid>(marker, "MarkerShape");
            return new Point(Canvas.GetLeft(shape) + shape.ActualWidth / 2, Canvas.GetTop(shape) + shape.ActualHeight / 2);
        }

        /// <summary>
        /// A vertical scale gets a tall 120 by 300 gauge, and a horizontal one gets a wide 300 by
        /// 120 gauge.
        /// </summary>
        static MarkerIndicator ShowOnLinear(MarkerIndicator marker, LinearScale scale, bool vertical)
        {
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(scale);
            gauge.Indicators.Add(marker);
            Host.Show(gauge, vertical ? 120 : 300, vertical ? 300 : 120);
            return marker;
        }

        [Theory]
        [InlineData(Orientation.Vertical)]
        [InlineData(Orientation.Horizontal)]
        public void MarkerStandsAtItsValueAlongTheScale(Orientation orientation)
        {
            bool vertical = orientation == Orientation.Vertical;
            var scale = new LinearScale { Minimum = 20, Maximum = 100, Orientation = orientation };
            var marker = ShowOnLinear(new MarkerIndicator { Value = 80 }, scale, vertical);

            double length = vertical ? scale.ActualHeight : scale.ActualWidth;
            double start = vertical ? length - length * scale.EndMargin : length * scale.StartMargin;
            double end = vertical ? length * scale.StartMargin : length - length * scale.EndMargin;
            Point centre = MarkerCentre(marker);
            // Over a range of 20 to 100, the value 80 lies (80 - 20) / 80 = 0.75 of the way from
            // the minimum's place.
            Assert.Equal(start + (end - start) * 0.75, vertical ? centre.Y : centre.X, 0);

            // its first animation moved it there from the minimum's place
            var frames = ((DoubleAnimationUsingKeyFrames)marker.Storyboard.Children[0]).KeyFrames;
            // The first two key frames differ by that same distance, so the animation started at
            // the minimum. On a vertical scale the difference is negative, because the marker
            // moves up.
            Assert.Equal((end - start) * 0.75, frames[1].Value - frames[0].Value, 0);
        }

        [Fact]
        public void PlacementPutsTheMarkerOnEitherSideOfTheScale()
        {
            var inside = new MarkerIndicator { Value = 75, Placement = PlacementTypes.Inside };
            var outside = new MarkerIndicator { Value = 75, Placement = PlacementTypes.Outside };
            var scale = new LinearScale { Minimum = 0, Maximum = 100 };
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(scale);
            gauge.Indicators.Add(inside);
            gauge.Indicators.Add(outside);
            Host.Show(gauge, 120, 300);

            double line = scale.ActualWidth * scale.Position.X;
            // The scale's thickness is taken as ScaleThickness times half the scale's width, and
            // half of that is the distance from its line to each edge.
            double half = scale.ActualWidth / 2 * Convert.ToDouble(scale.ScaleThickness) / 2;
            Assert.True(MarkerCentre(inside).X > line + half);
            Assert.True(MarkerCentre(outside).X < line - half);
            // Both markers share one value, so their Y positions must agree to three decimals.
            Assert.Equal(MarkerCentre(inside).Y, MarkerCentre(outside).Y, 3);
        }

        [Fact]
        public void MarkerOnADialStandsAtItsValuesAngle()
        {
            var marker = new MarkerIndicator { Value = 75 };
            var gauge = new Gauge();
            gauge.CircularScales.Add(new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 });
            gauge.Indicators.Add(marker);
            Host.Show(gauge, 300, 300);

            Point centre = MarkerCentre(marker);
            double angle = (Math.Atan2(centre.Y - 150, centre.X - 150) * 180 / Math.PI + 360) % 360;
            // A value of 75 out of 100, over a 270 degree sweep from 135, gives 135 + 202.5 =
            // 337.5 degrees, measured clockwise from east.
            Assert.Equal(337.5, angle, 1);
        }

        [Theory]
        [InlineData(Shapes.Triangle, "TriangleShape")]
        [InlineData(Shapes.Diamond, "DiamondShape")]
        [InlineData(Shapes.Circle, "CircleShape")]
        [InlineData(Shapes.Cross, "CrossShape")]
        [InlineData(Shapes.Line, "LineShape")]
        public void MarkerShapeLeavesExactlyItsOwnShapeVisible(Shapes shape, string part)
        {
            var scale = new LinearScale { Minimum = 0, Maximum = 100 };
            var marker = ShowOnLinear(new MarkerIndicator { Value = 50, MarkerShape = shape }, scale, true);

            string[] visible = Host.Named<Grid>(marker, "MarkerShape").Children.OfType<Shape>()
                .Where(s => s.Visibility == Visibility.Visible).Select(s => s.Name).ToArray();
            // Among the grid's shapes, only the one named for the chosen MarkerShape may be
            // visible.
            Assert.Equal(new[] { part }, visible);
        }
    }
}
