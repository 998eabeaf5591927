/*
 * Checks the labels and ticks of a LinearScale shown inside a linear Gauge, mostly in the tall 120
 * by 300 layout from ShowLinear. Labels reads label texts in visual-tree order, and Ticks collects
 * the Shape children of a named tick canvas. The asserts therefore depend on both the texts and
 * how many elements were built. Tests that change a property after showing call UpdateLayout
 * before reading the tree again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class LinearScaleTests
    {
        static LinearScale ShowLinear(LinearScale scale, double width = 120, double height = 300)
        {
            var gauge = new Gauge { Type = GaugeTypes.Linear };
            gauge.LinearScales.Add(scale);
            Host.Show(gauge, width, height);
            return scale;
        }

        static string[] Labels(Scale scale) => Host.Descendants<ScaleLabel>(scale).Select(l => l.Text).ToArray();

        static Shape[] Ticks(FrameworkElement ticks, string canvas) =>
            Host.Named<Canvas>(ticks, canvas).Children.OfType<Shape>().ToArray();

        /// <summary>
        /// Gives the element's centre along the scale: along Y for a vertical scale, along X for a
        /// horizontal one.
        /// </summary>
        static double Centre(FrameworkElement e, bool vertical) =>
            vertical ? Canvas.GetTop(e) + e.ActualHeight / 2 : Canvas.GetLeft(e) + e.ActualWidth / 2;

        [Theory]
        [InlineData(Orientation.Vertical)]
        [InlineData(Orientation.Horizontal)]
        public void ScaleShowsLabelsBesideItsMajorAndMinorTicks(Orientation orientation)
        {
            bool vertical = orientation == Orientation.Vertical;
            var scale = ShowLinear(new LinearScale { Minimum = 0, Maximum = 100, Orientation = orientation },
                                   vertical ? 120 : 300, vertical ? 300 : 120);

            Assert.Equal(Enumerable.Range(0, 11).Select(i => (i * 10).ToString()), Labels(scale));
            Shape[] major = Ticks(scale.MajorTicks, "MajorTicksCanvas");
            Assert.Equal(11, major.Length);
            // Minor ticks must outnumber the 11 major ones; their exact count is left open.
            Assert.True(Ticks(scale.MinorTicks, "MinorTicksCanvas").Length > major.Length);

            // each label stands at its value's place along the scale: the minimum at the bottom of a
            // vertical scale (at the left of a horizontal one), the maximum at the other margin
            ScaleLabel[] labels = Host.Descendants<ScaleLabel>(scale).ToArray();
            double length = vertical ? scale.ActualHeight : scale.ActualWidth;
            // The minimum sits at the bottom margin of a vertical scale and at the left margin of
            // a horizontal one. Each label is a tenth of the span further on, so label 5 lies
            // halfway between the margins.
            double start = vertical ? length - length * scale.EndMargin : length * scale.StartMargin;
            double end = vertical ? length * scale.StartMargin : length - length * scale.EndMargin;
            for (int i = 0; i < 11; i++)
                Assert.Equal(start + (end - start) * i / 10, Centre(labels[i], vertical), 0);
        }

        [Fact]
        public void GivenIntervalIsKeptAndZeroFallsBackToTheAutomaticOne()
        {
            var scale = ShowLinear(new LinearScale { Minimum = 0, Maximum = 100, Interval = 25 });
            Assert.Equal(new[] { "0", "25", "50", "75", "100" }, Labels(scale));

            // Zero and negative intervals cannot step from 0 up to 100, so both must give the
            // automatic 11 labels.
            foreach (double unusable in new[] { 0.0, -10.0 })
            {
                scale.Interval = unusable;
                Window.Current.Content.UpdateLayout();
                Assert.Equal(11, Labels(scale).Length);
            }

            // so do the ticks' own intervals of zero or below
            int minorTicks = Ticks(scale.MinorTicks, "MinorTicksCanvas").Length;
            // The tick intervals are set on a worker task with a ten second limit, so a setter
            // that never returns fails the test. The tick counts must then match those from before
            // the change.
            Assert.True(Task.Run(() => { scale.MajorTicks.Interval = -10; scale.MinorTicks.Interval = 0; }).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(11, Ticks(scale.MajorTicks, "MajorTicksCanvas").Length);
            Assert.Equal(minorTicks, Ticks(scale.MinorTicks, "MinorTicksCanvas").Length);
        }

        [Fact]
        public void LogarithmicScaleShowsDecadesWithEightMinorTicksInEach()
        {
            var scale = ShowLinear(new LinearScale { Minimum = 10, Maximum = 10000, Logarithmic = true });

            Assert.Equal(new[] { "10", "100", "1000", "10000" }, Labels(scale));
            // 2..9 in each of the three decades, at log10 of the value along the scale
            double length = scale.ActualHeight;
            // No Orientation is set, and the test treats the scale as vertical, with the minimum
            // at the bottom margin.
            double start = length - length * scale.EndMargin, end = length * scale.StartMargin;
            double[] major = Ticks(scale.MajorTicks, "MajorTicksCanvas").Select(t => Centre(t, true)).ToArray();
            // Minor ticks within half a pixel of a major tick are dropped, and the rest are sorted
            // by descending Y. The first eight are then the ones in the lowest decade, 10 to 100.
            double[] minor = Ticks(scale.MinorTicks, "MinorTicksCanvas").Select(t => Centre(t, true))
                .Where(c => major.All(m => Math.Abs(m - c) > 0.5)).OrderByDescending(c => c).ToArray();
            // Three decades with eight minor ticks each, at 2 to 9 times the decade's start, give
            // 24.
            Assert.Equal(24, minor.Length);
            // Each decade spans a third of the length, so the minor tick at 20 lies log10(2) / 3,
            // about 0.1, of the way up.
            for (int k = 2; k <= 9; k++)
                Assert.Equal(start + (end - start) * Math.Log10(k) / 3, minor[k - 2], 1);
        }

        [Fact]
        public void ZeroReachedFromANegativeMinimumReadsZero()
        {
            var scale = ShowLinear(new LinearScale { Minimum = -40, Maximum = 120, Interval = 20 });
            // Stepping by 20 from -40, the third label is zero and must read "0".
            Assert.Equal(new[] { "-40", "-20", "0", "20", "40", "60", "80", "100", "120" }, Labels(scale));
        }

        [Fact]
        public void ScalingSetPrefixSuffixAndFormatShowInTheLabels()
        {
            var scale = ShowLinear(new LinearScale
            {
                Minimum = 0, Maximum = 4096, Interval = 1024,
                ScalingSet = "1,B;1024,KB", Prefix = "~", Suffix = "!", ValueFormatString = "0.0"
            });
            // Values below 1024 use divisor 1 and unit B; from 1024 on they are divided by 1024
            // and get unit KB. So 3072 becomes 3, is formatted as "3.0" and is written "~3.0KB!",
            // with the prefix before and the suffix after.
            Assert.Equal(new[] { "~0.0B!", "~1.0KB!", "~2.0KB!", "~3.0KB!", "~4.0KB!" }, Labels(scale));
        }

        [Fact]
        public void ClearedScaleLabelsAreReplacedByAFreshSetThatFollowsTheScale()
        {
            var scale = ShowLinear(new LinearScale { Minimum = 0, Maximum = 100 });
            scale.ScaleLabels = null;
            scale.Maximum = 50;
            // Clearing ScaleLabels, changing Maximum and running a layout pass must give one new
            // label set that ends at the new maximum.
            Window.Current.Content.UpdateLayout();

            Assert.NotNull(scale.ScaleLabels);
            Assert.Single(Host.Descendants<ScaleLabels>(scale));
            Assert.Equal("50", Labels(scale).Last());
        }

        [Fact]
        public void MalformedScalingSetIsRefused()
        {
            var scale = new LinearScale();
            // The set is checked when assigned; the trailing separator leaves an empty pair, and
            // the setter must throw.
            Assert.ThrowsAny<Exception>(() => scale.ScalingSet = "1024,B;");
        }

        [Theory]
        [InlineData(Shapes.Circle, typeof(Ellipse))]
        [InlineData(Shapes.Cross, typeof(Path))]
        [InlineData(Shapes.Diamond, typeof(Path))]
        [InlineData(Shapes.Triangle, typeof(Path))]
        [InlineData(Shapes.Line, typeof(Rectangle))]
        public void EachTickShapeBuildsItsShape(Shapes shape, Type expected)
        {
            var scale = new LinearScale { Minimum = 0, Maximum = 100 };
            scale.MajorTicks = new MajorTicks { Shape = shape };
            ShowLinear(scale);

            Shape[] ticks = Ticks(scale.MajorTicks, "MajorTicksCanvas");
            Assert.Equal(11, ticks.Length);
            Assert.All(ticks, t => Assert.IsType(expected, t));
            // A Path tick must carry geometry with some width and height, not merely exist.
            if (t0(ticks) is Path path)
                Assert.True(path.Data.Bounds.Width > 0 && path.Data.Bounds.Height > 0);
        }

        static Shape t0(Shape[] ticks) => ticks[0];
    }
}
