/*
 * Draws the minor tick marks of a gauge scale as shapes on a canvas from the control template, for
 * either a circular or a linear parent scale. Setters turn any input into a double before storing
 * it. Changes to interval, width, length or placement ask the parent scale to redraw its minor
 * ticks, while a resize redraws directly. UpdateTicksVisual clears the canvas and ShapeElements,
 * walks tick values across the scale range (decade by decade on a logarithmic scale) and passes
 * each value to the linear or circular positioning method. Those methods size, place and rotate
 * one shape and add it to both the canvas and ShapeElements.
 */
namespace Visifire.Gauges
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using Visifire.Gauges.Commons.Converters;
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Shapes;

    using Visifire.Gauges.Commons;
    using Windows.UI.Xaml.Media.Animation;

    #endregion Namespaces

    /// <summary>
    /// A control that describes Small Tick Elements for a Gauges.
    /// </summary>
    [TemplatePart(Name = MinorTicksCanvasName, Type = typeof(Canvas))]
    public class MinorTicks : Ticks
    {
        #region Private Fields

        /// <summary>
        /// Name of the Canvas template part that OnApplyTemplate looks up. If the template lacks
        /// it, UpdateTicksVisual returns at once and no ticks are drawn.
        /// </summary>
        private const string MinorTicksCanvasName = "MinorTicksCanvas";

        /// <summary>
        /// Canvas to hold minor ticks
        /// </summary>
        private Canvas _minorTicksCanvas;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets Interval for a Minor Ticks
        /// </summary>
        public object Interval
        {
            get
            {
                // An unset interval, or one that is not positive (zero, negative or NaN), falls
                // back to the scale's minor interval: the tick loops need a positive step.
                if (GetValue(IntervalProperty) == null || !((double)GetValue(IntervalProperty) > 0))
                    return Parent.InternalInterval4MinorTicks;
                else
                    return GetValue(IntervalProperty);
            }

            // Any input is passed through ObjectToDoubleConverter and stored as a double, so the
            // getter's cast to double works for values set through this property.
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double d = (double)converter.Convert(value, null, null, null);
                SetValue(IntervalProperty, d);
            }
        }

        /// <summary>
        /// Gets or sets Tick Width for Tick
        /// </summary>
        public object TickWidth
        {
            get
            {
                // A null stored width means none was set. Half and quarter circular templates then
                // get 0.03, and every other case gets 0.05, including a missing Parent or gauge.
                // The value is a fraction that GetTickWidth turns into pixels when the tick is
                // drawn.
                if (GetValue(TickWidthProperty) == null)
                {
                    if (Parent != null && Parent.Gauge != null && Parent.Gauge.Type == GaugeTypes.Circular)
                    {
                        Gauge gauge = Parent.Gauge;
                        if (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.03;
                        }
                        else
                        {
                            return 0.05;
                        }
                    }
                    return 0.05;
                }
                else
                    return GetValue(TickWidthProperty);
            }

            // Stored as a double for the same reason as Interval, because the drawing methods cast
            // TickWidth straight to double.
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double d = (double)converter.Convert(value, null, null, null);
                SetValue(TickWidthProperty, d);
            }
        }

        /// <summary>
        /// Gets or sets Tick Length for a Tick
        /// </summary>
        public object TickLength
        {
            get
            {
                // A null stored length falls back to 0.05 on half and quarter circular templates,
                // and to 0.075 everywhere else, including when Parent or its gauge is null.
                // GetTickLengthInPixel converts the fraction to pixels.
                if (GetValue(TickLengthProperty) == null)
                {
                    if (Parent != null && Parent.Gauge != null && Parent.Gauge.Type == GaugeTypes.Circular)
                    {
                        Gauge gauge = Parent.Gauge;
                        if (gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.05;
                        }
                        else
                        {
                            return 0.075;
                        }
                    }
                    return 0.075;
                }
                else
                    return GetValue(TickLengthProperty);
            }

            // Converted to double because both drawing methods cast TickLength to double.
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double d = (double)converter.Convert(value, null, null, null);
                SetValue(TickLengthProperty, d);
            }
        }

        /// <summary>
        /// Gets or sets Tick Placement
        /// </summary>
        public PlacementTypes Placement
        {
            get
            {
                // Inside is the default from the property metadata. Any value other than Inside or
                // Outside is drawn as centred on the scale line.
                return (PlacementTypes)GetValue(PlacementProperty);
            }
            set
            {
                SetValue(PlacementProperty, value);
            }
        }
        #endregion Public Properities

        #region Public Static Properties

        /// <summary>
        /// Represent the Interval
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(object), typeof(MinorTicks), 
            new PropertyMetadata(null, new PropertyChangedCallback(OnIntervalPropertyChanged)));

        /// <summary>
        /// Represent the Tick Width
        /// </summary>
        public static readonly DependencyProperty TickWidthProperty = DependencyProperty.Register("TickWidth", typeof(object), typeof(MinorTicks), 
            new PropertyMetadata(null, new PropertyChangedCallback(OnTickWidthPropertyChanged)));

        /// <summary>
        /// Represent the Tick Length
        /// </summary>
        public static readonly DependencyProperty TickLengthProperty = DependencyProperty.Register("TickLength", typeof(object), typeof(MinorTicks), 
            new PropertyMetadata(null, new PropertyChangedCallback(OnTickLengthPropertyChanged)));

        /// <summary>
        /// Represents the Placement
        /// </summary>
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register("Placement", typeof(PlacementTypes), typeof(MinorTicks), 
            new PropertyMetadata(PlacementTypes.Inside, new PropertyChangedCallback(OnPlacementPropertyChanged)));

        #endregion Public Static Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MinorTicks class.
        /// </summary>
        public MinorTicks()
        {
            //Assingin the DefaultStyleKey
            this.DefaultStyleKey = typeof(MinorTicks);

            //Initializing the Shape Collection.
            ShapeElements = new List<Shape>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Redrawing goes through the parent scale, not through UpdateTicksVisual, and nothing
        /// happens while the ticks have no parent.
        /// </summary>
        internal override void UpdateTicksShape()
        {
            if (Parent != null)
            {
                Parent.UpdateMinorTicksVisual();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The four change callbacks below share one pattern: each asks the owning scale to redraw
        /// its minor ticks and skips this while Parent is null, for example before the ticks are
        /// attached.
        /// </summary>
        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ticks = d as MinorTicks;

            if (ticks.Parent != null)
            {
                ticks.Parent.UpdateMinorTicksVisual();
            }
        }

        private static void OnTickLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ticks = d as MinorTicks;

            if (ticks.Parent != null)
            {
                ticks.Parent.UpdateMinorTicksVisual();
            }
        }

        private static void OnTickWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ticks = d as MinorTicks;

            if (ticks.Parent != null)
            {
                ticks.Parent.UpdateMinorTicksVisual();
            }
        }

        /// <summary>
        /// An interval change takes effect only through the parent's redraw, because the tick
        /// values are recomputed there from the getter.
        /// </summary>
        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ticks = d as MinorTicks;

            if (ticks.Parent != null)
            {
                ticks.Parent.UpdateMinorTicksVisual();
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The result is null if the template has no matching Canvas, and UpdateTicksVisual
            // then draws nothing.
            _minorTicksCanvas = GetTemplateChild(MinorTicksCanvasName) as Canvas;
            // Removing the handler before adding it keeps a single subscription when the template
            // is applied more than once, so each resize redraws only once.
            SizeChanged -= MinorTicks_SizeChanged;
            SizeChanged += MinorTicks_SizeChanged;
        }

        private void MinorTicks_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize redraws locally, because every pixel position comes from the current
            // ActualWidth and ActualHeight values.
            UpdateTicksVisual();
        }

        /// <summary>
        /// Rebuilds all minor tick shapes from scratch. The range comes from the parent's internal
        /// minimum and maximum, the step comes from Interval, and each value goes to the
        /// positioning method that matches the gauge type.
        /// </summary>
        internal void UpdateTicksVisual()
        {
            if (_minorTicksCanvas == null)
                return;
            // The canvas and ShapeElements are both cleared before any validation, so an invalid
            // parent or an empty range leaves no ticks rather than stale ones.
            _minorTicksCanvas.Children.Clear();

            if (ShapeElements != null)
                ShapeElements.Clear();

            // Stops after clearing when the parent scale reports that it cannot be drawn yet.
            if (!Parent.ValidateParent())
                return;

            // Tick values are handled as decimals so that repeated steps such as 0.1 add exactly,
            // with no binary fraction drift.
            double interval = (double)Interval;
            decimal i = 0;

            // Convert.ToDecimal throws an OverflowException for NaN, infinities or doubles outside
            // the decimal range.
            decimal startVal = Convert.ToDecimal(Parent.InternalScaleMinimum);
            decimal endVal = Convert.ToDecimal(Parent.InternalScaleMaximum);

            decimal step = Convert.ToDecimal(interval);

            // The major interval stays 0 when there are no major ticks. In the logarithmic branch
            // it is the first exponent and also a divisor, so a zero there makes the decimal
            // division throw.
            double majorIntv = 0;

            if (Parent.MajorTicks != null)
                majorIntv = (double)Parent.MajorTicks.Interval;

            // An empty range, with minimum equal to maximum, draws no ticks.
            if (startVal != endVal)
            {
                if (Parent.Logarithmic)
                {
                    // On a logarithmic scale the minimum is an exponent, so the first tick value
                    // is base raised to it. For example, with base 10 and minimum 0 the first tick
                    // value is 1.
                    decimal firstStart = Convert.ToDecimal(Math.Pow(Parent.LogarithmBase, Convert.ToDouble(startVal)));
                    decimal lastStart;
                    decimal start = firstStart;

                    decimal majorIntervalInDecimal = Convert.ToDecimal(majorIntv);

                    // Index is an exponent that grows by 1 from the major interval while it is
                    // below endVal / majorIntv + majorIntv. For example, with major interval 1 and
                    // maximum 3 it takes the values 1, 2 and 3, and each pass fills the decade
                    // that ends at base^index.
                    for (double index = (double)majorIntervalInDecimal; index < Convert.ToDouble(endVal / (decimal)majorIntv) + (double)majorIntervalInDecimal; index++)
                    {
                        lastStart = start;
                        i = 0;
                        decimal end = (decimal)Math.Pow(Parent.LogarithmBase, index);

                        // Once a decade end goes past the scale's Maximum, the whole drawing ends
                        // here (return, not break), so no later decade is drawn.
                        if (end > Convert.ToDecimal(Convert.ToDouble(Parent.Maximum)))
                            return;

                        start = lastStart;

                        // Trace with base 10 and step 1: the first decade draws 1 through 9 and
                        // stops at 10, and the next decade draws 10, 20 through 90. The raw value
                        // is passed on, and the positioning methods take its logarithm.
                        while (start < end)
                        {
                            if (Parent.Gauge.Type == GaugeTypes.Circular)
                            {
                                var circularScale = Parent as CircularScale;
                                CreateAndPositionTick4CircularScale(startVal, endVal, start, circularScale);
                            }
                            else
                            {
                                var linearScale = Parent as LinearScale;
                                CreateAndPositionTick4LinearScale(startVal, endVal, start, linearScale);
                            }

                            // i grows by base^(index-1), so the spacing scales with the decade: 1
                            // in the first decade, 10 in the second, and so on.
                            i = i + (decimal)Math.Pow(Parent.LogarithmBase, index - 1);
                            // The tick value is rebuilt from the decade's own power each time
                            // rather than accumulated. This keeps decimal rounding from adding up
                            // across ticks.
                            start = (decimal)Math.Pow(Parent.LogarithmBase, index - 1) + i * step;
                        }
                    }
                    // Returns so that the linear loop below never runs for a logarithmic scale.
                    return;
                }

                // The value is recomputed as startVal + i * step instead of being added to
                // repeatedly, so the last tick lands exactly on endVal when the range is a
                // multiple of step. For example, with 0 to 1 and step 0.1 there are 11 ticks. The
                // loop needs a positive step, which the Interval getter ensures.
                for (decimal value = startVal; value <= endVal; value = startVal + i * step)
                {
                    // The gauge type picks the positioning method. The parent is cast with as to
                    // the matching scale class.
                    if (Parent.Gauge.Type == GaugeTypes.Circular)
                    {
                        var circularScale = Parent as CircularScale;
                        CreateAndPositionTick4CircularScale(startVal, endVal, value, circularScale);
                    }
                    else
                    {
                        var linearScale = Parent as LinearScale;
                        CreateAndPositionTick4LinearScale(startVal, endVal, value, linearScale);
                    }

                    ++i;
                }
            }
        }

        /// <summary>
        /// Builds one tick on a linear scale. The shape's Width holds the tick length and its
        /// Height holds the tick width, in pixels. The shape is then offset across the scale by
        /// Placement, placed along it by value, and rotated.
        /// </summary>
        private void CreateAndPositionTick4LinearScale(decimal minVal, decimal maxVal, decimal value, LinearScale scale)
        {
            Shape shape = GetShape();
            shape.Stretch = Stretch.Fill;

            Bind(shape);

            //for better Zoom out effect, the minor tick length = 0.05 at least
            shape.Width = Math.Max(GetTickLengthInPixel((double)TickLength, scale), 0.05); 
            // The floors of 0.05 and 0.01 pixels keep a shape from collapsing to zero size when
            // the computed size is tiny or negative.
            shape.Height = Math.Max(GetTickWidth((double)TickWidth, scale), 0.01);

            // The scale's Position is a fraction of its actual size, which gives the pixel origin
            // of the scale line.
            double cx = scale.ActualWidth * scale.Position.X;
            double cy = scale.ActualHeight * scale.Position.Y;

            double marLeft = 0;
            double marTop = 0;

            if (scale.Orientation == Orientation.Vertical)
            {
                //Adding Margins
                if (cy != 0)
                    cy = cy + (ActualHeight * scale.StartMargin);
                else
                    cy = scale.ActualHeight * scale.StartMargin;
                // Far end of the value range. For example, with a height of 200 and an EndMargin
                // of 0.1 it is 180.
                double indStartPoint = scale.ActualHeight - scale.ActualHeight * scale.EndMargin;

                // A thermometer shortens the range by the bulb diameter and a stem gap. For
                // example, a width of 40 with a bulb size of 0.5 gives a radius of 10, which
                // removes 20 pixels. The gap uses this control's own ActualHeight.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double bulbRadius;
                    double stemGap;

                    //Reduce the indicator range
                    bulbRadius = ((scale.ActualWidth / 2) * scale.ThermometerBulbSize);
                    indStartPoint = indStartPoint - (bulbRadius * 2);

                    stemGap = (ActualHeight / 2) * scale.ThermometerBulbOffset;
                    indStartPoint = indStartPoint - stemGap;
                }

                // The scale thickness is a fraction of half the scale's width.
                double scaleThicknessPixel = (scale.ActualWidth / 2) * Convert.ToDouble(scale.ScaleThickness);

                // Inside moves the tick right by half the thickness. Outside moves it left by half
                // the thickness and then by its full length, so the tick ends at the band's edge.
                // Center centres the tick on the line.
                if (Placement == PlacementTypes.Inside)
                    cx = cx + scaleThicknessPixel / 2;
                else if (Placement == PlacementTypes.Outside)
                {
                    cx = cx - scaleThicknessPixel / 2;
                    cx = cx - shape.Width;
                }
                else
                    cx = cx - shape.Width / 2;

                marLeft = cx;

                double pos = 0;

                if (scale.Logarithmic)
                {
                    // On a logarithmic scale the value becomes an exponent through Math.Log, which
                    // matches minVal and maxVal. For example, with base 10 a value of 100 maps as
                    // 2.
                    pos = Graphics.ValueToPixelPosition(indStartPoint, cy, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Math.Log(Convert.ToDouble(value), scale.LogarithmBase));
                }
                else
                {
                    pos = Graphics.ValueToPixelPosition(indStartPoint, cy, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Convert.ToDouble(value));
                }
                marTop = pos;

                shape.SetValue(Canvas.LeftProperty, marLeft);
                // Top is moved up by half the tick width, so the tick is centred on the value's
                // pixel.
                shape.SetValue(Canvas.TopProperty, marTop - (shape.Height / 2));
                var rt = new RotateTransform();
                // The shape rotates about its centre. Every case uses 180 degrees except triangles
                // placed Outside or at Center, which keep 0, so those triangles are not flipped.
                if (this.Shape == Shapes.Triangle)
                {
                    if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                    {
                        rt.Angle = 0;
                    }
                    else
                    {
                        rt.Angle = 180;
                    }
                }
                else
                {
                    rt.Angle = 180;
                }
                shape.RenderTransformOrigin = new Point(0.5, 0.5);
                shape.RenderTransform = rt;
            }
            else
            {
                //Adding Margins
                if (cx != 0)
                    cx = cx + (ActualWidth * scale.StartMargin);
                else
                    cx = scale.ActualWidth * scale.StartMargin;
                // Right end of the value range after the end margin. Here the thermometer bulb
                // moves the start point rather than the end.
                double indStartPoint = scale.ActualWidth - scale.ActualWidth * scale.EndMargin;

                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    //Reduce the indicator range
                    double bulbRadius = ((scale.ActualHeight / 2) * scale.ThermometerBulbSize);
                    cx = cx + bulbRadius * 2;
                    double stemGap = (ActualWidth / 2) * scale.ThermometerBulbOffset;
                    cx = cx + stemGap;
                }

                double scaleThicknessPixel = (scale.ActualHeight / 2) * Convert.ToDouble(scale.ScaleThickness);

                // Same placement rule as the vertical case, applied on the Y axis: Inside moves
                // down, Outside moves up by half the thickness plus the tick width, and Center
                // centres the tick.
                if (Placement == PlacementTypes.Inside)
                    cy = cy + scaleThicknessPixel / 2;
                else if (Placement == PlacementTypes.Outside)
                {
                    cy = cy - (scaleThicknessPixel / 2);
                    cy = cy - shape.Height;
                }
                else
                    cy = cy - shape.Height / 2;

                if (scale.Logarithmic)
                {
                    marLeft = Graphics.ValueToPixelPosition(cx, indStartPoint, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Math.Log(Convert.ToDouble(value), scale.LogarithmBase));
                }
                else
                {
                    marLeft = Graphics.ValueToPixelPosition(cx, indStartPoint, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Convert.ToDouble(value));
                }

                marTop = cy;

                // A quarter-turn rotation follows, so Left and the transform origin are set per
                // placement: Inside turns about the top-left corner, Outside about the
                // bottom-right, and Center about the centre.
                if (Placement == PlacementTypes.Inside)
                {
                    shape.SetValue(Canvas.LeftProperty, marLeft + shape.Height / 2);
                    shape.SetValue(Canvas.TopProperty, marTop);
                    shape.RenderTransformOrigin = new Point(0, 0);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    shape.SetValue(Canvas.LeftProperty, marLeft - shape.Width - shape.Height / 2);
                    shape.SetValue(Canvas.TopProperty, marTop);
                    shape.RenderTransformOrigin = new Point(1, 1);
                }
                else
                {
                    shape.SetValue(Canvas.LeftProperty, marLeft - shape.Width / 2);
                    shape.SetValue(Canvas.TopProperty, marTop);
                    shape.RenderTransformOrigin = new Point(0.5, 0.5);
                }

                var rt = new RotateTransform();
                if (this.Shape == Shapes.Triangle)
                {
                    if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                    {
                        rt.Angle = 90;
                    }
                    else
                    {
                        // Inside triangles override the placement above. They use the Outside left
                        // offset, turn about the top-right corner and rotate by -90 degrees
                        // instead of 90.
                        shape.SetValue(Canvas.LeftProperty, marLeft - shape.Width - shape.Height / 2);
                        shape.SetValue(Canvas.TopProperty, marTop);
                        shape.RenderTransformOrigin = new Point(1, 0);
                        rt.Angle = -90;
                    }
                }
                else
                {
                    rt.Angle = 90;
                }
                shape.RenderTransform = rt;
            }

            // Each shape goes into both collections, which stay in step because UpdateTicksVisual
            // clears them together.
            _minorTicksCanvas.Children.Add(shape);
            ShapeElements.Add(shape);
        }

        /// <summary>
        /// Builds one tick on a circular scale. The centre comes from the scale's Center fractions,
        /// and the base radius is half the smaller side, so a 300 by 200 scale gives 100.
        /// </summary>
        private void CreateAndPositionTick4CircularScale(decimal minVal, decimal maxVal, decimal value, CircularScale scale)
        {
            Shape shape = GetShape();
            shape.Stretch = Stretch.Fill;

            Bind(shape);
            shape.Width = Math.Max(GetTickLengthInPixel((double)TickLength, scale), 0.05);
            shape.Height = Math.Max(GetTickWidth((double)TickWidth, scale), 0.01);

            Point center = new Point(scale.ActualWidth * scale.Center.X, scale.ActualHeight * scale.Center.Y);
            double radius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2;

            // Trace with a base radius of 100, Radius 0.9, ScaleThickness 0.1 and a 10-pixel tick.
            // Inside gives 90, then 81, then 76, so the tick sits inside the band. Outside gives
            // 90 + 5 = 95. Center gives 90 - 4.5 = 85.5, the middle of the band.
            if (Placement == PlacementTypes.Inside)
            {
                radius = radius * Convert.ToDouble(scale.Radius);
                radius = radius - radius * Convert.ToDouble(scale.ScaleThickness);
                radius = radius - shape.Width / 2;
            }
            else if (Placement == PlacementTypes.Outside)
            {
                radius = radius * Convert.ToDouble(scale.Radius);
                radius = radius + shape.Width / 2;
            }
            else
            {
                radius = radius * Convert.ToDouble(scale.Radius);
                radius = radius - ((radius * Convert.ToDouble(scale.ScaleThickness)) / 2);
            }

            // The end angle is the start plus the sweep, both in radians. Values map between these
            // two angles, and a logarithmic scale maps the exponent of the value.
            double startAngle = Scale.GetRadians(scale.StartAngle);
            double endAngle = Scale.GetRadians(scale.StartAngle) + Scale.GetRadians(scale.SweepAngle);

            double value2Angle;

            if (scale.Logarithmic)
            {
                value2Angle = Graphics.ValueToPixelPosition(startAngle, endAngle, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Math.Log(Convert.ToDouble(value), scale.LogarithmBase));
            }
            else
            {
                value2Angle = Graphics.ValueToPixelPosition(startAngle, endAngle, Convert.ToDouble(minVal), Convert.ToDouble(maxVal), Convert.ToDouble(value));
            }
            // Polar to Cartesian conversion around the centre. Screen Y points down, so growing
            // angles run clockwise.
            double x = radius * Math.Cos(value2Angle) + center.X;
            double y = radius * Math.Sin(value2Angle) + center.Y;

            double angleInDegree = Graphics.GetAngleInDegree(value2Angle);

            // The shape is centred on the computed point and, like the rotation, turns about its
            // own centre.
            shape.SetValue(Canvas.LeftProperty, x - (shape.Width / 2));
            shape.SetValue(Canvas.TopProperty, y - (shape.Height / 2));


            var rt = new RotateTransform();
            // The rotation follows the value's angle, so the tick lines up with the radius.
            // Triangles placed Outside or at Center turn a further 180 degrees.
            if (this.Shape == Shapes.Triangle)
            {
                if (Placement == PlacementTypes.Outside || Placement == PlacementTypes.Center)
                {
                    rt.Angle = 180 + angleInDegree;
                }
                else
                {
                    rt.Angle = angleInDegree;
                }

            }
            else
            {
                rt.Angle = angleInDegree;
            }
            shape.RenderTransformOrigin = new Point(0.5, 0.5);
            shape.RenderTransform = rt;

            _minorTicksCanvas.Children.Add(shape);
            ShapeElements.Add(shape);
        }

        private double InnerRadius { get; set; }
        private double OuterRadius { get; set; }
        private double EndAngle { get; set; }

        /// <summary>
        /// The owning scale. It supplies the range, the interval fallback, the gauge type and the
        /// redraw entry point. The callbacks and UpdateTicksShape skip their work while it is null.
        /// </summary>
        internal Scale Parent { get; set; }
        #endregion Private Methods
    }
}
