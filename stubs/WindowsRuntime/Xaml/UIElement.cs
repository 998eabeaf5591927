// Stand-in for the Windows Runtime, written for this project: UIElement, FrameworkElement, Window,
// plain layout (no pixels), the layout pass with SizeChanged/Loaded, and routed pointer events.
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// Lays elements out synchronously. Window.Activate, or a change to a layout-affecting
    /// property, runs LayoutManager.Run from the window content. Run measures and arranges the
    /// tree, raises the queued SizeChanged events and, for the window, Loaded, and repeats while
    /// handlers dirty the layout. Depth counters for passes and measures defer re-entrant requests
    /// until the outermost call ends. Pointer events start at one element and bubble up through
    /// VisualParent until handled.
    /// </summary>
    public enum Visibility { Visible = 0, Collapsed = 1 }
    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }
    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public static bool operator ==(Thickness a, Thickness b) { return a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom; }
        public static bool operator !=(Thickness a, Thickness b) { return !(a == b); }
        public override bool Equals(object o) { return o is Thickness && (Thickness)o == this; }
        public override int GetHashCode() { return Left.GetHashCode() ^ (Top.GetHashCode() * 7) ^ (Right.GetHashCode() * 31) ^ (Bottom.GetHashCode() * 131); }
        public override string ToString() { return Left + "," + Top + "," + Right + "," + Bottom; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft)
        { TopLeft = topLeft; TopRight = topRight; BottomRight = bottomRight; BottomLeft = bottomLeft; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
        public override string ToString() { return TopLeft + "," + TopRight + "," + BottomRight + "," + BottomLeft; }
    }

    /// <summary>
    /// Unlike the platform class, there is no OriginalSource.
    /// </summary>
    public class RoutedEventArgs
    {
        public RoutedEventArgs() { }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    /// <summary>
    /// Only NewSize is carried; the platform's SizeChangedEventArgs also has PreviousSize.
    /// </summary>
    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs(Size newSize) { NewSize = newSize; }
        public Size NewSize { get; private set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public TemplatePartAttribute() { }
        public string Name { get; set; }
        public Type Type { get; set; }
    }

    /// <summary>Stand-in: the one application window. The host sets Content and calls Activate().</summary>
    public sealed class Window
    {
        static Window _current;
        UIElement _content;
        internal bool IsActivated;

        Window() { }

        /// <summary>
        /// One window is created on first use and shared by all callers, whereas the platform
        /// returns the window of the calling UI thread.
        /// </summary>
        public static Window Current { get { return _current ?? (_current = new Window()); } }

        public UIElement Content
        {
            get { return _content; }
            set
            {
                _content = value;
                // Layout runs inside this setter, before it returns; on the platform, layout and
                // Loaded happen later, asynchronously.
                if (IsActivated && value != null) LayoutManager.Run(value, true);
            }
        }

        /// <summary>Lays the content out at its Width/Height (else its desired size), raising SizeChanged, then Loaded.</summary>
        public void Activate()
        {
            IsActivated = true;
            if (_content != null) LayoutManager.Run(_content, true);
        }
    }

    /// <summary>Stand-in layout pass: measure + arrange from a root, then SizeChanged and Loaded, repeated while handlers dirty the layout.</summary>
    internal static class LayoutManager
    {
        static int _passDepth;
        static int _measureDepth;
        static bool _dirty;
        static bool _pendingWindowRun;
        static readonly List<Tuple<FrameworkElement, Size>> _sizeChanged = new List<Tuple<FrameworkElement, Size>>();

        internal static UIElement RootOf(UIElement e)
        {
            while (e.VisualParent != null) e = e.VisualParent;
            return e;
        }

        static bool InWindow(UIElement root)
        {
            Window w = Window.Current;
            return w.IsActivated && w.Content != null && root == w.Content;
        }

        /// <summary>A layout-relevant change on e: re-lay the window out (or mark dirty inside a pass).</summary>
        internal static void Invalidate(UIElement e)
        {
            // The whole window is laid out again before the caller's property setter returns,
            // whereas the platform only marks the element and lays out later; as a result,
            // SizeChanged and Loaded handlers can run inside a setter here.
            if (!InWindow(RootOf(e))) return;
            if (_passDepth > 0) { _dirty = true; return; }
            if (_measureDepth > 0) { _pendingWindowRun = true; return; }
            Run(Window.Current.Content, true);
        }

        internal static void UpdateLayout(UIElement e)
        {
            UIElement root = RootOf(e);
            if (_passDepth > 0) { _dirty = true; return; }
            if (_measureDepth > 0) { if (InWindow(root)) _pendingWindowRun = true; return; }
            Run(root, InWindow(root));
        }

        internal static void BeginMeasure() { _measureDepth++; }

        internal static void EndMeasure()
        {
            _measureDepth--;
            if (_measureDepth == 0 && _passDepth == 0 && _pendingWindowRun)
            {
                _pendingWindowRun = false;
                Window w = Window.Current;
                if (w.IsActivated && w.Content != null) Run(w.Content, true);
            }
        }

        internal static void Run(UIElement root, bool window)
        {
            _passDepth++;
            try
            {
                // Gives up quietly after 64 rounds if handlers keep dirtying the layout, where the
                // platform reports a layout cycle error instead.
                for (int i = 0; i < 64; i++)
                {
                    _dirty = false;
                    var fe = root as FrameworkElement;
                    Size avail = new Size(double.PositiveInfinity, double.PositiveInfinity);
                    if (fe != null && (window || !fe.HasArrangeRect))
                        avail = new Size(double.IsNaN(fe.Width) ? double.PositiveInfinity : fe.Width, double.IsNaN(fe.Height) ? double.PositiveInfinity : fe.Height);
                    else if (fe != null)
                        avail = new Size(fe.LastArrangeRect.Width, fe.LastArrangeRect.Height);
                    root.Measure(avail);
                    Rect rect = (fe != null && !window && fe.HasArrangeRect) ? fe.LastArrangeRect
                        : new Rect(0, 0, double.IsInfinity(avail.Width) ? root.DesiredSize.Width : avail.Width,
                                         double.IsInfinity(avail.Height) ? root.DesiredSize.Height : avail.Height);
                    root.Arrange(rect);
                    FlushSizeChanged();
                    if (window) RaiseLoaded(root);
                    if (!_dirty) break;
                }
            }
            finally
            {
                _passDepth--;
                if (_passDepth == 0) { _sizeChanged.Clear(); _pendingWindowRun = false; }
            }
        }

        internal static void QueueSizeChanged(FrameworkElement e, Size now)
        {
            _sizeChanged.Add(Tuple.Create(e, now));
            if (_passDepth == 0) FlushSizeChanged();
        }

        static void FlushSizeChanged()
        {
            while (_sizeChanged.Count > 0)
            {
                var items = _sizeChanged.ToArray();
                _sizeChanged.Clear();
                foreach (var t in items) t.Item1.RaiseSizeChanged(t.Item2);
            }
        }

        static void RaiseLoaded(UIElement e)
        {
            var fe = e as FrameworkElement;
            // IsLoadedRaised is never cleared, so an element that is removed and added again gets
            // no second Loaded, unlike the platform, which raises Loaded each time an element
            // enters the live tree.
            if (fe != null && fe.ArrangedOnce && !fe.IsLoadedRaised)
            {
                fe.IsLoadedRaised = true;
                fe.RaiseLoaded();
            }
            foreach (UIElement c in e.GetVisualChildren().ToArray()) RaiseLoaded(c);
        }
    }

    public class UIElement : DependencyObject
    {
        internal UIElement VisualParent;
        /// <summary>Offset of this element's top-left corner in its visual parent, set by Arrange.</summary>
        internal Point VisualOffset;
        static readonly List<UIElement> _none = new List<UIElement>();

        public UIElement() { }

        internal static DependencyProperty Layout(DependencyProperty dp) { dp.AffectsLayout = true; return dp; }

        public static readonly DependencyProperty VisibilityProperty = Layout(DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible)));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty RenderTransformOriginProperty = DependencyProperty.Register("RenderTransformOrigin", typeof(Point), typeof(UIElement), null);
        public static readonly DependencyProperty ClipProperty = DependencyProperty.Register("Clip", typeof(RectangleGeometry), typeof(UIElement), null);

        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public Transform RenderTransform { get { return (Transform)GetValue(RenderTransformProperty); } set { SetValue(RenderTransformProperty, value); } }
        public Point RenderTransformOrigin { get { return (Point)GetValue(RenderTransformOriginProperty); } set { SetValue(RenderTransformOriginProperty, value); } }
        public RectangleGeometry Clip { get { return (RectangleGeometry)GetValue(ClipProperty); } set { SetValue(ClipProperty, value); } }

        public Size DesiredSize { get; internal set; }
        public Size RenderSize { get; internal set; }

        public void Measure(Size availableSize)
        {
            LayoutManager.BeginMeasure();
            try
            {
                if (Visibility == Visibility.Collapsed) { DesiredSize = new Size(0, 0); return; }
                DesiredSize = MeasureCore(availableSize);
            }
            finally { LayoutManager.EndMeasure(); }
        }

        public void Arrange(Rect finalRect) { ArrangeCore(finalRect); }

        internal virtual Size MeasureCore(Size availableSize) { return new Size(0, 0); }
        internal virtual void ArrangeCore(Rect finalRect) { VisualOffset = new Point(finalRect.X, finalRect.Y); RenderSize = new Size(finalRect.Width, finalRect.Height); }

        /// <summary>Lays the whole tree out again from its root (the window content, or the top-most ancestor).</summary>
        public void UpdateLayout() { LayoutManager.UpdateLayout(this); }

        /// <summary>Stand-in: the visual children (panel children, border child, content, template root).</summary>
        internal virtual List<UIElement> GetVisualChildren() { return _none; }

        internal override void OnPropertyChangedInternal(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp.AffectsLayout) LayoutManager.Invalidate(this);
        }

        /// <summary>Stand-in: makes child a visual child of this element (or detaches it when parent is null).</summary>
        internal static void SetVisualParent(UIElement child, UIElement parent)
        {
            if (child == null) return;
            child.VisualParent = parent;
            if (parent != null) LayoutManager.Invalidate(parent);
        }

        internal Point AbsoluteOffset()
        {
            double x = 0, y = 0;
            for (UIElement e = this; e != null; e = e.VisualParent) { x += e.VisualOffset.X; y += e.VisualOffset.Y; }
            return new Point(x, y);
        }

        #region Pointer events

        public event PointerEventHandler PointerMoved;
        public event PointerEventHandler PointerExited;
        public event PointerEventHandler PointerReleased;

        /// <summary>Stand-in only: raises a pointer event at a position relative to this element; it bubbles to the ancestors until Handled.</summary>
        public void RaisePointerEvent(PointerEventKind kind, Point positionRelativeToThisElement)
        {
            Point abs = AbsoluteOffset();
            var args = new PointerRoutedEventArgs(new Point(abs.X + positionRelativeToThisElement.X, abs.Y + positionRelativeToThisElement.Y));
            for (UIElement e = this; e != null && !args.Handled; e = e.VisualParent)
            {
                PointerEventHandler h = null;
                switch (kind)
                {
                    case PointerEventKind.Moved: h = e.PointerMoved; break;
                    case PointerEventKind.Exited: h = e.PointerExited; break;
                    case PointerEventKind.Released: h = e.PointerReleased; break;
                }
                if (h != null) h(e, args);
            }
        }

        #endregion
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty = Layout(DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN)));
        public static readonly DependencyProperty HeightProperty = Layout(DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN)));
        public static readonly DependencyProperty MaxWidthProperty = Layout(DependencyProperty.Register("MaxWidth", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity)));
        public static readonly DependencyProperty MaxHeightProperty = Layout(DependencyProperty.Register("MaxHeight", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity)));
        public static readonly DependencyProperty MarginProperty = Layout(DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null));
        public static readonly DependencyProperty HorizontalAlignmentProperty = Layout(DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch)));
        public static readonly DependencyProperty VerticalAlignmentProperty = Layout(DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch)));
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);

        public FrameworkElement() { }

        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public double MaxWidth { get { return (double)GetValue(MaxWidthProperty); } set { SetValue(MaxWidthProperty, value); } }
        public double MaxHeight { get { return (double)GetValue(MaxHeightProperty); } set { SetValue(MaxHeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public HorizontalAlignment HorizontalAlignment { get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); } set { SetValue(HorizontalAlignmentProperty, value); } }
        public VerticalAlignment VerticalAlignment { get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); } set { SetValue(VerticalAlignmentProperty, value); } }
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }

        public double ActualWidth { get { return RenderSize.Width; } }
        public double ActualHeight { get { return RenderSize.Height; } }

        /// <summary>The parent in the tree (panel, border, content control, or the control whose template holds this root).</summary>
        public DependencyObject Parent { get { return VisualParent; } }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        internal bool ArrangedOnce;
        internal bool IsLoadedRaised;
        internal bool HasArrangeRect;
        internal Rect LastArrangeRect;

        internal void RaiseSizeChanged(Size now)
        {
            var h = SizeChanged;
            if (h != null) h(this, new SizeChangedEventArgs(now));
        }

        internal void RaiseLoaded()
        {
            var h = Loaded;
            if (h != null) h(this, new RoutedEventArgs());
        }

        public void SetBinding(DependencyProperty dp, BindingBase binding)
        {
            var b = binding as Binding;
            if (b != null) b.Attach(this, dp);
        }

        protected virtual void OnApplyTemplate() { }

        /// <summary>Stand-in: lets Control call the protected OnApplyTemplate.</summary>
        internal void CallOnApplyTemplate() { OnApplyTemplate(); }

        /// <summary>Stand-in: called at the start of Measure (Control applies its template here).</summary>
        internal virtual void BeforeMeasure() { }

        static double Clamp(double v, double min, double max) { if (v > max) v = max; if (v < min) v = min; return v; }

        /// <summary>
        /// Sizes are not rounded to whole pixels, unlike the platform, where UseLayoutRounding is
        /// on by default; there is also no MinWidth or MinHeight, so the lower clamp is always 0.
        /// </summary>
        internal override Size MeasureCore(Size availableSize)
        {
            BeforeMeasure();
            Thickness m = Margin;
            double aw = Math.Max(0, availableSize.Width - m.Left - m.Right);
            double ah = Math.Max(0, availableSize.Height - m.Top - m.Bottom);
            if (!double.IsNaN(Width)) aw = Width;
            if (!double.IsNaN(Height)) ah = Height;
            aw = Clamp(aw, 0, MaxWidth);
            ah = Clamp(ah, 0, MaxHeight);
            Size content = MeasureOverride(new Size(aw, ah));
            double w = Clamp(double.IsNaN(Width) ? content.Width : Width, 0, MaxWidth);
            double h = Clamp(double.IsNaN(Height) ? content.Height : Height, 0, MaxHeight);
            w = Math.Max(0, Math.Min(w + m.Left + m.Right, availableSize.Width));
            h = Math.Max(0, Math.Min(h + m.Top + m.Bottom, availableSize.Height));
            return new Size(w, h);
        }

        internal override void ArrangeCore(Rect finalRect)
        {
            HasArrangeRect = true;
            LastArrangeRect = finalRect;
            if (Visibility == Visibility.Collapsed)
            {
                VisualOffset = new Point(finalRect.X, finalRect.Y);
                RenderSize = new Size(0, 0);
                return;
            }
            Thickness m = Margin;
            double slotW = Math.Max(0, finalRect.Width - m.Left - m.Right);
            double slotH = Math.Max(0, finalRect.Height - m.Top - m.Bottom);
            double w = !double.IsNaN(Width) ? Width : (HorizontalAlignment == HorizontalAlignment.Stretch ? slotW : DesiredSize.Width - m.Left - m.Right);
            double h = !double.IsNaN(Height) ? Height : (VerticalAlignment == VerticalAlignment.Stretch ? slotH : DesiredSize.Height - m.Top - m.Bottom);
            w = Math.Max(0, Clamp(w, 0, MaxWidth));
            h = Math.Max(0, Clamp(h, 0, MaxHeight));
            double dx = HorizontalAlignment == HorizontalAlignment.Left ? 0 : HorizontalAlignment == HorizontalAlignment.Right ? slotW - w : (slotW - w) / 2;
            double dy = VerticalAlignment == VerticalAlignment.Top ? 0 : VerticalAlignment == VerticalAlignment.Bottom ? slotH - h : (slotH - h) / 2;
            VisualOffset = new Point(finalRect.X + m.Left + dx, finalRect.Y + m.Top + dy);
            Size size = new Size(w, h);
            Size previous = RenderSize;
            RenderSize = size;
            bool first = !ArrangedOnce;
            ArrangedOnce = true;
            if (first || previous != size) LayoutManager.QueueSizeChanged(this, size);
            ArrangeOverride(size);
        }

        /// <summary>Default: the visual children share the whole area (a single cell).</summary>
        protected virtual Size MeasureOverride(Size availableSize)
        {
            double w = 0, h = 0;
            foreach (UIElement c in GetVisualChildren().ToArray())
            {
                c.Measure(availableSize);
                w = Math.Max(w, c.DesiredSize.Width);
                h = Math.Max(h, c.DesiredSize.Height);
            }
            return new Size(w, h);
        }

        protected virtual Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement c in GetVisualChildren().ToArray()) c.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
            return finalSize;
        }
    }
}

namespace Windows.UI.Xaml.Input
{
    /// <summary>Stand-in only: the kind of pointer event the host raises with UIElement.RaisePointerEvent.</summary>
    public enum PointerEventKind { Moved, Exited, Released }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);

    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
        readonly Point _windowPosition;
        internal PointerRoutedEventArgs(Point windowPosition) { _windowPosition = windowPosition; }
        public bool Handled { get; set; }

        /// <summary>The pointer position relative to the element (through the layout offsets); null gives root coordinates.</summary>
        public Windows.UI.Input.PointerPoint GetCurrentPoint(UIElement relativeTo)
        {
            // Only layout offsets are subtracted; RenderTransform, which the platform takes into
            // account, is ignored here.
            Point o = relativeTo != null ? relativeTo.AbsoluteOffset() : new Point(0, 0);
            return new Windows.UI.Input.PointerPoint(new Point(_windowPosition.X - o.X, _windowPosition.Y - o.Y));
        }
    }
}
