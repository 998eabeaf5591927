/*
 * Draws a gauge scale's major tick marks as shapes on a canvas taken from the control template.
 * Interval, TickWidth, TickLength and Placement are dependency properties. A change to any of them
 * asks the owning Scale in Parent to redraw, and Placement and TickLength also redraw its labels.
 * UpdateTicksVisual, run on size changes, empties the canvas and ShapeElements and then rebuilds
 * the ticks from the scale's minimum to its maximum for a circular or a linear scale. Parent must
 * be set before ticks can be drawn, and the Interval getter reads it unguarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Media;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Converters;
using Windows.UI.Xaml.Shapes;
using Windows.Foundation;
using Windows.UI.Xaml.Data;

namespace Visifire.Gauges
{
    /// <summary>
    /// OnApplyTemplate looks the canvas up by this name; a template without it leaves
    /// _majorTicksCanvas null, and UpdateTicksVisual then draws nothing.
    /// </summary>
    [TemplatePart(Name = MajorTicksCanvasName, Type = typeof(Canvas))]
    public class MajorTicks:Ticks
    {
        private const string MajorTicksCanvasName = "MajorTicksCanvas";

        /// <summary>
        /// The null default lets the getter fall back to the parent's InternalInterval until a
        /// value is set.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(Object), typeof(MajorTicks), new PropertyMetadata(null, OnIntervalPropertyChanged));
        /// <summary>
        /// A null default here and on TickLength means "unset", so the getters pick a value from
        /// the gauge template.
        /// </summary>
        public static readonly DependencyProperty TickWidthProperty = DependencyProperty.Register("TickWidth", typeof(Object), typeof(MajorTicks), new PropertyMetadata(null, OnTickWidthPropertyChanged));
        public static readonly DependencyProperty TickLengthProperty = DependencyProperty.Register("TickLength", typeof(Object), typeof(MajorTicks), new PropertyMetadata(null, OnTickLengthPropertyChanged));
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.Register("Placement", typeof(PlacementTypes), typeof(MajorTicks), new PropertyMetadata(PlacementTypes.Inside, OnPlacementPropertyChanged));

        /// <summary>
        /// Holds every tick shape drawn; it is cleared and refilled on each redraw.
        /// </summary>
        private Canvas _majorTicksCanvas;

        public Object Interval
        {
            get
            {
                // An unset interval falls back to the parent's InternalInterval, and so does one
                // that is not positive (zero, negative or NaN), as the scale leaves such an
                // interval to its manager: the tick loops need a positive step. This getter
                // assumes that Parent is already set.
                if (GetValue(MajorTicks.IntervalProperty) == null || !((double)GetValue(MajorTicks.IntervalProperty) > 0))
                {
                    return this.Parent.InternalInterval;
                }
                else
                {
                    return GetValue(MajorTicks.IntervalProperty);
                }
            }
            // The value is stored as a double, which keeps the getter's (double) cast valid
            // whatever type is assigned.
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double interval = (double)converter.Convert(value, null, null, null);
                SetValue(MajorTicks.IntervalProperty, interval);
            }
        }

        public Object TickWidth
        {
            // When unset, half and quarter circular templates use 0.03 and all other gauges use
            // 0.05; a missing Parent or Gauge also gives 0.05. The value goes through GetTickWidth
            // with the scale before it becomes the shape's Height.
            get
            {
                if ( GetValue(MajorTicks.TickWidthProperty) == null)
                {
                    if( this.Parent != null && this.Parent.Gauge != null && this.Parent.Gauge.Type == GaugeTypes.Circular)
                    {
                        if (this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.03;
                        }
                    }

                    return 0.05;
                }
                else
                {
                    return GetValue(MajorTicks.TickWidthProperty);
                }
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double tickWidth = (double)converter.Convert(value, null, null, null);
                SetValue(MajorTicks.TickWidthProperty, tickWidth);
            }
        }

        public Object TickLength
        {
            // Same fallback scheme as TickWidth, with 0.10 for half and quarter circular templates
            // and 0.15 otherwise; GetTickLengthInPixel turns it into the shape's Width.
            get
            {
                if (GetValue(MajorTicks.TickLengthProperty) == null)
                {
                    if (this.Parent != null && this.Parent.Gauge != null && this.Parent.Gauge.Type == GaugeTypes.Circular)
                    {
                        if (this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            this.Parent.Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                        {
                            return 0.10;
                        }
                    }
                    return 0.15;
                }
                else
                {
                    return GetValue(MajorTicks.TickLengthProperty);
                }
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double tickLength = (double)converter.Convert(value, null, null, null);
                SetValue(MajorTicks.TickLengthProperty, tickLength);
            }
        }

        public PlacementTypes Placement
        {
            get
            {
                return (PlacementTypes)GetValue(MajorTicks.PlacementProperty);
            }
            set
            {
                SetValue(MajorTicks.PlacementProperty, value);
            }
        }

        /// <summary>
        /// Redraws through the parent scale, not locally, so the scale decides what gets refreshed.
        /// </summary>
        internal override void UpdateTicksShape()
        {
            if (this.Parent != null)
            {
                Parent.UpdateMajorTicksVisual();
            }
        }

        /// <summary>
        /// Labels are refreshed as well as ticks, as with TickLength; Interval and TickWidth
        /// changes redraw only the ticks.
        /// </summary>
        private static void OnPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MajorTicks majorTicks = d as MajorTicks;
            if (majorTicks.Parent != null)
            {
                majorTicks.Parent.UpdateMajorTicksVisual();
                majorTicks.Parent.UpdateScaleLabelsVisual(false);
            }
        }

        private static void OnTickLengthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MajorTicks majorTicks = d as MajorTicks;
            if (majorTicks.Parent != null)
            {
                majorTicks.Parent.UpdateMajorTicksVisual();
                majorTicks.Parent.UpdateScaleLabelsVisual(false);
            }
        }

        private static void OnTickWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MajorTicks majorTicks = d as MajorTicks;
            if (majorTicks.Parent != null)
            {
                majorTicks.Parent.UpdateMajorTicksVisual();
            }
        }

        /// <summary>
        /// Nothing is redrawn while Parent is null, so a value set before the tick is attached
        /// takes effect on the next redraw.
        /// </summary>
        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MajorTicks majorTicks = d as MajorTicks;
            if (majorTicks.Parent != null)
            {
                majorTicks.Parent.UpdateMajorTicksVisual();
            }
        }

        /// <summary>
        /// ShapeElements starts as an empty list so the first redraw can clear and fill it.
        /// </summary>
        public MajorTicks()
            : base()
        {
            DefaultStyleKey = typeof(MajorTicks);
            ShapeElements = new List<Shape>();
        }

        private double InnerRadius
        {
            get;
            set;
        }

        private double OuterRadius
        {
            get;
            set;
        }

        private double EndAngle
        {
            get;
            set;
        }

        /// <summary>
        /// Every drawing path depends on this; while it is null, UpdateTicksVisual and the change
        /// callbacks do nothing.
        /// </summary>
        internal Scale Parent
        {
            get;
            set;
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _majorTicksCanvas = GetTemplateChild(MajorTicksCanvasName) as Canvas;
            // Removing the handler before adding it keeps a reapplied template from subscribing
            // twice and drawing every tick twice.
            SizeChanged -= MajorTicks_SizeChanged;
            SizeChanged += MajorTicks_SizeChanged;
        }

        private void MajorTicks_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTicksVisual();
        }
           
        /// <summary>
        /// Rebuilds all ticks from scratch; the previous shapes are discarded and never reused.
        /// </summary>
        internal void UpdateTicksVisual()
        {
            if (this._majorTicksCanvas == null || this.Parent == null)
            {
                return;
            }


            // Clearing happens before ValidateParent, so a parent that fails validation leaves an
            // empty canvas and no stale ticks.
            this._majorTicksCanvas.Children.Clear();

            if (ShapeElements != null)
            { 
                ShapeElements.Clear(); 
            }

            if (!this.Parent.ValidateParent())
            {
                return;
            }

            // Any gauge type other than Circular takes the linear path.
            if (this.Parent.Gauge.Type == GaugeTypes.Circular)
            {
                CircularScale circularScale = this.Parent as CircularScale;
                CreateAndPositionTicks4CircularScale(circularScale);
            }
            else
            {
                LinearScale linearScale = this.Parent as LinearScale;
                CreateAndPositionTicks4LinearScale(linearScale);
            }
        }

        private void CreateAndPositionTicks4LinearScale(LinearScale scale)
        {            
            // Reads the effective interval, so an unset or non-positive value has already become
            // the parent's InternalInterval.
            double interval = (double)this.Interval;
            decimal count = new decimal(0);

            decimal scaleMinimum = (decimal)scale.InternalScaleMinimum;
            decimal scaleMaximum = (decimal)scale.InternalScaleMaximum;

            decimal scaleInterval = (decimal)interval;
            
            // Equal minimum and maximum draw no ticks, and a minimum above the maximum never
            // enters the loop.
            if (scaleMinimum != scaleMaximum)
            {
                // Decimal arithmetic keeps multiples of steps such as 0.1 exact, so a tick at the
                // maximum (0 + 10 * 0.1 = 1.0) still passes the <= test.
                for (decimal value = scaleMinimum; value <= scaleMaximum; value = scaleMinimum + count * scaleInterval)
                {
                    Shape element = GetShape();
                    
                    element.Stretch = Stretch.Fill ;
                    Bind(element);
                    
                    // The shape is built lying flat, with Width as the tick's length and Height as
                    // its thickness; the floors of 0.05 and 0.01 keep it from collapsing to zero.
                    // PositionTicks then rotates it into place.
                    element.Width = Math.Max(GetTickLengthInPixel((double)this.TickLength, scale), 0.05);
                    element.Height = Math.Max(GetTickWidth((double)this.TickWidth, scale), 0.01);


                    PositionTicks(scale, element, value);

                    this._majorTicksCanvas.Children.Add(element);
                    ShapeElements.Add(element);
                    count++;
                }
            }
        }

        /// <summary>
        /// Places one tick for a linear scale: it works out the pixel range that values span,
        /// shifts the tick across the scale band by Placement and sets Left, Top and a rotation.
        /// </summary>
        private void PositionTicks( LinearScale scale, Shape element, decimal value)
        {
            double x = 0;
            double y = 0;

            // Position is a fraction of the scale's size, so with ActualWidth 100 and Position.X
            // 0.5 the band starts at cx = 50.
            double cx = scale.ActualWidth * scale.Position.X;
            double cy = scale.ActualHeight * scale.Position.Y;

            
            if (scale.Orientation == Orientation.Vertical)
            {
                // A nonzero offset adds the margin scaled by this control's own ActualHeight; a
                // zero offset uses the scale's height alone.
                if (cy != 0)
                {
                    cy = cy + ActualHeight * scale.StartMargin;
                }
                else
                {
                    cy = scale.ActualHeight * scale.StartMargin;
                }

                // With scale height 200 and EndMargin 0.1 the value range ends at pixel 180.
                double valueEndPixel = scale.ActualHeight - scale.ActualHeight * scale.EndMargin;

                // The thermometer bulb takes room at the far end: with scale width 40 and
                // ThermometerBulbSize 0.5 the bulb radius is 10, so 20 pixels come off
                // valueEndPixel before the offset is subtracted.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double pixelRadius = scale.ActualWidth / 2 * scale.ThermometerBulbSize;
                    valueEndPixel -= pixelRadius * 2;

                    double bulbOffsetPixel = (ActualHeight / 2) * scale.ThermometerBulbOffset;
                    valueEndPixel -= bulbOffsetPixel;
                }

                // Scale thickness is a fraction of half the scale's width: width 40 and thickness
                // 0.5 give 10 pixels.
                double scaleThicknessPixel = (scale.ActualWidth / 2) * Convert.ToDouble(scale.ScaleThickness);

                // Inside moves the tick right by half the band, Outside moves it left by half the
                // band plus its full length, and Center centers its length on cx.
                if (this.Placement == PlacementTypes.Inside)
                {
                    cx += ( scaleThicknessPixel /2 ) ;
                }
                else if (this.Placement == PlacementTypes.Outside)
                {
                    cx -= (scaleThicknessPixel / 2);
                    cx -= element.Width;
                }
                else
                {
                    cx -= element.Width / 2;
                }

                x = cx;
                // The bounds are passed with valueEndPixel first, the reverse of the horizontal
                // branch, which passes cx first.
                y = Graphics.ValueToPixelPosition(valueEndPixel, cy, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)value);

                element.SetValue(Canvas.LeftProperty, x);
                // Subtracting half the thickness centers the tick vertically on the value's pixel.
                element.SetValue(Canvas.TopProperty, y - element.Height / 2);

                RotateTransform rotateTransform = new RotateTransform();
                // Only an inside triangle or a non-triangle turns 180 degrees about its center; an
                // outside or centered triangle keeps angle 0.
                if (this.Shape == Shapes.Triangle)
                {
                    if (this.Placement == PlacementTypes.Outside || this.Placement == PlacementTypes.Center)
                    {
                        rotateTransform.Angle = 0;
                    }
                    else
                    {
                        rotateTransform.Angle = 180;
                    }
                }
                else
                {
                    rotateTransform.Angle = 180;
                }

                element.RenderTransformOrigin = new Point(0.5, 0.5);
                element.RenderTransform = rotateTransform;
            }
            else
            {
                // Mirrors the vertical branch along X, with the start margin taken from this
                // control's ActualWidth when the offset is nonzero.
                if (cx != 0)
                {
                    cx = cx + ActualWidth * scale.StartMargin;
                }
                else
                {
                    cx = scale.ActualWidth * scale.StartMargin;
                }

                double valueEndPixel = scale.ActualWidth - scale.ActualWidth * scale.EndMargin;

                // For a thermometer the bulb sits at the start of the range, so the start moves
                // right by the bulb diameter and offset, not the end left.
                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double pixelRadius = scale.ActualHeight / 2 * scale.ThermometerBulbSize;
                    cx += pixelRadius * 2;
                    
                    double bulbOffsetPixel = (ActualWidth / 2) * scale.ThermometerBulbOffset;
                    cx += bulbOffsetPixel;
                }

                // Placement shifts cy here, across the band, just as cx is shifted in the vertical
                // branch.
                double scaleThicknessPixel = (scale.ActualHeight / 2) * Convert.ToDouble(scale.ScaleThickness);

                if (this.Placement == PlacementTypes.Inside)
                {
                    cy += ( scaleThicknessPixel / 2 );
                }
                else if (this.Placement == PlacementTypes.Outside)
                {
                    cy -= (scaleThicknessPixel / 2);
                    cy -= element.Height;
                }
                else
                {
                    cy -= element.Height / 2;
                }

                // The tick's center lies on x after rotation for every placement.
                x = Graphics.ValueToPixelPosition(cx, valueEndPixel, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)value);
                y = cy;

                // Inside: turning 90 degrees clockwise about the top-left corner, with Left at x +
                // Height/2, makes the tick span x ± Height/2 horizontally and run Width pixels
                // down from y.
                if (this.Placement == PlacementTypes.Inside)
                {
                    element.SetValue(Canvas.LeftProperty, x + element.Height /2 );
                    element.SetValue(Canvas.TopProperty, y);
                    element.RenderTransformOrigin = new Point(0, 0);
                }
                else if (this.Placement == PlacementTypes.Outside)
                {
                    element.SetValue(Canvas.LeftProperty, x - element.Width - element.Height/2);
                    element.SetValue(Canvas.TopProperty, y);
                    element.RenderTransformOrigin = new Point(1, 1);
                }
                else
                {
                    // Center rotates about the middle, so Left at x - Width/2 keeps the tick
                    // centered on x.
                    element.SetValue(Canvas.LeftProperty, x - element.Width / 2);
                    element.SetValue(Canvas.TopProperty, y);
                    element.RenderTransformOrigin = new Point(0.5, 0.5);
                }

                RotateTransform rotateTransform = new RotateTransform();
                // An inside triangle is rotated -90 about its top-right corner with Left at x -
                // Width - Height/2. This covers the same area as the inside case above, x ±
                // Height/2 and y to y + Width, with the shape turned the other way.
                if (this.Shape == Shapes.Triangle)
                {
                    if (this.Placement == PlacementTypes.Outside || this.Placement == PlacementTypes.Center)
                    {
                        rotateTransform.Angle = 90;
                    }
                    else
                    {
                        element.SetValue(Canvas.LeftProperty, x - element.Width - element.Height / 2);
                        element.SetValue(Canvas.TopProperty, y);
                        element.RenderTransformOrigin = new Point(1, 0);

                        rotateTransform.Angle = -90;
                    }
                }
                else
                {
                    rotateTransform.Angle = 90;
                }
                element.RenderTransform = rotateTransform;                
            }
        }

        /// <summary>
        /// Places each tick on the circle at the angle for its value, pointing along the radius.
        /// The stepping rules are the same as in the linear loop.
        /// </summary>
        private void CreateAndPositionTicks4CircularScale(CircularScale scale)
        {
            double interval = (double)this.Interval;
            decimal count = new decimal(0);
            
            decimal scaleMinimum = (decimal)scale.InternalScaleMinimum;
            decimal scaleMaximum = (decimal)scale.InternalScaleMaximum;

            decimal scaleInterval = (decimal)interval;

            if (scaleMinimum != scaleMaximum)
            {
                // Values are recomputed from the minimum rather than accumulated. With min 0, max
                // 100 and interval 10 this places eleven ticks, at 0, 10, ..., 100. The loop relies
                // on a positive interval, which the Interval getter ensures.
                for( decimal value = scaleMinimum; value <= scaleMaximum; value = scaleMinimum + count * scaleInterval)
                {
                    Shape element = GetShape();

                    element.Stretch = Stretch.Fill ;
                    Bind(element);

                    element.Width = Math.Max(GetTickLengthInPixel((double)this.TickLength, scale), 0.05);
                    element.Height = Math.Max(GetTickWidth((double)this.TickWidth, scale), 0.01);

                    // Center is a fraction of the scale's size; the base radius is half the
                    // smaller side, so a 300×200 scale gives 100.
                    Point center = new Point(scale.ActualWidth * scale.Center.X, scale.ActualHeight * scale.Center.Y);

                    double radius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2;

                    // With Radius 0.9, ScaleThickness 0.1 and tick length 10, Inside gives 100 →
                    // 90 → 81 → 76, so the tick's outer end touches the band's inner edge. Outside
                    // gives 90 + 5 = 95, just beyond the band. Center gives 90 - 4.5 = 85.5, the
                    // band's middle.
                    if (this.Placement == PlacementTypes.Inside)
                    {
                        radius *= Convert.ToDouble(scale.Radius);
                        radius -= radius * Convert.ToDouble(scale.ScaleThickness);
                        radius -= element.Width / 2;
                    }
                    else if (this.Placement == PlacementTypes.Outside)
                    {
                        radius *= Convert.ToDouble(scale.Radius);
                        radius += element.Width / 2;
                    }
                    else
                    {
                        radius *= Convert.ToDouble(scale.Radius);
                        radius -= radius * Convert.ToDouble(scale.ScaleThickness) / 2;
                    }

                    // The end angle is the start plus the sweep, so values map across the arc from
                    // StartAngle in the direction of SweepAngle.
                    double startAngleInRadians = Scale.GetRadians(scale.StartAngle);
                    double endAngleInRadians = Scale.GetRadians(scale.StartAngle) + Scale.GetRadians(scale.SweepAngle);
                    
                    double angle = Graphics.ValueToPixelPosition(startAngleInRadians, endAngleInRadians, (double)scaleMinimum, (double)scaleMaximum, (double)value);
                    
                    // Screen Y grows downward, so larger angles move clockwise on screen.
                    double x = radius * Math.Cos(angle) + center.X;
                    double y = radius * Math.Sin(angle) + center.Y;

                    double angleInDegree = Graphics.GetAngleInDegree(angle);

                    // The tick is centered on its point on the circle, and the rotation below,
                    // about that center, lays its length along the radius.
                    element.SetValue(Canvas.LeftProperty, x - element.Width / 2);
                    element.SetValue(Canvas.TopProperty, y - element.Height / 2);

                    RotateTransform rotateTransform = new RotateTransform();
                    // Outside and centered triangles turn 180 degrees further than inside ones, so
                    // their tip points the opposite way along the radius.
                    if ( this.Shape == Shapes.Triangle )
                    {
                        if (this.Placement == PlacementTypes.Outside || this.Placement == PlacementTypes.Center)
                        {
                            rotateTransform.Angle = 180 + angleInDegree;
                        }
                        else
                        {
                            rotateTransform.Angle = angleInDegree;
                        }
                    }
                    else
                        rotateTransform.Angle = angleInDegree;

                    element.RenderTransformOrigin = new Point(0.5, 0.5);
                    element.RenderTransform = rotateTransform;

                    this._majorTicksCanvas.Children.Add(element);
                    ShapeElements.Add(element);
                    count++;
                }
            }
        }
    }
}
