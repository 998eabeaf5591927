/*
 * Draws a needle that turns around the center of a circular scale to point at the indicator's
 * value, with a round cap at the pivot and an optional text label above or below the cap.
 * OnApplyTemplate fetches the named template parts and hooks Loaded and SizeChanged, and both
 * events lead to UpdateNeedleLayout. That method sizes this control to its scale and then calls
 * SetIndicatorPosition, which sets the needle length, thickness, cap size and angle and applies
 * one RotateTransform shared by the needle and the cap. When the gauge animates, a Storyboard
 * sweeps from the previous value's angle. _oldValue carries the last value shown from one pass to
 * the next; NaN means nothing has been shown yet.
 */
namespace Visifire.Gauges
{
    #region Namespaces
    using Visifire.Gauges.Commons;
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;
    using System;
    #endregion

    /// <summary>
    /// The template is expected to supply these named parts; each is fetched with an as-cast, so a
    /// missing or wrongly typed part leaves its field null and the methods below check for null
    /// before using it.
    /// </summary>
    [TemplatePart(Name = "NeedleCanvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "LabelBorder", Type = typeof(Border))]
    [TemplatePart(Name = "NeedleShape", Type = typeof(Grid))]
    [TemplatePart(Name = "NeedleCap", Type = typeof(Grid))]
    [TemplatePart(Name = "LabelCanvas", Type = typeof(Canvas))]
    [TemplatePart(Name = "LabelTextBlock", Type = typeof(TextBlock))]
    public class NeedleIndicator : Indicator
    {
        #region Public Properties
        /// <summary>
        /// CapBackground DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CapBackgroundProperty =
            DependencyProperty.Register(
                "CapBackground",
                typeof(Brush),
                typeof(NeedleIndicator),
                null);

        /// <summary>
        /// CapBackground
        /// </summary>
        public Brush CapBackground
        {
            get
            {
                return (Brush)GetValue(CapBackgroundProperty);
            }

            set
            {
                SetValue(CapBackgroundProperty, value);
            }
        }

        /// <summary>
        /// CapBorderBrush DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CapBorderBrushProperty =
            DependencyProperty.Register(
                "CapBorderBrush",
                typeof(Brush),
                typeof(NeedleIndicator),
                null);

        /// <summary>
        /// CapBorderBrush
        /// </summary>
        public Brush CapBorderBrush
        {
            get
            {
                return (Brush)GetValue(CapBorderBrushProperty);
            }

            set
            {
                SetValue(CapBorderBrushProperty, value);
            }
        }

        /// <summary>
        /// CapBorderThickness DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CapBorderThicknessProperty =
            DependencyProperty.Register(
                "CapBorderThickness",
                typeof(double),
                typeof(NeedleIndicator),
                null);

        /// <summary>
        /// CapBorderThickness
        /// </summary>
        public double CapBorderThickness
        {
            get
            {
                return (double)GetValue(CapBorderThicknessProperty);
            }

            set
            {
                SetValue(CapBorderThicknessProperty, value);
            }
        }

        /// <summary>
        /// IndicatorWidth DependencyProperty
        /// </summary>
        public static readonly DependencyProperty IndicatorWidthProperty =
            DependencyProperty.Register(
                "IndicatorWidth",
                typeof(object),
                typeof(NeedleIndicator),
                new PropertyMetadata(null, OnIndicatorWidthPropertyChanged));

        /// <summary>
        /// IndicatorWidth
        /// </summary>
        public object IndicatorWidth
        {
            // Returns the stored value if one is set, otherwise a default fraction chosen by the
            // gauge's template. For example, with a CircularGaugeQuarterNEStyle gauge and nothing
            // stored, it returns 0.05; with any other template it returns 0.1; with no gauge it
            // returns 0.05.
            get
            {
                // Only a stored null counts as unset, so a stored 0 is returned as is and is not
                // replaced by a default.
                if (GetValue(IndicatorWidthProperty) != null)
                {
                    return GetValue(IndicatorWidthProperty);
                }
                else
                {
                    if (Gauge != null)
                    {
                        if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.05;
                        }

                        return 0.1;
                    }
                    else
                    {
                        return 0.05;
                    }
                }
            }

            // Assignments through this wrapper go through ObjectToDoubleConverter, so the stored
            // value is a double even when the caller passes another type. The property-changed
            // callback then repositions the needle.
            set
            {
                Commons.Converters.ObjectToDoubleConverter converter = new Commons.Converters.ObjectToDoubleConverter();

                double result = (double)converter.Convert(value, null, null, null);
                SetValue(IndicatorWidthProperty, result);
            }
        }

        /// <summary>
        /// CapWidth DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CapWidthProperty =
            DependencyProperty.Register(
                "CapWidth",
                typeof(object),
                typeof(NeedleIndicator),
                new PropertyMetadata(null, OnCapWidthPropertyChanged));

        /// <summary>
        /// CapWidth
        /// </summary>
        public object CapWidth
        {
            // Returns the same kind of template-based default as IndicatorWidth, with larger
            // numbers: 0.15 for half and quarter templates and 0.25 for other templates or when
            // there is no gauge.
            get
            {
                if (GetValue(CapWidthProperty) != null)
                {
                    return GetValue(CapWidthProperty);
                }
                else
                {
                    if (Gauge != null)
                    {
                        if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle
                           || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.15;
                        }

                        return 0.25;
                    }
                    else
                    {
                        return 0.25;
                    }
                }
            }

            // Stores the converted double, which raises OnCapWidthPropertyChanged; that callback
            // resizes and re-centers the cap directly.
            set
            {
                Commons.Converters.ObjectToDoubleConverter converter = new Commons.Converters.ObjectToDoubleConverter();

                double result = (double)converter.Convert(value, null, null, null);
                SetValue(CapWidthProperty, result);
            }
        }
        #endregion Public Properties

        #region Private Fields
        /// <summary>
        /// This part name has no TemplatePart attribute on the class, but it is fetched the same
        /// way as the others.
        /// </summary>
        private const string NeedleShapeAndCapCanvasName = "NeedleShapeAndCapCanvas";
        private const string NeedleCanvasName = "NeedleCanvas";
        private const string LabelCanvasName = "LabelCanvas";
        private const string LabelBorderName = "LabelBorder";
        private const string LabelTextBlockName = "LabelTextBlock";
        private const string NeedleShapeName = "NeedleShape";
        private const string NeedleCapName = "NeedleCap";

        /// <summary>
        /// Gates UpdateNeedleLayout: no layout is done until Loaded has fired, or until SizeChanged
        /// sees a gauge with no parent.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// The value the needle last showed, used as the starting point of the next animation. NaN
        /// until the first animated pass records a value.
        /// </summary>
        private double _oldValue;
        /// <summary>
        /// The Completed handler attached on the last animated pass. It is kept so that the next
        /// pass can detach it before attaching its own.
        /// </summary>
        private EventHandler<object> _storyboardCompletedHandler;
        private Canvas _needleShapeAndCapCanvas;

        /// <summary>
        /// Canvas for the needle
        /// </summary>
        private Canvas _needleCanvas;

        /// <summary>
        /// Canvas which contains the label
        /// </summary>
        private Canvas _labelCanvas;

        /// <summary>
        /// Label border
        /// </summary>
        private Border _labelBorder;

        /// <summary>
        /// Label TextBlock
        /// </summary>
        private TextBlock _labelTextBlock;

        /// <summary>
        /// Needle shape
        /// </summary>
        private Grid _needleShape;

        /// <summary>
        /// Needle Cap
        /// </summary>
        private Grid _needleCap;
        #endregion Private Fields

        #region Public Methods
        #region Constructor
        static NeedleIndicator()
        {
        }

        /// <summary>
        /// Creates a new instance of NeedleIndicator
        /// </summary>
        public NeedleIndicator()
        {
            // Points the platform at this type's default style, which provides the template whose
            // parts OnApplyTemplate looks up.
            DefaultStyleKey = typeof(NeedleIndicator);
            // NaN marks that no value has been shown yet, so the first animation sweeps from the
            // scale minimum.
            _oldValue = double.NaN;
        }

        /// <summary>
        /// Fetches the template parts and attaches the layout handlers.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Every part field is refetched on each template application, so references to
            // elements of an earlier template are replaced.
            _needleShapeAndCapCanvas = GetTemplateChild(NeedleShapeAndCapCanvasName) as Canvas;
            _needleCanvas = GetTemplateChild(NeedleCanvasName) as Canvas;
            _needleShape = GetTemplateChild(NeedleShapeName) as Grid;
            _needleCap = GetTemplateChild(NeedleCapName) as Grid;
            _labelCanvas = GetTemplateChild(LabelCanvasName) as Canvas;
            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;

            // A new template must wait for Loaded again before the needle is laid out.
            _isLoaded = false;

            // Removing each handler before adding it keeps exactly one subscription, even when the
            // template is applied more than once.
            this.Loaded -= NeedleIndicator_Loaded;
            this.Loaded += NeedleIndicator_Loaded;

            this.SizeChanged -= NeedleIndicator_SizeChanged;
            this.SizeChanged += NeedleIndicator_SizeChanged;
        }

