/*
 * Serves as the abstract base for gauge indicators. It stores each indicator's settings (value,
 * placement, distance from scale, label text and font, link, shadow) as dependency properties.
 * Changes to them are routed to empty virtual hooks, such as SetIndicatorPosition and
 * UpdateLabelPosition, which concrete indicators override to redraw. The indicator's Scale is
 * resolved from the owning gauge's circular or linear scale collection by ScaleName, and
 * InternalValue clamps Value into that scale's range. Label and tooltip text substitute a "#Value"
 * token through TextParser. The parsed tooltip is kept in _parsedToolTipText, which
 * ParseToolTipText returns instead of parsing its argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Converters;
using Visifire.Gauges.Commons.VisualElements;

namespace Visifire.Gauges
{
    /// <summary>
    /// This class defines the CommonProperties and Methods applicable for all Indicator IndicatorTypes
    /// </summary>
    public abstract class Indicator : VisifireElement
    {
        #region Public Methods
        /// <summary>
        /// Get Name of Indicator
        /// </summary>
        /// <returns>Returns Indicator Name of Type String</returns>
        public string GetName()
        {
            // Reads the inherited NameProperty from the dependency-property store, so it returns
            // the name however it was assigned.
            return (string)GetValue(NameProperty);
        }

        /// <summary>
        /// Get Type of Indicator
        /// </summary>
        /// <returns>Returns Type of Indicator as string</returns>
        public string GetTypeFromJs()
        {
            // Returns the namespace-qualified runtime type of the concrete subclass, never the
            // abstract base name.
            return GetType().ToString();
        }
        #endregion Public Methods

        #region Public Properties
        /// <summary>
        /// Gets the scale to which this indicator should refer
        /// </summary>
        public Scale Scale { get; internal set; }

        /// <summary>
        /// Gets or sets HrefTarget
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
        /// gets or sets Href property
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
        /// Gets or sets the thickness of the border for Indicator.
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
        /// Gets or sets the name of the Scale referred by the Indicator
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
        /// Gets or sets the Value of an indicator
        /// </summary>
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets the value which the indicator is using internally 
        /// </summary>
        public double InternalValue
        {
            get
            {
                // Clamps the raw Value into the referred scale's range; with no Scale resolved yet
                // the raw Value passes through unchanged.
                var attemptedValue = Value;

                if (Scale != null)
                {
                    if (Scale.Logarithmic)
                    {
                        // For a logarithmic scale the internal minimum and maximum are used as
                        // exponents of LogarithmBase. For example, base 10 with internal bounds 0
                        // and 3 gives a range of 1 to 1000, so a Value of 5000 returns 1000 and a
                        // Value of 0.5 returns 1.
                        if (attemptedValue < Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum))
                            return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMinimum);
                        else if (attemptedValue > Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum))
                            return Math.Pow(Scale.LogarithmBase, Scale.InternalScaleMaximum);
                        else
                            return attemptedValue;
                    }
                    else // Normal
                    {
                        // For a linear scale the internal bounds are compared directly. For
                        // example, bounds 0 and 100 turn a Value of -5 into 0 and 120 into 100,
                        // while 42 is returned as is.
                        if (attemptedValue < Scale.InternalScaleMinimum)
                            return Scale.InternalScaleMinimum;
                        else if (attemptedValue > Scale.InternalScaleMaximum)
                            return Scale.InternalScaleMaximum;
                        else
                            return attemptedValue;
                    }
                }
                else
                    return attemptedValue;
            }
        }

        /// <summary>
        /// Gets or sets the Placement of the Indicator on the Container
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
        /// Gets or sets the Distance of the Pointer from the Scale across which it is placed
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
        /// Gets or sets the ValueFormatString property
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
        /// Gets or sets the ToolTipText for Indicator
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                // When the owning gauge has its own tooltip text, the indicator reports none, so
                // the gauge-level tooltip takes the place of the per-indicator one.
                if (Gauge != null && !string.IsNullOrEmpty(Gauge.ToolTipText))
                    return null;

                // A null tooltip and an empty one are told apart here: null means no tooltip at
                // all, while an empty string falls back to the "#Value" token so the tooltip shows
                // the value.
                if (string.IsNullOrEmpty((string)GetValue(ToolTipTextProperty)))
                {
                    if (GetValue(ToolTipTextProperty) == null)
                        return null;
                    else
                        return "#Value";
                }
                return (string)GetValue(ToolTipTextProperty);
            }

            set
            {
                SetValue(ToolTipTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether Label is enabled or not
        /// </summary>
        public bool LabelEnabled
        {
            get
            {
                return (bool)GetValue(LabelEnabledProperty);
            }
            set
            {
                SetValue(LabelEnabledProperty, value);
            }
        }

        /// <summary>
        ///  Gets or sets a text for an Indicator
        /// </summary>
        public string LabelText
        {
            get
            {
                // A null or empty label falls back to the "#Value" token, so an enabled label with
                // no text shows the indicator's value.
                if (string.IsNullOrEmpty((string)GetValue(LabelTextProperty)))
                    return "#Value";

                return (string)GetValue(LabelTextProperty);
            }
            set
            {
                SetValue(LabelTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets font family for a Indicator Label
        /// </summary>
        public FontFamily LabelFontFamily
        {
            get
            {
                // LabelFontFamilyProperty is registered without metadata, so its default is null;
                // the getter then substitutes Arial, building a new FontFamily on each read.
                if ((FontFamily)GetValue(LabelFontFamilyProperty) == null)
                {
                    return new FontFamily("Arial");
                }
                else
                {
                    return (FontFamily)GetValue(LabelFontFamilyProperty);
                }
            }
            set
            {
                SetValue(LabelFontFamilyProperty, value);
            }
        }

        /// <summary>
        /// Records whether LabelFontSize was assigned through its setter. GetDefaultFontSize uses
        /// it to choose between the explicit size and a computed one, and
        /// OnLabelFontSizePropertyChanged clears it when the size is set to zero. Writes that go
        /// straight through SetValue leave this flag unchanged.
        /// </summary>
        private bool _isFontSizeSet;
        /// <summary>
        /// Gets or sets font size for a Indicator Label
        /// </summary>
        public double LabelFontSize
        {
            get
            {
                return (double)GetValue(LabelFontSizeProperty);
            }
            set
            {
                // The flag is raised before SetValue so that the change callback, which runs
                // inside SetValue, can still clear it for a zero size.
                _isFontSizeSet = true;
                SetValue(LabelFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets font color for a Indicator Label
        /// </summary>
        public Brush LabelFontColor
        {
            get
            {
                return (Brush)GetValue(LabelFontColorProperty);
            }
            set
            {
                SetValue(LabelFontColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the font weight
        /// </summary>
        public FontWeight LabelFontWeight
        {
            get
            {
                return (FontWeight)GetValue(LabelFontWeightProperty);
            }
            set
            {
                SetValue(LabelFontWeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the FontStyle
        /// </summary>
        public FontStyle LabelFontStyle
        {
            get
            {
                return (FontStyle)GetValue(LabelFontStyleProperty);
            }
            set
            {
                SetValue(LabelFontStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets background for Label
        /// </summary>
        public Brush LabelBackground
        {
            get
            {
                return (Brush)GetValue(LabelBackgroundProperty);
            }
            set
            {
                SetValue(LabelBackgroundProperty, value);
            }
        }

        /// <summary>
        ///  Gets or sets LabelStyle for the Indicator
        /// </summary>
        public LabelStyles LabelStyle
        {
            get
            {
                return (LabelStyles)GetValue(LabelStyleProperty);
            }
            set
            {
                SetValue(LabelStyleProperty, value);
            }
        }

        /// <summary>
        ///  Gets or sets whether shadow effect is enabled for indicator.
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
        #endregion Public Properties

        /// <summary>
        /// Re-parses the new tooltip only when a gauge is attached and a parsed tooltip already
        /// exists; otherwise the cached text is left as it is.
        /// </summary>
        internal override void OnToolTipTextPropertyChanged(string newValue)
        {
            if (Gauge != null && _parsedToolTipText != null)
                _parsedToolTipText = TextParser(newValue);
        }

        #region Helper Methods

        internal bool _isNotificationEnabled = true;

        /// <summary>
        /// Returns Parsed string for given unparsed String
        /// </summary>
        /// <param name="unParsed">String to be parsed</param>
        /// <returns>string</returns>
        public override string TextParser(string unParsed)
        {
            // Substitutes the "#Value" token in label or tooltip text. The result of both branches
            // is then passed through Helper.GetFormattedMultilineText.
            string textreplaced;

            // The check is for this exact type, so only a StateIndicator itself, and not a
            // subclass of it, takes the scale-free branch below.
            if (!GetType().Equals(typeof(StateIndicator)))
            {
                // Indicators other than StateIndicator need a resolved Scale to format the value,
                // so the method returns null when none is resolved yet, even for empty input.
                if (Scale == null)
                    return null;

                if (string.IsNullOrEmpty(unParsed))
                    return "";


                textreplaced = unParsed;

                // "##Value" escapes the token: it becomes a literal "#Value" and, because of the
                // else-if, no substitution is made anywhere in that string. For example, "Now
                // ##Value" yields "Now #Value", and "##Value / #Value" yields "#Value / #Value".
                if (textreplaced.Contains("##Value"))
                    textreplaced = textreplaced.Replace("##Value", "#Value");
                else if (textreplaced.Contains("#Value"))
                {
                    if (string.IsNullOrEmpty(ValueFormatString))
                    {
                        // Without a ValueFormatString the scale formats the number, so labels
                        // match the scale's own formatting. The raw Value is used here, not the
                        // clamped InternalValue.
                        textreplaced = textreplaced.Replace("#Value", Scale.GetFormattedString(Value));
                    }
                    else
                    {
                        // ValueFormatString is a standard .NET numeric format string applied with
                        // the current culture; for example, "0.00" turns 3.14159 into "3.14".
                        textreplaced = textreplaced.Replace("#Value", Value.ToString(ValueFormatString));
                    }
                }
            }
            else
            {
                // A StateIndicator does not depend on a scale, so only empty input is
                // short-circuited here.
                if (string.IsNullOrEmpty(unParsed))
                    return "";


                textreplaced = unParsed;

                if (textreplaced.Contains("##Value"))
                    textreplaced = textreplaced.Replace("##Value", "#Value");
                else if (textreplaced.Contains("#Value"))
                {
                    if (string.IsNullOrEmpty(ValueFormatString))
                    {
                        // With no format string, the scale-free branch uses the default double
                        // formatting of the raw Value.
                        textreplaced = textreplaced.Replace("#Value", Value.ToString());
                    }
                    else
                    {
                        textreplaced = textreplaced.Replace("#Value", Value.ToString(ValueFormatString));
                    }
                }

            }

            return Helper.GetFormattedMultilineText(textreplaced);
        }

        /// <summary>
        /// Ignores its argument and returns the cached parse, which stays null until a
        /// property-change callback has filled it.
        /// </summary>
        public override string ParseToolTipText(string unParsed)
        {
            return _parsedToolTipText;
        }

        /// <summary>
        /// Both fields start as NaN, which compares unequal to every number including itself, so
        /// code testing them must use double.IsNaN.
        /// </summary>
        internal double _oldScaleMinimumUsed4Animation = double.NaN;
        internal double _oldScaleMaximumUsed4Animation = double.NaN;

        /// <summary>
        /// Converts a fractional thickness into pixels. A NaN indicatorWidth means "derive it from
        /// the scale's ScaleThickness". scale.Gauge must be set. For circular gauges the scale is
        /// read as a CircularScale, and for other gauges as a LinearScale.
        /// </summary>
        internal double GetValueInPixel(double indicatorWidth, Scale scale, double width, double height)
        {
            var tempIndicatorThickness = indicatorWidth;
            double tempIndicatorWidth = 0;

            // Circular case: the base length is the scale radius in pixels, that is half the
            // smaller side times the Radius fraction. For example, 400 by 300 with Radius 0.8
            // gives 150 * 0.8 = 120.
            if (scale.Gauge.Type == GaugeTypes.Circular)
            {
                var size = Math.Min(width, height);
                var actualCenter = size / 2;
                tempIndicatorWidth = actualCenter * Convert.ToDouble((scale as CircularScale).Radius);

                if (double.IsNaN(tempIndicatorThickness))
                {
                    // A ScaleThickness under 0.1 is raised to 0.1. With the 120 pixel radius
                    // above, a ScaleThickness of 0.05 gives 12 pixels, 0.3 gives 36, and an
                    // explicit indicatorWidth of 0.2 gives 24.
                    if (Convert.ToDouble(scale.ScaleThickness) < 0.1)

                        return (0.1 * tempIndicatorWidth);
                    else
                        return (Convert.ToDouble(scale.ScaleThickness) * tempIndicatorWidth);
                }
                else
                    return tempIndicatorThickness * tempIndicatorWidth;
            }
            else
            {
                double thicknessFraction;

                // Linear case: with no explicit width, the indicator takes half of ScaleThickness,
                // but at least 0.05 when the thickness is under 0.1. For example, 0.3 gives 0.15
                // and 0.04 gives 0.05.
                if (double.IsNaN(tempIndicatorThickness))
                {
                    if (Convert.ToDouble(scale.ScaleThickness) < 0.1)
                        thicknessFraction = 0.05;
                    else
                        thicknessFraction = Convert.ToDouble(scale.ScaleThickness) / 2;
                }
                else
                    thicknessFraction = tempIndicatorThickness;

                // The fraction is applied across the scale: to the width for a vertical scale and
                // to the height for a horizontal one. For example, a vertical scale 200 pixels
                // wide with a fraction of 0.15 gives 30 pixels.
                if ((scale as LinearScale).Orientation == Orientation.Vertical)
                {
                    tempIndicatorWidth = thicknessFraction * width;
                }
                else
                {
                    tempIndicatorWidth = thicknessFraction * height;
                }

                return tempIndicatorWidth;
            }
        }

        /// <summary>
        /// These hooks are empty in the base class. The property-changed callbacks below call
        /// several of them, so a subclass that does not override one simply ignores that change.
        /// </summary>
        internal virtual void StopCurrentAnimation()
        {
        }

        internal virtual void SetIndicatorPosition()
        {
        }

        internal virtual void UpdateIndicatorLayout()
        {
        }

        internal virtual void UpdateLabelPosition()
        {
        }

        internal virtual void UpdateLabelFontColor(Brush newValue)
        {
        }

        internal virtual void ApplyOrRemoveShadow()
        {
        }

        #endregion Helper Methods

        /// <summary>
        /// Picks a label font colour. An explicit fontColor is always returned unchanged. Otherwise
        /// the colour is chosen from the intensity of the label background, or of the gauge
        /// background when the label background is null or transparent. It falls back to black when
        /// the gauge background is also null or transparent.
        /// </summary>
        internal static Brush GetAutoFontColor(Brush gaugeBackground, Brush background, Brush fontColor)
        {
            var fontColorTemp = fontColor;
            if (fontColor == null)
            {
                double intensity;
                // Transparency is tested through Graphics.AreBrushesEqual against a new
                // transparent brush rather than by reference, so any equal transparent brush
                // counts as no background.
                if (background == null || Graphics.AreBrushesEqual(background, new SolidColorBrush(Colors.Transparent)))
                {
                    if (Graphics.AreBrushesEqual(gaugeBackground, Graphics.TRANSPARENT_BRUSH) || gaugeBackground == null)
                        fontColorTemp = Graphics.BLACK_BRUSH;
                    else
                    {
                        intensity = Graphics.GetBrushIntensity(gaugeBackground);
                        fontColorTemp = Graphics.GetDefaultFontColor(intensity);
                    }
                }
                else
                {
                    intensity = Graphics.GetBrushIntensity(background);
                    fontColorTemp = Graphics.GetDefaultFontColor(intensity);
                }
            }

            return fontColorTemp;
        }

        #region Binding Methods

        /// <summary>
        /// Bind StrokeThicknessProperty of given Shape Object with BorderThicknessProperty of this class object
        /// </summary>
        /// <param name="shape">Shape to bind</param>
        protected void Bind(Shape shape)
        {
            // A null shape is ignored. Otherwise the shape's StrokeThickness tracks this
            // indicator's BorderThickness through BorderThicknessConverter.
            if (shape != null)
            {
                var binding = new Binding();
                binding.Path = new PropertyPath("BorderThickness");
                binding.Source = this;
                var converter = new BorderThicknessConverter();
                converter.Convert(BorderThickness, null, null, null);
                binding.Converter = converter;
                // In two-way mode a change made to the shape's StrokeThickness is also written
                // back to BorderThickness through the converter.
                binding.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, binding);
            }
        }
        #endregion

        /// <summary>
        /// Computes the label font size. An explicitly set LabelFontSize is used as is; otherwise
        /// the size is derived from the indicator's or the scale's rendered size. When that size is
        /// still zero, before layout, the method returns 2.
        /// </summary>
        protected double GetDefaultFontSize()
        {
            double defaultFontSize = 0;
            double tempFontSize = 0;

            if (GetType().Equals(typeof(StateIndicator)))
            {
                if (!_isFontSizeSet)
                {
                    if (ActualWidth == 0d || ActualHeight == 0d)
                        return 2;
                    else
                    {
                        // StateIndicator: the average side divided by 12, then halved. For
                        // example, 240 by 120 gives 180 / 12 = 15, then 7.5.
                        defaultFontSize = (ActualWidth + ActualHeight) / 2.0 / 12.0;
                        defaultFontSize /= 2;
                    }
                }
                else
                    defaultFontSize = LabelFontSize;
            }
            else if (Scale != null)
            {
                // This is an exact type comparison, so any scale whose runtime type is not
                // CircularScale takes the linear-scale formula below.
                if (Scale.GetType() == typeof(CircularScale))
                {
                    if (!_isFontSizeSet)
                    {
                        // Circular: the smaller side times Radius, divided by 8. For example, 400
                        // by 300 with Radius 0.8 gives 300 * 0.8 / 8 = 30.
                        tempFontSize = (Math.Min(Scale.ActualWidth, Scale.ActualHeight) * Convert.ToDouble((Scale as CircularScale).Radius) / 8.0);

                        if (Gauge != null)
                        {
                            // The four quarter-gauge templates use a divisor of 15 instead, giving
                            // smaller text. With the same numbers, 300 * 0.8 / 15 = 16.
                            if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                                Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                                Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                                Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                            {
                                tempFontSize = (Math.Min(Scale.ActualWidth, Scale.ActualHeight) * Convert.ToDouble((Scale as CircularScale).Radius) / 15.0);
                            }
                        }

                        // The result is halved and reduced by one, so 30 becomes 14 and 16 becomes
                        // 7.
                        defaultFontSize = (tempFontSize / 2.0) - 1;
                    }
                    else
                        defaultFontSize = LabelFontSize;
                }
                else
                {
                    if (!_isFontSizeSet)
                    {
                        if (Scale.ActualWidth == 0.0 || Scale.ActualHeight == 0.0)
                            return 2;
                        else
                        {
                            // Linear: the average side divided by 8, then halved. For example, 200
                            // by 600 gives 400 / 8 = 50, then 25.
                            tempFontSize = (Scale.ActualWidth + Scale.ActualHeight) / 2.0 / 8.0;
                            defaultFontSize = tempFontSize / 2.0;
                        }
                    }
                    else
                        defaultFontSize = LabelFontSize;
                }
            }
            else
            {
                // With no resolved Scale and no StateIndicator, the stored LabelFontSize is used,
                // which is 10 unless it has been set.
                defaultFontSize = LabelFontSize;
            }

            return defaultFontSize;
        }

        /// <summary>
        /// Finds the scale this indicator refers to in the owning gauge. It returns null without a
        /// gauge or when no scale matches. Circular gauges search CircularScales and all other
        /// gauge types search LinearScales.
        /// </summary>
        internal Scale GetReferringScale()
        {
            if (Gauge == null)
                return null;

            Scale refScale = null;
            if (Gauge.Type == GaugeTypes.Circular)
            {
                // An empty ScaleName does not simply take the first scale: it takes the first
                // scale whose own Name is also empty, so an indicator with no ScaleName cannot
                // bind to a named scale.
                if (string.IsNullOrEmpty(ScaleName))
                {
                    List<CircularScale> scales = Gauge.CircularScales.Where(cs => string.IsNullOrEmpty(cs.Name)).ToList();
                    if (scales.Count > 0)
                        refScale = scales.First();
                }
                else
                {
                    // When several scales share the requested name, the first one in collection
                    // order wins.
                    var scales = Gauge.CircularScales.Where(cs => cs.Name == ScaleName);
                    if (scales.Count() > 0)
                        refScale = scales.First();
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ScaleName))
                {
                    List<LinearScale> scales = Gauge.LinearScales.Where(ls => string.IsNullOrEmpty(ls.Name)).ToList();
                    if (scales.Count > 0)
                        refScale = scales.First();
                }
                else
                {
                    var scales = Gauge.LinearScales.Where(ls => ls.Name == ScaleName);
                    if (scales.Count() > 0)
                        refScale = scales.First();
                }
            }
            return refScale;
        }

        #region Dependency Properties

        /// <summary>
        /// Identifies the HrefTarget dependency property
        /// </summary>
        public static readonly DependencyProperty HrefTargetProperty =
            DependencyProperty.Register("HrefTarget", typeof(HrefTargets), typeof(Indicator), new PropertyMetadata(HrefTargets._blank, OnHrefTargetChanged));

        /// <summary>
        /// Identifies the Href dependency property
        /// </summary>
        public static readonly DependencyProperty HrefProperty =
            DependencyProperty.Register("Href", typeof(string), typeof(Indicator), new PropertyMetadata(string.Empty, OnHrefChanged));

        /// <summary>
        /// Identifies the ScaleName dependency property
        /// </summary>
        public static readonly DependencyProperty ScaleNameProperty =
            DependencyProperty.Register("ScaleName", typeof(string), typeof(Indicator), new PropertyMetadata(string.Empty, OnScaleNamePropertyChanged));

        /// <summary>
        /// Identifies the Value dependency property
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Indicator), new PropertyMetadata(0.0, OnValuePropertyChanged));

        /// <summary>
        /// Identifies the DistanceFromScale dependency property
        /// </summary>
        public static readonly DependencyProperty DistanceFromScaleProperty =
            DependencyProperty.Register("DistanceFromScale", typeof(double), typeof(Indicator), new PropertyMetadata(0.0, OnDistanceFromScalePropertyChanged));

        /// <summary>
        /// Identifies the ValueFormatString dependency property
        /// </summary>
        public static readonly DependencyProperty ValueFormatStringProperty =
            DependencyProperty.Register("ValueFormatString", typeof(string), typeof(Indicator), new PropertyMetadata(string.Empty, OnValueFormatStringPropertyChanged));

        /// <summary>
        /// Identifies the LabelEnabled dependency property
        /// </summary>
        public static readonly DependencyProperty LabelEnabledProperty =
            DependencyProperty.Register("LabelEnabled", typeof(bool), typeof(Indicator), new PropertyMetadata(false, OnLabelEnabledPropertyChanged));

        /// <summary>
        /// Identifies the LabelText dependency property
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(Indicator), new PropertyMetadata(string.Empty, OnLabelTextPropertyChanged));

        /// <summary>
        /// Identifies the LabelFontSize dependency property
        /// </summary>
        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(double), typeof(Indicator), new PropertyMetadata(10.0, OnLabelFontSizePropertyChanged));

        /// <summary>
        /// Identifies the LabelFontColor dependency property
        /// </summary>
        public static readonly DependencyProperty LabelFontColorProperty =
            DependencyProperty.Register("LabelFontColor", typeof(Brush), typeof(Indicator), new PropertyMetadata(null, OnLabelFontColorPropertyChanged));

        /// <summary>
        /// Identifies the BorderThickness dependency property
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Indicator), new PropertyMetadata(new Thickness(0), null));

        /// <summary>
        /// Identifies the LabelFontStyle dependency property
        /// </summary>
        public static readonly DependencyProperty LabelFontStyleProperty =
            DependencyProperty.Register("LabelFontStyle", typeof(FontStyle), typeof(Indicator), new PropertyMetadata(FontStyle.Normal));

        /// <summary>
        /// Identifies the Placement dependency property
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register("Placement", typeof(PlacementTypes), typeof(Indicator), new PropertyMetadata(PlacementTypes.Center, OnPlacementPropertyChanged));

        /// <summary>
        /// Identifies the LabelFontFamily dependency property
        /// </summary>
        public static readonly DependencyProperty LabelFontFamilyProperty =
            DependencyProperty.Register("LabelFontFamily", typeof(FontFamily), typeof(Indicator), null);

        /// <summary>
        /// Identifies the LabelFontWeight dependency property
        /// </summary>
        public static readonly DependencyProperty LabelFontWeightProperty =
            DependencyProperty.Register("LabelFontWeight", typeof(FontWeight), typeof(Indicator), new PropertyMetadata(FontWeights.Normal));

        /// <summary>
        /// Identifies the LabelBackground dependency property
        /// </summary>
        public static readonly DependencyProperty LabelBackgroundProperty =
            DependencyProperty.Register("LabelBackground", typeof(Brush), typeof(Indicator), null);

        /// <summary>
        /// Identifies the LabelStyle dependency property
        /// </summary>
        public static readonly DependencyProperty LabelStyleProperty =
            DependencyProperty.Register("LabelStyle", typeof(LabelStyles), typeof(Indicator), new PropertyMetadata(LabelStyles.Outside, OnLabelStylePropertyChanged));

        /// <summary>
        /// Identifies the ShadowEnabled dependency property
        /// </summary>
        public static readonly DependencyProperty ShadowEnabledProperty =
            DependencyProperty.Register("ShadowEnabled", typeof(bool), typeof(Indicator), new PropertyMetadata(true, OnShadowEnabledPropertyChanged));
        #endregion Dependency Properties

        #region Property Changed Methods

        private static void OnDistanceFromScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callbacks are registered only for Indicator properties, so the cast always
            // yields the indicator whose property changed.
            var indicator = d as Indicator;
            indicator.SetIndicatorPosition();
        }

        private static void OnValueFormatStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            // The tooltip is re-parsed because the format string changed. When the gauge has its
            // own tooltip, the ToolTipText getter returns null, so the cache becomes "" (or null
            // while no Scale is resolved).
            indicator._parsedToolTipText = indicator.TextParser(indicator.ToolTipText);
            indicator.UpdateLabelPosition();
        }

        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            indicator.SetIndicatorPosition();
        }

        private static void OnScaleNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            // The Scale is re-resolved before the layout update, because layout and value clamping
            // read from Scale.
            indicator.Scale = indicator.GetReferringScale();

            indicator.UpdateIndicatorLayout();
        }

        private static void OnHrefTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;

            // The link is detached and then reattached with the current Href and the new target,
            // so the existing link takes on both values.
            indicator.DetachHref(indicator, indicator.Href, (HrefTargets)e.NewValue);
            indicator.AttachHref(indicator, indicator.Href, (HrefTargets)e.NewValue);
        }

        private static void OnHrefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;

            // The link is detached and reattached with the new Href and the current target.
            indicator.DetachHref(indicator, (string)e.NewValue, indicator.HrefTarget);
            indicator.AttachHref(indicator, (string)e.NewValue, indicator.HrefTarget);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            // Only the position is refreshed; the label is left alone by this callback.
            indicator.SetIndicatorPosition();
        }

        private static void OnLabelStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        private static void OnLabelFontSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;

            // A size of zero acts as a reset. Clearing _isFontSizeSet makes GetDefaultFontSize
            // compute the size from the layout again, even though the setter raised the flag just
            // before.
            if (e.NewValue != null && (double)e.NewValue != 0)
            {
                indicator.UpdateLabelPosition();
            }
            else
            {
                indicator._isFontSizeSet = false;
                indicator.UpdateLabelPosition();
            }
        }

        private static void OnLabelFontColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;

            // The new brush may be null; the hook receives it as is, and GetAutoFontColor treats
            // null as "choose automatically".
            indicator.UpdateLabelFontColor((Brush)e.NewValue);
        }

        private static void OnLabelEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        private static void OnLabelTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            indicator.UpdateLabelPosition();
        }

        private static void OnShadowEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as Indicator;
            // The hook handles both directions, adding the shadow when it is enabled and removing
            // it when it is disabled.
            indicator.ApplyOrRemoveShadow();
        }
        #endregion Property Changed Methods

        #region Internal Properties

        internal Storyboard Storyboard { get; set; }

        internal bool _isDefault = false;
        protected GaugeTypes _oldGaugeType;
        protected DefaultTemplates _oldDefaultTemplate;

        /// <summary>
        /// Caches the parsed tooltip that ParseToolTipText returns. It is written by the
        /// ValueFormatString and ToolTipText change callbacks and is null until the first write.
        /// </summary>
        internal string _parsedToolTipText;

        #endregion
    }
}
