/*
 * Checks how a CircularScale draws its ring, ticks and labels by measuring element positions after
 * Host.Show. Label angles are computed with AngleOf around the centre of a 300 by 300 gauge and
 * compared with the start and sweep angles set on the scale. The half-dial test uses the scale's
 * own Center instead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class CircularScaleTests
    {
        static Point LabelCentre(ScaleLabel label) =>
            new Point(Canvas.GetLeft(label) + label.ActualWidth / 2, Canvas.GetTop(label) + label.ActualHeight / 2);

        /// <summary>
        /// Atan2 works on screen coordinates, where Y grows downward, so angles run clockwise from
        /// east. Adding 360 and taking the remainder maps them into 0..360; for example, a point
        /// straight above the centre gives -90, which is read as 270.
        /// </summary>
        static double AngleOf(Point p, Point centre)
        {
            double angle = Math.Atan2(p.Y - centre.Y, p.X - centre.X) * 180 / Math.PI;
            return (angle + 360) % 360;
        }

        [Fact]
        public void DialShowsRingTicksAndLabelsAtTheirAngles()
        {
            var scale = new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 };
            var gauge = new Gauge();
            gauge.CircularScales.Add(scale);
            Host.Show(gauge, 300, 300);

            // the ring: an open band over 270 degrees around the centre, within the outer radius
            Rect ring = scale.Geometry.Bounds;
            Assert.Equal(150 - scale.OuterRadius, ring.X, 0);
            Assert.Equal(150 + scale.OuterRadius, ring.X + ring.Width, 0);
            Assert.Equal(150 - scale.OuterRadius, ring.Y, 0);
            // The sweep from 135 to 405 degrees leaves out the arc around 90, which is the bottom.
            // The ring's lowest points therefore lie near 150 plus 0.71 times the outer radius.
            Assert.True(ring.Y + ring.Height < 150 + scale.OuterRadius - 1);

            Assert.Equal(11, Host.Named<Canvas>(scale.MajorTicks, "MajorTicksCanvas").Children.OfType<Shape>().Count());
            Assert.True(Host.Named<Canvas>(scale.MinorTicks, "MinorTicksCanvas").Children.OfType<Shape>().Count() > 11);

            ScaleLabel[] labels = Host.Descendants<ScaleLabel>(scale).ToArray();
            Assert.Equal(Enumerable.Range(0, 11).Select(i => (i * 10).ToString()), labels.Select(l => l.Text));
            var centre = new Point(150, 150);
            // Each of the ten steps covers 270 / 10 = 27 degrees, and the last label, at 405,
            // wraps to 45.
            for (int i = 0; i < 11; i++)
                Assert.Equal((135 + 27.0 * i) % 360, AngleOf(LabelCentre(labels[i]), centre), 0);

            // 50 stands straight up
            Point fifty = LabelCentre(labels[5]);
            Assert.Equal(150, fifty.X, 0);
            Assert.True(fifty.Y < 150);

            // a tick interval of zero is not a step: the ticks keep the scale's interval
            Assert.True(Task.Run(() => scale.MajorTicks.Interval = 0).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(11, Host.Named<Canvas>(scale.MajorTicks, "MajorTicksCanvas").Children.OfType<Shape>().Count());
        }

        [Fact]
        public void HalfDialTemplateLaysTheScaleOverThatHalf()
        {
            var scale = new CircularScale { Minimum = 0, Maximum = 100 };
            var gauge = new Gauge { DefaultTemplate = DefaultTemplates.CircularGaugeHalfNStyle };
            gauge.CircularScales.Add(scale);
            Host.Show(gauge, 300, 300);

            // Center is relative, so its Y is scaled by the laid-out height to give the dial's
            // centre in pixels.
            double centreY = scale.ActualHeight * scale.Center.Y;
            Rect ring = scale.Geometry.Bounds;
            Assert.Equal(centreY, ring.Y + ring.Height, 0);
            Assert.All(Host.Descendants<ScaleLabel>(scale), l => Assert.True(LabelCentre(l).Y <= centreY + 1));
            // minimum on the left, maximum on the right
            ScaleLabel[] labels = Host.Descendants<ScaleLabel>(scale).ToArray();
            Assert.True(LabelCentre(labels[0]).X < LabelCentre(labels[10]).X);
        }
    }
}
