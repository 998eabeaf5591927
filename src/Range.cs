/*
 * Draws a band on a gauge scale between StartValue and EndValue and stores the computed shape in
 * the Geometry dependency property. OnApplyTemplate fetches the "RangeShape" Path and hooks Loaded
 * and SizeChanged. Loaded runs UpdateRangeLayout, which resolves the Scale, sizes the element to
 * it and calls SetRangePosition. SetRangePosition builds either a circular band (stepped outer and
 * inner edge points joined by arcs) or a linear band (a closed five-point polygon). The circular
 * path shares state: the point builder writes OuterRadius and InnerRadius, and the outer figure
 * records its end points for the inner figure, so outer must be built first.
 */
using System;
using System.Collections.Generic;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Converters;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using System.Linq;

namespace Visifire.Gauges
{
    /// <summary>
    /// Represents range shape with custom geometry
    /// </summary>
	[TemplatePart(Name = RangeShapeName, Type = typeof(Path))]
    public class Range : VisifireElement
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets Geometry 
        /// </summary>
        public Geometry Geometry
        {
            get
            {
                return (Geometry)GetValue(GeometryProperty);
            }
            set
            {
                SetValue(GeometryProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets ValueFormatString 
        /// </summary>
        public string ValueFormatString
        {
            get
            {
                return (string)GetValue(ValueFormatStringProperty);
            }
            set
            {
                SetValue(ValueFormatStringProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets width at StartValue in percentage or pixels or plain number(10% = 0.1 = 10) Default width is 0
        /// </summary>
        public object StartWidth
        {
            get
            {
                object widthObject = GetValue(StartWidthProperty);
                // The dependency property is registered with a null default, so an unset
                // StartWidth reads as 0.0. The geometry code casts this getter's result straight
                // to double.
                if (widthObject == null)
                {
                    // Default start width: with EndWidth's default of 0.1, an untouched range
                    // tapers from nothing to 10 percent.
                    return 0.0;
                }
                return widthObject;
            }
            set
            {
                // The value is run through ObjectToDoubleConverter and stored as a double. The
                // change callback then rejects anything above 1.
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(StartWidthProperty, doubleValue);
            }
        }

        /// <summary>
        /// Gets or sets width at EndValue in percentage or pixels or plain number(10% = 0.1 = 10) Default width is 0.1(10%)
        /// </summary>
        public object EndWidth
        {
            get
            {
                object widthObject = GetValue(EndWidthProperty);
                if (widthObject == null)
                {
                    // An unset EndWidth reads as 0.1, matching the default named in the summary.
                    return 0.1;
                }
                return widthObject;
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(EndWidthProperty, doubleValue);
            }
        }

        /// <summary>
        /// Gets or sets ScaleName.
        /// </summary>
        public string ScaleName
        {
            get
            {
                return (string)GetValue(ScaleNameProperty);
            }
            set
            {
                SetValue(ScaleNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets HrefTarget.
        /// </summary>
        public HrefTargets HrefTarget
        {
            get
            {
                return (HrefTargets)GetValue(HrefTargetProperty);
            }
            set
            {
                SetValue(HrefTargetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Href.
        /// </summary>
        public string Href
        {
            get
            {
                return (string)GetValue(HrefProperty);
            }
            set
            {
                SetValue(HrefProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets DistanceFromScale.
        /// </summary>
        public double DistanceFromScale
        {
            get
            {
                return (double)GetValue(DistanceFromScaleProperty);
            }
            set
            {
                SetValue(DistanceFromScaleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets StartValue.
        /// </summary>
        public double StartValue
        {
            get
            {
                // The stored value is clamped to the scale's range on every read, so it needs
                // Scale to be non-null. NaN fails both comparisons and comes back unchanged;
                // SetRangePosition checks for this.
                double value = (double)GetValue(StartValueProperty);

                // On a logarithmic scale the internal minimum and maximum are exponents, so the
                // bounds are base raised to them. With base 10, minimum 0 and maximum 3, values
                // are clamped to 1..1000, so a stored 5000 reads back as 1000.
                if (Scale.Logarithmic)
                {
                    if (value < Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum))
                        return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum);
                    else if (value > Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum))
                        return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum);
                    else
                        return value;
                }
                else
                {
                    // Linear case: the value is clamped directly. With internal bounds 0..100, a
                    // stored -5 reads as 0 and 120 reads as 100.
                    if (value < Scale.InternalScaleMinimum)
                        return Scale.InternalScaleMinimum;
                    else if (value > Scale.InternalScaleMaximum)
                        return Scale.InternalScaleMaximum;
                    else
                        return value;
                }
            }
            set
            {
                SetValue(StartValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets EndValue.
        /// </summary>
        public double EndValue
        {
            get
            {
                // Clamped exactly like StartValue, so UpdateRangeLayout's order check compares
                // clamped values, not stored ones.
                double value = (double)GetValue(EndValueProperty);

                if (Scale.Logarithmic)
                {
                    if (value < Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum))
                        return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum);
                    else if (value > Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum))
                        return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum);
                    else
                        return value;
                }
                else
                {
                    if (value < Scale.InternalScaleMinimum)
                        return Scale.InternalScaleMinimum;
                    else if (value > Scale.InternalScaleMaximum)
                        return Scale.InternalScaleMaximum;
                    else
                        return value;
                }
            }
            set
            {
                SetValue(EndValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets placement of the range in the scale.
        /// </summary>
        public PlacementTypes Placement
        {
            get
            {
                return (PlacementTypes)GetValue(PlacementProperty);
            }
            set
            {
                SetValue(PlacementProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets ShadowEnabled
        /// </summary>
        public bool ShadowEnabled
        {
            get
            {
                return (bool)GetValue(ShadowEnabledProperty);
            }
            set
            {
                SetValue(ShadowEnabledProperty, value);
            }
        }
        #endregion
		
        #region Public Description Of Dependency Propertis
        
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register("Geometry", typeof(Geometry), typeof(Range), null);
        /// <summary>
        /// The default "#0.##" shows up to two decimals. TextParser falls back to the scale's
        /// formatter only when this is null or empty.
        /// </summary>
        public static readonly DependencyProperty ValueFormatStringProperty = DependencyProperty.Register("ValueFormatString", typeof(string), typeof(Range), new PropertyMetadata("#0.##", OnValueFormatStringPropertyChanged));
        /// <summary>
        /// A null default lets the getter tell an unset width from an explicit 0 and substitute its
        /// own default.
        /// </summary>
        public static readonly DependencyProperty StartWidthProperty = DependencyProperty.Register("StartWidth", typeof(object), typeof(Range), new PropertyMetadata(null, OnStartWidthPropertyChanged));
        public static readonly DependencyProperty EndWidthProperty = DependencyProperty.Register("EndWidth", typeof(object), typeof(Range), new PropertyMetadata(null, OnEndWidthPropertyChanged));
        public static readonly DependencyProperty ScaleNameProperty = DependencyProperty.Register("ScaleName", typeof(string), typeof(Range), new PropertyMetadata(string.Empty, OnScaleNamePropertyChanged));
        public static readonly DependencyProperty HrefTargetProperty = DependencyProperty.Register("HrefTarget", typeof(HrefTargets), typeof(Range), new PropertyMetadata(HrefTargets._blank, OnHrefTargetChanged));
        public static readonly DependencyProperty HrefProperty = DependencyProperty.Register("Href", typeof(string), typeof(Range), new PropertyMetadata(string.Empty, OnHrefChanged));
        public static readonly DependencyProperty DistanceFromScaleProperty = DependencyProperty.Register("DistanceFromScale", typeof(double), typeof(Range), new PropertyMetadata((double)0, OnDistanceFromScalePropertyChanged));
        /// <summary>
        /// NaN marks an unset value. The start and end callbacks run layout only once the other
        /// value is set, and SetRangePosition collapses the element while either is NaN.
        /// </summary>
        public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(double), typeof(Range), new PropertyMetadata(double.NaN, OnStartValuePropertyChanged));
        public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(double), typeof(Range), new PropertyMetadata(double.NaN, OnEndValuePropertyChanged));
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register("Placement", typeof(PlacementTypes), typeof(Range), new PropertyMetadata(PlacementTypes.Inside, OnPlacementPropertyChanged));
        public static readonly DependencyProperty ShadowEnabledProperty = DependencyProperty.Register("ShadowEnabled", typeof(bool), typeof(Range), new PropertyMetadata(false, OnShadowEnabledPropertyChanged));
        #endregion

        #region Private Properties
        /// <summary>
        /// Gates SizeChanged handling. It is false until UpdateRangeLayout has finished once and is
        /// cleared while that method runs. If the StartValue &gt; EndValue check throws, it stays
        /// false and later size changes are ignored.
        /// </summary>
        private bool _isNotificationEnabled = false;
        /// <summary>
        /// Tooltip text with its tokens already substituted. It is refreshed on Loaded and whenever
        /// ValueFormatString changes.
        /// </summary>
        internal string _parsedToolTipText;
        /// <summary>
        /// UpdateRangeLayout does nothing until this is true. Loaded sets it, and so does
        /// SizeChanged when the gauge has no Parent. OnApplyTemplate resets it.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// Holds the first and last points of the outer edge. GetPathFigure writes it when building
        /// the outer figure and reads it when building the inner figure, so the inner figure can
        /// join both ends to the outer edge.
        /// </summary>
        private List<Point> _listOfFirstAndLastOuterCircularRangePoints = null;
        private const string RangeShapeName = "RangeShape";

        /// <summary>
        /// The gauge's own tooltip takes precedence: if the gauge has tooltip text, the range
        /// reports none. An empty local value becomes the default template "#StartValue,
        /// #EndValue", while a null local value stays null.
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                if (this.Gauge != null && !String.IsNullOrEmpty(this.Gauge.ToolTipText))
                    return null;
                else if (String.IsNullOrEmpty((string)base.GetValue(VisifireElement.ToolTipTextProperty)))
                {
                    if (base.GetValue(VisifireElement.ToolTipTextProperty) == null)
                        return null;
                    return "#StartValue, #EndValue";
                }
                else
                    return (string)base.GetValue(VisifireElement.ToolTipTextProperty);
            }
            set
            {
                base.SetValue(VisifireElement.ToolTipTextProperty, value);
            }
        }

        private Path _rangeShape = null;
        /// <summary>
        /// InnerRadius and OuterRadius are written as side effects of the circular point builder
        /// and then used as arc sizes in GetPathGeometry. Each call overwrites them, so after a
        /// build they hold the values from the last pair, which lies at EndValue.
        /// </summary>
        internal double InnerRadius { get; set; }
        internal double OuterRadius { get; set; }
        internal double SweepAngle { get; set; }
        /// <summary>
        /// The resolved scale. OnScaleNamePropertyChanged replaces it; UpdateRangeLayout fills it
        /// lazily when it is still null.
        /// </summary>
        internal Scale Scale { get; set; }

        /// <summary>
        /// Creates a new instance of Range
        /// </summary>
        public Range()
        {
            // Points the element at the default style keyed by Range, which supplies the template
            // holding RangeShape.
            DefaultStyleKey = typeof(Range);
        }

        /// <summary>
        /// Fetches the template part, binds its stroke and attaches the layout handlers.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no part with this name, _rangeShape is null. Bind then does
            // nothing, and UpdateRangeLayout and SetRangePosition return early.
            _rangeShape = GetTemplateChild(RangeShapeName) as Path;
            Bind(_rangeShape);

            // A reapplied template waits for the next Loaded (or the no-parent SizeChanged case)
            // before laying out again.
            _isLoaded = false;

            // Removing each handler before adding it keeps a single subscription when the template
            // is applied more than once.
            this.Loaded -= Range_Loaded;
            this.Loaded += Range_Loaded;

            this.SizeChanged -= Range_SizeChanged;
            this.SizeChanged += Range_SizeChanged;
        }

        private void Range_Loaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            _isLoaded = true;
            // The tooltip is parsed before UpdateRangeLayout runs, and that method is where a
            // still-null Scale is resolved.
            _parsedToolTipText = TextParser(ToolTipText);
            UpdateRangeLayout();
        }

        /// <summary>
        /// Substitutes "#StartValue" and "#EndValue" with the clamped values. For example, "From
        /// #StartValue to #EndValue" with 10, 25.5 and format "#0.##" becomes "From 10 to 25.5". A
        /// doubled "##" escapes a token: it becomes the literal single-# text and no value is
        /// inserted. Because of the else-if, an escaped token anywhere in the text stops
        /// substitution of that token everywhere.
        /// </summary>
        public override string TextParser(string unParsed)
        {
            // Values cannot be formatted without a scale, so a null Scale gives null rather than
            // text. Empty input gives an empty string.
            if (Scale == null)
                return null;

            if (String.IsNullOrEmpty(unParsed))
                return "";

            string parsed = unParsed;

            if (parsed.Contains("##StartValue"))
                parsed = parsed.Replace("##StartValue", "#StartValue");
            else if (parsed.Contains("#StartValue"))
            {
                // When no format string is set, the scale's own formatting is used. Otherwise the
                // value is formatted with the format string and the current culture.
                if (String.IsNullOrEmpty(ValueFormatString))
                    parsed = parsed.Replace("#StartValue", Scale.GetFormattedString(StartValue));
                else
                    parsed = parsed.Replace("#StartValue", StartValue.ToString(ValueFormatString));
            }

            if (parsed.Contains("##EndValue"))
                parsed = parsed.Replace("##EndValue", "#EndValue");
            else if (parsed.Contains("#EndValue"))
            {
                if (String.IsNullOrEmpty(ValueFormatString))
                    parsed = parsed.Replace("#EndValue", Scale.GetFormattedString(EndValue));
                else
                    parsed = parsed.Replace("#EndValue", EndValue.ToString(ValueFormatString));
            }

            return Helper.GetFormattedMultilineText(parsed);
        }

        /// <summary>
        /// Binds the shape's StrokeThickness two-way to this element's BorderThickness through
        /// BorderThicknessConverter, so the outline follows the border setting. A null shape is
        /// skipped.
        /// </summary>
        private void Bind(Shape shape)
        {
            if (shape != null)
            {
                Binding borderThicknessToShape = new Binding();
                borderThicknessToShape.Path = new PropertyPath("BorderThickness");
                borderThicknessToShape.Source = this;
                BorderThicknessConverter converter = new BorderThicknessConverter();
                converter.Convert(this.BorderThickness, null, null, null);
                borderThicknessToShape.Converter = converter;
                borderThicknessToShape.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, borderThicknessToShape);
            }
        }

        /// <summary>
        /// DetachHref and then AttachHref are called with the current Href and the new target, so
        /// the element is re-hooked for the changed target.
        /// </summary>
        private static void OnHrefTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.DetachHref(range, range.Href, (HrefTargets)e.NewValue);
            range.AttachHref(range, range.Href, (HrefTargets)e.NewValue);
        }

        /// <summary>
        /// Same re-hooking as for the target, but with the new Href and the current HrefTarget.
        /// </summary>
        private static void OnHrefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.DetachHref(range, (string)e.NewValue, range.HrefTarget);
            range.AttachHref(range, (string)e.NewValue, range.HrefTarget);
        }

        /// <summary>
        /// Offset and placement changes affect only the shape, so SetRangePosition rebuilds the
        /// geometry without re-resolving or resizing.
        /// </summary>
        private static void OnDistanceFromScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.SetRangePosition();
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.ApplyOrRemoveShadow();
        }

        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.SetRangePosition();
        }

        /// <summary>
        /// A new name can select a different scale, so the scale is looked up again and the full
        /// layout rerun. Once loaded, a name with no match makes UpdateRangeLayout throw.
        /// </summary>
        private static void OnScaleNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            range.Scale = range.GetReferringScale();
            range.UpdateRangeLayout();
        }

        private static void OnStartValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            // This reads the raw stored EndValue instead of the clamping getter, which
            // dereferences Scale and would fail while Scale is null. Layout waits until both
            // values are set.
            if (!double.IsNaN((double)range.GetValue(Range.EndValueProperty)))
                range.UpdateRangeLayout();
        }

        private static void OnEndValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            // Mirror of the StartValue callback: it checks the raw StartValue so it does not need
            // Scale.
            if (!double.IsNaN((double)range.GetValue(Range.StartValueProperty)))
                range.UpdateRangeLayout();
        }

        private static void OnStartWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            // Only values above 1 are rejected. For example, 0.25 passes and 1.5 throws.
            if (e.NewValue != null && Convert.ToDouble(e.NewValue) > 1)
                throw new Exception("StartWidth should be in the range from 0 - 1");
            range.SetRangePosition();
        }

        private static void OnValueFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            // The cached tooltip embeds formatted values, so it is reparsed when the format
            // changes.
            range._parsedToolTipText = range.TextParser(range.ToolTipText);
        }

        private static void OnEndWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Range range = d as Range;
            if (e.NewValue != null && Convert.ToDouble(e.NewValue) > 1)
                throw new Exception("EndWidth should be in the range from 0 - 1");

            range.SetRangePosition();
        }

        /// <summary>
        /// Returns null when there is no gauge or no match. The gauge type picks which collection
        /// is searched: circular scales for a circular gauge, linear scales otherwise.
        /// </summary>
        internal Scale GetReferringScale()
        {
            if(this.Gauge == null)
                return null;

            Scale scale = null;
            if (this.Gauge.Type == GaugeTypes.Circular)
            {
                // An empty ScaleName binds to the first scale that also has no name. A named range
                // binds to the first scale whose name is exactly equal, compared case-sensitively.
                if (String.IsNullOrEmpty(ScaleName))
                {
                    var list = (from cs in this.Gauge.CircularScales where String.IsNullOrEmpty(cs.Name) select cs).ToList();
                    if (list.Count > 0)
                        scale = list.First();
                }
                else
                {
                    var list = from cs in this.Gauge.CircularScales where cs.Name == ScaleName select cs;
                    if (list.Count() > 0)
                        scale = list.First();
                }
            }
            else
            {
                if (String.IsNullOrEmpty(ScaleName))
                {
                    var list = (from ls in this.Gauge.LinearScales where String.IsNullOrEmpty(ls.Name) select ls).ToList();
                    if (list.Count > 0)
                        scale = list.First();
                }
                else
                {
                    var list = from ls in this.Gauge.LinearScales where ls.Name == ScaleName select ls;
                    if (list.Count() > 0)
                        scale = list.First();
                }
            }

            return scale;
        }

        private void Range_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes are ignored until one full layout has finished, so early layout passes
            // do not trigger geometry work.
            if (_isNotificationEnabled)
            {
                // When the gauge has no Parent, it is treated as loaded here, so layout can
                // proceed from size changes alone.
                if (this.Gauge != null && this.Gauge.Parent == null)
                    _isLoaded = true;

                UpdateRangeLayout();
            }
        }

        internal void UpdateRangeLayout()
        {
            // Layout needs three things: the element has loaded, it belongs to a gauge, and the
            // template supplied RangeShape.
            if (!_isLoaded || this.Gauge == null || _rangeShape == null)
                return;

            if (this.Gauge.Type == GaugeTypes.Circular)
            {
                // The layout is skipped when the gauge's only scale is flagged _isDefault and its
                // _scaleGrid is still null.
                if (this.Gauge.CircularScales.Count == 1 && this.Gauge.CircularScales[0]._isDefault && this.Gauge.CircularScales[0]._scaleGrid == null)
                    return;
            }
            else
            {
                if (this.Gauge.LinearScales.Count == 1 && this.Gauge.LinearScales[0]._isDefault && this.Gauge.LinearScales[0]._scaleGrid == null)
                    return;
            }

            // Resolved lazily, for when ScaleName never changed after the range joined its gauge.
            if (Scale == null)
                Scale = GetReferringScale();

            if (Scale != null)
            {
                // The element takes the scale's actual size as its size and its maximum. The
                // geometry uses the scale's ActualWidth and ActualHeight, so both share one
                // coordinate space.
                base.Width = Scale.ActualWidth;
                base.Height = Scale.ActualHeight;
                base.MaxWidth = Scale.ActualWidth;
                base.MaxHeight = Scale.ActualHeight;

                _isNotificationEnabled = false;

                base.Visibility = Visibility.Visible;

                // The clamped values are compared; equal values pass and give a zero-length band.
                // A reversed pair throws and leaves notifications disabled.
                if (StartValue > EndValue)
                    throw new Exception("StartValue should always be less than EndValue");

                SetRangePosition();

            }
            else
            {
                // The element is hidden before throwing, so a range without a scale shows nothing.
                base.Visibility = Visibility.Collapsed;
                throw new Exception("There is no Scale present associated with the Range with ScaleName: " + ScaleName);
            }

            // Re-enabled only on the success path, after SetRangePosition has run.
            _isNotificationEnabled = true;
        }

        private void ApplyOrRemoveShadow()
        {
            if (_rangeShape == null)
                return;
        }

        private Dictionary<int, List<KeyValuePair<List<Point>, double>>> GetStartAndEndCoordinates4CircularRange(CircularScale circularScale)
        {
            // The centre is the scale's Center, taken as fractions of its size. The base radius is
            // half the smaller side, so a 400x300 scale gives a centre of (200, 150) when Center
            // is (0.5, 0.5), and a radius of 150.
            Point centerPoint = new Point(circularScale.ActualWidth * circularScale.Center.X, circularScale.ActualHeight * circularScale.Center.Y);
            double actualRadius = Math.Min(circularScale.ActualWidth, circularScale.ActualHeight) / 2;
            double radius = 0;
            // With Radius 0.8 and ScaleThickness 0.1 the base radius 150 becomes 120. Center then
            // subtracts half the thickness (114), Inside all of it (108), and Outside keeps 120.
            // DistanceFromScale then shrinks the Center and Inside radii or grows the Outside one
            // by that fraction: for example, 0.1 turns Inside's 108 into 97.2.
            if (Placement == PlacementTypes.Center)
            {
                radius = actualRadius * Convert.ToDouble(circularScale.Radius);
                radius = radius - ((radius * Convert.ToDouble(circularScale.ScaleThickness)) / 2);
                radius = radius - (radius * DistanceFromScale);
            }
            else if (Placement == PlacementTypes.Inside)
            {
                radius = actualRadius * Convert.ToDouble(circularScale.Radius);
                radius = radius - (radius * Convert.ToDouble(circularScale.ScaleThickness));
                radius = radius - (radius * DistanceFromScale);
            }
            else
            {
                radius = actualRadius * Convert.ToDouble(circularScale.Radius);
                radius = radius + (radius * DistanceFromScale);
            }
            // The scale's angle span in radians, from StartAngle through StartAngle plus
            // SweepAngle.
            double minValInRadian = Scale.GetRadians(circularScale.StartAngle);
            double maxValueInRadian = Scale.GetRadians(circularScale.StartAngle) + Scale.GetRadians(circularScale.SweepAngle);

            double value = 0;
            // On a logarithmic scale the value is converted to its exponent first, because the
            // internal minimum and maximum are exponents.
            if (circularScale.Logarithmic)
            {
                value = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, Math.Log(StartValue, circularScale.LogarithmBase));
            }
            else
            {
                value = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, StartValue);
            }
            Dictionary<int, List<KeyValuePair<List<Point>, double>>> dictionaryOfOuterAndInnerPointsList = new Dictionary<int, List<KeyValuePair<List<Point>, double>>>();

