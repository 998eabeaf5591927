using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Xunit;

// The stand-in's window and static records are shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Visifire.Gauges.Tests
{
    /// <summary>
    /// The host's part, as an app does it: the element becomes the window's content and the window is
    /// activated, which lays it out at its Width and Height.
    /// </summary>
    internal static class Host
    {
        public static T Show<T>(T element, double width = 300, double height = 300) where T : FrameworkElement
        {
            element.Width = width;
            element.Height = height;
            Window.Current.Content = element;
            Window.Current.Activate();
            return element;
        }

        public static IEnumerable<T> Descendants<T>(DependencyObject root) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T match) yield return match;
                foreach (T inner in Descendants<T>(child)) yield return inner;
            }
        }

        public static T Named<T>(DependencyObject root, string name) where T : FrameworkElement
        {
            return Descendants<T>(root).FirstOrDefault(e => e.Name == name);
        }

        /// <summary>
        /// The corner points of a path geometry (figure starts and segment ends) as angles in degrees,
        /// clockwise from east and counted on from fromAngle, with their distance from the centre.
        /// </summary>
        public static List<(double Angle, double Radius)> Polar(Geometry geometry, Point centre, double fromAngle)
        {
            var points = new List<(double, double)>();
            foreach (PathFigure figure in ((PathGeometry)geometry).Figures)
                foreach (Point p in Corners(figure))
                {
                    double angle = Math.Atan2(p.Y - centre.Y, p.X - centre.X) * 180 / Math.PI;
                    while (angle < fromAngle - 0.5) angle += 360;
                    points.Add((angle, Math.Sqrt((p.X - centre.X) * (p.X - centre.X) + (p.Y - centre.Y) * (p.Y - centre.Y))));
                }
            return points;
        }

        public static List<Point> Corners(PathFigure figure)
        {
            var corners = new List<Point> { figure.StartPoint };
            foreach (PathSegment segment in figure.Segments)
                corners.Add(segment is ArcSegment arc ? arc.Point : ((LineSegment)segment).Point);
            return corners;
        }

        /// <summary>The band's radial width at the given angle: outer less inner radius there.</summary>
        public static double WidthAt(List<(double Angle, double Radius)> band, double angle)
        {
            var there = band.Where(p => Math.Abs(p.Angle - angle) < 0.5).Select(p => p.Radius).ToArray();
            return there.Max() - there.Min();
        }

        public static bool IsShown(UIElement element)
        {
            for (FrameworkElement e = element as FrameworkElement; e != null; e = ((FrameworkElement)e).Parent as FrameworkElement)
                if (e.Visibility == Visibility.Collapsed) return false;
            return true;
        }
    }
}