        private void NeedleIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is where layout first becomes possible, so the flag is set before the layout
            // call that checks it.
            _isLoaded = true;
            UpdateNeedleLayout();
        }
        #endregion Constructor
        #endregion Public Methods

        #region Internal Methods
        /// <summary>
        /// Apply or Remove shadow
        /// </summary>
        internal override void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// Set Indicator Position
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            // Only circular gauges are handled. With no gauge at all the check passes and the code
            // below continues.
            if (Gauge != null && Gauge.Type != GaugeTypes.Circular)
            {
                return;
            }

            if (_needleShape != null && Scale != null)
            {
                // One Storyboard is created lazily and then reused by every later pass;
                // ApplyAnimation4CircularScale clears its children before refilling it.
                if (Storyboard == null)
                {
                    Storyboard = new Storyboard();
                }

                var cirScale = Scale as CircularScale;

                // The tooltip text is reparsed here because the value may have changed. The
                // tooltip and the label are hidden until the new position is known.
                _parsedToolTipText = TextParser(ToolTipText);
                Gauge._toolTip.Hide();

                if (_labelBorder != null)
                {
                    _labelBorder.Visibility = Visibility.Collapsed;
                }

                // Center.X and Center.Y are fractions of the scale's size; for example, a 300 by
                // 200 scale with Center (0.5, 0.5) puts the pivot at (150, 100). The radius is
                // half the smaller side, 100 in that example.
                var center = new Point(cirScale.ActualWidth * cirScale.Center.X, Scale.ActualHeight * cirScale.Center.Y);
                double radius = Math.Min(cirScale.ActualWidth, cirScale.ActualHeight) / 2;

                // Needle length starts as radius times the scale's Radius fraction and is then cut
                // or extended in steps, each step applied to the already changed width. For
                // example, with radius 100, Radius 0.9, ScaleThickness 0.1 and DistanceFromScale
                // 0.1, Inside gives 90, then 81, then 72.9.
                if (Placement == PlacementTypes.Inside)
                {
                    _needleShape.Width = radius * Convert.ToDouble(cirScale.Radius);
                    _needleShape.Width -= _needleShape.Width * Convert.ToDouble(cirScale.ScaleThickness);
                    _needleShape.Width -= _needleShape.Width * DistanceFromScale;
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    // With the same numbers, Outside gives 90 and then 90 plus 9, which is 99, so
                    // the tip reaches past the scale's radius.
                    _needleShape.Width = radius * Convert.ToDouble(cirScale.Radius);
                    _needleShape.Width += _needleShape.Width * DistanceFromScale;
                }
                else //Default is middle 
                {
                    // Middle removes half the scale thickness before the distance. With the same
                    // numbers this gives 90, then 85.5, then 76.95.
                    _needleShape.Width = radius * Convert.ToDouble(cirScale.Radius);
                    _needleShape.Width -= _needleShape.Width * Convert.ToDouble(cirScale.ScaleThickness) / 2;
                    _needleShape.Width -= _needleShape.Width * DistanceFromScale;
                }

                // The needle's thickness is its Height, because the grid lies horizontally before
                // rotation. Math.Max keeps it at least one pixel.
                _needleShape.Height = Math.Max(GetValueInPixel(Convert.ToDouble(IndicatorWidth), cirScale, cirScale.ActualWidth, cirScale.ActualHeight), 1);

                // The cap is square, and both sides get the same size with the same one-pixel
                // floor.
                _needleCap.Width = Math.Max(GetValueInPixel(Convert.ToDouble(CapWidth), cirScale, cirScale.ActualWidth, cirScale.ActualHeight), 1);
                _needleCap.Height = Math.Max(GetValueInPixel(Convert.ToDouble(CapWidth), cirScale, cirScale.ActualWidth, cirScale.ActualHeight), 1);

                double startAngleInRadian = Visifire.Gauges.Scale.GetRadians(cirScale.StartAngle);
                // The end angle is the start angle plus the sweep, so the needle's range runs from
                // StartAngle through SweepAngle.
                double endAngleInRadian = Visifire.Gauges.Scale.GetRadians(cirScale.StartAngle) + Visifire.Gauges.Scale.GetRadians(cirScale.SweepAngle);

                double angle = 0;
                // On a logarithmic scale the value is passed as its logarithm in LogarithmBase, to
                // match the scale's internal minimum and maximum.
                if (cirScale.Logarithmic)
                {
                    angle = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, cirScale.InternalScaleMinimum, cirScale.InternalScaleMaximum, Math.Log(InternalValue, cirScale.LogarithmBase));
                }
                else
                {
                    angle = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, cirScale.InternalScaleMinimum, cirScale.InternalScaleMaximum, InternalValue);
                }

                // Both cap coordinates subtract half its size, which centers the cap on the pivot.
                Canvas.SetLeft(_needleCap, center.X - _needleCap.Width / 2);
                Canvas.SetTop(_needleCap, center.Y - _needleCap.Height / 2);

                // The needle's left edge sits on the pivot and it is vertically centered there.
                // Together with RenderTransformOrigin (0, 0.5), this makes it rotate around the
                // gauge center and not around its own middle.
                Canvas.SetLeft(_needleShape, center.X);
                Canvas.SetTop(_needleShape, center.Y - _needleShape.Height / 2);

                double angleInDegree = Graphics.GetAngleInDegree(angle);
                // RotateTransform.Angle takes degrees, so the computed angle is converted before
                // it is assigned.
                RotateTransform transform = new RotateTransform();
                transform.Angle = angleInDegree;

                _needleShape.RenderTransformOrigin = new Point(0, 0.5);
                _needleShape.RenderTransform = transform;

                _needleCap.RenderTransformOrigin = new Point(0.5, 0.5);
                // The cap shares the needle's transform object, so any later change to
                // transform.Angle, such as the one in the Completed handler, turns both together.
                _needleCap.RenderTransform = transform;

                if (Gauge.AnimationEnabled)
                {
                    // On the first animated pass, the shared transform is set back to the scale
                    // minimum's angle, so the needle starts there and the storyboard can sweep it
                    // up to the value.
                    if (double.IsNaN(_oldValue))
                    {
                        double startAngle;
                        if (cirScale.Logarithmic)
                        {
                            startAngle = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, cirScale.InternalScaleMinimum, cirScale.InternalScaleMaximum, Math.Log(Convert.ToDouble(cirScale.Minimum), cirScale.LogarithmBase));
                        }
                        else
                        {
                            startAngle = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, cirScale.InternalScaleMinimum, cirScale.InternalScaleMaximum, Convert.ToDouble(cirScale.Minimum));
                        }

                        transform.Angle = Graphics.GetAngleInDegree(startAngle);
                    }
                    else
                    {
                        // On later passes the label is shown at once and is not faded in.
                        _labelBorder.Opacity = 1;
                    }

                    // The handler removes itself on Completed, so it runs once per call. A pass
                    // whose storyboard does not begin leaves its handler attached, so the one
                    // from the previous pass is removed first; handlers do not pile up on the
                    // reused Storyboard. When it runs, it snaps the transform to the final angle
                    // and shows the label.
                    Storyboard.Completed -= _storyboardCompletedHandler;
                    // del is declared before it is assigned so the lambda can refer to itself and
                    // detach itself. It captures this pass's transform and final angle.
                    EventHandler<object> del = null;
                    del = (a, b) =>
                        {
                            transform.Angle = angleInDegree;
                            _labelBorder.Opacity = 1;
                            Storyboard.Completed -= del;
                        };

                    Storyboard.Completed += del;
                    _storyboardCompletedHandler = del;
                    // This is called after the Completed handler is attached, so the handler is in
                    // place before the storyboard can begin.
                    ApplyAnimation4CircularScale(cirScale, angleInDegree, startAngleInRadian, endAngleInRadian, radius, center);
                }

                // These bounds are recorded after ApplyAnimation4CircularScale has compared
                // against them, so the next pass compares with this pass's bounds.
                _oldScaleMinimumUsed4Animation = Scale.InternalScaleMinimum;
                _oldScaleMaximumUsed4Animation = Scale.InternalScaleMaximum;

                if (_labelBorder != null && _labelTextBlock != null)
                {
                    if (LabelEnabled)
                    {
                        _labelBorder.Visibility = Visibility.Visible;

                        _labelTextBlock.Text = TextParser(LabelText);

                        _labelTextBlock.Foreground = GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                        _labelTextBlock.FontSize = GetDefaultFontSize();
                        // Measuring with an unbounded size fills DesiredSize, which PositionLabel
                        // reads to center the label and to place it above or below the cap.
                        _labelTextBlock.Measure(new Size(double.MaxValue, double.MaxValue));
                        _labelBorder.Measure(new Size(double.MaxValue, double.MaxValue));
                        PositionLabel(center);
                    }
                    else
                    {
                        _labelBorder.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Update Label Position
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            // Refreshes only the label's text, font size and position. The needle and the
            // foreground are left alone, so it is cheaper than SetIndicatorPosition.
            if (Scale != null && _labelBorder != null && _labelTextBlock != null)
            {
                if (LabelEnabled)
                {
                    _labelBorder.Visibility = Visibility.Visible;
                    var cirScale = Scale as CircularScale;
                    // The label is already made visible before this check, so a scale that is not
                    // circular leaves it visible at its old position.
                    if (cirScale == null)
                    {
                        return;
                    }

                    var center = new Point(cirScale.ActualWidth * cirScale.Center.X, Scale.ActualHeight * cirScale.Center.Y);

                    _labelTextBlock.Text = TextParser(LabelText);
                    _labelTextBlock.FontSize = GetDefaultFontSize();
                    _labelTextBlock.Measure(new Size(double.MaxValue, double.MaxValue));
                    _labelBorder.Measure(new Size(double.MaxValue, double.MaxValue));
                    PositionLabel(center);
                }
                else
                {
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Stop current animation
        /// </summary>
        internal override void StopCurrentAnimation()
        {
            // Stop returns the storyboard's animations to their state before it began; the stored
            // handler is still attached afterward.
            if (Storyboard != null)
            {
                Storyboard.Stop();
            }
        }

        /// <summary>
        /// Update Label Font Color
        /// </summary>
        /// <param name="fontColor">Font Color to apply</param>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            // Label Indicator
            if (_labelTextBlock != null)
            {
                // An explicit brush wins. Passing null falls back to a color worked out from the
                // gauge background, the label background and LabelFontColor.
                if (fontColor != null)
                {
                    _labelTextBlock.Foreground = fontColor;
                }
                else
                {
                    _labelTextBlock.Foreground = GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                }
            }
        }

        /// <summary>
        /// Called to update indicator layout
        /// </summary>
        internal override void UpdateIndicatorLayout()
        {
            UpdateNeedleLayout();
        }
        #endregion Internal Methods

        #region Private Methods
        #region Event Handlers
        /// <summary>
        /// The notification flag is cleared while UpdateNeedleLayout resizes this control and set
        /// again afterward; the handler ignores SizeChanged while it is cleared.
        /// </summary>
        private void NeedleIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_isNotificationEnabled)
            {
                // A gauge with no parent is treated as loaded here, so its needle is laid out on a
                // size change without waiting for Loaded.
                if (Gauge != null && Gauge.Parent == null)
                {
                    _isLoaded = true;
                }

                UpdateNeedleLayout();
            }
        }
        #endregion Event Handlers

        #region Helper Methods
        /// <summary>
        /// Update needle layout
        /// </summary>
        private void UpdateNeedleLayout()
        {
            // Layout needs a loaded control, a gauge and both needle parts; if any is missing,
            // nothing changes, including _oldValue.
            if (!_isLoaded || Gauge == null || _needleShape == null || _needleCap == null)
            {
                return;
            }

            if (Gauge.Type == GaugeTypes.Circular)
            {
                // A single default scale whose grid has not been built yet cannot give sizes, so
                // layout waits for a later pass.
                if (Gauge.CircularScales.Count == 1 && Gauge.CircularScales[0]._isDefault && Gauge.CircularScales[0]._scaleGrid == null)
                {
                    return;
                }

                if (Scale == null)
                {
                    // The scale is looked up only once; later passes reuse the stored Scale.
                    Scale = GetReferringScale();
                }

                if (Scale != null)
                {
                    // This control is sized and capped to the scale's actual size, so the canvas
                    // coordinates computed from the scale's center match this control's own.
                    Width = Scale.ActualWidth;
                    Height = Scale.ActualHeight;
                    this.MaxWidth = Scale.ActualWidth;
                    this.MaxHeight = Scale.ActualHeight;
                    _isNotificationEnabled = false;

                    Visibility = Visibility.Visible;

                    {
                        // Every direct child of the needle grid is made visible, whatever its
                        // earlier state.
                        for (int index = 0; index < VisualTreeHelper.GetChildrenCount(_needleShape); index++)
                        {
                            FrameworkElement element = VisualTreeHelper.GetChild(_needleShape, index) as FrameworkElement;
                            if (element != null)
                            {
                                element.Visibility = Visibility.Visible;
                            }
                        }
                    }

                    SetIndicatorPosition();
                    _isNotificationEnabled = true;
                    // The circular path returns here, so it skips the _oldValue update below; on
                    // this path, only ApplyAnimation4CircularScale changes _oldValue.
                    return;
                }
                else
                {
                    Visibility = Visibility.Collapsed;
                    // A circular gauge with no matching scale is collapsed first and then reported
                    // by throwing, with the ScaleName in the message.
                    throw new Exception("There is no Scale present associated with the Gauge's Type and NeedleIndicator with ScaleName " + ScaleName);
                }
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }

            // Reached only for gauges that are not circular: the needle stays hidden, and the
            // current value is recorded as if it had been shown.
            _oldValue = InternalValue;
        }

        private void ApplyAnimation4CircularScale(CircularScale scale, double angleInDegree, double minValInRadian, double maxValueInRadian, double radius, Point center)
        {
            // A pass that repeats the last value builds no animation, so re-layouts on resize do
            // not replay the sweep.
            if (_oldValue != InternalValue)
            {
                double oldValue;
                // With no previous value, the sweep starts from the scale minimum, which matches
                // the start angle set on the transform in SetIndicatorPosition.
                if (double.IsNaN(_oldValue))
                {
                    oldValue = Convert.ToDouble(scale.Minimum);
                }
                else
                {
                    oldValue = _oldValue;
                }

                double prevAngle = 0;
                if (scale.Logarithmic)
                {
                    prevAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(oldValue, scale.LogarithmBase));
                }
                else
                {
                    prevAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, oldValue);
                }

                double prevAngleInDegree = Graphics.GetAngleInDegree(prevAngle);

                // Stopping and clearing before adding new animations keeps only this pass's
                // animations on the reused Storyboard.
                Storyboard.Stop();
                Storyboard.Children.Clear();

                // Only the first sweep takes 0.5. Later changes pass a duration of 0, so the
                // needle jumps to the new angle.
                double animationDuration = 0.5;

                if (double.IsNaN(_oldValue))
                {
                    AnimationHelper.ApplyAnimation4Needle(this, _needleShape, Storyboard, prevAngleInDegree, angleInDegree, animationDuration, 1);
                }
                else
                {
                    AnimationHelper.ApplyAnimation4Needle(this, _needleShape, Storyboard, prevAngleInDegree, angleInDegree, 0, 1);
                }

                if (LabelEnabled)
                {
                    if (double.IsNaN(_oldValue))
                    {
                        // On the first pass, the label starts invisible and is faded in by the
                        // same storyboard over the same duration.
                        _labelBorder.Opacity = 0;
                        AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, animationDuration, 1, 0, 1);
                    }
                    else
                    {
                        _labelBorder.Opacity = 1;
                    }
                }

                // The storyboard begins only when no bounds have been recorded yet (both NaN) or
                // when the scale's bounds match those of the last pass. If the range has changed,
                // the new animations are built but not started.
                if ((double.IsNaN(_oldScaleMinimumUsed4Animation) && double.IsNaN(_oldScaleMaximumUsed4Animation)) ||
                    (_oldScaleMinimumUsed4Animation == Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == Scale.InternalScaleMaximum))
                {
                    Storyboard.Begin();
                }

                // The value is recorded even when the storyboard was not started, so the next
                // change animates from this value.
                _oldValue = InternalValue;
            }
        }

        /// <summary>
        /// Centers the label horizontally on the pivot and places it beside the cap. For example,
        /// with center (150, 150), a cap 30 high and a label 40 by 20, Outside gives left 130 and
        /// top 115, just above the cap; any other style gives top 165, just below it.
        /// </summary>
        private void PositionLabel(Point center)
        {
            if (_labelBorder != null && _needleCap != null)
            {
                if (LabelStyle == LabelStyles.Outside)
                {
                    Canvas.SetLeft(_labelBorder, center.X - _labelBorder.DesiredSize.Width / 2);
                    Canvas.SetTop(_labelBorder, center.Y - _needleCap.Height / 2 - _labelBorder.DesiredSize.Height);
                }
                else
                {
                    Canvas.SetLeft(_labelBorder, center.X - _labelBorder.DesiredSize.Width / 2);
                    Canvas.SetTop(_labelBorder, center.Y + _needleCap.Height / 2);
                }
            }
        }
        #endregion Helper Methods

        #region Property Change Callback Functions
        /// <summary>
        /// Any change to IndicatorWidth reruns the whole positioning, which also recalculates the
        /// angle and may animate.
        /// </summary>
        private static void OnIndicatorWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NeedleIndicator ni = d as NeedleIndicator;
            ni.SetIndicatorPosition();
        }

        /// <summary>
        /// Resizes and re-centers only the cap and then moves the label to match the new cap
        /// height. Unlike SetIndicatorPosition, the size is not held to at least one pixel.
        /// </summary>
        private static void OnCapWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NeedleIndicator ni = d as NeedleIndicator;
            double newWidth = 0;
            // When CapWidth is cleared, this callback resizes the cap using the getter's defaults:
            // 0.15 for half and quarter templates and 0.25 otherwise.
            if (e.NewValue == null)
            {
                if (ni.Gauge != null)
                {
                    if (ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle
                          || ni.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        newWidth = 0.15;
                    }
                    else
                    {
                        newWidth = 0.25;
                    }
                }
                else
                {
                    newWidth = 0.25;
                }
            }
            else
            {
                // A stored value is converted directly. When the change comes through the CapWidth
                // setter, the value is already a double.
                newWidth = Convert.ToDouble(e.NewValue);
            }

            if (ni._needleCap != null && ni.Scale != null)
            {
                var cirScale = ni.Scale as CircularScale;
                {
                    double length = ni.GetValueInPixel(newWidth, cirScale, cirScale.ActualWidth, cirScale.ActualHeight);

                    ni._needleCap.Width = length;
                    ni._needleCap.Height = length;

                    // The center is recomputed with the same fractional formula used by
                    // SetIndicatorPosition, so the resized cap stays on the needle's pivot.
                    var center = new Point(cirScale.ActualWidth * cirScale.Center.X, cirScale.ActualHeight * cirScale.Center.Y);

                    Canvas.SetLeft(ni._needleCap, center.X - ni._needleCap.Width / 2);
                    Canvas.SetTop(ni._needleCap, center.Y - ni._needleCap.Height / 2);
                    // The label's vertical offset depends on the cap height, so it is repositioned
                    // after every cap resize.
                    ni.PositionLabel(center);
                }
            }
        }
        #endregion Property Change Callback Functions
        #endregion Private Methods
    }
}
