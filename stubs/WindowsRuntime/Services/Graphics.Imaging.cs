// Stand-in for the Windows Runtime, written for this project: the image encoder. Encoding is handed to
// SkiaSharp; FlushAsync writes the encoded file into the stream at once.
namespace Windows.Graphics.Imaging
{
    using global::System;
    using global::System.IO;
    using SkiaSharp;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    public enum BitmapPixelFormat
    {
        Bgra8
    }

    public enum BitmapAlphaMode
    {
        Ignore
    }

    public sealed class BitmapEncoder
    {
        // Identifier of this stand-in's encoder.
        private static readonly Guid _jpegEncoderId = new Guid("6f1e2a50-3c7d-4b8e-9a41-0d5b7c2e8f01");

        private readonly SKEncodedImageFormat _format;
        private readonly IRandomAccessStream _stream;
        private SKImageInfo _info;
        private byte[] _pixels;

        private BitmapEncoder(SKEncodedImageFormat format, IRandomAccessStream stream)
        {
            _format = format;
            _stream = stream;
        }

        public static Guid JpegEncoderId
        {
            get { return _jpegEncoderId; }
        }

        public static IAsyncOperation<BitmapEncoder> CreateAsync(Guid encoderId, IRandomAccessStream stream)
        {
            return CompletedOperation<BitmapEncoder>.Run(() =>
            {
                if (encoderId == _jpegEncoderId)
                    return new BitmapEncoder(SKEncodedImageFormat.Jpeg, stream);
                throw new ArgumentException("Unknown encoder.", nameof(encoderId));
            });
        }

        /// <summary>Takes the pixels (width x height, 4 bytes each) to encode on FlushAsync; the dpi is not kept.</summary>
        public void SetPixelData(BitmapPixelFormat pixelFormat, BitmapAlphaMode alphaMode, uint width, uint height, double dpiX, double dpiY, byte[] pixels)
        {
            _info = new SKImageInfo((int)width, (int)height, SKColorType.Bgra8888, SKAlphaType.Opaque);
            _pixels = pixels;
        }

        /// <summary>Encodes the pixels and writes the file at the stream's position; the stream ends there.</summary>
        public IAsyncAction FlushAsync()
        {
            return CompletedAction.Run(() =>
            {
                Stream stream = StreamBacking.Of(_stream);
                using (SKImage image = SKImage.FromPixelCopy(_info, _pixels))
                using (SKData data = image.Encode(_format, 90))
                    data.SaveTo(stream);
                stream.SetLength(stream.Position);
                stream.Flush();
            });
        }
    }
}
