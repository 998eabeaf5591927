/*
 * Builds a circular and a linear gauge, puts each in turn into the window and activates it, then
 * prints what it drew: its size, scale label positions, needle angle, range and bar bounds, and
 * the marker's centre. The tree walks go through Descendants, which FindNamed also uses, and the
 * texts of the dialogs in MessageDialog.Shown are printed last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Visifire.Gauges;
using Range = Visifire.Gauges.Range;
using Windows.Foundation;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

// The library's start: what an app does with two gauges, then a printout of what they drew.
// The window, layout and dialogs are the stand-in for the Windows Runtime in stubs/.
static class Program
{
    static void Main()
    {
        // Makes the "0.#" formats below print with a dot as the decimal separator whatever the
        // machine's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        var circular = new Gauge { Type = GaugeTypes.Circular, Width = 300, Height = 300 };
        // Degrees run clockwise from east with y growing down, so the scale starts at the lower
        // left (135), passes the top (270) and ends at the lower right (405, i.e. 45).
        circular.CircularScales.Add(new CircularScale { Minimum = 0, Maximum = 100, StartAngle = 135, SweepAngle = 270 });
        circular.Ranges.Add(new Range { StartValue = 60, EndValue = 100 });
        circular.Indicators.Add(new NeedleIndicator { Value = 50 });
        Show("Circular gauge", circular);

        var linear = new Gauge { Type = GaugeTypes.Linear, Width = 120, Height = 300 };
        linear.LinearScales.Add(new LinearScale { Minimum = 0, Maximum = 100 });
        linear.Ranges.Add(new Range { StartValue = 0, EndValue = 30 });
        linear.Indicators.Add(new BarIndicator { Value = 40 });
        linear.Indicators.Add(new MarkerIndicator { Value = 75 });
        Show("Linear gauge", linear);

        foreach (MessageDialog dialog in MessageDialog.Shown)
            Console.WriteLine("Dialog shown: " + dialog.Content);
    }

    static void Show(string title, Gauge gauge)
    {
        // Each call replaces the window's content, so the first gauge is gone before the second is
        // printed.
        Window.Current.Content = gauge;
        Window.Current.Activate();

        Console.WriteLine($"== {title} ({gauge.ActualWidth}x{gauge.ActualHeight})");
        var labels = new List<string>();
        // Each label prints as text@(left,top) from its Canvas attached properties; "0.#" drops a
        // zero fraction, so 40.0 prints as 40.
        foreach (ScaleLabel label in Descendants<ScaleLabel>(gauge))
            labels.Add($"{label.Text}@({Canvas.GetLeft(label):0.#},{Canvas.GetTop(label):0.#})");
        Console.WriteLine("Scale labels: " + string.Join(" ", labels));

        foreach (FrameworkElement element in Descendants<FrameworkElement>(gauge))
        {
            // The needle is recognised only by the name NeedleShape, and only when its
            // RenderTransform is a RotateTransform.
            if (element.Name == "NeedleShape" && element.RenderTransform is RotateTransform rotation)
                Console.WriteLine($"Needle angle: {rotation.Angle:0.##} degrees");
            if (element is Range range)
                Console.WriteLine($"Range {range.StartValue}..{range.EndValue} bounds: {Describe(range.Geometry)}");
            if (element is BarIndicator bar)
                Console.WriteLine($"Bar {bar.Value} bounds: {Describe(bar.Geometry)}");
            if (element is MarkerIndicator marker)
            {
                FrameworkElement shape = FindNamed(marker, "MarkerShape");
                // The centre is the canvas position plus half the size: a left of 50 with an
                // ActualWidth of 20 gives x 60.
                Console.WriteLine($"Marker {marker.Value} centred at ({Canvas.GetLeft(shape) + shape.ActualWidth / 2:0.#},{Canvas.GetTop(shape) + shape.ActualHeight / 2:0.#})");
            }
        }
    }

    static string Describe(Geometry geometry)
    {
        if (geometry == null) return "none";
        Rect r = geometry.Bounds;
        return $"x {r.X:0.#}..{r.X + r.Width:0.#}, y {r.Y:0.#}..{r.Y + r.Height:0.#}";
    }

    /// <summary>
    /// Gives the first depth-first match below root, or null if there is none.
    /// </summary>
    static FrameworkElement FindNamed(DependencyObject root, string name)
    {
        foreach (FrameworkElement element in Descendants<FrameworkElement>(root))
            if (element.Name == name) return element;
        return null;
    }

    /// <summary>
    /// Lazily yields every descendant of type T in pre-order, each child before its own subtree;
    /// root itself is never yielded.
    /// </summary>
    static IEnumerable<T> Descendants<T>(DependencyObject root) where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(root, i);
            if (child is T match) yield return match;
            foreach (T inner in Descendants<T>(child)) yield return inner;
        }
    }
}
