// Stand-in for the Windows Runtime, written for this project: plain value types (Point, Size, Rect,
// Color, Colors, font types, PointerPoint) and the namespaces src/ only imports.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point a, Point b) { return !(a == b); }
        public override bool Equals(object o) { return o is Point && (Point)o == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31); }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture); }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static bool operator ==(Size a, Size b) { return a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Size a, Size b) { return !(a == b); }
        public override bool Equals(object o) { return o is Size && (Size)o == this; }
        public override int GetHashCode() { return Width.GetHashCode() ^ (Height.GetHashCode() * 31); }
        public override string ToString() { return Width.ToString(CultureInfo.InvariantCulture) + "," + Height.ToString(CultureInfo.InvariantCulture); }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public static bool operator ==(Rect a, Rect b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public override bool Equals(object o) { return o is Rect && (Rect)o == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 7) ^ (Width.GetHashCode() * 31) ^ (Height.GetHashCode() * 131); }
        public override string ToString() { return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture) + "," + Width.ToString(CultureInfo.InvariantCulture) + "," + Height.ToString(CultureInfo.InvariantCulture); }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>Stand-in: src/ only imports this namespace; a namespace needs a type to exist in a referenced assembly.</summary>
    internal static class NamespacePlaceholder { }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) { return new Color { A = a, R = r, G = g, B = b }; }
        public static bool operator ==(Color x, Color y) { return x.A == y.A && x.R == y.R && x.G == y.G && x.B == y.B; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color && (Color)o == this; }
        public override int GetHashCode() { return (A << 24) | (R << 16) | (G << 8) | B; }
        public override string ToString() { return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2"); }
    }

    /// <summary>Named colours (those src/ uses, and Black); the reader accepts these names.</summary>
    public static class Colors
    {
        static readonly Dictionary<string, uint> _named = new Dictionary<string, uint>(global::System.StringComparer.OrdinalIgnoreCase)
        {
            { "Transparent", 0x00FFFFFF }, { "White", 0xFFFFFFFF }, { "Black", 0xFF000000 },
        };

        /// <summary>Parses a colour name; false when unknown.</summary>
        internal static bool TryGetNamed(string name, out Color color)
        {
            uint v;
            bool ok = _named.TryGetValue(name, out v);
            color = Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return ok;
        }

        static Color Named(string name) { Color c; TryGetNamed(name, out c); return c; }

        public static Color Transparent { get { return Named("Transparent"); } }
        public static Color White { get { return Named("White"); } }
    }
}

namespace Windows.UI.Text
{
    public enum FontStyle { Normal = 0 }

    public struct FontWeight
    {
        public ushort Weight;
        public override string ToString() { return Weight.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FontWeights
    {
        static FontWeight W(ushort w) { return new FontWeight { Weight = w }; }
        public static FontWeight Normal { get { return W(400); } }

        /// <summary>Reader helper: a weight by name (Normal) or number.</summary>
        internal static FontWeight Parse(string s)
        {
            ushort n;
            if (ushort.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return W(n);
            PropertyInfo p = typeof(FontWeights).GetProperty(s.Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p == null) throw new global::System.FormatException("Unknown FontWeight '" + s + "'");
            return (FontWeight)p.GetValue(null);
        }
    }
}

namespace Windows.UI.Input
{
    public sealed class PointerPoint
    {
        internal PointerPoint(Windows.Foundation.Point position) { Position = position; }
        public Windows.Foundation.Point Position { get; private set; }
    }
}

namespace Windows.UI.Xaml.Automation.Peers
{
    /// <summary>Stand-in: src/ only imports this namespace; a namespace needs a type to exist in a referenced assembly.</summary>
    internal static class NamespacePlaceholder { }
}
namespace Windows.UI.Xaml.Controls.Primitives
{
    /// <summary>Stand-in: src/ only imports this namespace; a namespace needs a type to exist in a referenced assembly.</summary>
    internal static class NamespacePlaceholder { }
}
namespace Windows.UI.Xaml.Documents
{
    /// <summary>Stand-in: src/ only imports this namespace; a namespace needs a type to exist in a referenced assembly.</summary>
    internal static class NamespacePlaceholder { }
}
namespace Windows.UI.Xaml.Navigation
{
    /// <summary>Stand-in: src/ only imports this namespace; a namespace needs a type to exist in a referenced assembly.</summary>
    internal static class NamespacePlaceholder { }
}
