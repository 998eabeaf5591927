// Stand-in for the Windows Runtime, written for this project: streams and buffers, each backed by a plain
// .NET stream or byte array.
namespace Windows.Storage.Streams
{
    using global::System.IO;

    /// <summary>A stream; here always backed by a .NET stream.</summary>
    public interface IRandomAccessStream : global::System.IDisposable
    {
    }

    /// <summary>Bytes handed out by the runtime (see WindowsRuntimeBufferExtensions.ToArray).</summary>
    public interface IBuffer
    {
        uint Length { get; set; }
    }

    /// <summary>An IRandomAccessStream over any .NET stream (a file, a resource).</summary>
    internal sealed class StreamRandomAccessStream : IRandomAccessStream
    {
        internal StreamRandomAccessStream(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }

    /// <summary>A buffer over a byte array.</summary>
    internal sealed class ArrayBuffer : IBuffer
    {
        internal ArrayBuffer(byte[] bytes)
        {
            Bytes = bytes;
            Length = (uint)bytes.Length;
        }

        internal byte[] Bytes { get; }

        public uint Length { get; set; }
    }

    internal static class StreamBacking
    {
        /// <summary>The .NET stream behind a stand-in stream.</summary>
        internal static Stream Of(IRandomAccessStream stream)
        {
            return ((StreamRandomAccessStream)stream).Stream;
        }
    }
}

namespace System.IO
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeStreamExtensions
    {
        /// <summary>Wraps a .NET stream (e.g. an embedded resource) for BitmapSource.SetSource.</summary>
        public static IRandomAccessStream AsRandomAccessStream(this Stream stream)
        {
            return new StreamRandomAccessStream(stream);
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeBufferExtensions
    {
        /// <summary>A copy of the buffer's bytes (its Length of them).</summary>
        public static byte[] ToArray(this IBuffer source)
        {
            byte[] bytes = new byte[source.Length];
            global::System.Array.Copy(((ArrayBuffer)source).Bytes, bytes, bytes.Length);
            return bytes;
        }
    }
}
