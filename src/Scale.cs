/*
 * Defines the abstract base for gauge scales. It holds dependency properties for the range,
 * interval, logarithm settings, label formatting and unit scaling, and it hosts the labels and
 * tick parts. Changes to range, interval, logarithm, format, prefix, suffix, scaling set or
 * thickness call UpdateElementsWithRespectToScale. That method does nothing until the grid and the
 * owning gauge exist and the scale's representation matches the gauge type. It then optionally
 * rebuilds the ScaleManager, redraws through virtual methods whose base versions do nothing, and
 * lays out the indicators and ranges bound to this scale. ScalingSet text becomes cumulative
 * divisors and units, which GetFormattedString combines with ValueFormatString, Prefix and Suffix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Converters;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Shapes;

namespace Visifire.Gauges
{
    /// <summary>
    /// The template declares a Grid named ScaleGrid and a Path named Path; the grid reference kept
    /// in _scaleGrid gates every rebuild.
    /// </summary>
    [TemplatePart(Name = ScaleGridName, Type = typeof(Grid))]
    [TemplatePart(Name = PathName, Type = typeof(Path))]
    public abstract class Scale : VisifireElement
    {
        #region Private/internal Fields

        protected const string ScaleGridName = "ScaleGrid";
        protected const string PathName = "Path";

        internal bool _isDefault;
        /// <summary>
        /// Until this is non-null, UpdateElementsWithRespectToScale returns at once, so property
        /// changes made before then recalculate and redraw nothing.
        /// </summary>
        internal Grid _scaleGrid;
        protected Path _path;
        /// <summary>
        /// Parallel to _scaleValues: entry i is the unit text appended when a value is divided by
        /// _scaleValues[i]. Both lists are null when ScalingSet is empty, which GetFormattedString
        /// treats as plain formatting.
        /// </summary>
        private List<string> _scaleUnits;
        /// <summary>
        /// Cumulative divisors in ScalingSet order; each entry is the product of every multiplier
        /// up to and including its own.
        /// </summary>
        private List<double> _scaleValues;
        private double _axisIntervalOverride;

        #endregion Private/internal Fields

        #region Public Properties

        /// <summary>
        /// Registered with no metadata, so changing Geometry raises no callback and triggers no
        /// redraw from this class.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register("Geometry", typeof(Geometry), typeof(Scale), null);

        /// <summary>
        /// Gets or sets suffix to be added to all labels
        /// </summary>
        public String Suffix
        {
            get
            {
                return (String)GetValue(SuffixProperty);
            }
            set
            {
                SetValue(SuffixProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets suffix to be added to all labels
        /// </summary>
        public static readonly DependencyProperty SuffixProperty = DependencyProperty.Register("Suffix", typeof(String), typeof(Scale), new PropertyMetadata(String.Empty, OnSuffixPropertyChanged));

        /// <summary>
        /// Gets or sets prefix to be added all labels
        /// </summary>
        public String Prefix
        {
            get
            {
                return (String)GetValue(PrefixProperty);
            }
            set
            {
                SetValue(PrefixProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets prefix to be added all labels
        /// </summary>
        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register("Prefix", typeof(String), typeof(Scale), new PropertyMetadata(String.Empty, OnPrefixPropertyChanged));

        /// <summary>
        /// Gets or sets Number format to be used to display label values
        /// </summary>
        public String ValueFormatString
        {
            get
            {
                // The default "#0.##" shows at least one integer digit and at most two decimals,
                // so 0.5 renders as "0.5" and 3 as "3".
                return (String)GetValue(ValueFormatStringProperty);
            }
            set
            {
                SetValue(ValueFormatStringProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Number format to be used to display label values
        /// </summary>
        public static readonly DependencyProperty ValueFormatStringProperty = DependencyProperty.Register("ValueFormatString", typeof(String), typeof(Scale), new PropertyMetadata("#0.##", OnValueFormatStringPropertyChanged));

        /// <summary>
        /// Gets or sets the minimum value of the scale
        /// </summary>
        public object Minimum
        {
            get
            {
                // An unset Minimum reads as 1 on a logarithmic scale and 0 otherwise, which keeps
                // the default away from zero when a logarithm is taken.
                if (GetValue(MinimumProperty) == null)
                {
                    if (Logarithmic)
                        return 1;
                    else
                        return 0;
                }
                return GetValue(MinimumProperty);
            }
            set
            {
                // Through this setter the stored value is always the converted double; the
                // getter's default applies only while nothing has been stored.
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(MinimumProperty, doubleValue);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value of the scale
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(object), typeof(Scale), new PropertyMetadata(null, OnMinimumPropertyChanged));

        /// <summary>
        /// Gets or sets maximum value of the scale
        /// </summary>
        public object Maximum
        {
            get
            {
                // With both bounds unset the scale spans 0 to 100, or 1 to 100 when logarithmic.
                if (GetValue(MaximumProperty) == null)
                    return 100;
                return GetValue(MaximumProperty);
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(MaximumProperty, doubleValue);
            }
        }

        /// <summary>
        /// Gets or sets maximum value of the scale
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(object), typeof(Scale), new PropertyMetadata(null, OnMaximumPropertyChanged));

        /// <summary>
        /// Gets or sets Interval value to divide the scale
        /// </summary>
        public object Interval
        {
            get
            {
                // An unset Interval reads as NaN, which UpdateScaleManager takes as leaving the
                // interval to the manager.
                if (GetValue(IntervalProperty) == null)
                    return Double.NaN;
                return GetValue(IntervalProperty);
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(IntervalProperty, doubleValue);
                _axisIntervalOverride = doubleValue;
            }
        }

        /// <summary>
        /// Gets or sets Interval value to divide the scale
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(object), typeof(Scale), new PropertyMetadata(null, OnIntervalPropertyChanged ));

        /// <summary>
        /// Gets or sets the thickness of the scale
        /// </summary>
        public object ScaleThickness
        {
            get
            {
                // An unset thickness depends on the owning gauge: 0.05 on a circular gauge, 0.2 on
                // any other gauge type, and 0.1 while there is no gauge, so the value read can
                // change once the scale is attached.
                if (GetValue(ScaleThicknessProperty) == null)
                {
                    if (Gauge != null)
                    {
                        if (Gauge.Type == GaugeTypes.Circular)
                        {
                            return 0.05;
                        }
                        else
                        {
                            return 0.2;
                        }
                    }
                    else
                        return 0.1;
                   
                }
                return GetValue(ScaleThicknessProperty);
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double doubleValue = (double)converter.Convert(value, null, null, null);
                SetValue(ScaleThicknessProperty, doubleValue);
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the scale
        /// </summary>
        public static readonly DependencyProperty ScaleThicknessProperty = DependencyProperty.Register("ScaleThickness", typeof(object), typeof(Scale), new PropertyMetadata(null, OnScaleThicknessPropertyChanged));

        /// <summary>
        /// Gets or sets a Boolean flag indicating whether to use shadow in the scale
        /// </summary>
        public Boolean ShadowEnabled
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

        /// <summary>
        /// Gets or sets a Boolean flag indicating whether to use shadow in the scale
        /// </summary>
        public static readonly DependencyProperty ShadowEnabledProperty = DependencyProperty.Register("ShadowEnabled", typeof(bool), typeof(Scale), new PropertyMetadata(false, OnShadowEnabledPropertyChanged));

        /// <summary>
        /// Gets or sets HrefTarget property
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
        /// Gets or sets HrefTarget property
        /// </summary>
        public static readonly DependencyProperty HrefTargetProperty = DependencyProperty.Register("HrefTarget", typeof(HrefTargets), typeof(Scale), new PropertyMetadata(HrefTargets._blank, OnHrefTargetChanged));

        /// <summary>
        /// Gets or sets Href property
        /// </summary>
        public String Href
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
        /// Gets or sets Href property
        /// </summary>
        public static readonly DependencyProperty HrefProperty = DependencyProperty.Register("Href", typeof(string), typeof(Scale), new PropertyMetadata(string.Empty, OnHrefChanged));

        /// <summary>
        /// Gets or sets boolean indicating whether to use logarithmic scale or not
        /// </summary>
        public Boolean Logarithmic
        {
            get
            {
                return (bool)GetValue(LogarithmicProperty);
            }
            set
            {
                SetValue(LogarithmicProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets boolean indicating whether to use logarithmic scale or not
        /// </summary>
        public static readonly DependencyProperty LogarithmicProperty = DependencyProperty.Register("Logarithmic", typeof(bool), typeof(Scale), new PropertyMetadata(false, OnLogarithmicPropertyChanged));

        /// <summary>
        /// Gets or sets Logarithmic BaseValue
        /// </summary>
        public double LogarithmBase
        {
            // Besides configuring the manager, UpdateScaleManager raises this base to the major
            // interval to get the span used for minor ticks.
            get
            {
                return (double)GetValue(LogarithmBaseProperty);
            }
            set
            {
                SetValue(LogarithmBaseProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Logarithmic BaseValue
        /// </summary>
        public static readonly DependencyProperty LogarithmBaseProperty = DependencyProperty.Register("LogarithmBase", typeof(double), typeof(Scale), new PropertyMetadata(10.0, OnLogarithmBasePropertyChanged));

        /// <summary>
        /// Gets or sets String to specify Scaling sets rule(Eg: "1024,B;1024,KB;1024,MB")
        /// </summary>
        public string ScalingSet
        {
            // Only OnScalingSetPropertyChanged parses the text; reading it back returns the raw
            // string, not the parsed lists.
            get
            {
                return (string)GetValue(ScalingSetProperty);
            }
            set
            {
                SetValue(ScalingSetProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets String to specify Scaling sets rule(Eg: "1024,B;1024,KB;1024,MB")
        /// </summary>
        public static readonly DependencyProperty ScalingSetProperty = DependencyProperty.Register("ScalingSet", typeof(string), typeof(Scale), new PropertyMetadata(string.Empty, OnScalingSetPropertyChanged));

        /// <summary>
        /// Gets or sets BorderThickness of the Scale
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                return (Thickness)GetValue(BorderThicknessProperty);
            }
            set
            {
                SetValue(BorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// Dependency property for BorderThickness of the Scale
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Scale), new PropertyMetadata(new Thickness(0.5), null));


        /// <summary>
        /// Gets or sets MajorTicks
        /// </summary>
        public MajorTicks MajorTicks
        {
            get
            {
                return (MajorTicks)GetValue(MajorTicksProperty);
            }
            set
            {
                SetValue(MajorTicksProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets MajorTicks
        /// </summary>
        public static readonly DependencyProperty MajorTicksProperty = DependencyProperty.Register("MajorTicks", typeof(MajorTicks), typeof(Scale), new PropertyMetadata(null, OnMajorTicksPropertyChanged));

        /// <summary>
        /// Gets or sets MinorTicks
        /// </summary>
        public MinorTicks MinorTicks
        {
            get
            {
                return (MinorTicks)GetValue(MinorTicksProperty);
            }
            set
            {
                SetValue(MinorTicksProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets MinorTicks
        /// </summary>
        public static readonly DependencyProperty MinorTicksProperty = DependencyProperty.Register("MinorTicks", typeof(MinorTicks), typeof(Scale), new PropertyMetadata(null, OnMinorTicksPropertyChanged));

        /// <summary>
        /// Gets or sets ScaleLabels
        /// </summary>
        public ScaleLabels ScaleLabels
        {
            get
            {
                return (ScaleLabels)GetValue(ScaleLabelsProperty);
            }
            set
            {
                SetValue(ScaleLabelsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets ScaleLabels
        /// </summary>
        public static readonly DependencyProperty ScaleLabelsProperty = DependencyProperty.Register("ScaleLabels", typeof(ScaleLabels), typeof(Scale), new PropertyMetadata(null, OnScaleLabelsPropertyChanged));

        /// <summary>
        /// Read-only views of the lists built by ParseScalingSets; both are null when no ScalingSet
        /// is in effect.
        /// </summary>
        internal List<double> ScaleValues { get { return _scaleValues; } }
        internal List<string> ScaleUnits { get { return _scaleUnits; } }
        internal Grid ScaleElementsGrid { get; set; }
        internal ScaleManager ScaleManager { get; set; }
        /// <summary>
        /// Compared with the gauge type by enum member name in ValidateParent, and passed to each
        /// ScaleManager built in UpdateScaleManager.
        /// </summary>
        internal ScaleRepresentations ScaleRepresentation { get; set; }
        /// <summary>
        /// These hold what the first manager pass produced after Calculate, not the raw Minimum and
        /// Maximum property values.
        /// </summary>
        internal double InternalScaleMinimum { get; private set; }
        internal double InternalScaleMaximum { get; private set; }
        /// <summary>
        /// Major tick spacing, taken from the first manager pass in UpdateScaleManager.
        /// </summary>
        internal double InternalInterval { get; set; }
        /// <summary>
        /// Interval chosen by the second manager pass, whose span is one major interval.
        /// </summary>
        internal double InternalInterval4MinorTicks { get; set; }
        #endregion Public Properties

        #region Protected/Private properties

        /// <summary>
        /// Holds the ScaleLabels, MajorTicks and MinorTicks parts; each part callback removes the
        /// first existing part of its type before adding the new one.
        /// </summary>
        protected ObservableCollection<UIElement> ScaleChildren { get; set; }

        #endregion Protected/Private properties

        #region Callback Methods

        /// <summary>
        /// Keeps exactly one ScaleLabels part in ScaleChildren. A null value is replaced by a fresh
        /// default part, which is written back to the property.
        /// </summary>
        private static void OnScaleLabelsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            ScaleLabels newProperty = e.NewValue as ScaleLabels;

            if (newProperty != null)
            {
                newProperty.Parent = scale;
                // While ScaleChildren is null the new part only receives its Parent and is not
                // added to any collection.
                if (scale.ScaleChildren != null)
                {
                    ScaleLabels oldProperty = null;
                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<ScaleLabels>().Any())
                        oldProperty = scale.ScaleChildren.OfType<ScaleLabels>().First();

                    // When no earlier part exists this removes null, which leaves the collection
                    // unchanged.
                    scale.ScaleChildren.Remove(oldProperty);
                    if (!scale.ScaleChildren.Contains(newProperty))
                    {
                        scale.ScaleChildren.Add(newProperty);
                    }
                }
            }
            else
            {
                ScaleLabels oldProperty = null;
                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<ScaleLabels>().Any())
                    oldProperty = scale.ScaleChildren.OfType<ScaleLabels>().First();

                scale.ScaleChildren.Remove(oldProperty);
                newProperty = new ScaleLabels();
                newProperty.Parent = scale;
                if (!scale.ScaleChildren.Contains(newProperty))
                {
                    scale.ScaleChildren.Add(newProperty);
                }
                // Writing the fresh part back re-enters this callback with a non-null value, which
                // removes and re-adds that same part, so the collection still ends with a single
                // ScaleLabels.
                scale.ScaleLabels = newProperty;
            }
        }

        /// <summary>
        /// Keeps one MajorTicks part in ScaleChildren, replaces a null value with a new default
        /// part, and then calls UpdateScaleLabelsVisual with createNewLabels false.
        /// </summary>
        private static void OnMajorTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            MajorTicks newProperty = e.NewValue as MajorTicks;

            if (newProperty != null)
            {
                newProperty.Parent = scale;
                if (scale.ScaleChildren != null)
                {
                    MajorTicks oldProperty = null;
                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<MajorTicks>().Any())
                        oldProperty = scale.ScaleChildren.OfType<MajorTicks>().First();

                    scale.ScaleChildren.Remove(oldProperty);
                    if (!scale.ScaleChildren.Contains(newProperty))
                    {
                        scale.ScaleChildren.Add(newProperty);
                    }
                    scale.MajorTicks = newProperty;
                }
            }
            else
            {
                MajorTicks oldProperty = null;

                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<MajorTicks>().Any())
                    oldProperty = scale.ScaleChildren.OfType<MajorTicks>().First();

                scale.ScaleChildren.Remove(oldProperty);
                newProperty = new MajorTicks();
                newProperty.Parent = scale;
                if (!scale.ScaleChildren.Contains(newProperty))
                {
                    scale.ScaleChildren.Add(newProperty);
                }
                // This assignment re-enters the callback with a non-null value, so the part is
                // removed and re-added once more, and UpdateScaleLabelsVisual runs for both the
                // inner call and this outer one.
                scale.MajorTicks = newProperty;
            }
            scale.UpdateScaleLabelsVisual(false);
        }

        /// <summary>
        /// Applies the same replacement rule as the MajorTicks callback to the MinorTicks part,
        /// including the re-entry when a null value is replaced by a default.
        /// </summary>
        private static void OnMinorTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            MinorTicks newProperty = e.NewValue as MinorTicks;

            if (newProperty != null)
            {
                newProperty.Parent = scale;
                if (scale.ScaleChildren != null)
                {
                    MinorTicks oldProperty = null;
                    if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<MinorTicks>().Any())
                        oldProperty = scale.ScaleChildren.OfType<MinorTicks>().First();
                    scale.ScaleChildren.Remove(oldProperty);
                    if (!scale.ScaleChildren.Contains(newProperty))
                    {
                        scale.ScaleChildren.Add(newProperty);
                    }
                    scale.MinorTicks = newProperty;
                }
            }
            else
            {
                MinorTicks oldProperty = null;
                if (scale.ScaleChildren.Count > 0 && scale.ScaleChildren.OfType<MinorTicks>().Any())
                    oldProperty = scale.ScaleChildren.OfType<MinorTicks>().First();

                scale.ScaleChildren.Remove(oldProperty);
                newProperty = new MinorTicks();
                newProperty.Parent = scale;
                if (!scale.ScaleChildren.Contains(newProperty))
                {
                    scale.ScaleChildren.Add(newProperty);
                }
                scale.MinorTicks = newProperty;
            }
            scale.UpdateScaleLabelsVisual(false);
        }

        protected void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// Fills in each missing part by assigning a new default. Each assignment runs the matching
        /// property callback, which parents the part and adds it to ScaleChildren when that
        /// collection exists. ScaleLabels is set first, so it exists before the tick callbacks call
        /// UpdateScaleLabelsVisual.
        /// </summary>
        protected void AddScaleElements(ObservableCollection<UIElement> scaleChildren)
        {
            if (ScaleLabels == null)
                ScaleLabels = new ScaleLabels();
            if (MajorTicks == null)
                MajorTicks = new MajorTicks();
            if (MinorTicks == null)
                MinorTicks = new MinorTicks();
        }

        /// <summary>
        /// Turns value,unit pairs separated by ';' into cumulative divisors. For
        /// "1024,B;1024,KB;1024,MB" the divisors are 1024, 1048576 and 1073741824, with units B, KB
        /// and MB.
        /// </summary>
        private void ParseScalingSets(string scalingSets)
        {
            // A null or empty set drops the previous lists, so clearing ScalingSet switches unit
            // scaling off.
            if (string.IsNullOrEmpty(scalingSets))
            {
                _scaleUnits = null;
                _scaleValues = null;
                return;
            }
            string[] sets = scalingSets.Split(';');

            double currentValue = 1;
            // The lists are replaced before the loop, so a throw partway through leaves them
            // holding only the entries that came before the bad one.
            _scaleUnits = new List<string>();
            _scaleValues = new List<double>();

            for (int k = 0; k < sets.Length; k++)
            {
                var parts = sets[k].Split(',');
                // Any entry without exactly one comma throws, including the empty entry left by a
                // trailing ';'. The exception propagates out of the property callback.
                if (parts.Length != 2) throw new Exception("Invalid scaling set parameters. should be of the form value,unit;value,unit;...");

                // Parsed with the invariant culture, so '.' is always the decimal point whatever
                // the user's locale.
                double d = Double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
                // Each multiplier applies on top of the previous product; the unit text after the
                // comma is kept verbatim, including any spaces.
                currentValue *= d;
                _scaleValues.Add(currentValue);
                _scaleUnits.Add(parts[1]);
            }
        }

        /// <summary>
        /// Passes false, so the existing ScaleManager is reused and labels are redrawn without
        /// being recreated; the other value callbacks pass true.
        /// </summary>
        private static void OnScaleThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(false);
        }

        /// <summary>
        /// Logarithmic mode changes the default Minimum and how UpdateScaleManager derives the
        /// minor span, so a full rebuild is requested.
        /// </summary>
        private static void OnLogarithmicPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnLogarithmBasePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        /// <summary>
        /// Parsing runs before the update, so any label text produced during the rebuild sees the
        /// new unit lists.
        /// </summary>
        private static void OnScalingSetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.ParseScalingSets(e.NewValue as String);
            scale.UpdateElementsWithRespectToScale(true);
        }

        /// <summary>
        /// Prefix and Suffix enter label text only through AddPrefixAndSuffix, so they request a
        /// full rebuild to regenerate labels.
        /// </summary>
        private static void OnPrefixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnSuffixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.ApplyOrRemoveShadow();
        }

        private static void OnHrefTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.DetachHref(scale, scale.Href, (HrefTargets)e.NewValue);
            scale.AttachHref(scale, scale.Href, (HrefTargets)e.NewValue);
        }

        private static void OnHrefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.DetachHref(scale, e.NewValue as string, scale.HrefTarget);
            scale.AttachHref(scale, e.NewValue as string, scale.HrefTarget);
        }

        private static void OnValueFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnMinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            scale.UpdateElementsWithRespectToScale(true);
        }

        private static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = d as Scale;
            if (scale._path != null)
                scale._path.StrokeThickness = (double) e.NewValue;
        }
        #endregion Callback Methods

        #region Public Methods

        /// <summary>
        /// Picks the largest scaling divisor that the absolute value reaches, or the first divisor
        /// if none is reached, then formats the quotient with ValueFormatString and appends its
        /// unit. With ScalingSet "1000,K;1000,M", 2500000 reaches both and becomes "2.5M", while
        /// 500 reaches neither and still gives "0.5K". The decimal separator follows the current
        /// culture.
        /// </summary>
        internal string GetFormattedString(double value)
        {
            string formattedString = value.ToString();
            if (ScaleValues != null && ScaleUnits != null)
            {
                string unit = ScaleUnits[0];
                double divisor = ScaleValues[0];

                for (int i = 0; i < ScaleValues.Count; i++)
                {
                    // The scan stops at the first divisor larger than the magnitude. It finds the
                    // largest divisor reached only when the list increases, as it does whenever
                    // every multiplier is above 1.
                    if (Math.Abs(value) / ScaleValues[i] < 1)
                        break;

                    divisor = ScaleValues[i];
                    unit = ScaleUnits[i];
                }

                // Division uses the signed value, so negatives keep their sign: with the set
                // above, -2500 gives "-2.5K".
                formattedString = (value / divisor).ToString(ValueFormatString) + unit;
            }
            else
            {
                // Without a scaling set the raw value is formatted directly; with the default
                // format 3.14159 becomes "3.14".
                formattedString = value.ToString(ValueFormatString);
            }

            return AddPrefixAndSuffix(formattedString);
        }

        /// <summary>
        /// Wraps any text, including scaled text, with Prefix before and Suffix after: Prefix "$"
        /// and Suffix " max" turn "2.5" into "$2.5 max".
        /// </summary>
        internal string AddPrefixAndSuffix(string str)
        {
            return Prefix + str + Suffix;
        }

        /// <summary>
        /// Drawing methods that this base leaves empty; UpdateElementsWithRespectToScale calls them
        /// in the order scale, major ticks, minor ticks, labels.
        /// </summary>
        internal virtual void UpdateScaleVisual()
        {
        }

        internal virtual void UpdateMajorTicksVisual()
        {
        }

        internal virtual void UpdateMinorTicksVisual()
        {
        }

        /// <summary>
        /// In the shown calls, createNewLabels is true only right after the scale manager has been
        /// recalculated.
        /// </summary>
        internal virtual void UpdateScaleLabelsVisual(bool createNewLabels)
        {
        }

        /// <summary>
        /// Binds ranges to this scale and lays them out again. Each range handled is sized to this
        /// scale's ActualWidth and ActualHeight before UpdateRangeLayout, and both are 0 before the
        /// first layout pass.
        /// </summary>
        internal void UpdateRanges()
        {
            if (Gauge == null)
                return;

            // An empty ScaleName never matches here, even when Name is also empty; those ranges
            // are left to the second pass.
            List<Range> rangesReferringScales = Gauge.Ranges.Where(r => !string.IsNullOrEmpty(r.ScaleName) && r.ScaleName == Name).ToList();
            foreach (Range range in rangesReferringScales)
            {
                range.Scale = this;
                range.Width = ActualWidth;
                range.Height = ActualHeight;
                range.MaxWidth = ActualWidth;
                range.MaxHeight = ActualHeight;
                range.UpdateRangeLayout();
            }

            List<Range> rangesNotReferringScales = Gauge.Ranges.Where(r => string.IsNullOrEmpty(r.ScaleName)).ToList();
            // Ranges without a ScaleName are handled only by a scale that itself has no Name.
            if (rangesNotReferringScales.Count > 0 && string.IsNullOrEmpty(Name))
            {
                foreach (Range range in rangesNotReferringScales)
                {
                    // The range takes whatever scale GetReferringScale returns, but its size still
                    // comes from this scale.
                    range.Scale = range.GetReferringScale();
                    range.Width = ActualWidth;
                    range.Height = ActualHeight;
                    range.MaxWidth = ActualWidth;
                    range.MaxHeight = ActualHeight;
                    range.UpdateRangeLayout();
                }
            }
        }

        /// <summary>
        /// Hides, rather than removes, every indicator other than StateIndicator and every range
        /// currently bound to this scale, by collapsing them; the items stay in the gauge's
        /// collections. Matching uses the Scale reference, not ScaleName, so items not yet bound by
        /// UpdateIndicators or UpdateRanges stay visible.
        /// </summary>
        internal void RemoveReferringIndicatorsAndRanges()
        {
            List<Indicator> indicatorsReferringScales = Gauge.Indicators.Where(ind => ind.Scale == this && !ind.GetType().Equals(typeof(StateIndicator))).ToList();
            foreach (var indicator in indicatorsReferringScales)
            {
                indicator.Visibility = Visibility.Collapsed;
            }
            List<Range> rangesReferringScales = Gauge.Ranges.Where(range => range.Scale == this).ToList();
            foreach (var range in rangesReferringScales)
            {
                range.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Mirrors UpdateRanges for indicators, sizing each one from this scale before
        /// UpdateIndicatorLayout.
        /// </summary>
        internal void UpdateIndicators()
        {
            if (Gauge == null)
                return;

            // The StateIndicator exclusion compares exact types, so a type derived from
            // StateIndicator is still included.
            List<Indicator> indicatorsReferringScales = Gauge.Indicators.Where(ind => !string.IsNullOrEmpty(ind.ScaleName) && ind.ScaleName == Name && !ind.GetType().Equals(typeof(StateIndicator))).ToList();
            foreach (Indicator indicator in indicatorsReferringScales)
            {
                indicator.Scale = this;
                indicator.Width = ActualWidth;
                indicator.Height = ActualHeight;
                indicator.MaxWidth = ActualWidth;
                indicator.MaxHeight = ActualHeight;
                indicator.UpdateIndicatorLayout();
            }

            List<Indicator> indicatorsNotReferringScales = Gauge.Indicators.Where(ind => string.IsNullOrEmpty(ind.ScaleName) && !ind.GetType().Equals(typeof(StateIndicator))).ToList();
            if (indicatorsNotReferringScales.Count > 0 && string.IsNullOrEmpty(Name))
            {
                foreach (Indicator indicator in indicatorsNotReferringScales)
                {
                    indicator.Scale = indicator.GetReferringScale();
                    indicator.Width = ActualWidth;
                    indicator.Height = ActualHeight;
                    indicator.MaxWidth = ActualWidth;
                    indicator.MaxHeight = ActualHeight;
                    indicator.UpdateIndicatorLayout();
                }
            }
            // In design mode, each indicator child flagged _isDefault has its scale resolved again
            // and is laid out without being resized.
            if (Gauge.IsInDesignMode)
            {
                List<Indicator> childIndicators = Gauge.GaugeChildren.OfType<Indicator>().ToList();
                foreach (var defaultIndicator in childIndicators)
                {
                    if (defaultIndicator._isDefault)
                    {
                        defaultIndicator.Scale = defaultIndicator.GetReferringScale();
                        defaultIndicator.UpdateIndicatorLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Main refresh run by the value callbacks. The order matters: the ScaleManager is rebuilt
        /// first when requested, the drawing methods then use its results, and indicators and
        /// ranges come last so they lay out against the refreshed scale. Passing false skips the
        /// manager rebuild and keeps the existing labels.
        /// </summary>
        internal void UpdateElementsWithRespectToScale(bool reCalculateScaleManagerAndScaleLabels)
        {
            if (_scaleGrid != null && Gauge != null)
            {
                // On a circular gauge the scale is treated as a CircularScale; any other gauge
                // type treats it as a LinearScale.
                if (Gauge.Type == GaugeTypes.Circular)
                {
                    if (!ValidateParent())
                        return;
                    var radialScale = this as CircularScale;
                    if (reCalculateScaleManagerAndScaleLabels)
                    {
                        radialScale.UpdateScaleManager();
                    }

                    radialScale.UpdateScaleVisual();
                    radialScale.UpdateMajorTicksVisual();
                    radialScale.UpdateMinorTicksVisual();
                    if (reCalculateScaleManagerAndScaleLabels)
                        radialScale.UpdateScaleLabelsVisual(true);
                    else
                        radialScale.UpdateScaleLabelsVisual(false);

                    radialScale.UpdateIndicators();
                    radialScale.UpdateRanges();
                }
                else
                {
                    if (!ValidateParent())
                        return;

                    var linearScale = this as LinearScale;

                    if (reCalculateScaleManagerAndScaleLabels)
                    {
                        linearScale.UpdateScaleManager();
                    }

                    linearScale.UpdateScaleVisual();
                    linearScale.UpdateMajorTicksVisual();
                    linearScale.UpdateMinorTicksVisual();
                    if (reCalculateScaleManagerAndScaleLabels)
                        linearScale.UpdateScaleLabelsVisual(true);
                    else
                        linearScale.UpdateScaleLabelsVisual(false);
                    linearScale.UpdateIndicators();
                    linearScale.UpdateRanges();
                }
            }
        }

        /// <summary>
        /// Compares the gauge type and ScaleRepresentation by enum member name, because they are
        /// different enum types. A scale updates only when its representation has the same name as
        /// the gauge type, and it returns false when there is no gauge.
        /// </summary>
        internal bool ValidateParent()
        {
            if (Gauge == null)
                return false;
            string gaugeType = Enum.GetName(Gauge.Type.GetType(), Gauge.Type);
            string scaleRepresentationName = Enum.GetName(ScaleRepresentation.GetType(), ScaleRepresentation);
            if (gaugeType == scaleRepresentationName)
                return true;
            return false;
        }

        /// <summary>
        /// Runs the scale manager twice. The first pass takes Minimum, Maximum, a positive Interval
        /// and the logarithm settings, and its results become the Internal range and major
        /// interval. The second pass spans a single major interval from 0, or from 1 when
        /// logarithmic, and its interval becomes InternalInterval4MinorTicks, so minor ticks
        /// subdivide one major step.
        /// </summary>
        internal void UpdateScaleManager()
        {
            ScaleManager = new ScaleManager(Convert.ToDouble(Minimum), Convert.ToDouble(Maximum), ScaleRepresentation, Logarithmic, LogarithmBase, true);
            // Only a positive interval is forced onto the manager. Zero, a negative value or an
            // unset Interval (which reads as NaN) leaves the interval to the manager.
            if ((Convert.ToDouble(Interval) > 0) && (!double.IsNaN(((double)Interval))))
            {
                ScaleManager.Interval = Convert.ToDouble(Interval);
                InternalInterval = Convert.ToDouble(Interval);
            }

            // The Minimum and Maximum getters fall back to defaults, so these NaN checks skip only
            // a value that was stored as NaN.
            if (!double.IsNaN(Convert.ToDouble(Maximum)))
            {
                ScaleManager.ScaleMaximumValue = Convert.ToDouble(Maximum);
                InternalScaleMaximum = Convert.ToDouble(Maximum);
            }
            if (!double.IsNaN(Convert.ToDouble(Minimum)))
            {
                ScaleManager.ScaleMinimumValue = Convert.ToDouble(Minimum);
                InternalScaleMinimum = Convert.ToDouble(Minimum);
            }
            ScaleManager.Calculate();


            // These reads overwrite the values set above with what Calculate produced.
            InternalScaleMaximum = ScaleManager.ScaleMaximumValue;
            InternalScaleMinimum = ScaleManager.ScaleMinimumValue;
            InternalInterval = ScaleManager.Interval;
            double max = 0;
            // On a logarithmic scale the major interval acts as an exponent: base 10 with interval
            // 2 gives a max of 100, so the minor manager spans 1 to 100.
            if (Logarithmic)
            {
                max = Math.Pow(LogarithmBase, InternalInterval);

            }
            else
            {
                // A linear major interval of 20 makes the second manager cover 0 to 20.
                max = InternalInterval;
            }


            // From here on ScaleManager refers to this minor-tick manager, so code that reads
            // ScaleManager later sees this one-step span and not the full scale.
            ScaleManager = new ScaleManager(0, max, ScaleRepresentation, Logarithmic, LogarithmBase, false);
            if (!double.IsNaN(Convert.ToDouble(Maximum)))
            {
                ScaleManager.ScaleMaximumValue = max;
            }
            if (!double.IsNaN(Convert.ToDouble(Minimum)))
            {
                if (Logarithmic)
                    ScaleManager.ScaleMinimumValue = 1;
                else
                    ScaleManager.ScaleMinimumValue = 0;
            }
            ScaleManager.Calculate();
            InternalInterval4MinorTicks = ScaleManager.Interval;
        }

        /// <summary>
        /// Maps a negative angle into range by adding 360 before converting degrees to radians: -90
        /// becomes 270, about 4.712 radians.
        /// </summary>
        internal static double GetRadians(double angle)
        {
            return ((Math.PI / 180) * Scale.GetAngle(angle));
        }


        /// <summary>
        /// No normalisation is applied: pi gives 180 and -pi gives -180.
        /// </summary>
        internal static double GetAngleFromRadian(double radianAngle)
        {
            return radianAngle * (180 / Math.PI);
        }

        /// <summary>
        /// Adds 360 only once, so angles from -360 up to 0 map into 0 to 360, anything below -360
        /// stays negative, and angles above 360 are returned unchanged.
        /// </summary>
        internal static double GetAngle(double angle)
        {
            if (angle >= 0)
                return angle;
            return (360 + angle);
        }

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
        #endregion
    }
}
