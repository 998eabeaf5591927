/*
 * Covers behaviour shared by gauge elements: tool tips and links raised through simulated pointer
 * events, numbers given as text, outline thickness and escaped line breaks. Pointer events go to
 * an element through RaisePointerEvent. Results are read from the gauge's _toolTip or from the
 * Launcher's record of opened addresses.
 */
using System;
using Visifire.Gauges.Commons;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Shapes;
using Xunit;
using Range = Visifire.Gauges.Range;

namespace Visifire.Gauges.Tests
{
    public class CommonsTests
    {
        [Fact]
        public void PointerOverAnIndicatorShowsItsToolTipAndLeavingHidesIt()
        {
            var needle = new NeedleIndicator { Value = 40, ToolTipText = "Now #Value" };
            var gauge = new Gauge();
            gauge.Indicators.Add(needle);
            Host.Show(gauge, 300, 300);

            needle.RaisePointerEvent(PointerEventKind.Moved, new Point(150, 150));
            // The #Value placeholder in the needle's text is replaced by its value, 40.
            Assert.Equal("Now 40", gauge._toolTip.Text);
            Assert.Equal(Visibility.Visible, gauge._toolTip.Visibility);

            needle.RaisePointerEvent(PointerEventKind.Exited, new Point(0, 0));
            Assert.Equal(Visibility.Collapsed, gauge._toolTip.Visibility);

            // the gauge's own text takes the place of its elements' texts
            gauge.ToolTipText = "Fuel";
            needle.RaisePointerEvent(PointerEventKind.Moved, new Point(150, 150));
            Assert.Equal("Fuel", gauge._toolTip.Text);
            Assert.Equal(Visibility.Visible, gauge._toolTip.Visibility);

            // switched off and on again while hidden, or cleared to inherit, or given as text, it shows
            needle.RaisePointerEvent(PointerEventKind.Exited, new Point(0, 0));
            // Enabled takes an object, so it is set in turn to false, true, null and the string
            // "True" before the tool tip is asked to show again.
            foreach (object enabled in new object[] { false, true, null, "True" })
                gauge._toolTip.Enabled = enabled;
            needle.RaisePointerEvent(PointerEventKind.Moved, new Point(150, 150));
            // IsShown walks up the parent chain, so the border counts as shown only if neither it
            // nor any parent is collapsed.
            Assert.True(Host.IsShown(gauge._toolTip._borderElement));
        }

        [Fact]
        public void ReleasingOnARangeWithAnHrefOpensOnlyItsCurrentAddress()
        {
            var range = new Range { StartValue = 0, EndValue = 50, Href = "http://localhost/first" };
            var gauge = new Gauge();
            gauge.Ranges.Add(range);
            Host.Show(gauge, 300, 300);
            // LaunchedUris is a static record shared by all tests, so it is emptied before this
            // test's releases.
            Launcher.LaunchedUris.Clear();

            range.RaisePointerEvent(PointerEventKind.Released, new Point(100, 100));
            range.Href = "http://localhost/second";
            range.RaisePointerEvent(PointerEventKind.Released, new Point(100, 100));

            // The second address appears only if each release reads Href anew.
            Assert.Equal(new[] { new Uri("http://localhost/first"), new Uri("http://localhost/second") }, Launcher.LaunchedUris);
        }

        [Theory]
        [InlineData("20", 20.0)]
        [InlineData("12.5", 12.5)]
        [InlineData("50%", 0.5)]
        [InlineData(7, 7.0)]
        public void ScaleMinimumGivenAsTextOrPercentageReadsBackAsTheNumber(object given, double expected)
        {
            // A percentage is read as its fraction, so "50%" becomes 0.5, and an int such as 7
            // reads back as the double 7.
            var scale = new LinearScale { Minimum = given };
            Assert.Equal(expected, scale.Minimum);
        }

        [Fact]
        public void RangeOutlineFollowsItsBorderThickness()
        {
            var range = new Range { StartValue = 0, EndValue = 50, BorderThickness = new Thickness(3) };
            var gauge = new Gauge();
            gauge.Ranges.Add(range);
            Host.Show(gauge, 300, 300);

            Path shape = Host.Named<Path>(range, "RangeShape");
            Assert.Equal(3, shape.StrokeThickness);
            // No layout pass follows the change, so the stroke must follow BorderThickness as soon
            // as it is set.
            range.BorderThickness = new Thickness(1.5);
            Assert.Equal(1.5, shape.StrokeThickness);
        }

        [Theory]
        [InlineData("A\\nB", "A\nB")]
        [InlineData("A\\n\\nB", "A\nB")]
        [InlineData("A\\n", "A\n")]
        [InlineData("", "")]
        public void MultilineTextTurnsEscapedBreaksIntoLines(string given, string expected)
        {
            // In the C# data "\\n" is a backslash and an n, not a break. Two escaped breaks in a
            // row give a single line break, a trailing one is kept, and empty text stays empty.
            Assert.Equal(expected, Helper.GetFormattedMultilineText(given));
        }
    }
}
