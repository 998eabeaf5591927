/*
 * Checks that a needle on a 0–100 dial starting at 135 degrees and sweeping 270 turns its
 * NeedleShape part to its value's angle, follows later values, stops at the scale's end and shows
 * a label from LabelText. ShowNeedle puts the needle into a shown 300 by 300 gauge, and Angle
 * reads that part's rotation.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class NeedleIndicatorTests
    {
        static NeedleIndicator ShowNeedle(NeedleIndicator needle)
        {
            var gauge = new Gauge();
            gauge.CircularScales.Add(new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 });
            gauge.Indicators.Add(needle);
            Host.Show(gauge, 300, 300);
            return needle;
        }

        static double Angle(NeedleIndicator needle) =>
            ((RotateTransform)Host.Named<Grid>(needle, "NeedleShape").RenderTransform).Angle;

        [Fact]
        public void NeedleTurnsToItsValueAndFollowsLaterValues()
        {
            var needle = ShowNeedle(new NeedleIndicator { Value = 50 });
            // The angle is 135 + 270 × value / 100, so 50 gives 270.
            Assert.Equal(270, Angle(needle), 3);

            needle.Value = 0;
            Assert.Equal(135, Angle(needle), 3);

            needle.Value = 75;
            // 75 gives 135 + 202.5 = 337.5.
            Assert.Equal(337.5, Angle(needle), 3);
        }

        [Fact]
        public void ValueAboveMaximumStopsAtMaximum()
        {
            var needle = ShowNeedle(new NeedleIndicator { Value = 150 });
            // 150 is held at 100, so the needle sits at 135 + 270 = 405.
            Assert.Equal(405, Angle(needle), 3);
        }

        [Fact]
        public void LabelShowsLabelTextWithTheValue()
        {
            var needle = ShowNeedle(new NeedleIndicator { Value = 50, LabelEnabled = true, LabelText = "Speed #Value" });
            TextBlock label = Host.Named<TextBlock>(needle, "LabelTextBlock");
            // #Value in LabelText is replaced by the current value.
            Assert.Equal("Speed 50", label.Text);
            Assert.Equal(Visibility.Visible, Host.Named<Border>(needle, "LabelBorder").Visibility);

            needle.Value = 20;
            Assert.Equal("Speed 20", label.Text);
        }
    }
}
