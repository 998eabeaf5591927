/*
 * Checks where a Range's geometry lands on a dial and on a linear scale, and that ScaleName picks
 * the scale it binds to. Each test builds a gauge, shows it and measures range.Geometry against
 * the scale's values.
 */
using System.Linq;
using Windows.Foundation;
using Xunit;
using Range = Visifire.Gauges.Range;

namespace Visifire.Gauges.Tests
{
    public class RangeTests
    {
        [Fact]
        public void RangeOnADialIsABandOverTheAnglesOfItsValuesTaperedByItsWidths()
        {
            var range = new Range { StartValue = 60, EndValue = 100, StartWidth = 0.05, EndWidth = 0.2 };
            var gauge = new Gauge();
            gauge.CircularScales.Add(new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 });
            gauge.Ranges.Add(range);
            Host.Show(gauge, 300, 300);

            var band = Host.Polar(range.Geometry, new Point(150, 150), 135);
            // On a 0–100 scale from 135 sweeping 270, the value 60 is 135 + 162 = 297 and 100 is
            // 405.
            Assert.Equal(297, band.Min(p => p.Angle), 1);
            Assert.Equal(405, band.Max(p => p.Angle), 1);
            // EndWidth over StartWidth is 0.2 / 0.05 = 4, so the band is four times as wide at its
            // end as at its start.
            Assert.Equal(4, Host.WidthAt(band, 405) / Host.WidthAt(band, 297), 1);
        }

        [Fact]
        public void RangeOnALinearScaleLiesBetweenThePlacesOfItsValues()
        {
            var scale = new LinearScale { Minimum = 0, Maximum = 100 };
            var range = new Range { StartValue = 20, EndValue = 60 };
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(scale);
            gauge.Ranges.Add(range);
            Host.Show(gauge, 120, 300);

            // The scale runs from start, near the bottom after EndMargin, up to end at
            // StartMargin; screen y grows downward, so value 20 is the band's bottom edge and 60
            // its top.
            double start = scale.ActualHeight * (1 - scale.EndMargin), end = scale.ActualHeight * scale.StartMargin;
            Rect bounds = range.Geometry.Bounds;
            Assert.Equal(start + (end - start) * 0.2, bounds.Y + bounds.Height, 0);
            Assert.Equal(start + (end - start) * 0.6, bounds.Y, 0);
        }

        [Fact]
        public void RangeWithAScaleNameBindsOnlyToTheScaleOfThatName()
        {
            var first = new LinearScale { Name = "Percent", Minimum = 0, Maximum = 100 };
            var second = new LinearScale { Name = "Litres", Minimum = 0, Maximum = 200 };
            var range = new Range { StartValue = 0, EndValue = 100, ScaleName = "Litres" };
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(first);
            gauge.LinearScales.Add(second);
            gauge.Ranges.Add(range);
            Host.Show(gauge, 120, 300);

            Assert.Same(second, range.Scale);
            double length = second.ActualHeight * (1 - second.EndMargin - second.StartMargin);
            // Litres spans 0–200, so 0–100 covers half that scale's usable length; binding to
            // Percent would fill all of it.
            Assert.Equal(length / 2, range.Geometry.Bounds.Height, 0);
        }
    }
}