            double startAngle = value,
                   lastSweepAngle = 0;

            if (circularScale.Logarithmic)
            {
                // The total angle the range covers, from StartValue to EndValue, in
                // GetAngleFromRadian's units. It is the denominator of the width taper and is zero
                // when both values map to the same angle.
                lastSweepAngle = Scale.GetAngleFromRadian(Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, Math.Log(EndValue, circularScale.LogarithmBase))) - Scale.GetAngleFromRadian(startAngle);
            }
            else
            {
                lastSweepAngle = Scale.GetAngleFromRadian(Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, EndValue)) - Scale.GetAngleFromRadian(startAngle);
            }

            // Key 0 holds the outer edge and key 1 the inner edge. Each is a list of point pairs,
            // one per scale interval, each paired with its sweep from the range start.
            decimal interval = (decimal)circularScale.InternalInterval;
            for (int i = 0; i < 2; i++)
            {
                List<KeyValuePair<List<Point>, double>> listOfPointsList = new List<KeyValuePair<List<Point>, double>>();

                decimal step = 0;
                double sweepAngle = 0;
                startAngle = value;
                decimal j = 0;
                // Steps through the range at the scale's InternalInterval and needs a positive
                // interval to advance. Each k is computed as StartValue + step * interval in
                // decimal rather than by repeated addition, so rounding does not build up. For
                // example, 10 to 35 with interval 10 gives k = 10, 20, 30. The decimal casts would
                // fail on NaN, which SetRangePosition rules out first.
                decimal k = (decimal)StartValue;
                while (k <= (decimal)EndValue)
                {
                    List<Point> listOfPoints = GetListOfPoints4CircularRange(circularScale, i, k, out sweepAngle, lastSweepAngle, minValInRadian, maxValueInRadian, value, radius, centerPoint, startAngle);
                    listOfPointsList.Add(new KeyValuePair<List<Point>, double>(listOfPoints, sweepAngle));
                    j = k; step++;
                    k = (decimal)StartValue + (step * interval);
                }

                // Adds a closing pair at EndValue when the last step fell short of it. In the
                // example, 35 - 30 > 0 adds a fourth pair at 35; if EndValue were 30, none would
                // be added.
                if ((decimal)EndValue - j > 0)
                {
                    double tempEndAngle;
                    List<Point> listOfPoints = GetListOfPoints4CircularRange(circularScale, i, (decimal)EndValue, out tempEndAngle, lastSweepAngle, minValInRadian, maxValueInRadian, value, radius, centerPoint, startAngle);
                    listOfPointsList.Add(new KeyValuePair<List<Point>, double>(listOfPoints, tempEndAngle));
                }

                dictionaryOfOuterAndInnerPointsList.Add(i, listOfPointsList);
            }

            return dictionaryOfOuterAndInnerPointsList;
        }

        /// <summary>
        /// Maps one stepped value to its angle and finds the band width there. It then builds that
        /// value's point pair, starting at the range start and ending at the value's angle, on the
        /// outer edge for i == 0 and the inner edge otherwise.
        /// </summary>
        private List<Point> GetListOfPoints4CircularRange(CircularScale scale, int i, decimal value, out double sweepAngle, double lastSweepAngle, double minValInRadian, double maxValueInRadian, double initialStartAngle, double radius, Point center, double startAngle)
        {
            double valuePosition;
            // The logarithmic scale maps the exponent of the value, as for StartValue.
            if (scale.Logarithmic)
            {
                valuePosition = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log((double)value, scale.LogarithmBase));
            }
            else
            {
                valuePosition = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)value);
            }

            // The sweep from the range start to this value; the taper below uses it as a fraction
            // of lastSweepAngle.
            sweepAngle = Scale.GetAngleFromRadian(valuePosition) - Scale.GetAngleFromRadian(startAngle);

            double width = 0;
            // Width tapers linearly with the angle covered. With StartWidth 0, EndWidth 0.1 and
            // half the total sweep covered, width is 0 + 0.5 * 0.1 = 0.05. The multiply by 10 and
            // divide by 10 cancel. lastSweepAngle is zero when StartValue and EndValue fall on the
            // same angle; such a band has no length to taper over and takes EndWidth.
            if (lastSweepAngle == 0 || ((StartWidth == null || EndWidth == null) && StartWidth == EndWidth) || Math.Round((double)StartWidth, 4) == Math.Round((double)EndWidth, 4))
                width = (double)EndWidth;
            else if (Math.Round((double)StartWidth, 4) < Math.Round((double)EndWidth, 4))
                width = (double)StartWidth + ((sweepAngle * (Convert.ToDouble(EndWidth) - Convert.ToDouble(StartWidth)) * 10) / lastSweepAngle) / 10;
            else if (Math.Round((double)StartWidth, 4) > Math.Round((double)EndWidth, 4))
                width = Math.Abs((double)StartWidth - ((sweepAngle * (Convert.ToDouble(StartWidth) - Convert.ToDouble(EndWidth)) * 10) / lastSweepAngle) / 10);
            else
                width = (double)EndWidth;

            if (i == 0)
            {
                return GetListOfPoints4CircularRange(radius, center, startAngle, valuePosition, width, true);
            }
            else
            {
                return GetListOfPoints4CircularRange(radius, center, startAngle, valuePosition, width, false);
            }
        }
        /// <summary>
        /// Returns two points: the start of the edge at startAngle on startRadius and the end at
        /// endAngle on endRadius. For the outer edge, "Inside" keeps the edge on the base radius;
        /// for the inner edge, "Outside" does.
        /// </summary>
        private List<Point> GetListOfPoints4CircularRange(double radius, Point center, double startAngle, double endAngle, double endWidth, bool isOuter)
        {
            // With a Center base radius of 114, StartWidth 0 and width 0.05, the outer edge goes
            // from 114 to 116.85 and the inner edge from 114 to 111.15. The band is split evenly
            // across the base circle.
            double startRadius = 0, endRadius = 0;

            if (isOuter)
            {
                if (Placement == PlacementTypes.Center)
                {
                    startRadius = radius + (radius * (double)StartWidth / 2d);
                    endRadius = radius + (radius * endWidth / 2d);

                    // The arc size is set to the average of the start and end radii, because a
                    // single ArcSegment radius cannot follow the taper.
                    OuterRadius = (startRadius + endRadius) / 2.0;
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    // Inside: the outer edge lies on the base radius and the band grows inward.
                    endRadius = startRadius = radius;
                    OuterRadius = radius;
                }
                else
                {
                    // Outside: the outer edge grows by the full width while the inner edge stays
                    // on the base radius.
                    startRadius = radius + (radius * (double)StartWidth);
                    endRadius = radius + (radius * endWidth);
                    OuterRadius = (startRadius + endRadius) / 2.0;
                }
            }
            else
            {
                if (Placement == PlacementTypes.Center)
                {
                    startRadius = radius - (radius * (double)StartWidth / 2d);
                    endRadius = radius - (radius * endWidth / 2d);
                    InnerRadius = (startRadius + endRadius) / 2.0;
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    // Inside: the inner edge moves inward by the full width at each end.
                    startRadius = radius - (radius * ((double)StartWidth));
                    endRadius = radius - (radius * (endWidth));
                    InnerRadius = (startRadius + endRadius) / 2.0;
                }
                else
                {
                    // Outside: the inner edge stays on the base radius.
                    endRadius = startRadius = radius;
                    InnerRadius = radius;
                }
            }
            List<Point> listOfPoints = new List<Point>();
            // A polar-to-screen conversion with angles in radians. Screen y grows downward, so
            // increasing angles run clockwise, which matches the Clockwise arcs in GetPathFigure.
            double initialX = (startRadius * Math.Cos(startAngle) + center.X);
            double initialY = (startRadius * Math.Sin(startAngle) + center.Y);

            listOfPoints.Add(new Point(initialX, initialY));

            double endX = (endRadius * Math.Cos(endAngle) + center.X);
            double endY = (endRadius * Math.Sin(endAngle) + center.Y);

            listOfPoints.Add(new Point(endX, endY));

            return listOfPoints;
        }

        /// <summary>
        /// Builds one figure per dictionary entry: key 0 uses OuterRadius as the outer edge, and
        /// every other key uses InnerRadius. The outer entry must come first, because the inner
        /// figure reads the end points the outer one records.
        /// </summary>
        private Geometry GetPathGeometry(Dictionary<int, List<KeyValuePair<List<Point>, double>>> dictionaryOfOuterAndInnerPointsList)
        {
            PathGeometry pathGeometry = new PathGeometry();

            PathFigureCollection pathFigureCollection = new PathFigureCollection();

            foreach (var item in dictionaryOfOuterAndInnerPointsList)
            {
                double radius = 0;
                bool isOuter = false;
                if (item.Key == 0)
                {
                    radius = this.OuterRadius;
                    isOuter = true;
                }
                else
                {
                    radius = this.InnerRadius;
                    isOuter = false;
                }
                pathFigureCollection.Add(GetPathFigure(item.Value, radius, isOuter));
            }

            pathGeometry.Figures = pathFigureCollection;

            return pathGeometry;
        }

        /// <summary>
        /// A closed polyline through the given points. It needs at least one point. The linear
        /// builder's list already repeats its first point, and IsClosed closes the figure either
        /// way.
        /// </summary>
        internal Geometry GetPathGeometry(List<Point> listOfPoints)
        {
            PathGeometry pathGeometry = new PathGeometry();

            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = listOfPoints[0];
            pathFigure.IsClosed = true;

            for (int i = 1; i < listOfPoints.Count; i++)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = listOfPoints[i];
                pathFigure.Segments.Add(lineSegment);
            }

            pathGeometry.Figures.Add(pathFigure);

            return pathGeometry;
        }
        private PathFigure GetPathFigure(List<KeyValuePair<List<Point>, double>> listOfCircularPoints, double radius, bool isOuterCurve)
        {
            PathFigure pathFigure = new PathFigure();

            // Each pair's first point is the range start, so the figure begins at the start angle
            // on this edge.
            pathFigure.StartPoint = listOfCircularPoints[0].Key.First();

            if (isOuterCurve)
            {
                // Records where the outer edge begins and ends: the start of the first pair and
                // the end of the last pair.
                _listOfFirstAndLastOuterCircularRangePoints = new List<Point>();
                _listOfFirstAndLastOuterCircularRangePoints.Add(listOfCircularPoints[0].Key.First());
                _listOfFirstAndLastOuterCircularRangePoints.Add(listOfCircularPoints[listOfCircularPoints.Count - 1].Key.Last());
            }
            else
            {
                // The inner figure begins on the outer edge and draws a line to the inner start,
                // forming the start cap before its arcs.
                pathFigure.StartPoint = _listOfFirstAndLastOuterCircularRangePoints[0];
                LineSegment line = new LineSegment();
                line.Point = listOfCircularPoints[0].Key.First();
                pathFigure.Segments.Add(line);
            }

            // Draws one clockwise arc per step to that pair's end point, with the arc size set to
            // the stored radius.
            for (int i = 1; i < listOfCircularPoints.Count; i++)
            {
                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = listOfCircularPoints[i].Key.ElementAt(listOfCircularPoints[i].Key.Count - 1);
                arcSegment.Size = new Size(radius, radius);
                // The large-arc choice comes from the sweep stored with the first pair.
                if (listOfCircularPoints[0].Value > 180)
                {
                    arcSegment.IsLargeArc = true;
                }
                else
                {
                    arcSegment.IsLargeArc = false;
                }
                arcSegment.SweepDirection = SweepDirection.Clockwise;
                pathFigure.Segments.Add(arcSegment);
            }

            // Closes the end cap with a line from the inner edge back to the outer edge's last
            // point.
            if (!isOuterCurve)
            {
                LineSegment line = new LineSegment();
                line.Point = _listOfFirstAndLastOuterCircularRangePoints[_listOfFirstAndLastOuterCircularRangePoints.Count - 1];
                pathFigure.Segments.Add(line);
            }

            return pathFigure;
        }

        private List<Point> GetCoordinates4LinearRange(LinearScale linearScale)
        {
            List<Point> listOfPoints = new List<Point>();
            // The scale's Position, as fractions of its size, gives the track line: x for a
            // vertical scale, y for a horizontal one.
            double left = linearScale.ActualWidth * linearScale.Position.X,
                   top = linearScale.ActualHeight * linearScale.Position.Y;
            if (linearScale.Orientation == Orientation.Vertical)
            {
                // With a nonzero top, the start margin is measured against this element's
                // ActualHeight. With a zero top, it is measured from the scale's top.
                if (top != 0)
                    top = top + (base.ActualHeight * linearScale.StartMargin);
                else
                {
                    top = linearScale.ActualHeight * linearScale.StartMargin;
                }


                // The bottom of the track, inset by EndMargin.
                double endValueOfTop = linearScale.ActualHeight - (linearScale.ActualHeight * linearScale.EndMargin);


                // The Thermometer template raises the track's bottom by the bulb's diameter and
                // its offset, so values stop above the bulb.
                if (linearScale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double radiusThermometerBulb = (base.ActualWidth / 2) * linearScale.ThermometerBulbSize;
                    endValueOfTop = endValueOfTop - (2 * radiusThermometerBulb);

                    double offset = (base.ActualHeight / 2) * linearScale.ThermometerBulbOffset;
                    endValueOfTop = endValueOfTop - offset;
                }


                // The scale thickness as a fraction of half the scale's width. Inside and Outside
                // move the track line by half of it. For example, width 200 and ScaleThickness 0.2
                // give 20, so Inside moves left from 100 to 110.
                double width = (linearScale.ActualWidth / 2) * Convert.ToDouble(linearScale.ScaleThickness);

                if (Placement == PlacementTypes.Inside)
                {
                    left = left + (width / 2);
                    // DistanceFromScale scales the current offset itself: with 0.1, the offset 110
                    // becomes 121. A scale placed further from the edge therefore moves further.
                    left = left + (left * DistanceFromScale);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    left = left - (width / 2);
                    left = left - (left * DistanceFromScale);
                }
                else
                {
                    left = left + (left * DistanceFromScale);
                }

                double initialLeftPoint = left;

                double topOfStartValue = 0;
                if (linearScale.Logarithmic)
                {
                    // The pixel range is passed bottom-first, in the opposite order from the
                    // horizontal branch, so the scale minimum maps to the bottom of the track.
                    topOfStartValue = Commons.Graphics.ValueToPixelPosition(endValueOfTop, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(StartValue, linearScale.LogarithmBase));
                }
                else
                {
                    topOfStartValue = Commons.Graphics.ValueToPixelPosition(endValueOfTop, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, StartValue);
                }

                double topOfEndValue = 0;
                if (linearScale.Logarithmic)
                {
                    topOfEndValue = Commons.Graphics.ValueToPixelPosition(endValueOfTop, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(EndValue, linearScale.LogarithmBase));
                }
                else
                {
                    topOfEndValue = Commons.Graphics.ValueToPixelPosition(endValueOfTop, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, EndValue);
                }

                // The band thickness for a vertical scale comes from the scale's height. For
                // example, height 300 and EndWidth 0.1 give 15 pixels.
                double startWidth = (linearScale.ActualHeight * (double)StartWidth / 2);
                double endWidth = (linearScale.ActualHeight * (double)EndWidth / 2);

                Point startAndOuterPoint = GetPoint4LinearRange(initialLeftPoint, topOfStartValue, startWidth, linearScale.Orientation, true);
                Point endAndOuterPoint = GetPoint4LinearRange(initialLeftPoint, topOfEndValue, endWidth, linearScale.Orientation, true);

                Point endAndInnerPoint = GetPoint4LinearRange(initialLeftPoint, topOfEndValue, endWidth, linearScale.Orientation, false);
                Point startAndInnerPoint = GetPoint4LinearRange(initialLeftPoint, topOfStartValue, startWidth, linearScale.Orientation, false);

                // The corners are added in outline order: outer start, outer end, inner end, inner
                // start, then outer start again to close the loop.
                listOfPoints.Add(startAndOuterPoint);
                listOfPoints.Add(endAndOuterPoint);
                listOfPoints.Add(endAndInnerPoint);
                listOfPoints.Add(startAndInnerPoint);
                listOfPoints.Add(startAndOuterPoint);
            }
            else
            {
                // Same margin rule as the vertical branch, applied along x.
                if (left != 0)
                    left = left + (base.ActualWidth * linearScale.StartMargin);
                else
                    left = linearScale.ActualWidth * linearScale.StartMargin;

                double endValueOfLeft = linearScale.ActualWidth - (linearScale.ActualWidth * linearScale.EndMargin);

                // The Thermometer template moves the track's start right by the bulb's diameter
                // and its offset.
                if (linearScale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double radiusThermometerBulb = (base.ActualHeight / 2) * linearScale.ThermometerBulbSize;
                    left = left + (2 * radiusThermometerBulb);

                    double offset = (base.ActualWidth / 2) * linearScale.ThermometerBulbOffset;
                    left = left + offset;
                }


                // The thickness offset here moves the track line in y, in the same way the
                // vertical branch moves it in x.
                double width = (linearScale.ActualHeight / 2) * Convert.ToDouble(linearScale.ScaleThickness);

                if (Placement == PlacementTypes.Inside)
                {
                    top = top + (width / 2);
                    top = top + (top * DistanceFromScale);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    top = top - (width / 2);
                    top = top - (top * DistanceFromScale);
                }
                else
                {
                    top = top + (top * DistanceFromScale);
                }

                double initialTopPoint = top;

                double valueOfLeft = 0;
                if (linearScale.Logarithmic)
                {
                    // Left-to-right mapping: the scale minimum sits at the left end.
                    valueOfLeft = Commons.Graphics.ValueToPixelPosition(left, endValueOfLeft, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(StartValue, linearScale.LogarithmBase));
                }
                else
                {
                    valueOfLeft = Commons.Graphics.ValueToPixelPosition(left, endValueOfLeft, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, StartValue);
                }

                double valueOfRight = 0;
                if (linearScale.Logarithmic)
                {
                    valueOfRight = Commons.Graphics.ValueToPixelPosition(left, endValueOfLeft, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(EndValue, linearScale.LogarithmBase));
                }
                else
                {
                    valueOfRight = Commons.Graphics.ValueToPixelPosition(left, endValueOfLeft, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, EndValue);
                }

                // For a horizontal scale the band thickness comes from the scale's width.
                double startWidth = (linearScale.ActualWidth * (double)StartWidth / 2);
                double endWidth = (linearScale.ActualWidth * (double)EndWidth / 2);

                Point initialOuterPoint = GetPoint4LinearRange(valueOfLeft, initialTopPoint, startWidth, linearScale.Orientation, true);
                Point endOuterPoint = GetPoint4LinearRange(valueOfRight, initialTopPoint, endWidth, linearScale.Orientation, true);

                Point endInnerPoint = GetPoint4LinearRange(valueOfRight, initialTopPoint, endWidth, linearScale.Orientation, false);
                Point initialInnerPoint = GetPoint4LinearRange(valueOfLeft, initialTopPoint, startWidth, linearScale.Orientation, false);

                listOfPoints.Add(initialOuterPoint);
                listOfPoints.Add(endOuterPoint);
                listOfPoints.Add(endInnerPoint);
                listOfPoints.Add(initialInnerPoint);
                listOfPoints.Add(initialOuterPoint);
            }

            return listOfPoints;
        }
        /// <summary>
        /// Places one band corner across the track. For a vertical scale only x changes; for a
        /// horizontal scale only y changes. The outer corner lies on the smaller-coordinate side.
        /// With a track at 110 and width 15: Center gives 102.5 and 117.5, Inside gives 110 and
        /// 125, and Outside gives 95 and 110.
        /// </summary>
        private Point GetPoint4LinearRange(double left, double top, double width, Orientation orientation, bool isOuter)
        {
            double widthValue = 0;

            if (orientation == Orientation.Vertical)
            {
                if (isOuter)
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        widthValue = left - (width / 2d);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        widthValue = left;
                    }
                    else
                    {
                        widthValue = left - width;
                    }
                }
                else
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        widthValue = left + (width / 2d);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        widthValue = left + width;
                    }
                    else
                    {
                        widthValue = left;
                    }
                }
                return new Point(widthValue, top);
            }
            else
            {
                if (isOuter)
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        widthValue = top - (width / 2d);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        widthValue = top;
                    }
                    else
                    {
                        widthValue = top - width;
                    }
                }
                else
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        widthValue = top + (width / 2d);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        widthValue = top + width;
                    }
                    else
                    {
                        widthValue = top;
                    }
                }
            }

            return new Point(left, widthValue);
        }
        internal void SetRangePosition()
        {
            // The shape is built only once a scale is resolved and the template part exists;
            // otherwise nothing changes.
            if (Scale == null || _rangeShape == null)
                return;

            // If either value is unset, the range is hidden. In this class only UpdateRangeLayout
            // sets it visible again.
            if (double.IsNaN(StartValue) || double.IsNaN(EndValue))
            {
                base.Visibility = Visibility.Collapsed;
                return;
            }

            // The gauge type decides which builder runs. Its result is assigned to Geometry rather
            // than to the Path directly.
            if (this.Gauge.Type == GaugeTypes.Circular)
            {
                CircularScale circularScale = this.Scale as CircularScale;
                Geometry = GetPathGeometry(GetStartAndEndCoordinates4CircularRange(circularScale));
            }
            else
            {
                LinearScale linearScale = this.Scale as LinearScale;
                Geometry = GetPathGeometry(GetCoordinates4LinearRange(linearScale));
            }
        }
        #endregion
    }
}
