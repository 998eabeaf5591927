/*
 * Checks the toolbar a gauge shows when ToolBarEnabled is set: its save and print icons appear
 * while the pointer is over the gauge and hide when it leaves, and the tooltip takes each icon's
 * own text. Releasing on an icon prints the gauge or writes it as a JPEG. ShowWithToolbar shows a
 * 240 by 200 gauge and finds both icons.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Printing;
using Xunit;

namespace Visifire.Gauges.Tests
{
    public class ToolbarTests
    {
        static Gauge ShowWithToolbar(out Image save, out Image print)
        {
            var gauge = Host.Show(new Gauge { ToolBarEnabled = true }, 240, 200);
            // The icons are told apart only by height, 14 for save and 12 for print, so each
            // Single call needs no other Image in the gauge to share that height.
            save = Host.Descendants<Image>(gauge).Single(i => i.Height == 14);
            print = Host.Descendants<Image>(gauge).Single(i => i.Height == 12);
            return gauge;
        }

        [Fact]
        public void PointerOverTheGaugeShowsTheIconsAndLeavingHidesThem()
        {
            var gauge = ShowWithToolbar(out Image save, out Image print);
            // The icons start hidden before any pointer event.
            Assert.Equal(Visibility.Collapsed, print.Visibility);

            gauge.ToolTipText = "Fuel";
            gauge.RaisePointerEvent(PointerEventKind.Moved, new Point(100, 100));
            Assert.Equal(Visibility.Visible, save.Visibility);
            Assert.Equal(Visibility.Visible, print.Visibility);
            Assert.Equal("Fuel", gauge._toolTip.Text);

            // over an icon, the icon's own text stands
            save.RaisePointerEvent(PointerEventKind.Moved, new Point(5, 5));
            Assert.Equal("Export as image", gauge._toolTip.Text);
            print.RaisePointerEvent(PointerEventKind.Moved, new Point(5, 5));
            Assert.Equal("Print Gauge", gauge._toolTip.Text);

            gauge.RaisePointerEvent(PointerEventKind.Exited, new Point(0, 0));
            Assert.Equal(Visibility.Collapsed, save.Visibility);
            Assert.Equal(Visibility.Collapsed, print.Visibility);
        }

        [Fact]
        public void ReleasingOnThePrintIconPrintsOnePageTheGauge()
        {
            var gauge = ShowWithToolbar(out _, out Image print);
            // Moving over the gauge first makes the print icon visible before it is released on.
            gauge.RaisePointerEvent(PointerEventKind.Moved, new Point(100, 100));
            // PrintedPages is static and shared across tests, so it is emptied first and then
            // holds only this test's page.
            PrintDocument.PrintedPages.Clear();

            print.RaisePointerEvent(PointerEventKind.Released, new Point(5, 5));

            Assert.Same(gauge, Assert.Single(PrintDocument.PrintedPages));
        }

        [Fact]
        public void ReleasingOnTheSaveIconWritesAJpegOfTheGaugesSize()
        {
            var gauge = ShowWithToolbar(out Image save, out _);
            gauge.RaisePointerEvent(PointerEventKind.Moved, new Point(100, 100));
            string file = Path.Combine(Path.GetTempPath(), "Gauge.jpg");
            // The file is deleted first so a JPEG left by an earlier run cannot pass the test.
            File.Delete(file);

            save.RaisePointerEvent(PointerEventKind.Released, new Point(5, 5));

            using (SKCodec codec = SKCodec.Create(file))
            {
                Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
                // The image matches the 240 by 200 size the gauge was shown at.
                Assert.Equal(240, codec.Info.Width);
                Assert.Equal(200, codec.Info.Height);
            }
        }
    }
}
