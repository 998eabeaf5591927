/*
 * Checks what a Gauge adds on its own: a default scale when none is given, a preview needle in
 * design mode, the trial notice and watermark, and parts that must not be duplicated when Type
 * changes. Most asserts count elements found by walking the visual tree with Host.Descendants, so
 * an element built twice shows up as a duplicate.
 */
using System.Linq;
using System.Reflection;
using Windows.ApplicationModel;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class GaugeTests
    {
        /// <summary>
        /// Watermark text blocks are recognised by their Tag, not by their name.
        /// </summary>
        static TextBlock[] Watermarks(Gauge gauge) =>
            Host.Descendants<TextBlock>(gauge).Where(t => "Watermark".Equals(t.Tag)).ToArray();

        [Fact]
        public void GaugeWithNoScaleDrawsADefaultScaleUntilTheAppAddsOne()
        {
            var gauge = Host.Show(new Gauge());

            CircularScale scale = Assert.Single(gauge.CircularScales);
            Assert.True(scale._isDefault);
            Assert.NotNull(scale.Geometry);
            Assert.NotEmpty(Host.Descendants<ScaleLabel>(gauge));

            var own = new CircularScale { Minimum = 0, Maximum = 50 };
            gauge.CircularScales.Add(own);
            // Finding a single scale in both the collection and the visual tree shows that the
            // default scale was removed, not kept beside the new one.
            Assert.Same(own, Assert.Single(gauge.CircularScales));
            Assert.Same(own, Assert.Single(Host.Descendants<Scale>(gauge)));
        }

        [Fact]
        public void TrialNoticeIsShownOnceWithTheWatermarkInPlace()
        {
            // as in a fresh start of an app, here a designer's
            typeof(Gauge).Assembly.GetType("Visifire.Gauges.LicenseInfo")
                .GetField("_messageDialogLock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            // The static _messageDialogLock and the dialog record both survive from earlier tests.
            // Resetting them lets the notice show again.
            MessageDialog.Shown.Clear();
            DesignMode.DesignModeEnabled = true;
            // Design mode is switched off in finally, so later tests do not run in it even if
            // showing fails.
            try { Host.Show(new Gauge()); }
            finally { DesignMode.DesignModeEnabled = false; }
            Assert.Single(MessageDialog.Shown);

            var second = Host.Show(new Gauge { Type = GaugeTypes.Linear });

            // The second gauge, shown outside design mode, must not add another dialog with this
            // content.
            Assert.Single(MessageDialog.Shown, d => d.Content == "Your trial period has expired");
            TextBlock watermark = Assert.Single(Watermarks(second));
            Assert.False(string.IsNullOrEmpty(watermark.Text));
            Assert.True(Host.IsShown(watermark));
        }

        [Fact]
        public void ChangingTypeBackAndForthLeavesOneToolbarAndOneWatermark()
        {
            var gauge = Host.Show(new Gauge());
            gauge.Type = GaugeTypes.Linear;
            gauge.Type = GaugeTypes.Circular;
            // UpdateLayout forces a layout pass, so the tree read below reflects both Type
            // changes.
            Window.Current.Content.UpdateLayout();

            // After the type has switched twice, exactly one image of height 12 and one of height
            // 14 must remain.
            Assert.Single(Host.Descendants<Image>(gauge), i => i.Height == 12);
            Assert.Single(Host.Descendants<Image>(gauge), i => i.Height == 14);
            Assert.Single(Watermarks(gauge));
            // only the scales of the current type take part
            Assert.All(Host.Descendants<Scale>(gauge), s => Assert.IsType<CircularScale>(s));
        }

        [Fact]
        public void InDesignModeADefaultIndicatorAppears()
        {
            DesignMode.DesignModeEnabled = true;
            try
            {
                var gauge = Host.Show(new Gauge());
                NeedleIndicator preview = Assert.Single(Host.Descendants<NeedleIndicator>(gauge));
                Assert.True(preview._isDefault);
                // The preview exists only in the visual tree; the Indicators collection the app
                // sees stays empty.
                Assert.Empty(gauge.Indicators);
                Assert.NotNull(preview.Scale);

                gauge.Indicators.Add(new MarkerIndicator());
                // Once the app adds any indicator, the preview needle goes.
                Assert.Empty(Host.Descendants<NeedleIndicator>(gauge));
            }
            finally
            {
                DesignMode.DesignModeEnabled = false;
            }
        }

        [Fact]
        public void StateIndicatorShowsItsValueAndNoScaleBindsIt()
        {
            var state = new StateIndicator { Value = 3, LabelText = "#Value" };
            var gauge = new Gauge();
            gauge.Indicators.Add(state);
            Host.Show(gauge, 200, 200);

            Assert.Equal("3", Host.Named<TextBlock>(state, "LabelTextBlock").Text);
            Assert.True(Host.IsShown(Host.Named<Border>(state, "LabelBorder")));
            Assert.Null(state.Scale);
        }
    }
}
