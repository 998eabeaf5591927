// Stand-in for the Windows Runtime, written for this project: brushes, geometries (with Bounds),
// transforms, FontFamily, ImageSource and VisualTreeHelper. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.UI;

namespace Windows.UI.Xaml.Media
{
    /// <summary>
    /// Holds brushes, gradients, transforms and geometries as plain dependency-property values and
    /// draws nothing. The one computed result is Geometry.Bounds, which PathGeometry builds by
    /// passing each figure's start point and each segment's extent into a BoundsBuilder.
    /// VisualTreeHelper walks the children that UIElement reports. Stretch here lacks
    /// UniformToFill, which the platform enum has.
    /// </summary>
    public enum Stretch { None = 0, Fill = 1, Uniform = 2 }
    public enum SweepDirection { Counterclockwise = 0, Clockwise = 1 }

    public class Brush : DependencyObject
    {
        protected Brush() { }
    }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), null);
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public override string ToString() { return Color.ToString(); }
    }

    public sealed class GradientStop : DependencyObject
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(GradientStop), null);
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof(double), typeof(GradientStop), null);
        public GradientStop() { }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public double Offset { get { return (double)GetValue(OffsetProperty); } set { SetValue(OffsetProperty, value); } }
    }

    public sealed class GradientStopCollection : Collection<GradientStop> { }

    public class GradientBrush : Brush
    {
        public static readonly DependencyProperty GradientStopsProperty = DependencyProperty.Register("GradientStops", typeof(GradientStopCollection), typeof(GradientBrush), null);
        protected GradientBrush() { GradientStops = new GradientStopCollection(); }
        public GradientStopCollection GradientStops { get { return (GradientStopCollection)GetValue(GradientStopsProperty); } set { SetValue(GradientStopsProperty, value); } }
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(LinearGradientBrush), null);
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint", typeof(Point), typeof(LinearGradientBrush), new PropertyMetadata(new Point(1, 1)));
        public LinearGradientBrush() { }
        public Point StartPoint { get { return (Point)GetValue(StartPointProperty); } set { SetValue(StartPointProperty, value); } }
        public Point EndPoint { get { return (Point)GetValue(EndPointProperty); } set { SetValue(EndPointProperty, value); } }
    }

    /// <summary>Base class of images; the stand-in's imaging types derive from it.</summary>
    public class ImageSource : DependencyObject
    {
        protected ImageSource() { }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
        public override string ToString() { return Source; }
    }

    public sealed class DoubleCollection : Collection<double>
    {
        public DoubleCollection() { }
    }

    #region Transforms

    public class Transform : DependencyObject
    {
        protected Transform() { }
    }

    /// <summary>
    /// Only Angle is offered; the platform RotateTransform also has CenterX and CenterY, which are
    /// absent here.
    /// </summary>
    public sealed class RotateTransform : Transform
    {
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(RotateTransform), null);
        public RotateTransform() { }
        public double Angle { get { return (double)GetValue(AngleProperty); } set { SetValue(AngleProperty, value); } }
    }

    #endregion

    #region Geometry

    /// <summary>
    /// Unlike the platform Geometry, there is no Transform property, so Bounds is always given in
    /// the geometry's own coordinates.
    /// </summary>
    public class Geometry : DependencyObject
    {
        protected Geometry() { }

        /// <summary>The box around the geometry (an empty geometry gives 0,0,0,0).</summary>
        public Rect Bounds { get { return ComputeBounds(); } }

        internal virtual Rect ComputeBounds() { return new Rect(0, 0, 0, 0); }
    }

    public sealed class RectangleGeometry : Geometry
    {
        public static readonly DependencyProperty RectProperty = DependencyProperty.Register("Rect", typeof(Rect), typeof(RectangleGeometry), null);
        public RectangleGeometry() { }
        public Rect Rect { get { return (Rect)GetValue(RectProperty); } set { SetValue(RectProperty, value); } }
        internal override Rect ComputeBounds() { return Rect; }
    }

    public sealed class PathGeometry : Geometry
    {
        public static readonly DependencyProperty FiguresProperty = DependencyProperty.Register("Figures", typeof(PathFigureCollection), typeof(PathGeometry), null);
        public PathGeometry() { Figures = new PathFigureCollection(); }
        public PathFigureCollection Figures { get { return (PathFigureCollection)GetValue(FiguresProperty); } set { SetValue(FiguresProperty, value); } }

        /// <summary>Box of all figures: start points, segment end points and the arcs' extreme points.</summary>
        internal override Rect ComputeBounds()
        {
            var b = new BoundsBuilder();
            if (Figures != null)
                foreach (PathFigure f in Figures)
                {
                    if (f == null) continue;
                    Point cur = f.StartPoint;
                    b.Add(cur);
                    if (f.Segments == null) continue;
                    foreach (PathSegment s in f.Segments)
                    {
                        if (s != null) cur = s.AddBounds(cur, b);
                    }
                }
            return b.ToRect();
        }
    }

    internal sealed class BoundsBuilder
    {
        double _minX = double.PositiveInfinity, _minY = double.PositiveInfinity, _maxX = double.NegativeInfinity, _maxY = double.NegativeInfinity;
        internal void Add(Point p) { Add(p.X, p.Y); }
        internal void Add(double x, double y)
        {
            if (double.IsNaN(x) || double.IsNaN(y)) return;
            _minX = Math.Min(_minX, x); _minY = Math.Min(_minY, y); _maxX = Math.Max(_maxX, x); _maxY = Math.Max(_maxY, y);
        }
        internal Rect ToRect()
        {
            if (double.IsInfinity(_minX)) return new Rect(0, 0, 0, 0);
            return new Rect(_minX, _minY, _maxX - _minX, _maxY - _minY);
        }
    }

    public sealed class PathFigureCollection : Collection<PathFigure>
    {
        public PathFigureCollection() { }
    }

    public sealed class PathSegmentCollection : Collection<PathSegment>
    {
        public PathSegmentCollection() { }
    }

    public sealed class PathFigure : DependencyObject
    {
        public static readonly DependencyProperty SegmentsProperty = DependencyProperty.Register("Segments", typeof(PathSegmentCollection), typeof(PathFigure), null);
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point), typeof(PathFigure), null);
        public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register("IsClosed", typeof(bool), typeof(PathFigure), null);
        public static readonly DependencyProperty IsFilledProperty = DependencyProperty.Register("IsFilled", typeof(bool), typeof(PathFigure), new PropertyMetadata(true));
        public PathFigure() { Segments = new PathSegmentCollection(); }
        public PathSegmentCollection Segments { get { return (PathSegmentCollection)GetValue(SegmentsProperty); } set { SetValue(SegmentsProperty, value); } }
        public Point StartPoint { get { return (Point)GetValue(StartPointProperty); } set { SetValue(StartPointProperty, value); } }
        public bool IsClosed { get { return (bool)GetValue(IsClosedProperty); } set { SetValue(IsClosedProperty, value); } }
        public bool IsFilled { get { return (bool)GetValue(IsFilledProperty); } set { SetValue(IsFilledProperty, value); } }
    }

    public class PathSegment : DependencyObject
    {
        protected PathSegment() { }
        /// <summary>Adds this segment's extent (from the current point) and returns its end point.</summary>
        internal virtual Point AddBounds(Point from, BoundsBuilder b) { return from; }
    }

    public sealed class LineSegment : PathSegment
    {
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register("Point", typeof(Point), typeof(LineSegment), null);
        public LineSegment() { }
        public Point Point { get { return (Point)GetValue(PointProperty); } set { SetValue(PointProperty, value); } }
        internal override Point AddBounds(Point from, BoundsBuilder b) { b.Add(Point); return Point; }
    }

    /// <summary>
    /// Unlike the platform ArcSegment, there is no RotationAngle property, so only axis-aligned
    /// ellipses can be described and bounded.
    /// </summary>
    public sealed class ArcSegment : PathSegment
    {
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register("Point", typeof(Point), typeof(ArcSegment), null);
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(Size), typeof(ArcSegment), null);
        public static readonly DependencyProperty IsLargeArcProperty = DependencyProperty.Register("IsLargeArc", typeof(bool), typeof(ArcSegment), null);
        public static readonly DependencyProperty SweepDirectionProperty = DependencyProperty.Register("SweepDirection", typeof(SweepDirection), typeof(ArcSegment), null);
        public ArcSegment() { }
        public Point Point { get { return (Point)GetValue(PointProperty); } set { SetValue(PointProperty, value); } }
        public Size Size { get { return (Size)GetValue(SizeProperty); } set { SetValue(SizeProperty, value); } }
        public bool IsLargeArc { get { return (bool)GetValue(IsLargeArcProperty); } set { SetValue(IsLargeArcProperty, value); } }
        public SweepDirection SweepDirection { get { return (SweepDirection)GetValue(SweepDirectionProperty); } set { SetValue(SweepDirectionProperty, value); } }

        /// <summary>
        /// The elliptical arc (rotation ignored) from the current point to Point: its centre is found
        /// from the radii, the large-arc flag and the sweep direction (radii too small are scaled up), and
        /// the box holds both end points plus every axis extreme that the swept angle passes.
        /// </summary>
        internal override Point AddBounds(Point from, BoundsBuilder b)
        {
            Point to = Point;
            b.Add(from); b.Add(to);
            double rx = Math.Abs(Size.Width), ry = Math.Abs(Size.Height);
            if (rx == 0 || ry == 0 || (from.X == to.X && from.Y == to.Y)) return to;
            // Work in a space where the ellipse is a circle of radius rx.
            double scale = rx / ry;
            double x1 = from.X, y1 = from.Y * scale, x2 = to.X, y2 = to.Y * scale;
            double dx = x2 - x1, dy = y2 - y1, d = Math.Sqrt(dx * dx + dy * dy);
            double r = Math.Max(rx, d / 2);
            double mx = (x1 + x2) / 2, my = (y1 + y2) / 2;
            double h = Math.Sqrt(Math.Max(0, r * r - d * d / 4));
            // Unit normal to the chord; the side is chosen so that the arc runs the requested way.
            double nx = -dy / d, ny = dx / d;
            bool clockwise = SweepDirection == SweepDirection.Clockwise;
            double sign = (IsLargeArc == clockwise) ? -1 : 1;
            double cx = mx + sign * h * nx, cy = my + sign * h * ny;
            double a1 = Math.Atan2(y1 - cy, x1 - cx), a2 = Math.Atan2(y2 - cy, x2 - cx);
            // Clockwise on screen (y down) means the angle increases.
            double sweep = clockwise ? a2 - a1 : a1 - a2;
            while (sweep < 0) sweep += 2 * Math.PI;
            for (int k = 0; k < 4; k++)
            {
                double a = k * Math.PI / 2;
                double off = clockwise ? a - a1 : a1 - a;
                off = off % (2 * Math.PI);
                if (off < 0) off += 2 * Math.PI;
                if (off <= sweep) b.Add(cx + r * Math.Cos(a), (cy + r * Math.Sin(a)) / scale);
            }
            return to;
        }
    }

    #endregion

    /// <summary>Walks the stand-in's visual children: panel children, border child, content, template root.</summary>
    public sealed class VisualTreeHelper
    {
        VisualTreeHelper() { }

        public static int GetChildrenCount(DependencyObject reference)
        {
            var e = reference as UIElement;
            return e != null ? e.GetVisualChildren().Count : 0;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).GetVisualChildren()[childIndex];
        }
    }
}
