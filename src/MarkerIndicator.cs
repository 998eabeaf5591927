/*
 * Places and animates one marker shape, with an optional text label, on a gauge's linear or
 * circular scale. OnApplyTemplate collects the template parts and hooks Loaded and SizeChanged.
 * Both events lead to UpdateMarkerLayout, which sizes the control to its scale, shows the chosen
 * shape and calls SetIndicatorPosition. That method branches to a circular or a linear routine.
 * The routine turns InternalValue into a pixel or an angle, stores label anchors in
 * LabelPositionInside and LabelPositionOutside, and calls PositionLabel. When the gauge animates,
 * the shared Storyboard moves the marker from _oldValue (or from the scale minimum on the first
 * run), and a self-removing Completed handler snaps it to the final spot.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Windows.UI.Xaml.Media.Animation;
using Visifire.Gauges.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// The MarkerIndicator is marker shape.<br/>  
    /// Shapes available by default in different templates are Diamond, Triangle and Cross. <br/> 
    /// Different shapes available in different templates 
    /// </summary> 
    [TemplatePartAttribute(Name = "LabelCanvas", Type = typeof(Canvas))]
    [TemplatePartAttribute(Name = "DiamondShape", Type = typeof(Shape))]
    [TemplatePartAttribute(Name = "MarkerShape", Type = typeof(Grid))]
    [TemplatePartAttribute(Name = "TriangleShape", Type = typeof(Shape))]
    [TemplatePartAttribute(Name = "CrossShape", Type = typeof(Shape))]
    [TemplatePartAttribute(Name = "LabelTextBlock", Type = typeof(TextBlock))]
    [TemplatePartAttribute(Name = "CircleShape", Type = typeof(Shape))]
    [TemplatePartAttribute(Name = "LabelBorder", Type = typeof(Border))]
    public class MarkerIndicator : Indicator
    {
        #region Internal Properties

        /// <summary>
        /// Anchor for a label on the outer side of the marker. The linear and circular layout
        /// methods write it, and PositionLabel reads it and offsets it by the label's measured
        /// size. On a vertical linear scale it is the anchor for both label styles.
        /// </summary>
        internal Point LabelPositionOutside
        {
            get;
            set;
        }

        /// <summary>
        /// Anchor for the inner label side. It is set only by the horizontal linear branch,
        /// ReCalculateLabelPosition and the circular layout. PositionLabel reads it for circular
        /// inside labels and for the outside label style of a horizontal scale.
        /// </summary>
        internal Point LabelPositionInside
        {
            get;
            set;
        }

        #endregion

        #region Public variables

        #region Private members

        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate. MarkerShapeName is also the
        /// name under which MarkerShapeProperty is registered.
        /// </summary>
        private const string MarkerShapeName = "MarkerShape";
        private const string TriangleShapeName = "TriangleShape";
        private const string DiamondShapeName = "DiamondShape";
        private const string CircleShapeName = "CircleShape";
        private const string CrossShapeName = "CrossShape";
        private const string LineShapeName = "LineShape";
        private const string LabelCanvasName = "LabelCanvas";
        private const string LabelBorderName = "LabelBorder";
        private const string LabelTextBlockName = "LabelTextBlock";

        #endregion Private members

        /// <summary>
        /// Selects which shape part of the template is visible, and defaults to Triangle. A change
        /// only toggles visibility through OnShapeChanged and does not recompute the position. The
        /// circular layout still reads it, because a triangle with Inside placement is rotated
        /// differently from every other shape.
        /// </summary>
        public static readonly DependencyProperty MarkerShapeProperty = DependencyProperty.Register(MarkerShapeName, typeof(Shapes), typeof(MarkerIndicator),
                                                                                      new PropertyMetadata(Shapes.Triangle, new PropertyChangedCallback(OnMarkerShapePropertyChanged)));
        public Shapes MarkerShape
        {
            get
            {
                return (Shapes)GetValue(MarkerShapeProperty);
            }
            set
            {
                SetValue(MarkerShapeProperty, value);
            }
        }

        /// <summary>
        /// Marker thickness. GetValueInPixel converts it and the result becomes the marker grid's
        /// Height, with a floor of 1 pixel. It defaults to NaN, and each change reruns
        /// SetIndicatorPosition.
        /// </summary>
        public static readonly DependencyProperty IndicatorWidthProperty = DependencyProperty.Register("IndicatorWidth", typeof(double), typeof(MarkerIndicator),
                                                                                      new PropertyMetadata(double.NaN, new PropertyChangedCallback(OnIndicatorWidthPropertyChanged)));
        public double IndicatorWidth
        {
            get
            {
                return (double)GetValue(IndicatorWidthProperty);
            }
            set
            {
                SetValue(IndicatorWidthProperty, value);
            }
        }

        /// <summary>
        /// Marker length, converted the same way and applied to the marker grid's Width, also with
        /// a floor of 1 pixel. It defaults to NaN, and each change reruns SetIndicatorPosition.
        /// </summary>
        public static readonly DependencyProperty IndicatorLengthProperty = DependencyProperty.Register("IndicatorLength", typeof(double), typeof(MarkerIndicator),
                                                                                      new PropertyMetadata(double.NaN, new PropertyChangedCallback(OnIndicatorLengthPropertyChanged)));

        public double IndicatorLength
        {
            get
            {
                return (double)GetValue(IndicatorLengthProperty);
            }
            set
            {
                SetValue(IndicatorLengthProperty, value);
            }
        }

        #endregion Public variables

        #region Private Variables

        /// <summary>
        /// Set by the Loaded handler, or by SizeChanged when the gauge has no parent.
        /// UpdateMarkerLayout does nothing while it is false, and OnApplyTemplate resets it.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Value the marker was last animated to. NaN marks the first run, which animates from the
        /// scale minimum and fades the label in. Once an animation method has run it holds
        /// InternalValue, so a later call with the same value skips animation.
        /// </summary>
        private double _oldValue;
        /// <summary>
        /// Grid that holds all the shape parts. It is the element that gets sized, positioned and
        /// rotated, and the layout entry points return early while it is null.
        /// </summary>
        private Grid _markerShape;
        private Shape _triangleShape = null;
        private Shape _diamondShape = null;
        private Shape _circleShape = null;
        private Shape _crossShape = null;
        private Shape _lineShape = null;
        /// <summary>
        /// Label parts, filled in OnApplyTemplate and null when the template lacks them. The canvas
        /// is used only to receive a clip on circular gauges.
        /// </summary>
        private Canvas _labelCanvas = null;
        private Border _labelBorder = null;
        private TextBlock _labelTextBlock = null;

        #endregion Private Variables

        /// <summary>
        /// Creates a new instance of MarkerIndicator
        /// </summary>
        public MarkerIndicator() 
        {      
            // Picks the style keyed to this type; that style supplies the template whose parts
            // OnApplyTemplate looks up.
            DefaultStyleKey = typeof(MarkerIndicator);
            // Starts as NaN rather than 0, so the first layout counts as having no earlier value
            // to animate from.
            _oldValue = double.NaN;
        }

        #region Public Methods

        /// <summary>
        /// The ApplyTemplate method is invoked when a tree changes and template expansion occurs.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // FindElement results are cast with 'as', so a part that is absent or of another type
            // leaves its field null.
            _markerShape = HelperMethods.FindElement(this, MarkerShapeName) as Grid;
            _triangleShape = HelperMethods.FindElement(this, TriangleShapeName) as Shape;
            _diamondShape = HelperMethods.FindElement(this, DiamondShapeName) as Shape;
            _circleShape = HelperMethods.FindElement(this, CircleShapeName) as Shape;
            _crossShape = HelperMethods.FindElement(this, CrossShapeName) as Shape;
            _lineShape = HelperMethods.FindElement(this, LineShapeName) as Shape;
            _labelCanvas = HelperMethods.FindElement(this, LabelCanvasName) as Canvas;
            _labelBorder = HelperMethods.FindElement(this, LabelBorderName) as Border;
            _labelTextBlock = HelperMethods.FindElement(this, LabelTextBlockName) as TextBlock;

            // Resetting the flag makes UpdateMarkerLayout wait, after each template change, for
            // the next Loaded or for a SizeChanged on a gauge with no parent.
            _isLoaded = false;

            // Removing before adding keeps a single subscription when the template is applied more
            // than once.
            this.Loaded -= MarkerIndicator_Loaded;
            this.Loaded += MarkerIndicator_Loaded;

            this.SizeChanged -= MarkerIndicator_SizeChanged;
            this.SizeChanged += MarkerIndicator_SizeChanged;
        }

        #endregion Public Methods

        #region MarkerIndicator Event Handlers

        /// <summary>
        /// The first point at which layout is allowed: the control is marked loaded and laid out
        /// straight away.
        /// </summary>
        private void MarkerIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true;
            UpdateMarkerLayout();
        }

        #endregion

        #region Private/Internal Methods

        #region Implementation of Abstract Methods

        /// <summary>
        /// Shadow has no effect on this indicator, so the override does nothing.
        /// </summary>
        internal override void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// Needs both the marker grid and a resolved Scale, or nothing happens. The shared
        /// Storyboard is created on first use because the layout routines attach Completed handlers
        /// and animations to it.
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            // Calculates the pixel value corresponding to the indicator's value

            if (_markerShape != null && Scale != null)
            {
                // The tooltip text is parsed again and any shown tooltip is hidden, since the
                // value it reports may change with the new position.
                _parsedToolTipText = TextParser(ToolTipText);
                Gauge._toolTip.Hide();

                if (Gauge.Type == GaugeTypes.Circular) // Circular Gauge
                {
                    CircularScale scale = Scale as CircularScale;

                    if (Storyboard == null)
                        Storyboard = new Storyboard();

                    CalculateAndSetIndicatorPosition4CircularScale(scale);

                    // The clip keeps labels inside the drawing area. For quarter templates it is a
                    // square whose side is the smaller scale dimension: a 300 by 200 scale gives a
                    // 200 by 200 clip at the canvas origin. Other circular templates clip to the
                    // whole gauge.
                    if (_labelCanvas != null)
                    {
                        RectangleGeometry rg = new RectangleGeometry();

                        //Setting Clip on LabelCanvas (TemplatePart(Name = LabelCanvas, Type = typeof(Canvas)) to restrict label bounds
                        if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            double width = Scale.ActualWidth;
                            double height = Scale.ActualHeight;

                            double radius = Math.Min(width, height) / 2;

                            rg.Rect = new Rect(0, 0, radius * 2, radius * 2);
                        }
                        else
                        {
                             rg.Rect = new Rect(0, 0, Gauge.ActualWidth, Gauge.ActualHeight);
                        }

                        _labelCanvas.Clip = rg;
                    }
                }

                else // Linear Gauge
                {
                    // Caluclate and get the pixel value of current indicator value
                    LinearScale scale = Scale as LinearScale;

                    if (Storyboard == null)
                        Storyboard = new Storyboard();

                    // Linear gauges get no clip on the label canvas.
                    CalculateAndSetIndicatorPosition4LinearScale(scale);
                }


            }
        }       

        /// <summary>
        /// Refreshes the label text and measures it before positioning, because PositionLabel
        /// centres the label using DesiredSize. A horizontal linear scale first recomputes the anchor
        /// points.
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            if (Scale != null && _labelBorder != null && _labelTextBlock != null)
            {
                if (!LabelEnabled)
                {
                    // With labels disabled only the border is collapsed. The stored anchors are
                    // left as they are.
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _labelBorder.Visibility = Visibility.Visible;

                    _labelTextBlock.Text = TextParser(LabelText);
                    _labelTextBlock.FontSize = GetDefaultFontSize();

                    // Both the text and its border are measured with unbounded space, so
                    // DesiredSize holds the label's natural size for centring.
                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    #region Recalculate Label Position of Linear Gauge
                    if (Gauge.Type == GaugeTypes.Linear)
                    {
                        // Vertical scales keep their stored anchors. Only horizontal ones
                        // recompute them here, because their anchors depend on placement and label
                        // style offsets.
                        if ((Scale as LinearScale).Orientation == Orientation.Horizontal)
                        {
                            ReCalculateLabelPosition(Scale as LinearScale);
                        }
                    }
                    #endregion
                    if (Gauge.Type == GaugeTypes.Circular)
                    {
                        PositionLabel(true);
                    }
                    else
                    {
                        PositionLabel(false);
                    }
                }
            }
        }

        /// <summary>
        /// A null brush falls back to an automatic colour derived from the gauge background, the
        /// label background and LabelFontColor.
        /// </summary>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            if (_labelTextBlock != null)
            {
                if (fontColor != null)
                    _labelTextBlock.Foreground = fontColor;
                else
                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
            }
        }

        /// <summary>
        /// Stops the shared storyboard but keeps its children. The next animation run clears them
        /// before adding new ones.
        /// </summary>
        internal override void StopCurrentAnimation()
        {
            if (Storyboard != null)
                Storyboard.Stop();
        }

        internal override void UpdateIndicatorLayout()
        {
            UpdateMarkerLayout();
        }

        #endregion

        #region Shape Methods

        /// <summary>
        /// Shows only the part that matches MarkerShape and collapses every other shape part. Parts
        /// missing from the template are skipped, and a value with no matching part leaves all
        /// shapes collapsed.
        /// </summary>
        private void OnShapeChanged()
        {            
            if (_triangleShape != null)
                _triangleShape.Visibility = (MarkerShape == Shapes.Triangle) ? Visibility.Visible : Visibility.Collapsed;

            if (_diamondShape != null)
                _diamondShape.Visibility = (MarkerShape == Shapes.Diamond) ? Visibility.Visible : Visibility.Collapsed;

            if (_circleShape != null)
                _circleShape.Visibility = (MarkerShape == Shapes.Circle) ? Visibility.Visible : Visibility.Collapsed;

            if (_crossShape != null)
                _crossShape.Visibility = (MarkerShape == Shapes.Cross) ? Visibility.Visible : Visibility.Collapsed;

            if (_lineShape != null)
                _lineShape.Visibility = (MarkerShape == Shapes.Line) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Linear Gauge Related methods

        /// <summary>
        /// Layout for a linear scale. A zero-sized scale returns before anything changes, so an
        /// unmeasured scale leaves the marker where it was. The vertical branch moves along Y with
        /// x1 fixed and the horizontal branch moves along X with y1 fixed. Both finish by recording
        /// the scale range used for animation.
        /// </summary>
        private void CalculateAndSetIndicatorPosition4LinearScale(LinearScale scale)
        {
            #region Set The width and height of marker
            if (scale.ActualWidth == 0 || scale.ActualHeight == 0)
                return;

            // IndicatorLength sets Width and IndicatorWidth sets Height, both before any rotation.
            // Math.Max keeps a 1-pixel minimum, so a converted size of 0.4 becomes 1.
            _markerShape.Width = Math.Max(GetValueInPixel(IndicatorLength, scale, scale.ActualWidth, scale.ActualHeight), 1.0);
            _markerShape.Height = Math.Max(GetValueInPixel(IndicatorWidth, scale, scale.ActualWidth, scale.ActualHeight), 1.0);
            #endregion Set The width and height of marker

            // Scale.Position is a fraction of the scale's size: a 200-pixel-wide scale with
            // Position.X 0.5 gives scalePosX 100.
            double scalePosX = scale.ActualWidth * scale.Position.X;
            double scalePosY = scale.ActualHeight * scale.Position.Y;

            #region If scale is Vertical
            if (scale.Orientation == Orientation.Vertical)
            {
                // A non-zero position has the start margin added, measured against this control's
                // ActualHeight. A zero position is replaced by the start margin alone, measured
                // against the scale's height.
                if (scalePosY != 0)
                {
                    scalePosY += ActualHeight * scale.StartMargin;
                }
                else
                    scalePosY = scale.ActualHeight * scale.StartMargin;

                // y2 is the pixel at the far end of the value range: a 300-pixel scale with
                // EndMargin 0.1 gives 270. It is passed to ValueToPixelPosition as the first bound
                // and scalePosY as the second.
                double y2 = scale.ActualHeight - (scale.ActualHeight * scale.EndMargin);

                #region If scale is Thermometer LinearScale adjust values

                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    // The bulb takes space at the end of the range. With ActualWidth 40 and
                    // ThermometerBulbSize 0.5, rectR is 10 and y2 moves back by 20, then by half
                    // the control's height times ThermometerBulbOffset.
                    double rectR = ActualWidth / 2 * scale.ThermometerBulbSize;

                    y2 = y2 - (rectR * 2);

                    double offset = ActualHeight / 2 * scale.ThermometerBulbOffset;
                    y2 = y2 - offset;
                }
                #endregion

                #region Calclate x1
                // Thickness is a fraction of half the scale width: width 80 with ScaleThickness
                // 0.5 gives 20.
                double scaleThickness = scale.ActualWidth / 2 * Convert.ToDouble(scale.ScaleThickness);

                // Inside moves right past half the thickness, grows by DistanceFromScale as a
                // fraction of the position, then adds half the marker width. From 100, with
                // thickness 20, DistanceFromScale 0.1 and width 10, this gives 110, 121, then 126.
                // Outside mirrors it to the left and gives 90, 81, then 76. Center only applies
                // the distance factor.
                if (Placement == PlacementTypes.Inside)
                {
                    scalePosX += scaleThickness / 2;
                    scalePosX = scalePosX + (scalePosX * DistanceFromScale);
                    scalePosX += _markerShape.Width / 2;
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    scalePosX -= scaleThickness / 2;
                    scalePosX -= scalePosX * DistanceFromScale;
                    scalePosX -= _markerShape.Width / 2;
                }
                else
                {
                    scalePosX = scalePosX + (scalePosX * DistanceFromScale);
                }
                #endregion

                double x1 = scalePosX;

                #region Calculate Pixel Value
                double pixel;

                // Logarithmic scales pass the logarithm of the value, so the value must be
                // positive for a finite result. Math.Log gives negative infinity for 0 and NaN for
                // a negative number.
                if (scale.Logarithmic)
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                }
                else
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                }
                #endregion

                // Centres the marker box on x1 and on the value pixel.
                _markerShape.SetValue(Canvas.LeftProperty, (x1 - _markerShape.Width / 2)); // left
                _markerShape.SetValue(Canvas.TopProperty, (pixel - _markerShape.Height / 2)); // Top

                #region  MarkerShape Position and label position

                RotateTransform rt = new RotateTransform();
                rt.Angle = 180.0; // Because marker is a triangle which has to be up side down

                // Rotation happens about the grid's centre, so turning the shape does not move its
                // box. Inside placement flips it 180 degrees and the other placements leave it
                // unrotated.
                _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);

                if (Placement == PlacementTypes.Inside)
                {
                    rt.Angle = 180.0;
                }
                else
                {
                    rt.Angle = 0.0;
                }

                _markerShape.RenderTransform = rt;

               
                    #region Position label and set label Text and Color

                    if (_labelBorder != null && _labelTextBlock != null)
                    {
                        // The label anchor uses the same value pixel as the marker. Its X is the
                        // marker's left edge (scalePosX minus half the width), which PositionLabel
                        // offsets further by the label size.
                        double x = scalePosX;
                        double labelCanvasTop;

                        if (scale.Logarithmic)
                        {
                            labelCanvasTop = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                        }
                        else
                        {
                            labelCanvasTop = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                        }

                        LabelPositionOutside = new Point(x - (_markerShape.Width / 2), labelCanvasTop);

                        if (LabelEnabled)
                        {
                            _labelBorder.Visibility = Visibility.Visible;

                            _labelTextBlock.Text = TextParser(LabelText);
                            _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                            _labelTextBlock.FontSize = GetDefaultFontSize();
                            // Text and font are set before measuring, so the DesiredSize that
                            // PositionLabel uses matches the new text.
                            _labelTextBlock.UpdateLayout();

                            _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));


                            PositionLabel(false);
                        }
                        else
                        {
                            _labelBorder.Visibility = Visibility.Collapsed;
                        }
                    }

                    #endregion
                
                #endregion

                #region Apply Animations on Marker line and Label

                if (Gauge.AnimationEnabled)
                {
                    // On the first run the marker is first moved to the pixel of the scale
                    // minimum, so the storyboard moves it up from there. Later runs only make the
                    // label fully opaque.
                    if (Double.IsNaN(_oldValue))
                    {                       
                        double startX = scalePosX;
                        double fromPixel;

                        if (scale.Logarithmic)
                        {
                            fromPixel = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(Convert.ToDouble(scale.Minimum), scale.LogarithmBase));
                        }
                        else
                        {
                            fromPixel = Commons.Graphics.ValueToPixelPosition(y2, scalePosY, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Convert.ToDouble(scale.Minimum));
                        }

                        _markerShape.SetValue(Canvas.LeftProperty, (startX - _markerShape.Width / 2)); // left
                        _markerShape.SetValue(Canvas.TopProperty, (fromPixel - _markerShape.Height / 2)); // Top
                    }
                    else
                        _labelBorder.Opacity = 1.0;

                    // The handler removes itself after one completion, so repeated layouts do not
                    // pile up handlers on the shared storyboard. It snaps the marker to the final
                    // x1 and pixel captured in this call and shows the label at full opacity.
                    EventHandler<object> onStoryboardCompleted = null;
                    onStoryboardCompleted = delegate(object a, object b)
                    {
                        _markerShape.SetValue(Canvas.LeftProperty, (x1 - _markerShape.Width / 2)); // left
                        _markerShape.SetValue(Canvas.TopProperty, (pixel - _markerShape.Height / 2)); // Top
                        _labelBorder.Opacity = 1.0;
                        Storyboard.Completed -= onStoryboardCompleted;
                    };
                    Storyboard.Completed += onStoryboardCompleted;
                    // Passes y2 as the min pixel, so a vertical scale maps from the bottom
                    // upward.
                    ApplyAnimation4LinearScale(scale, scale.Orientation, y2, scalePosY);
                }
                #endregion
            }
            #endregion scale is vertical

            else // If Scale is Horizontal
            {
                #region Horizontals
                // Mirrors the vertical branch along the other axis. Here the start margin uses
                // this control's ActualWidth when the scale position is not 0.
                if (scalePosX != 0)
                {
                    scalePosX += ActualWidth * scale.StartMargin;
                }
                else
                    scalePosX = scale.ActualWidth * scale.StartMargin;

                // x2 is the pixel at the maximum end: a 300-pixel-wide scale with EndMargin 0.1
                // gives 270.
                double x2 = scale.ActualWidth - (scale.ActualWidth * scale.EndMargin);

                #region If is thermometer scale adjust values

                // For a horizontal thermometer the bulb is at the start, so the starting pixel moves
                // forward instead of the end being pulled back.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    // Here the bulb size comes from the control's height. ActualHeight 40 and
                    // ThermometerBulbSize 0.5 give rectR 10, so scalePosX moves forward by 20,
                    // then by half the width times ThermometerBulbOffset.
                    double rectR = ActualHeight / 2 * scale.ThermometerBulbSize;
                    scalePosX += rectR * 2;

                    double offset = ActualWidth / 2 * scale.ThermometerBulbOffset;
                    scalePosX += offset;
                }

                #endregion

                #region Calculate y1
                double scaleThickness = scale.ActualHeight / 2 * Convert.ToDouble(scale.ScaleThickness);
                double labelTopBase = 0.0;

                // From 100, with thickness 20 and DistanceFromScale 0.1: Inside gives 110 then
                // 121, and the marker's top sits there. Outside gives 90, then 81, then 81 minus
                // the marker height, so the marker ends at the edge. Center gives 110, and the
                // marker is centred on it by subtracting half its height.
                if (Placement == PlacementTypes.Inside)
                {
                    scalePosY += scaleThickness / 2;
                    scalePosY = scalePosY + (scalePosY * DistanceFromScale);
                    labelTopBase = scalePosY;
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    scalePosY -= scaleThickness / 2;
                    scalePosY = scalePosY - (scalePosY * DistanceFromScale);
                    labelTopBase = scalePosY;

                    // Outside placement keeps labelTopBase before subtracting the marker
                    // height, so the label is measured from the scale edge and not from the
                    // marker's top.
                    scalePosY -= _markerShape.Height;
                }
                else
                {
                    scalePosY = scalePosY + (scalePosY * DistanceFromScale);
                    labelTopBase = scalePosY;

                    scalePosY -= _markerShape.Height / 2;
                }                
                #endregion

                double pixel;

                #region Calculate Pixel Value
                if (scale.Logarithmic)
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                }
                else
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                }
                #endregion

                double y1 = scalePosY;

                RotateTransform rt = new RotateTransform();
                rt.Angle = 180.0; // Because marker is a traingle

                // The horizontal case reuses the rotated layout. The left position of Width +
                // Height/2 and the corner render origins have to stay matched with
                // ApplyAnimation4LinearScale and the completion handler below.
                if (Placement == PlacementTypes.Inside)
                {
                    // With pixel 150, Width 20 and Height 10, the unrotated box starts at 125.
                    // After turning -90 degrees about its top-right corner it spans 145 to 155,
                    // centred on the value pixel, and reaches 20 pixels down from y1.
                    _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width - _markerShape.Height / 2)); // left
                    _markerShape.SetValue(Canvas.TopProperty, y1); // Top

                    rt.Angle = -90.0;
                    _markerShape.RenderTransformOrigin = new Point(1, 0);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    // With the same numbers, turning 90 degrees about the bottom-right corner also
                    // spans 145 to 155. Vertically it ends at y1 plus Height, which is the scale
                    // edge kept in labelTopBase.
                    _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width - _markerShape.Height / 2)); // left
                    _markerShape.SetValue(Canvas.TopProperty, y1); // Top

                    rt.Angle = 90.0;
                    _markerShape.RenderTransformOrigin = new Point(1, 1);
                }
                else
                {
                    // Centre rotation swaps the box's extents in place, so a 20 by 10 box centred
                    // on the value pixel and the edge becomes 10 wide and 20 tall at that same
                    // centre.
                    _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width / 2)); // left
                    _markerShape.SetValue(Canvas.TopProperty, y1); // Top

                    rt.Angle = 90.0;
                    _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);
                }

                _markerShape.RenderTransform = rt;

                #region Position label and set label Text and Color

                if (_labelBorder != null && _labelTextBlock != null)
                {
                    double labelLeft;

                    if (scale.Logarithmic)
                    {
                        labelLeft = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                    }
                    else
                    {
                        labelLeft = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                    }

                    double labelTop = labelTopBase;
                    double value;

                    // The gap between the anchors and labelTopBase depends on placement and style.
                    // Outside placement uses GetValueInPixel(0.05, ...) for the outside style and
                    // the marker width otherwise. Inside uses the width for the outside style and
                    // 0 otherwise. Center uses half the width, so Width 20 puts the anchors 10
                    // above and 10 below the base.
                    if (Placement == PlacementTypes.Outside)
                    {
                        if (LabelStyle == LabelStyles.Outside)
                            value = GetValueInPixel(0.05, scale, scale.ActualWidth, scale.ActualHeight);
                        else
                            value = _markerShape.Width;
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        if (LabelStyle == LabelStyles.Outside)
                            value = _markerShape.Width;
                        else
                            value = 0.0;
                    }
                    else
                        value = _markerShape.Width / 2;

                    LabelPositionOutside = new Point(labelLeft, (labelTop - value));
                    LabelPositionInside = new Point(labelLeft, (labelTop + value));

                    if (LabelEnabled)
                    {
                        _labelBorder.Visibility = Visibility.Visible;

                        _labelTextBlock.Text = TextParser(LabelText);
                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                        _labelTextBlock.FontSize = GetDefaultFontSize();
                        _labelTextBlock.UpdateLayout();

                        _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                        PositionLabel(false);
                    }
                    else
                    {
                        _labelBorder.Visibility = Visibility.Collapsed;
                    }
                }

                #endregion

                #region Apply Animation
                if (Gauge.AnimationEnabled)
                {
                    // The first run places the marker at the minimum's pixel using the same
                    // placement formulas as the final position, so the animation starts on the
                    // scale.
                    if (Double.IsNaN(_oldValue))
                    {
                        double fromPixel;

                        if (scale.Logarithmic)
                        {
                            fromPixel = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(Convert.ToDouble(scale.Minimum), scale.LogarithmBase));
                        }
                        else
                        {
                            fromPixel = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Convert.ToDouble(scale.Minimum));
                        }

                        double startY = scalePosY;

                        if (Placement == PlacementTypes.Inside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (fromPixel - _markerShape.Width - _markerShape.Height / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, startY); // Top
                        }
                        else if (Placement == PlacementTypes.Outside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (fromPixel - _markerShape.Width - _markerShape.Height / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, startY); // Top
                        }
                        else
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (fromPixel - _markerShape.Width / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, startY); // Top
                        }
                    }
                    else
                        _labelBorder.Opacity = 1.0;

                    EventHandler<object> onStoryboardCompleted = null;
                    onStoryboardCompleted = delegate(object a, object b)
                    {
                        if (Placement == PlacementTypes.Inside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width - _markerShape.Height / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, y1); // Top
                        }
                        else if (Placement == PlacementTypes.Outside)
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width - _markerShape.Height / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, y1); // Top
                        }
                        else
                        {
                            _markerShape.SetValue(Canvas.LeftProperty, (pixel - _markerShape.Width / 2)); // left
                            _markerShape.SetValue(Canvas.TopProperty, y1); // Top
                        }

                        _labelBorder.Opacity = 1.0;
                        Storyboard.Completed -= onStoryboardCompleted;
                    };
                    Storyboard.Completed += onStoryboardCompleted;
                    // The bounds are the same ones used for pixel, so the animation's last value
                    // equals the final Left set above for every placement.
                    ApplyAnimation4LinearScale(scale, scale.Orientation, scalePosX, x2);
                }
                #endregion

                #endregion
            }

            // Written after ApplyAnimation4LinearScale has compared them, so that comparison sees
            // the range from the previous layout. They are recorded even when animation is off.
            _oldScaleMinimumUsed4Animation = Scale.InternalScaleMinimum;
            _oldScaleMaximumUsed4Animation = Scale.InternalScaleMaximum;
        }

        /// <summary>
        /// Animates the marker, and the label if it is enabled, along one axis only: Canvas.Top for
        /// a vertical scale and Canvas.Left for a horizontal one. min and max are the pixel bounds
        /// that the value range maps onto.
        /// </summary>
        private void ApplyAnimation4LinearScale(LinearScale scale, Orientation orientation, double min, double max)
        {
            // With an unchanged value the storyboard stays as it is and _oldValue keeps its value.
            if (_oldValue != InternalValue) // If the value has changed then and then only apply animation
            {
                double oldPixelValue;
                double newPixelValue;

                double animationBegin;
                double animationEnd;

                double oldVal;

                #region Initialize Values

                // On the first run the animation starts from scale.Minimum, and 0.5 is passed as
                // the begin argument instead of 0. Later runs start from the previous value.
                if (Double.IsNaN(_oldValue))
                {
                    animationBegin = 0.5;
                    animationEnd = 1.0;
                    oldVal = Convert.ToDouble(scale.Minimum);
                }
                else
                {
                    animationBegin = 0.0;
                    animationEnd = 1.0;
                    oldVal = _oldValue;
                }
                #endregion

                if (scale.Logarithmic)
                {
                    oldPixelValue = Commons.Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(oldVal, scale.LogarithmBase));
                }
                else
                {
                    oldPixelValue = Commons.Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, oldVal);
                }

                if (scale.Logarithmic)
                {
                    newPixelValue = Commons.Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                }
                else
                {
                    newPixelValue = Commons.Graphics.ValueToPixelPosition(min, max, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                }

                string property;

                // Marker and label start from the same value pixels and are then shifted by their
                // own sizes, so each keeps its relation to the value while moving.
                double markerFromPixel = oldPixelValue;
                double markerToPixel = newPixelValue;

                double labelFromPixel = oldPixelValue;
                double labelToPixel = newPixelValue;

                #region Calculate property in which we will be applying animations
                // Subtracting half the marker height matches the Top set in layout, so the last
                // frame lands where the completion handler puts it. A value pixel of 200 with
                // marker Height 10 and label height 16 animates the marker to 195 and the label to
                // 192.
                if (orientation == Orientation.Vertical)
                {
                    markerFromPixel -= _markerShape.Height / 2;
                    markerToPixel -= _markerShape.Height / 2;

                    labelFromPixel -= _labelBorder.DesiredSize.Height / 2;
                    labelToPixel -= _labelBorder.DesiredSize.Height / 2;

                    property = "(Canvas.Top)";
                }
                else
                {
                    // Inside and Outside shift by Width plus half Height, the Left used for the
                    // rotated horizontal marker. Center shifts by half Width.
                    if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Inside)
                    {
                        markerFromPixel -= _markerShape.Width + _markerShape.Height / 2;
                        markerToPixel -= _markerShape.Width + _markerShape.Height / 2;
                    }
                    else
                    {
                        markerFromPixel -= _markerShape.Width / 2;
                        markerToPixel -= _markerShape.Width / 2;
                    }

                    labelFromPixel -= _labelBorder.DesiredSize.Width / 2;
                    labelToPixel -= _labelBorder.DesiredSize.Width / 2;

                    property = "(Canvas.Left)";
                }
                #endregion

                // The storyboard is shared between calls, so it is stopped and emptied before new
                // animations are added. This keeps earlier timelines from running alongside the
                // new ones.
                Storyboard.Stop();
                Storyboard.Children.Clear();
                Commons.AnimationHelper.ApplyPropertyAnimation(_markerShape, property, this, Storyboard, animationBegin, animationEnd, new double[] { 0, 1 }, new double[] {markerFromPixel, markerToPixel });// Animate the from and to value in percentage

                 if (LabelEnabled)
                 {
                    // The first run fades the label in from opacity 0 instead of moving it, with
                    // 0.5 and 1.0 as the begin and end arguments. Later runs move the label along
                    // the same property as the marker.
                    if (Double.IsNaN(_oldValue))
                    {
                        _labelBorder.Opacity = 0;
                        Commons.AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, 0.5, 1.0, 0.0, 1.0);
                    }
                    else
                    {
                        _labelBorder.Opacity = 1.0;
                        Commons.AnimationHelper.ApplyPropertyAnimation(_labelBorder, property, this, Storyboard, 0, 1.0, new double[] { 0, 1 }, new double[] { labelFromPixel, labelToPixel });
                    }
                 }

                 // Begin runs only when both stored bounds are NaN or the scale range matches the
                 // previous layout. If the range changed, the animations are built but not
                 // started, and the marker keeps the position the layout method set.
                 if ((Double.IsNaN(_oldScaleMinimumUsed4Animation) && Double.IsNaN(_oldScaleMaximumUsed4Animation)) ||
                     (_oldScaleMinimumUsed4Animation == Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == Scale.InternalScaleMaximum))
                 {
                     Storyboard.Begin();
                 }
                 
                // Recorded whether or not Begin ran, so the next call measures change from this
                // value.
                _oldValue = InternalValue;
            }
        }

        /// <summary>
        /// Recomputes only LabelPositionInside and LabelPositionOutside for a horizontal linear
        /// scale, using the same rules as the layout method. The thermometer bulb here uses the
        /// mean of width and height as its base.
        /// </summary>
        private void ReCalculateLabelPosition(LinearScale scale)
        {
            double scalePosX = scale.ActualWidth * scale.Position.X;
            double scalePosY = scale.ActualHeight * scale.Position.Y;

            if (scalePosX != 0)
            {
                scalePosX += ActualWidth * scale.StartMargin;
            }
            else
                scalePosX = scale.ActualWidth * scale.StartMargin;

            double labelTopBase = 0.0;

            double x2 = scale.ActualWidth - (scale.ActualWidth * scale.EndMargin);

            if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
            {
                // With ActualWidth 40 and ActualHeight 60, meanSize is 50. With
                // ThermometerBulbSize 0.4, rectR is 10 and the start moves by 20, where the layout
                // method, using the height alone, moves it by 24.
                double meanSize = (ActualWidth + ActualHeight) / 2;
                double rectR = meanSize / 2 * scale.ThermometerBulbSize;
                scalePosX += rectR * 2;

                double offset = ActualWidth / 2 * scale.ThermometerBulbOffset;
                scalePosX += offset;
            }

            double scaleThickness = scale.ActualHeight / 2 * Convert.ToDouble(scale.ScaleThickness);

            if (Placement == PlacementTypes.Inside)
            {
                scalePosY += scaleThickness / 2;
                scalePosY = scalePosY + (scalePosY * DistanceFromScale);

                labelTopBase = scalePosY;
            }
            else if (Placement == PlacementTypes.Outside)
            {
                // Outside placement does not subtract the marker height here. labelTopBase comes
                // out the same as in layout, which captures it before that subtraction.
                scalePosY -= scaleThickness / 2;
                scalePosY = scalePosY - (scalePosY * DistanceFromScale);

                labelTopBase = scalePosY;
            }
            else
            {
                scalePosY = scalePosY + (scalePosY * DistanceFromScale);

                labelTopBase = scalePosY;
            }

            if (LabelEnabled && _labelBorder != null && _labelTextBlock != null)
            {
                double labelLeft;

                _labelBorder.Visibility = Visibility.Visible;

                _labelTextBlock.Text = TextParser(LabelText);
                _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                _labelTextBlock.FontSize = GetDefaultFontSize();

                _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                // The anchors use the value pixel itself as X, and PositionLabel centres the label
                // on it using DesiredSize.Width.
                if (scale.Logarithmic)
                {
                    labelLeft = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                }
                else
                {
                    labelLeft = Commons.Graphics.ValueToPixelPosition(scalePosX, x2, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                }

                double labelTop = labelTopBase;
                double value;

                if (Placement == PlacementTypes.Outside)
                {
                    if (LabelStyle == LabelStyles.Outside)
                        value = GetValueInPixel(0.05, scale, scale.ActualWidth, scale.ActualHeight);
                    else
                        value = _markerShape.Width;
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    if (LabelStyle == LabelStyles.Outside)
                        value = _markerShape.Width;
                    else
                        value = 0.0;
                }
                else
                    value = _markerShape.Width / 2;

                LabelPositionOutside = new Point(labelLeft, (labelTop - value));
                LabelPositionInside = new Point(labelLeft, (labelTop + value));
            }
        }

        #endregion

        #region Circular Gauge Related methods

        private void CalculateAndSetIndicatorPosition4CircularScale(CircularScale scale)
        {
            // The centre is a fraction of the scale's size: 300 by 200 with Center (0.5, 0.5)
            // gives (150, 100), and the base radius is half the smaller side, 100.
            Point p = new Point(scale.ActualWidth * scale.Center.X, scale.ActualHeight * scale.Center.Y);

            double width = scale.ActualWidth;
            double height = scale.ActualHeight;

            double radius = Math.Min(width, height) / 2.0;

            _markerShape.Width = Math.Max(GetValueInPixel(IndicatorLength, scale, scale.ActualWidth, scale.ActualHeight), 1.0);
            _markerShape.Height = Math.Max(GetValueInPixel(IndicatorWidth, scale, scale.ActualWidth, scale.ActualHeight), 1.0);

            // Take scale.Radius 0.9, ScaleThickness 0.1, DistanceFromScale 0.1 and marker Width
            // 10. Inside gives 90, 81, 72.9, then 67.9. Outside gives 90, 99, then 104. Center
            // removes only half the thickness and gives 85.5, then 76.95.
            if (Placement == PlacementTypes.Inside)
            {
                radius *= (double)(scale.Radius);
                radius = radius - (radius * (double)(scale.ScaleThickness));
                radius = radius - (radius * DistanceFromScale);
                radius = radius - (_markerShape.Width / 2);
            }
            else if (Placement == PlacementTypes.Outside)
            {
                radius *= (double)(scale.Radius);
                radius = radius + (radius * DistanceFromScale);
                radius = radius + _markerShape.Width / 2;
            }
            else
            {
                radius *= (double)(scale.Radius);
                radius = radius - (radius * (double)(scale.ScaleThickness)) / 2;
                radius = radius - (radius * DistanceFromScale);
            }

            // The value range maps onto the arc from StartAngle to StartAngle plus SweepAngle in
            // radians, so valueInRadian is an angle, not a pixel.
            double minValInRadian = Visifire.Gauges.Scale.GetRadians(scale.StartAngle);
            double maxValueInRadian = Visifire.Gauges.Scale.GetRadians(scale.StartAngle) + Visifire.Gauges.Scale.GetRadians(scale.SweepAngle);

            double valueInRadian;

            if (scale.Logarithmic)
            {
                valueInRadian = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
            }
            else
            {
                valueInRadian = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
            }

            // Polar to canvas coordinates: radius 100 at angle 0 puts the marker's centre 100
            // pixels right of the scale centre. The grid is then offset by half its size.
            double left = radius * Math.Cos(valueInRadian) + p.X;
            double top = radius * Math.Sin(valueInRadian) + p.Y;

            _markerShape.SetValue(Canvas.LeftProperty, (left - _markerShape.Width / 2));
            _markerShape.SetValue(Canvas.TopProperty, (top - _markerShape.Height / 2));

            double angle = Commons.Graphics.GetAngleInDegree(valueInRadian);
            RotateTransform transform = new RotateTransform();


            // The rotation follows the radial angle. A triangle placed inside uses the angle as it
            // is, and every other combination adds 180 degrees.
            if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                transform.Angle = angle;
            else
                transform.Angle = 180.0 + angle;

            _markerShape.RenderTransformOrigin = new Point(0.5, 0.5);
            _markerShape.RenderTransform = transform;

            if (Gauge.AnimationEnabled)
            {
                double from;
                // On the first run the position and rotation are set to the angle of the scale
                // minimum, so the animation starts there.
                if (Double.IsNaN(_oldValue))
                {
                    if (scale.Logarithmic)
                    {
                        from = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(Convert.ToDouble(scale.Minimum), scale.LogarithmBase));
                    }
                    else
                    {
                        from = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Convert.ToDouble(scale.Minimum));
                    }

                    double left1 = radius * Math.Cos(from) + p.X;
                    double top1 = radius * Math.Sin(from) + p.Y;

                    _markerShape.SetValue(Canvas.LeftProperty, (left1 - _markerShape.Width / 2));
                    _markerShape.SetValue(Canvas.TopProperty, (top1 - _markerShape.Height / 2));

                    double fromAngle = Commons.Graphics.GetAngleInDegree(from);
                    if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                        transform.Angle = fromAngle;
                    else
                        transform.Angle = 180.0 + fromAngle;
                }
                else
                    _labelBorder.Opacity = 1.0;

                // The self-removing handler restores the final position and angle computed above,
                // writing the angle to the same transform object that was assigned to the marker.
                EventHandler<object> onStoryboardCompleted = null;
                onStoryboardCompleted = delegate(object a, object b)
                {
                    _markerShape.SetValue(Canvas.LeftProperty, (left - _markerShape.Width / 2));
                    _markerShape.SetValue(Canvas.TopProperty, (top - _markerShape.Height / 2));

                    if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                        transform.Angle = angle;
                    else
                        transform.Angle = angle + 180;

                    _labelBorder.Opacity = 1.0;
                    Storyboard.Completed -= onStoryboardCompleted;
                };
                Storyboard.Completed += onStoryboardCompleted;

                ApplyAnimation4CircularScale(scale, minValInRadian, maxValueInRadian, radius, p);
            }
            // Recorded after the animation call, as in the linear layout, and also when animation
            // is off.
            _oldScaleMinimumUsed4Animation = Scale.InternalScaleMinimum;
            _oldScaleMaximumUsed4Animation = Scale.InternalScaleMaximum;

            if (_labelBorder != null && _labelTextBlock != null)
            {
                #region Position label and set label Text and Color

                double labelOffset;

                if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                {
                    // Quarter templates keep the label 5 percent of the radius away from the
                    // marker's path, and other circular templates 8 percent.
                    labelOffset = 5.0 / 100.0;
                }
                else
                {
                    labelOffset = 8.0 / 100.0;
                }

                double val = _markerShape.Width / 2;
                // With radius 100, offset 0.08 and marker Width 10, the outside anchor lies 113
                // from the centre and the inside anchor 87, both along the value angle.
                double labelRadius = radius + labelOffset * radius;
                double xLeft = (labelRadius + val) * Math.Cos(valueInRadian) + p.X;
                double yTop = (labelRadius + val) * Math.Sin(valueInRadian) + p.Y;
                LabelPositionOutside = new Point(xLeft, yTop);

                labelRadius = radius - labelOffset * radius;
                xLeft = (labelRadius - val) * Math.Cos(valueInRadian) + p.X;
                yTop = (labelRadius - val) * Math.Sin(valueInRadian) + p.Y;
                LabelPositionInside = new Point(xLeft, yTop);

                if (LabelEnabled)
                {
                    _labelBorder.Visibility = Visibility.Visible;

                    _labelTextBlock.Text = TextParser(LabelText);
                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    _labelTextBlock.FontSize = GetDefaultFontSize();

                    // Measured before PositionLabel so that DesiredSize reflects the new text.
                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    PositionLabel(true);
                }
                else
                {
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
                #endregion
            }
        }

        /// <summary>
        /// Animates along the arc by sampling it. Canvas.Left, Canvas.Top and the rotation angle
        /// each get one keyframe per sample, so the marker follows the circle between its end
        /// values. Label keyframes use the same radius rules as
        /// CalculateAndSetIndicatorPosition4CircularScale.
        /// </summary>
        private void ApplyAnimation4CircularScale(CircularScale scale, double minValInRadian, double maxValueInRadian, double radius, Point center)
        {
            if (_oldValue != InternalValue) // If the value has changed then and then only apply animation
            {
                double animationBegin;
                double animationEnd;

                double oldVal;

                if (Double.IsNaN(_oldValue))
                {
                    animationBegin = 0.5;
                    animationEnd = 1.0;
                    oldVal = Convert.ToDouble(scale.Minimum);
                }
                else
                {
                    animationBegin = 0.0;
                    animationEnd = 1.0;
                    oldVal = _oldValue;
                }                

                double pixel;
                double left;
                double top;
                DoubleCollection lefts = new DoubleCollection();
                DoubleCollection tops = new DoubleCollection();
                DoubleCollection angles = new DoubleCollection();
                DoubleCollection labelLefts = new DoubleCollection();
                DoubleCollection labelTops = new DoubleCollection();

                double labelOffset = 0.0;

                if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                    Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                {
                    labelOffset = 5.0 / 100.0;
                }
                else
                {
                    labelOffset = 8.0 / 100.0;
                }

                double step;

                // The distance is split into 100 equal steps. From 0 to 50 the step is 0.5 and i
                // runs 0, 0.5 and on up to 50, about 101 samples. The exact final point is
                // appended after the loop in either direction.
                if (oldVal < InternalValue)
                {
                    step = (InternalValue - oldVal) / 100.0;

                    #region Loop from OldPixel to newPixel
                    for (double i = oldVal; i <= InternalValue; i += step)
                    {
                        if (scale.Logarithmic)
                        {
                            pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(i, scale.LogarithmBase));
                        }
                        else
                        {
                            pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, i);
                        }

                        left = radius * Math.Cos(pixel) + center.X;
                        top = radius * Math.Sin(pixel) + center.Y;

                        lefts.Add(left - _markerShape.Width / 2);
                        tops.Add(top - _markerShape.Height / 2);

                        double angle = Commons.Graphics.GetAngleInDegree(pixel);
                        if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                            angles.Add(angle);
                        else
                            angles.Add(angle + 180.0);

                        // Label keyframes follow LabelStyle. The outside style adds the label
                        // offset and half the marker width to the radius, the inside style
                        // subtracts both, and DesiredSize centres the label on each sample.
                        if (LabelEnabled)
                        {
                            double val = _markerShape.Width / 2;
                            double labelRadius;
                            double xLeft;
                            double yTop;
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                labelRadius = radius + ((labelOffset) * radius);
                                xLeft = (labelRadius + val) * Math.Cos(pixel) + center.X;
                                yTop = (labelRadius + val) * Math.Sin(pixel) + center.Y;
                            }
                            else
                            {
                                labelRadius = radius - ((labelOffset) * radius);
                                xLeft = (labelRadius - val) * Math.Cos(pixel) + center.X;
                                yTop = (labelRadius - val) * Math.Sin(pixel) + center.Y;
                            }

                            labelLefts.Add(xLeft - _labelBorder.DesiredSize.Width / 2);
                            labelTops.Add(yTop - _labelBorder.DesiredSize.Height / 2);
                        }
                    }
                    #endregion
                }
                else
                {
                    // Reached with equal values on a first run whose InternalValue equals
                    // scale.Minimum. No animation is built, and _oldValue is recorded so later
                    // calls compare against it.
                    if ((oldVal == 0.0 && InternalValue == 0.0) || (oldVal == InternalValue))
                    {
                        _oldValue = InternalValue;
                        return;
                    }

                    // Decreasing values step down by 1/100 of the distance in the same way.
                    step = ((oldVal - InternalValue) / 100);

                    #region Loop from OldPixel to newPixel
                    for (double i = oldVal; i >= InternalValue; i -= step)
                    {                      
                        if (scale.Logarithmic)
                        {
                            pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(i, scale.LogarithmBase));
                        }
                        else
                        {
                            pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, i);
                        }

                        left = radius * Math.Cos(pixel) + center.X;
                        top = radius * Math.Sin(pixel) + center.Y;

                        lefts.Add(left - _markerShape.Width / 2);
                        tops.Add(top - _markerShape.Height / 2);

                        double angle = Commons.Graphics.GetAngleInDegree(pixel);
                        if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                            angles.Add(angle);
                        else
                            angles.Add(angle + 180.0);

                        if (LabelEnabled)
                        {
                            double val = _markerShape.Width / 2;
                            double labelRadius;
                            double xLeft;
                            double yTop;
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                labelRadius = radius + ((labelOffset) * radius);
                                xLeft = (labelRadius + val) * Math.Cos(pixel) + center.X;
                                yTop = (labelRadius + val) * Math.Sin(pixel) + center.Y;
                            }
                            else
                            {
                                labelRadius = radius - ((labelOffset) * radius);
                                xLeft = (labelRadius - val) * Math.Cos(pixel) + center.X;
                                yTop = (labelRadius - val) * Math.Sin(pixel) + center.Y;
                            }

                            labelLefts.Add(xLeft - _labelBorder.DesiredSize.Width / 2);
                            labelTops.Add(yTop - _labelBorder.DesiredSize.Height / 2);
                        }
                    }
                    #endregion
                }

                if (scale.Logarithmic)
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(InternalValue, scale.LogarithmBase));
                }
                else
                {
                    pixel = Commons.Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, InternalValue);
                }

                left = radius * Math.Cos(pixel) + center.X;
                top = radius * Math.Sin(pixel) + center.Y;

                lefts.Add(left - _markerShape.Width / 2);
                tops.Add(top - _markerShape.Height / 2);

                double angle1 = Commons.Graphics.GetAngleInDegree(pixel);
                if (MarkerShape == Shapes.Triangle && Placement == PlacementTypes.Inside)
                    angles.Add(angle1);
                else
                    angles.Add(angle1 + 180.0);

                if (LabelEnabled)
                {
                    double val = _markerShape.Width / 2;
                    double labelRadius;
                    double xLeft;
                    double yTop;
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        labelRadius = radius + ((labelOffset) * radius);
                        xLeft = (labelRadius + val) * Math.Cos(pixel) + center.X;
                        yTop = (labelRadius + val) * Math.Sin(pixel) + center.Y;
                    }
                    else
                    {
                        labelRadius = radius - ((labelOffset) * radius);
                        xLeft = (labelRadius - val) * Math.Cos(pixel) + center.X;
                        yTop = (labelRadius - val) * Math.Sin(pixel) + center.Y;
                    }

                    labelLefts.Add(xLeft - _labelBorder.DesiredSize.Width / 2);
                    labelTops.Add(yTop - _labelBorder.DesiredSize.Height / 2);
                }

                // Calculate offsets
                DoubleCollection targetOffsets = new DoubleCollection();

                // Keyframe times are spread evenly: with n samples the offsets are 0, 1/n, and so
                // on up to (n-1)/n. The step is computed as a decimal and converted back to double
                // for each addition.
                decimal offsetStep = (decimal)(1.0 / lefts.Count);
                double offset = 0.0;

                for (int i = 0; i < lefts.Count; i++)
                {
                    targetOffsets.Add(offset);

                    offset = offset + (double)offsetStep;
                }

                string property1 = "(Canvas.Left)";
                string property2 = "(Canvas.Top)";
                string property3 = "(RotateTransform.Angle)";

                Storyboard.Stop();
                Storyboard.Children.Clear();

                // The first run again passes 0.5 as the begin argument. All three marker
                // properties share the same offsets.
                Commons.AnimationHelper.ApplyPropertyAnimation(_markerShape, property1, property2, property3, this, Storyboard, animationBegin, animationEnd, targetOffsets, lefts, tops, angles); // Animate the from and to value in percentage

                if (LabelEnabled)
                {
                    if (Double.IsNaN(_oldValue))
                    {
                        _labelBorder.Opacity = 0;
                        Commons.AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, animationBegin, 1.0, 0.0, 1.0);
                    }
                    else
                    {
                        _labelBorder.Opacity = 1.0;
                        // Later runs move the label through the sampled points. It gets an empty
                        // third property name and no angle keyframes.
                        Commons.AnimationHelper.ApplyPropertyAnimation(_labelBorder, property1, property2, "", this, Storyboard, animationBegin, animationEnd, targetOffsets, labelLefts, labelTops, null);
                    }
                }

                // Same start condition as the linear animation: with a changed scale range the
                // keyframes are built but Begin is not called.
                if ((Double.IsNaN(_oldScaleMinimumUsed4Animation) && Double.IsNaN(_oldScaleMaximumUsed4Animation)) ||
                    (_oldScaleMinimumUsed4Animation == Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == Scale.InternalScaleMaximum))
                {
                    Storyboard.Begin();
                }                
                _oldValue = InternalValue;
            }
        }        

        #endregion

        #region Misc. methods

        /// <summary>
        /// Turns the stored anchors into the label's Canvas position using its DesiredSize, so the
        /// label must be measured first. Without a label border or marker grid it does nothing.
        /// </summary>
        private void PositionLabel(bool isCircular)
        {

            #region Set Label Position

            if (_labelBorder != null && _markerShape != null)
            {
                if (isCircular == true)
                {
                    // Circular labels are centred on the anchor that LabelStyle selects.
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionOutside.X - _labelBorder.DesiredSize.Width / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2));
                    }
                    else
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2));
                        _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionInside.Y - _labelBorder.DesiredSize.Height / 2));
                    }
                }
                #region Position label

                else
                {
                    if (Scale != null)
                    {
                        if ((Scale as LinearScale).Orientation == Orientation.Vertical)
                        {
                            // The outside style puts the label's right edge 2 pixels left of the
                            // marker's left edge, and the other style puts its left edge 2 pixels
                            // past the marker's right edge. With anchor X 120, a 30-pixel label
                            // and a 10-pixel marker, the label's left is 88 or 132.
                            if (LabelStyle == LabelStyles.Outside)
                            {

                                _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionOutside.X - _labelBorder.DesiredSize.Width - 2));
                                _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2));
                            }
                            else
                            {
                                if (_markerShape != null)
                                {
                                    _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionOutside.X + _markerShape.Width + 2));
                                    _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2));
                                }
                            }
                        }
                        else
                        {

                            if (LabelStyle == LabelStyles.Outside)
                            {

                                // horizontal linear scale: the label goes below or above the marker.
                                if (Placement == PlacementTypes.Inside || Placement == PlacementTypes.Center)
                                {
                                    _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2));
                                    _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionInside.Y));
                                }
                                else
                                {
                                    _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionInside.X - _labelBorder.DesiredSize.Width / 2));
                                    _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionInside.Y - _labelBorder.DesiredSize.Height / 2 - 2));
                                }
                            }
                            else
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, (LabelPositionOutside.X - _labelBorder.DesiredSize.Width / 2));
                                _labelBorder.SetValue(Canvas.TopProperty, (LabelPositionOutside.Y - _labelBorder.DesiredSize.Height));
                            }
                        }
                    }
                }
                #endregion

                #endregion
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only toggles shape visibility and leaves the position as it is.
        /// </summary>
        private static void OnMarkerShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator markerIndicator = d as MarkerIndicator;

            markerIndicator.OnShapeChanged();
        }

        /// <summary>
        /// Reruns the full position, which sizes the grid from the new value once a Scale is known.
        /// </summary>
        private static void OnIndicatorWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator markerIndicator = d as MarkerIndicator;

            markerIndicator.SetIndicatorPosition();
        }

        private static void OnIndicatorLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MarkerIndicator markerIndicator = d as MarkerIndicator;

            markerIndicator.SetIndicatorPosition();
        }

        /// <summary>
        /// UpdateMarkerLayout turns _isNotificationEnabled off while it resizes the control, so the
        /// SizeChanged it causes is ignored. A gauge with no parent counts as loaded here, without
        /// waiting for Loaded.
        /// </summary>
        private void MarkerIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_isNotificationEnabled)
            {
                if (Gauge != null && Gauge.Parent == null)
                {
                    _isLoaded = true;
                }
                UpdateMarkerLayout();
            }
        }  
      
        /// <summary>
        /// Layout entry for Loaded, SizeChanged and UpdateIndicatorLayout. It does nothing before
        /// load, without a gauge or marker grid, or while the only scale of the gauge's type is a
        /// default one whose grid does not exist yet.
        /// </summary>
        private void UpdateMarkerLayout()
        {
            if (!_isLoaded || Gauge == null || _markerShape == null)
                return;

            if (Gauge.Type == GaugeTypes.Circular)
            {
                if (Gauge.CircularScales.Count == 1 && Gauge.CircularScales[0]._isDefault && Gauge.CircularScales[0]._scaleGrid == null)
                    return;
            }
            else
            {
                if (Gauge.LinearScales.Count == 1 && Gauge.LinearScales[0]._isDefault && Gauge.LinearScales[0]._scaleGrid == null)
                    return;
            }

            // The referring scale is resolved once and kept for later layouts.
            if (this.Scale == null)
                Scale = GetReferringScale();

            if (Scale != null)
            {
                // The control takes the scale's actual size, and the positions below are computed
                // from the scale's ActualWidth and ActualHeight.
                Width = Scale.ActualWidth;
                Height = Scale.ActualHeight;
                MaxWidth = Scale.ActualWidth;
                MaxHeight = Scale.ActualHeight;

                // Notifications are off only for the span of this layout, so resizing the control
                // here does not trigger another layout.
                _isNotificationEnabled = false;

                Visibility = Visibility.Visible;

                OnShapeChanged();

                // The label is collapsed before positioning. The layout methods make it visible
                // again when LabelEnabled is true and the label parts exist.
                if (_labelBorder != null)
                    _labelBorder.Visibility = Visibility.Collapsed;

                SetIndicatorPosition();

                _isNotificationEnabled = true;
            }
            else
            {
                // Without a matching scale the indicator is hidden and an exception is thrown, so
                // _oldGaugeType is not updated.
                Visibility = Visibility.Collapsed;
                throw new Exception("There is no Scale present associated with the Gauge's Type and MarkerIndicator with ScaleName " + ScaleName);
            }

            // Records the gauge type for which this layout was done.
            _oldGaugeType = Gauge.Type;
        }

        #endregion Event Handlers

        #endregion
    }
}
