// Stand-in for the Windows Runtime, written for this project: bitmaps. Nothing is decoded or drawn:
// BitmapSource.SetSource takes the stream and keeps nothing; RenderTargetBitmap gives pixels of the
// element's size filled with its background colour (the renderer is not rebuilt).
namespace Windows.UI.Xaml.Media.Imaging
{
    using Windows.Foundation;
    using Windows.Storage.Streams;
    using Windows.UI.Xaml.Controls;

    public class BitmapSource : ImageSource
    {
        /// <summary>Nothing is decoded or kept.</summary>
        public void SetSource(IRandomAccessStream streamSource)
        {
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
    }

    public sealed class RenderTargetBitmap : ImageSource
    {
        private Color _background;

        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        /// <summary>Takes the element's size (ActualWidth x ActualHeight, rounded, at least 1) and background.</summary>
        public IAsyncAction RenderAsync(UIElement element)
        {
            return CompletedAction.Run(() =>
            {
                FrameworkElement frameworkElement = element as FrameworkElement;
                double width = frameworkElement != null ? frameworkElement.ActualWidth : 0;
                double height = frameworkElement != null ? frameworkElement.ActualHeight : 0;

                PixelWidth = global::System.Math.Max(1, (int)global::System.Math.Round(width));
                PixelHeight = global::System.Math.Max(1, (int)global::System.Math.Round(height));

                Control control = element as Control;
                SolidColorBrush brush = control != null ? control.Background as SolidColorBrush : null;
                _background = brush != null ? brush.Color : Color.FromArgb(255, 255, 255, 255);
            });
        }

        /// <summary>BGRA8 pixels (premultiplied), row by row, all of the background colour.</summary>
        public IAsyncOperation<IBuffer> GetPixelsAsync()
        {
            return CompletedOperation<IBuffer>.Run(() =>
            {
                byte a = _background.A;
                byte[] pixel = { (byte)(_background.B * a / 255), (byte)(_background.G * a / 255), (byte)(_background.R * a / 255), a };
                byte[] pixels = new byte[PixelWidth * PixelHeight * 4];
                for (int i = 0; i < pixels.Length; i += 4)
                    global::System.Array.Copy(pixel, 0, pixels, i, 4);
                return new ArrayBuffer(pixels);
            });
        }
    }
}
