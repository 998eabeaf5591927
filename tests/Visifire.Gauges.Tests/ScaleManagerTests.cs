/*
 * Checks the interval and bounds ScaleManager computes from a minimum, a maximum and its
 * constructor flags, covering main and minor passes, a preset interval and logarithmic scales as
 * the test names describe.
 */
using System;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class ScaleManagerTests
    {
        [Theory]
        [InlineData(0, 100, 10)]
        [InlineData(0, 1, 0.1)]
        [InlineData(0, 35, 5)]
        [InlineData(0, 7, 1)]
        [InlineData(-40, 160, 20)]
        [InlineData(0, 3000, 500)]
        public void MainPassPicksAStepOfOneTwoOrFiveTimesAPowerOfTen(double min, double max, double expected)
        {
            // The expected steps fit the smallest 1, 2 or 5 × 10ⁿ not below a tenth of the span:
            // 35 gives 3.5 and so 5, and 3000 gives 300 and so 500.
            var manager = new ScaleManager(min, max, ScaleRepresentations.Linear, false, 10, true);
            manager.Calculate();
            Assert.Equal(expected, manager.Interval, 9);
            Assert.Equal(min, manager.ScaleMinimumValue);
            Assert.Equal(max, manager.ScaleMaximumValue);
        }

        [Fact]
        public void GivenIntervalIsKept()
        {
            // A preset Interval is kept instead of being replaced by a computed one.
            var manager = new ScaleManager(0, 100, ScaleRepresentations.Circular, false, 10, true) { Interval = 30 };
            manager.Calculate();
            Assert.Equal(30, manager.Interval);
        }

        [Fact]
        public void MinorPassSplitsOneMajorIntervalIntoAboutFive()
        {
            var manager = new ScaleManager(0, 10, ScaleRepresentations.Linear, false, 10, false);
            manager.Calculate();
            Assert.Equal(2, manager.Interval);
        }

        [Fact]
        public void LogarithmicScaleComesBackAsExponents()
        {
            var manager = new ScaleManager(1, 1000, ScaleRepresentations.Linear, true, 10, true);
            manager.Calculate();
            // Bounds come back as powers of ten, so 1 and 1000 give 0 and 3, with one decade per
            // step.
            Assert.Equal(0, manager.ScaleMinimumValue);
            Assert.Equal(3, manager.ScaleMaximumValue);
            Assert.Equal(1, manager.Interval);

            // A minimum of 0 has no logarithm, so Calculate rejects it.
            Assert.Throws<ArgumentException>(() => new ScaleManager(0, 1000, ScaleRepresentations.Linear, true, 10, true).Calculate());
        }
    }
}
