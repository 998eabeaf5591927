// Stand-in for the Windows Runtime, written for this project: shapes (nothing is drawn; a shape
// measures to its explicit size or to its geometry's bounds).
using Windows.Foundation;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(Shape), null);
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(Shape), null);
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(Shape), new PropertyMetadata(1.0));
        public static readonly DependencyProperty StretchProperty = Layout(DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Shape), null));

        protected Shape() { }

        public Brush Fill { get { return (Brush)GetValue(FillProperty); } set { SetValue(FillProperty, value); } }
        public Brush Stroke { get { return (Brush)GetValue(StrokeProperty); } set { SetValue(StrokeProperty, value); } }
        public double StrokeThickness { get { return (double)GetValue(StrokeThicknessProperty); } set { SetValue(StrokeThicknessProperty, value); } }
        public Stretch Stretch { get { return (Stretch)GetValue(StretchProperty); } set { SetValue(StretchProperty, value); } }

        /// <summary>The geometry the shape's size comes from when it has no explicit size.</summary>
        internal virtual Geometry ShapeGeometry { get { return null; } }

        /// <summary>Without Width/Height: the right and bottom of its geometry's bounds.</summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Geometry g = ShapeGeometry;
            if (g == null) return new Size(0, 0);
            Rect b = g.Bounds;
            return new Size(global::System.Math.Max(0, b.Right), global::System.Math.Max(0, b.Bottom));
        }
    }

    public sealed class Path : Shape
    {
        public static readonly DependencyProperty DataProperty = Layout(DependencyProperty.Register("Data", typeof(Geometry), typeof(Path), null));
        public Path() { }
        public Geometry Data { get { return (Geometry)GetValue(DataProperty); } set { SetValue(DataProperty, value); } }
        internal override Geometry ShapeGeometry { get { return Data; } }
    }

    public sealed class Ellipse : Shape
    {
        public Ellipse() { }
    }

    public sealed class Rectangle : Shape
    {
        public Rectangle() { }
    }
}
