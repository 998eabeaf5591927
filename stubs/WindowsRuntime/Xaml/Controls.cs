// Stand-in for the Windows Runtime, written for this project: controls and panels (Control with
// default-style templates, ContentControl, Panel, Grid, Canvas, StackPanel, Border, TextBlock, Image),
// Style/Setter and ControlTemplate.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public class SetterBase : DependencyObject { }

    public sealed class Setter : SetterBase
    {
        public Setter() { }
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase> { }

    public sealed class Style : DependencyObject
    {
        public Style() { Setters = new SetterBaseCollection(); }
        public SetterBaseCollection Setters { get; private set; }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public enum Orientation { Vertical = 0, Horizontal = 1 }

    /// <summary>Stand-in: a template kept as XAML and built anew for each control that applies it.</summary>
    public class ControlTemplate : DependencyObject
    {
        public ControlTemplate() { }
        internal XElement Content;

        internal UIElement Build(Control templatedParent, Dictionary<string, object> names)
        {
            if (Content == null) return null;
            return XamlReader.Build(Content, new XamlReader.Context { TemplatedParent = templatedParent, Names = names }) as UIElement;
        }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderThicknessProperty = Layout(DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), null));
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Control), new PropertyMetadata(HorizontalAlignment.Center));
        public static readonly DependencyProperty VerticalContentAlignmentProperty = DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(Control), new PropertyMetadata(VerticalAlignment.Center));
        public static readonly DependencyProperty TemplateProperty = Layout(DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null));

        object _defaultStyleKey;
        UIElement _templateRoot;
        Dictionary<string, object> _templateNames;
        bool _templateApplied;

        public Control() { }

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public HorizontalAlignment HorizontalContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
        public VerticalAlignment VerticalContentAlignment { get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); } set { SetValue(VerticalContentAlignmentProperty, value); } }
        public ControlTemplate Template { get { return (ControlTemplate)GetValue(TemplateProperty); } set { SetValue(TemplateProperty, value); } }

        /// <summary>The type whose style (in its assembly's Themes/Generic.xaml) gives this control's default values and template.</summary>
        protected object DefaultStyleKey
        {
            get { return _defaultStyleKey; }
            set
            {
                _defaultStyleKey = value;
                Style style = Themes.FindStyle(value as Type);
                var values = new Dictionary<DependencyProperty, object>();
                if (style != null)
                    foreach (SetterBase sb in style.Setters)
                    {
                        var s = sb as Setter;
                        if (s != null && s.Property != null) values[s.Property] = s.Value;
                    }
                SetStyleValues(values);
            }
        }

        /// <summary>Builds the template's elements (once; again after Template changes) and calls OnApplyTemplate.</summary>
        public bool ApplyTemplate()
        {
            if (_templateApplied) return false;
            _templateApplied = true;
            ControlTemplate template = Template;
            if (template == null) return false;
            if (_templateRoot != null) SetVisualParent(_templateRoot, null);
            var names = new Dictionary<string, object>();
            _templateRoot = template.Build(this, names);
            _templateNames = names;
            SetVisualParent(_templateRoot, this);
            CallOnApplyTemplate();
            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            object o;
            if (_templateNames != null && childName != null && _templateNames.TryGetValue(childName, out o)) return o as DependencyObject;
            return null;
        }

        internal override void BeforeMeasure() { if (!_templateApplied) ApplyTemplate(); }

        internal UIElement TemplateRoot { get { return _templateRoot; } }

        internal override List<UIElement> GetVisualChildren()
        {
            return _templateRoot != null ? new List<UIElement> { _templateRoot } : base.GetVisualChildren();
        }

        internal override void OnPropertyChangedInternal(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == TemplateProperty) _templateApplied = false;
            base.OnPropertyChangedInternal(dp, oldValue, newValue);
        }
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = Layout(DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null));

        public ContentControl() { }

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override List<UIElement> GetVisualChildren()
        {
            if (TemplateRoot != null) return base.GetVisualChildren();
            // Content that is not a UIElement gets no visual here, whereas in UWP the template's
            // ContentPresenter shows it, as text from its ToString when no ContentTemplate is set.
            var c = Content as UIElement;
            return c != null ? new List<UIElement> { c } : base.GetVisualChildren();
        }

        internal override void OnPropertyChangedInternal(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ContentProperty)
            {
                var old = oldValue as UIElement;
                if (old != null && old.VisualParent == this) SetVisualParent(old, null);
                // The content's visual parent is the control itself even when a template has been
                // built, whereas in UWP it is the template's ContentPresenter.
                SetVisualParent(newValue as UIElement, this);
            }
            base.OnPropertyChangedInternal(dp, oldValue, newValue);
        }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement _owner;
        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.SetVisualParent(item, _owner);
        }

        protected override void SetItem(int index, UIElement item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            UIElement.SetVisualParent(item, _owner);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            Detach(item);
        }

        protected override void ClearItems()
        {
            var items = new List<UIElement>(this);
            base.ClearItems();
            foreach (UIElement e in items) Detach(e);
        }

        void Detach(UIElement e)
        {
            if (e != null && e.VisualParent == _owner) e.VisualParent = null;
            LayoutManager.Invalidate(_owner);
        }
    }

    public class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);

        public Panel() { Children = new UIElementCollection(this); }

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public UIElementCollection Children { get; private set; }

        internal override List<UIElement> GetVisualChildren() { return new List<UIElement>(Children); }
    }

    /// <summary>Stand-in: a single-cell grid (no rows or columns); its children share its area.</summary>
    public class Grid : Panel
    {
        public Grid() { }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = Layout(DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0)));
        public static readonly DependencyProperty TopProperty = Layout(DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0)));
        /// <summary>
        /// Registered but never read here: children keep their collection order, whereas UWP uses
        /// ZIndex to order how a canvas's children are drawn.
        /// </summary>
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));

        public Canvas() { }

        public static double GetLeft(UIElement element) { return ToDouble(element.GetValue(LeftProperty)); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return ToDouble(element.GetValue(TopProperty)); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }

        static double ToDouble(object o)
        {
            double d = Convert.ToDouble(o, global::System.Globalization.CultureInfo.InvariantCulture);
            return double.IsNaN(d) ? 0 : d;
        }

        /// <summary>A canvas asks no room; its children keep their own desired size.</summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement c in Children.ToArrayCopy()) c.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement c in Children.ToArrayCopy())
                c.Arrange(new Rect(GetLeft(c), GetTop(c), c.DesiredSize.Width, c.DesiredSize.Height));
            return finalSize;
        }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = Layout(DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), new PropertyMetadata(Orientation.Vertical)));

        public StackPanel() { }

        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }

        protected override Size MeasureOverride(Size availableSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            double along = 0, across = 0;
            foreach (UIElement c in Children.ToArrayCopy())
            {
                c.Measure(horizontal ? new Size(double.PositiveInfinity, availableSize.Height) : new Size(availableSize.Width, double.PositiveInfinity));
                along += horizontal ? c.DesiredSize.Width : c.DesiredSize.Height;
                across = Math.Max(across, horizontal ? c.DesiredSize.Height : c.DesiredSize.Width);
            }
            return horizontal ? new Size(along, across) : new Size(across, along);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool horizontal = Orientation == Orientation.Horizontal;
            double pos = 0;
            foreach (UIElement c in Children.ToArrayCopy())
            {
                if (horizontal) { c.Arrange(new Rect(pos, 0, c.DesiredSize.Width, finalSize.Height)); pos += c.DesiredSize.Width; }
                else { c.Arrange(new Rect(0, pos, finalSize.Width, c.DesiredSize.Height)); pos += c.DesiredSize.Height; }
            }
            return finalSize;
        }
    }

    public sealed class Border : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderThicknessProperty = Layout(DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Border), null));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(Border), null);
        public static readonly DependencyProperty PaddingProperty = Layout(DependencyProperty.Register("Padding", typeof(Thickness), typeof(Border), null));
        public static readonly DependencyProperty ChildProperty = Layout(DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), null));

        public Border() { }

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public CornerRadius CornerRadius { get { return (CornerRadius)GetValue(CornerRadiusProperty); } set { SetValue(CornerRadiusProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }

        internal override List<UIElement> GetVisualChildren()
        {
            return Child != null ? new List<UIElement> { Child } : base.GetVisualChildren();
        }

        internal override void OnPropertyChangedInternal(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == ChildProperty)
            {
                var old = oldValue as UIElement;
                if (old != null && old.VisualParent == this) SetVisualParent(old, null);
                SetVisualParent(newValue as UIElement, this);
            }
            base.OnPropertyChangedInternal(dp, oldValue, newValue);
        }

        /// <summary>Child plus border thickness plus padding.</summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Thickness b = BorderThickness, p = Padding;
            double ew = b.Left + b.Right + p.Left + p.Right, eh = b.Top + b.Bottom + p.Top + p.Bottom;
            UIElement c = Child;
            if (c == null) return new Size(ew, eh);
            c.Measure(new Size(Math.Max(0, availableSize.Width - ew), Math.Max(0, availableSize.Height - eh)));
            return new Size(c.DesiredSize.Width + ew, c.DesiredSize.Height + eh);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Thickness b = BorderThickness, p = Padding;
            UIElement c = Child;
            if (c != null)
                c.Arrange(new Rect(b.Left + p.Left, b.Top + p.Top,
                    Math.Max(0, finalSize.Width - b.Left - b.Right - p.Left - p.Right),
                    Math.Max(0, finalSize.Height - b.Top - b.Bottom - p.Top - p.Bottom)));
            return finalSize;
        }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = Layout(DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata("")));
        public static readonly DependencyProperty FontSizeProperty = Layout(DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(11.0)));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextBlock), null);
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(TextBlock), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), null);
        public static readonly DependencyProperty LineHeightProperty = Layout(DependencyProperty.Register("LineHeight", typeof(double), typeof(TextBlock), new PropertyMetadata(0.0)));

        public TextBlock() { }

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public FontStyle FontStyle { get { return (FontStyle)GetValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double LineHeight { get { return (double)GetValue(LineHeightProperty); } set { SetValue(LineHeightProperty, value); } }

        /// <summary>
        /// The stand-in's one text-measurement rule: width = FontSize * 0.6 * characters of the longest
        /// line; height = (LineHeight if > 0, else FontSize * 1.2) * number of lines.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            string text = Text ?? "";
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            double lineHeight = LineHeight > 0 ? LineHeight : FontSize * 1.2;
            return new Size(FontSize * 0.6 * longest, lineHeight * lines.Length);
        }
    }

    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Image), new PropertyMetadata(Stretch.Uniform));

        public Image() { }

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Stretch Stretch { get { return (Stretch)GetValue(StretchProperty); } set { SetValue(StretchProperty, value); } }

        /// <summary>No pixels: an image asks only for its explicit Width/Height.</summary>
        protected override Size MeasureOverride(Size availableSize) { return new Size(0, 0); }
    }

    internal static class CollectionCopy
    {
        internal static UIElement[] ToArrayCopy(this UIElementCollection c)
        {
            var a = new UIElement[c.Count];
            c.CopyTo(a, 0);
            return a;
        }
    }
}
