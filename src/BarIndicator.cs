/*
 * Draws a gauge bar indicator as a Path: a tapered quadrilateral on linear scales, a tube with a
 * round bulb for the Thermometer template, or a ring sector made of arcs on circular scales.
 * Loaded, SizeChanged, UpdateIndicatorLayout and StartWidth/EndWidth changes lead to
 * SetIndicatorPosition. It builds point dictionaries (key 0 outer edge, key 1 inner edge),
 * positions the label from them and passes them to UpdatePathGeometry. That method either rebuilds
 * the geometry or writes new points into the existing figures, then animates from the previous
 * frame. barParams and the _old… fields carry the previous pass's geometry and value between
 * calls, and the shared Storyboard is stopped and emptied before each update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;
using Visifire.Gauges.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Represents the Bar type of gauge indicator.
    /// </summary>
    [TemplatePart(Name = BarIndicator.BarShapeName, Type = typeof(Path))]
    [TemplatePart(Name = BarIndicator.LabelTextBlockName, Type = typeof(TextBlock))]
    [TemplatePart(Name = BarIndicator.ThermometerBulbShapeName, Type = typeof(Path))]
    [TemplatePart(Name = BarIndicator.LightingPathName, Type = typeof(Path))]
    [TemplatePart(Name = BarIndicator.LabelCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = BarIndicator.LabelBorderName, Type = typeof(Border))]   
    public class BarIndicator : Indicator
    {
        #region Private Fields

        /// <summary>
        /// Names looked up with GetTemplateChild in OnApplyTemplate. A template element must carry
        /// the same x:Name, otherwise the matching field stays null.
        /// </summary>
        private const string BarShapeName = "BarShape";
        private const string ThermometerBulbShapeName = "ThermometerBulbShape";
        private const string LabelCanvasName = "LabelCanvas";
        private const string LabelBorderName = "LabelBorder";
        private const string LabelTextBlockName = "LabelTextBlock";
        private const string LightingPathName = "LightingPath";

        /// <summary>
        /// Orientation of the linear scale when the bar geometry was last built or edited. The
        /// in-place branch of UpdatePathGeometry rebuilds the whole geometry when the scale's
        /// orientation differs from it, because the stored figures were laid out along the other
        /// axis.
        /// </summary>
        private Orientation _oldOrientation;
        /// <summary>
        /// Scratch state shared within one layout pass. The coordinate methods write the centre,
        /// radii, angle range, pixel range and point dictionaries into it, and the label, geometry
        /// and animation methods read them back. A coordinate method therefore has to run before
        /// those in the same pass. The previous pass's dictionary is also kept here as the starting
        /// frame of the next animation.
        /// </summary>
        private BarParams barParams;
        /// <summary>
        /// Set by the Loaded handler, or by SizeChanged when the gauge has no parent, and cleared
        /// in OnApplyTemplate. UpdateBarLayout does nothing while it is false.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Number of inner-curve entries from the previous circular update. On growth it is the
        /// index, in the new lists, of the first newly added point. On shrink, one less than it
        /// indexes the last point of the previous frame.
        /// </summary>
        private int _oldCircularCurvePointCount;        
        /// <summary>
        /// InternalValue that the last animation ran to. It starts as NaN, and because NaN compares
        /// unequal to every number, the first comparison with InternalValue always counts as a
        /// change.
        /// </summary>
        private double _oldValue;
        /// <summary>
        /// Value recorded at the end of SetIndicatorPosition. A circular rebuild runs the
        /// grow-from-minimum animation only when the current Value differs from it.
        /// </summary>
        private double _actualOldValue;
        /// <summary>
        /// Scale maximum recorded at the end of SetIndicatorPosition. A different maximum makes
        /// UpdatePathGeometry rebuild the geometry instead of editing it in place.
        /// </summary>
        private double _oldScaleMaximum;
        /// <summary>
        /// Cleared at the start of every UpdatePathGeometry and set only when a circular rebuild
        /// animation starts. A Completed handler left from an earlier storyboard then does not
        /// replace Geometry with its older final shape after a newer update has begun.
        /// </summary>
        private bool _fireAnimationCompletedEventLogic;
        /// <summary>
        /// Start and end points of the outer arc curve, written while the outer figure is built or
        /// edited. The inner figure starts at the first one and draws a line back to the last one
        /// to close the ring, so the outer list must be processed before the inner one.
        /// </summary>
        private List<Point> _listOfFirstAndLastOuterCircularBarPoints;
        /// <summary>
        /// One entry per circular bar point, appended by the geometry overload of
        /// GetListOfPoints4CircularBar. Despite the name, the Key holds the point's angle in
        /// radians and the Value holds its radius. GetCoordinates4CircularBar recreates the list on
        /// each call, so its count equals that pass's number of outer points.
        /// </summary>
        private List<KeyValuePair<double, double>> _listOfRadiusAndAngle4OuterCircularCurve;
        /// <summary>
        /// Same as the outer list but for the inner edge. Both lists get one entry per value step,
        /// so they have equal counts and matching indices, which the animations rely on when they
        /// walk them with one index.
        /// </summary>
        private List<KeyValuePair<double, double>> _listOfRadiusAndAngle4InnerCircularCurve;
        /// <summary>
        /// Outer (angle, radius) list from the previous circular update; the animations read the
        /// angles arcs sweep from out of it.
        /// </summary>
        private List<KeyValuePair<double, double>> _oldListOfRadiusAndAngle4OuterCircularCurve;
        /// <summary>
        /// Inner (angle, radius) list from the previous circular update, used like the outer one as
        /// the source of the angles arcs animate from.
        /// </summary>
        private List<KeyValuePair<double, double>> _oldListOfRadiusAndAngle4InnerCircularCurve;
        /// <summary>
        /// Outer arcs that are collapsing in a shrink animation. They stay in the figure until the
        /// storyboard completes. Any still present are removed at the start of the next update, so
        /// that reused segment indices line up with the new point list.
        /// </summary>
        private List<ArcSegment> animatedOuterArcSegments;
        /// <summary>
        /// Inner counterpart of animatedOuterArcSegments, filled and emptied together with it.
        /// </summary>
        private List<ArcSegment> animatedInnerArcSegments;
        /// <summary>
        /// Template path that holds the bar. UpdateBarLayout and SetIndicatorPosition return early
        /// while it is null.
        /// </summary>
        private Path _barShape;
        /// <summary>
        /// Template path for the thermometer bulb. UpdateBarLayout collapses it, and
        /// SetIndicatorPosition makes it visible again only for the Thermometer template.
        /// </summary>
        private Path _thermometerBulbShape;
        /// <summary>
        /// Canvas that contains the label; SetIndicatorPosition clips it on circular gauges.
        /// </summary>
        private Canvas _labelCanvas;
        /// <summary>
        /// Label container. It is measured, positioned through Canvas.Left and Canvas.Top, and
        /// faded or moved by the animations.
        /// </summary>
        private Border _labelBorder;
        /// <summary>
        /// Text element of the label, filled from LabelText through TextParser.
        /// </summary>
        private TextBlock _labelTextBlock;
        private Path _lightingPath;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets the sweep angle of the BarIndicator.
        /// </summary>
        internal double SweepAngle { get; set; }

        /// <summary>
        /// Gets or sets the size of thermometer bulb in case of ThermometerGauge.
        /// </summary>
        internal double ThermometerBulbSize { get; set; }

        /// <summary>
        /// Gets or sets the point on which the label would be positioned if set outside of the indicator.
        /// </summary>
        internal Point LabelPositionOutside { get; set; }

        /// <summary>
        /// Gets or sets the point on which the label would be positioned if set inside of the indicator.
        /// </summary>
        internal Point LabelPositionInside { get; set; }
        #endregion Public Properties

        #region DependencyProperties
        /// <summary>
        /// Dependency Property underlying the BarIndicator's Geometry. Sets the bar indicator geometry.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty;

        /// <summary>
        /// Gets or Sets the Geometry of the BarIndicator control.
        /// </summary>
        public Geometry Geometry
        {
            get
            {
                return (Geometry)GetValue(BarIndicator.GeometryProperty);
            }
            set
            {
                SetValue(BarIndicator.GeometryProperty, value);                
            }
        }

        /// <summary>
        /// Dependency Property underlying the BarIndicator's Geometry. Sets the geometry of thermometer which has been used in thermometer gauge.
        /// </summary>
        public static readonly DependencyProperty ThermometerGeometryProperty;

        /// <summary>
        /// Gets or Sets the Geometry of the Thermometer which has been used in ThermometerGauge.
        /// </summary>
        public Geometry ThermometerGeometry
        {
            get
            {
                return (Geometry)GetValue(BarIndicator.ThermometerGeometryProperty);
            }
            set
            {
                SetValue(BarIndicator.ThermometerGeometryProperty, value);
            }
        }

        /// <summary>
        /// Dependency Property underlying the BarIndicator's ThermometerBulbBackground. Gets or sets the background of Thermometer bulb of BarIndicator.
        /// </summary>
        public static readonly DependencyProperty ThermometerBulbBackgroundProperty;

        /// <summary>
        /// Gets or Sets the Background of the Thermometer Bulb of BarIndicator.
        /// </summary>
        public Brush ThermometerBulbBackground
        {
            get
            {
                // Falls back to the indicator's Background when no bulb brush was set, so the bulb
                // matches the bar by default.
                return ((Brush)GetValue(BarIndicator.ThermometerBulbBackgroundProperty)) == null ? this.Background : ((Brush)GetValue(BarIndicator.ThermometerBulbBackgroundProperty));
            }
            set
            {
                SetValue(BarIndicator.ThermometerBulbBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Dependency Property underlying the BarIndicator's StartWidth. Gets or sets the StartWidth of BarIndicator.
        /// </summary>
        public static readonly DependencyProperty StartWidthProperty;

        /// <summary>
        /// This DependencyProperty represents the start width of the BarIndicator in percentage of scale minimum and scale maximum.
        /// </summary>
        public object StartWidth
        {
            get
            {
                // Null until a value is set. The bar outline calculations treat null as "use the
                // scale's ScaleThickness", so null is the switch between the default and a custom
                // width.
                return GetValue(StartWidthProperty);
            }
            set
            {
                // Any input runs through ObjectToDoubleConverter, so the stored value is a double.
                // The change callback and the width calculations cast it back with (double).
                Visifire.Gauges.Commons.Converters.ObjectToDoubleConverter converter = new Visifire.Gauges.Commons.Converters.ObjectToDoubleConverter();
                var val = (double)converter.Convert(value, null, null, null);

                // Storing the value raises OnStartWidthPropertyChanged, which checks the range and
                // lays the bar out again.
                SetValue(StartWidthProperty, val);
            }
        }

        /// <summary>
        /// Dependency Property underlying the BarIndicator's EndWidth. Gets or sets the EndWidth of BarIndicator.
        /// </summary>
        public static readonly DependencyProperty EndWidthProperty;

        /// <summary>
        /// This DependencyProperty represents the end width of the BarIndicator in percentage of scale minimum and scale maximum.
        /// </summary>
        public object EndWidth
        {
            get
            {
                // Null until set; an unset end width falls back to the scale thickness in the
                // outline calculations.
                return GetValue(EndWidthProperty);
            }
            set
            {
                Visifire.Gauges.Commons.Converters.ObjectToDoubleConverter converter = new Visifire.Gauges.Commons.Converters.ObjectToDoubleConverter();
                // Converted to double for the same reason as StartWidth: later code unboxes it
                // with (double).
                var val = (double)converter.Convert(value, null, null, null);
                
                SetValue(EndWidthProperty, val);
            }
        }

        /// <summary>
        /// This method is fired when the property StartWidth has been changed.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnStartWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for BarIndicator, so d is the instance whose width
            // changed.
            BarIndicator barIndicator = d as BarIndicator;

            if (e.NewValue != null)
            {
                // Widths are fractions of the scale's breadth (linear) or radius (circular). For
                // example, 0.25 is accepted, while -0.1 or 1.5 throws before any layout is
                // attempted.
                if ((double)e.NewValue < 0 || (double)e.NewValue > 1)
                {
                    throw new Exception("StartWidth should be in the range from 0 - 1");
                }
            }

            // Recomputes points, label and geometry for the new width. SetIndicatorPosition
            // returns at once while Scale or the bar path is missing, so setting the width in
            // markup before the template is applied only stores it.
            barIndicator.SetIndicatorPosition();
        }

        /// <summary>
        /// This method is fired when the property EndWidth has been changed.
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        private static void OnEndWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarIndicator barIndicator = d as BarIndicator;

            if (e.NewValue != null)
            {
                // Same 0 to 1 range check as StartWidth, applied to the width at the value end of
                // the bar.
                if ((double)e.NewValue < 0 || (double)e.NewValue > 1)
                {
                    throw new Exception("EndWidth should be in the range from 0 - 1");
                }
            }

            // Relays out with the new end width; the same early return applies before the template
            // is ready.
            barIndicator.SetIndicatorPosition();
        }
        #endregion DependencyProperties

        #region Constructors

        static BarIndicator()
        {
            // Geometry, ThermometerGeometry and ThermometerBulbBackground are registered without
            // change callbacks. The geometry methods assign the two geometries directly.
            GeometryProperty = DependencyProperty.Register
                ("Geometry",
                    typeof(Geometry),
                    typeof(BarIndicator),
                    null);

            ThermometerGeometryProperty = DependencyProperty.Register
                ("ThermometerGeometry",
                    typeof(Geometry),
                    typeof(BarIndicator),
                    null);

            ThermometerBulbBackgroundProperty = DependencyProperty.Register
              ("ThermometerBulbBackground",
                   typeof(Brush),
                   typeof(BarIndicator),
                   null);

            // Registered as object with a null default so "not set" can be told apart from zero.
            // The callback performs the range check and the relayout.
            StartWidthProperty = DependencyProperty.Register(
            "StartWidth",
            typeof(object),
            typeof(BarIndicator),
            new PropertyMetadata(null,
            new PropertyChangedCallback(BarIndicator.OnStartWidthPropertyChanged)));

            EndWidthProperty = DependencyProperty.Register(
            "EndWidth",
            typeof(object),
            typeof(BarIndicator),
            new PropertyMetadata(null,
            new PropertyChangedCallback(BarIndicator.OnEndWidthPropertyChanged)));
        }

        /// <summary>
        /// Creates a new instance of BarIndicator
        /// </summary>
        public BarIndicator()
        {
            // Selects the default style keyed by this type; the template parts above are expected
            // in its template.
            DefaultStyleKey = typeof(BarIndicator);
            // NaN makes the first update take the animated branches. It also lets
            // ApplyCircularBarAnimation4RealTime substitute the scale minimum as its start value.
            _oldValue = double.NaN;
            // barParams must exist before any layout pass, because the coordinate methods write
            // into it without checking for null.
            barParams = new BarParams();
            // Created once and reused. They are cleared rather than replaced on each circular
            // update, so the Completed handlers, which reach them through this instance, see the
            // current contents.
            animatedOuterArcSegments = new List<ArcSegment>();
            animatedInnerArcSegments = new List<ArcSegment>();
        }

        /// <summary>
        /// Fetches the template parts and attaches the layout handlers.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is fetched with "as", so a missing or mistyped element gives null instead
            // of throwing.
            _barShape = GetTemplateChild(BarShapeName) as Path;
            _thermometerBulbShape = GetTemplateChild(ThermometerBulbShapeName) as Path;
            _lightingPath = GetTemplateChild(LightingPathName) as Path;
            _labelCanvas = GetTemplateChild(LabelCanvasName) as Canvas;
            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;

            Bind(_barShape);

            // A new template brings new parts, so layout waits until Loaded fires again, or until
            // SizeChanged sees a gauge without a parent.
            _isLoaded = false;

            // Detach before attaching, so that applying the template more than once does not
            // register the handler twice and run the layout twice per event.
            this.Loaded -= BarIndicator_Loaded;
            this.Loaded += BarIndicator_Loaded;

            // Same detach-then-attach pattern for size changes.
            this.SizeChanged -= BarIndicator_SizeChanged;
            this.SizeChanged += BarIndicator_SizeChanged;
        }

        #endregion Constructors

        #region Event Handlers
        /// <summary>
        /// This method is fired when the BarIndicator changes its size.Calls Method UpdateBarLayout().
        /// </summary>
        /// <param name="sender">The object, which has raised this event.</param>
        /// <param name="e">An object that contains the event data.</param>
        private void BarIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // UpdateBarLayout clears _isNotificationEnabled while it changes Width, Height and
            // visibility. Size changes that arrive while it is cleared are ignored here.
            if (_isNotificationEnabled)
            {
                if (Gauge != null && Gauge.Parent == null)
                {
                    // To tackle issue when chart and gauge are created on Visifire.NET platform, and subsequently we have fired the provisional method on load event of the control.
                    // In that case SizeChanged event fires before the Load event due to which this method is not working as expected.
                    _isLoaded = true;
                }

                // Relays out against the scale's current size. UpdateBarLayout itself still
                // returns until _isLoaded is set.
                UpdateBarLayout();
            }
        }

        private void BarIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded normally opens the _isLoaded gate, and the layout runs straight away.
            _isLoaded = true;
            UpdateBarLayout();
        }
        #endregion Event Handlers
        
        #region Private Methods

        /// <summary>
        /// This method is called to update the width,height, margin and position of the BarIndicator.
        /// </summary>
        private void UpdateBarLayout()
        {
            // Layout needs a loaded control, a gauge and the bar path. Without any of them the
            // call returns quietly, and a later Loaded, SizeChanged or UpdateIndicatorLayout call
            // tries again.
            if (!_isLoaded)
            {
                return;
            }

            if (Gauge == null)
            {
                return;
            }

            if (_barShape == null)
            {
                return;
            }

            // A gauge whose only scale of its type is still the default one without a grid has
            // nothing to measure against yet, so the bar is not laid out.
            if (Gauge.Type == GaugeTypes.Circular)
            {
                if (Gauge.CircularScales.Count == 1 && Gauge.CircularScales[0]._isDefault && Gauge.CircularScales[0]._scaleGrid == null)
                {
                    return;
                }
            }
            else
            {
                if (Gauge.LinearScales.Count == 1 && Gauge.LinearScales[0]._isDefault && Gauge.LinearScales[0]._scaleGrid == null)
                {
                    return;
                }
            }
            // The scale is resolved on first use and then kept in Scale.
            if (Scale == null)
            {
                Scale = GetReferringScale();
            }

            if (Scale != null)
            {
                // The indicator takes the scale's actual size. Every coordinate method computes
                // positions from the scale's ActualWidth, ActualHeight, Position or Center and
                // uses them directly in the indicator's own space.
                Width = Scale.ActualWidth;
                Height = Scale.ActualHeight;

                MaxWidth = Scale.ActualWidth;
                MaxHeight = Scale.ActualHeight;

                // Notifications are switched off around the size and visibility changes below, so
                // a SizeChanged raised meanwhile is ignored by the handler. They are switched back
                // on after the bar has been positioned.
                _isNotificationEnabled = false;
                this.Visibility = Visibility.Visible;

                if (_labelBorder != null)
                {
                    // The label and bulb start hidden. CreateAndPositionLabel shows the label when
                    // labels are enabled, and SetIndicatorPosition shows the bulb only for the
                    // Thermometer template, so parts left from a previous gauge type disappear.
                    _labelBorder.Visibility = Visibility.Collapsed;
                }

                _thermometerBulbShape.Visibility = Visibility.Collapsed;

                SetIndicatorPosition();

                _isNotificationEnabled = true;
            }
            else
            {
                // Without a matching scale the bar is hidden, and the exception names the
                // ScaleName that could not be resolved.
                Visibility = Visibility.Collapsed;
                throw new Exception("There is no Scale present associated with the Gauge's Type and BarIndicator with ScaleName " + ScaleName);
            }

            // SetIndicatorPosition records the same value. UpdatePathGeometry compares against the
            // value from the previous pass to decide whether to rebuild.
            _oldGaugeType = Gauge.Type;
        }

        /// <summary>
        /// This method is called to generate dictionary of points, for linear gauge where DefualtTemplate property is set to Thermometer.
        /// </summary>
        /// <param name="linearScale">Representation of scale for LinearGauge</param>
        /// <returns>returns dictionary of points of linear bar indicator.</returns>
        private Dictionary<int, List<PointInfo>> GetCoordinates4Thermometer(LinearScale linearScale)
        {
            // Key 0 holds four points on the left (vertical) or top (horizontal) wall of the tube,
            // and key 1 holds four points on the opposite wall. The thermometer builders and
            // updaters depend on this order and count.
            Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection = new Dictionary<int, List<PointInfo>>();

            // Position is a fraction of the scale's size, so Position.X 0.5 on a 100-wide scale
            // puts the tube axis at x 50.
            double left = linearScale.ActualWidth * linearScale.Position.X;
            double top = linearScale.ActualHeight * linearScale.Position.Y;
            
            if (linearScale.Orientation == Orientation.Vertical)
            {
                // The scale-maximum end lies StartMargin of the height below Position.Y. For top
                // 0, StartMargin 0.1 and a 400-high scale, that end is at y 40.
                if (top != 0)
                {
                    top += (ActualHeight * linearScale.StartMargin);
                }
                else
                {
                    top = (linearScale.ActualHeight * linearScale.StartMargin);
                }

                // Pixel positions run from scaleMaximumPos (scale minimum, near the bottom) up to
                // top (scale maximum). Worked example for a 100×400 scale with EndMargin 0.1,
                // ScaleThickness 0.2, ThermometerBulbSize 0.3 and ThermometerBulbOffset 0.05:
                // scaleMaximumPos starts at 360, the tube is 50 × 0.2 = 10 wide and the bulb
                // radius is 50 × 0.3 = 15. The bottom end therefore moves up by 30 to 330, then by
                // 200 × 0.05 = 10 to 320.
                double scaleMaximumPos = linearScale.ActualHeight - (linearScale.ActualHeight * linearScale.EndMargin);
                double thermometerBulbSize = (linearScale.ActualWidth / 2.0) * linearScale.ThermometerBulbSize;

                double thermometerWidthInPixel;

                // A zero thickness is replaced by 1% of half the breadth, so the tube keeps a
                // visible width.
                if (Convert.ToDouble(linearScale.ScaleThickness) == 0)
                {
                    thermometerWidthInPixel = (linearScale.ActualWidth / 2.0) * 0.01;
                }
                else
                {
                    thermometerWidthInPixel = linearScale.ActualWidth / 2.0 * Convert.ToDouble(linearScale.ScaleThickness);
                }

                // Kept in a property for the bulb arcs, whose Size is this radius in both
                // directions.
                ThermometerBulbSize = thermometerBulbSize;

                // Room for the bulb's full diameter is taken off the bottom end of the bar's pixel
                // range.
                scaleMaximumPos -= thermometerBulbSize * 2;

                // Gap between the tube and the bulb. The wall lists include a point at y1 +
                // offset, so both walls reach down to the bulb.
                double thermometerBulbOffset = linearScale.ActualHeight / 2.0 * linearScale.ThermometerBulbOffset;
                scaleMaximumPos -= thermometerBulbOffset;

                double topWidthInPixel = thermometerWidthInPixel;

                // The label methods and the label animations map values to pixels again from these
                // barParams entries. They must describe the same range used for the points below.
                barParams.ThermometerWidthInPixel4VerticalBar = topWidthInPixel;
                barParams.MinPixelValue4LinearBar = scaleMaximumPos;
                barParams.MaxPixelValue4LinearBar = top;
                barParams.LeftPosition4VerticalBar = left;

                double x1 = left;
                
                // Pixel of the scale minimum, i.e. the lower end of the fill just above the bulb
                // gap.
                double y1 = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, linearScale.InternalScaleMinimum); 

                double valuePixelPosition;
                // On a logarithmic scale the value is passed as its logarithm in LogarithmBase,
                // matching the internal scale limits. Only the value is transformed.
                if (linearScale.Logarithmic)
                {
                    valuePixelPosition = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(this.InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    valuePixelPosition = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, this.InternalValue);
                }

                // Left wall, listed from the value end downward: value, scale minimum, bulb
                // attachment, then the top of the tube. The bulb builder starts at element 2, and
                // the unfilled outline figure starts at the last element.
                List<PointInfo> outerPointsCollection4Vertical = new List<PointInfo> { new PointInfo { Point = new Point(x1 - (topWidthInPixel / 2.0), valuePixelPosition) }, new PointInfo { Point = new Point(x1 - (topWidthInPixel / 2.0), y1) }, new PointInfo { Point = new Point(x1 - (topWidthInPixel / 2.0), y1 + thermometerBulbOffset) }, new PointInfo { Point = new Point(x1 - (topWidthInPixel / 2.0), top) } };
                dictionaryOfPointsCollection.Add(0, outerPointsCollection4Vertical);

                // Right wall: bulb attachment, scale minimum, value, top. The filled figure arcs
                // round the bulb from outer[2] to inner[0] and climbs to inner[2], the value
                // point. The outline continues to inner[3].
                List<PointInfo> innerPointsCollection4Vertical = new List<PointInfo> { new PointInfo { Point = new Point(x1 + (topWidthInPixel / 2.0), y1 + thermometerBulbOffset) }, new PointInfo { Point = new Point(x1 + (topWidthInPixel / 2.0), y1) }, new PointInfo { Point = new Point(x1 + (topWidthInPixel / 2.0), valuePixelPosition) }, new PointInfo { Point = new Point(x1 + (topWidthInPixel / 2.0), top) } };
                dictionaryOfPointsCollection.Add(1, innerPointsCollection4Vertical);

                // Called after barParams is filled, because the label method reads the pixel range
                // and left position written above.
                CalculateLabelPosition4ThermometerBar(linearScale);
                
            }
            else
            {
                // Horizontal tube: the scale-minimum end is shifted right by the start margin, the
                // bulb's diameter and the bulb offset. The pixel range then runs from left
                // (minimum) to scaleMaximumPos (maximum).
                if (left != 0)
                {
                    left += (ActualWidth * linearScale.StartMargin);
                }
                else
                {
                    left = linearScale.ActualWidth * linearScale.StartMargin;
                }

                double scaleMaximumPos = linearScale.ActualWidth - (linearScale.ActualWidth * linearScale.EndMargin);
                // For a horizontal tube the bulb and the tube width scale with half the height,
                // and the bulb offset with half the width.
                double thermometerBulbSize = (linearScale.ActualHeight / 2.0) * linearScale.ThermometerBulbSize;
                
                ThermometerBulbSize = thermometerBulbSize;

                left += (thermometerBulbSize * 2);

                double thermometerBulbOffset = (linearScale.ActualWidth / 2.0) * linearScale.ThermometerBulbOffset;
                left += thermometerBulbOffset;

                double thermometerWidthInPixel;

                // Zero thickness again falls back to 1% of half the breadth.
                if (Convert.ToDouble(linearScale.ScaleThickness) == 0)
                {
                    thermometerWidthInPixel = (linearScale.ActualHeight / 2.0) * 0.01;
                }
                else
                {
                    thermometerWidthInPixel = (linearScale.ActualHeight / 2.0) * Convert.ToDouble(linearScale.ScaleThickness);
                }

                double topWidthInPixel = thermometerWidthInPixel;

                // Stored for the label calculation, which needs the tube height and the tube's top
                // position.
                barParams.ThermometerHeightInPixel4HorizontalBar = topWidthInPixel;
                barParams.MinPixelValue4LinearBar = left;
                barParams.MaxPixelValue4LinearBar = scaleMaximumPos;
                barParams.TopPosition4HorizontalBar = top;
                
                double y1 = top;
                // x1 is the pixel of the scale minimum, where the fill starts next to the bulb.
                double x1 = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, linearScale.InternalScaleMinimum);

                double valuePixelPosition;
                if (linearScale.Logarithmic)
                {
                    valuePixelPosition = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(this.InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    valuePixelPosition = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, this.InternalValue);
                }

                // Top wall: value, scale minimum (x1), bulb attachment (x1 − offset),
                // scale-maximum end. These have the same roles and order as the vertical outer
                // list.
                List<PointInfo> outerPointsCollection4Horizontal = new List<PointInfo> { new PointInfo { Point = new Point(valuePixelPosition, y1 - (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(x1, y1 - (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(x1 - thermometerBulbOffset, y1 - (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(scaleMaximumPos, y1 - (topWidthInPixel / 2.0)) } };
                dictionaryOfPointsCollection.Add(0, outerPointsCollection4Horizontal);

                // Bottom wall: bulb attachment, scale minimum, value, scale-maximum end, mirroring
                // the vertical inner list.
                List<PointInfo> innerPointsCollection4Horizontal = new List<PointInfo> { new PointInfo { Point = new Point(x1 - thermometerBulbOffset, y1 + (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(x1, y1 + (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(valuePixelPosition, y1 + (topWidthInPixel / 2.0)) }, new PointInfo { Point = new Point(scaleMaximumPos, y1 + (topWidthInPixel / 2.0)) } };
                dictionaryOfPointsCollection.Add(1, innerPointsCollection4Horizontal);

                CalculateLabelPosition4ThermometerBar(linearScale);
            }
            return dictionaryOfPointsCollection;
        }

        /// <summary>
        /// This method is called to calculate Label Position, when linear gauge has been set to DefaultTemplate Thermometer.
        /// </summary>
        /// <param name="linearScale">Representation of LinearScale for LinearGauge.</param>
        private void CalculateLabelPosition4ThermometerBar(LinearScale linearScale)
        {
            // Vertical: the label anchor is the middle of the tube's width at the height of the
            // current value.
            if (linearScale.Orientation == Orientation.Vertical)
            {
                double offsetXLeft = barParams.LeftPosition4VerticalBar;
                double offsetYBottom;

                // The value's pixel is recomputed from the range stored by
                // GetCoordinates4Thermometer, so that method must have run in the same pass.
                if (linearScale.Logarithmic)
                {
                    offsetYBottom = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetYBottom = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }

                // GetPoint4LinearBar returns the outer wall for the current Placement, and adding
                // half the width gives the tube's centre line. With Placement Center the outer x
                // is left − w/2, so the anchor lands on left itself.
                Point outerPoint4Vertical = GetPoint4LinearBar(offsetXLeft, offsetYBottom, barParams.ThermometerWidthInPixel4VerticalBar, linearScale.Orientation, true);
                Point centerBottomPoint = new Point(outerPoint4Vertical.X + (barParams.ThermometerWidthInPixel4VerticalBar / 2.0), outerPoint4Vertical.Y);
                
                // Only LabelPositionOutside is set for linear bars. PositionLabel derives both
                // label styles from it by offsetting the label box.
                LabelPositionOutside = new Point(centerBottomPoint.X, centerBottomPoint.Y);
            }
            else
            {
                double offsetXRight;
                
                if (linearScale.Logarithmic)
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }

                double offsetYBottom = barParams.TopPosition4HorizontalBar;

                // Horizontal: the anchor is at the value's x, half the tube height below the outer
                // (top) wall.
                Point outerPoint4Horizontal = GetPoint4LinearBar(offsetXRight, offsetYBottom, barParams.ThermometerHeightInPixel4HorizontalBar, linearScale.Orientation, true);
                Point centerBottomPoint = new Point(outerPoint4Horizontal.X, outerPoint4Horizontal.Y + barParams.ThermometerHeightInPixel4HorizontalBar / 2.0);

                LabelPositionOutside = new Point(centerBottomPoint.X, centerBottomPoint.Y);
            }
        }

        /// <summary>
        /// method to get dictionary of points to draw bar.
        /// </summary>
        /// <param name="linearScale">The scale from which bar points should be calculated.</param>
        /// <returns>returns dictionary of points to draw bar inide linear gauge.</returns>
        private Dictionary<int, List<PointInfo>> GetCoordinates4LinearBar(LinearScale linearScale)
        {
            // Position fractions locate the scale's reference line: x for vertical scales, y for
            // horizontal ones.
            double left = linearScale.ActualWidth * linearScale.Position.X;
            double top = linearScale.ActualHeight * linearScale.Position.Y;

            // Key 0 holds the two outer corners (minimum end, value end). Key 1 holds the two
            // inner corners (value end, minimum end). Read in the order A, D, C, B, they trace the
            // outline.
            Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection = new Dictionary<int, List<PointInfo>>();

            if (linearScale.Orientation == Orientation.Vertical)
            {
                if (top != 0)
                {
                    top += (ActualHeight * linearScale.StartMargin);
                }
                else
                {
                    top = (linearScale.ActualHeight * linearScale.StartMargin);
                }

                // Vertical pixel range: the scale minimum at scaleMaximumPos near the bottom, the
                // maximum at top.
                double scaleMaximumPos = linearScale.ActualHeight - (linearScale.ActualHeight * linearScale.EndMargin);
                // This value only offsets the bar for Inside and Outside placement. The bar's own
                // width comes from StartWidth and EndWidth below.
                double thermometerWidthInPixel = (linearScale.ActualWidth / 2.0) * Convert.ToDouble(linearScale.ScaleThickness);
                
                // Placement moves the reference line. Inside shifts it by half the scale
                // thickness, then by DistanceFromScale as a fraction of the shifted position
                // itself: for left 50, a 10-pixel thickness and DistanceFromScale 0.1, this gives
                // 55, then 60.5. Outside mirrors this with subtraction, and Center applies only
                // the distance.
                if (Placement == PlacementTypes.Inside)
                {
                    left += (thermometerWidthInPixel / 2.0);
                    left += (left * DistanceFromScale);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    left -= (thermometerWidthInPixel / 2.0);
                    left -= (left * DistanceFromScale);
                }
                else
                {
                    left += (left * DistanceFromScale);
                }

                // Saved for the label methods and animations, which map values to pixels with this
                // same range.
                barParams.MinPixelValue4LinearBar = scaleMaximumPos;
                barParams.MaxPixelValue4LinearBar = top;
                barParams.LeftPosition4VerticalBar = left;
                
                double offsetXLeft = left;
                // Pixel of the scale minimum, where the start width applies.
                double offsetYBottom = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, linearScale.InternalScaleMinimum);
                double offsetYTop;
                // Pixel of the current value, where the end width applies; logarithmic scales pass
                // the logged value.
                if (linearScale.Logarithmic)
                {
                    offsetYTop = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetYTop = Graphics.ValueToPixelPosition(scaleMaximumPos, top, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }
                  
                double startWidthInPixel;
                double endWidthInPixel;

                // Without StartWidth the scale thickness is used, at least 0.1 of the scale's
                // width, and the result is halved. On a 100-wide scale, ScaleThickness 0.05 gives
                // 100 × 0.1 / 2 = 5 pixels and 0.3 gives 15.
                if (StartWidth == null)
                {
                    if (Convert.ToDouble(linearScale.ScaleThickness) < 0.1)
                    {
                        startWidthInPixel = (linearScale.ActualWidth * 0.1) / 2.0; 
                    }
                    else
                    {
                        startWidthInPixel = (linearScale.ActualWidth * Convert.ToDouble(linearScale.ScaleThickness)) / 2.0; 
                    }
                }
                else
                {
                    // StartWidth was stored as a double by its setter, so the unboxing cast
                    // matches.
                    startWidthInPixel = (linearScale.ActualWidth * ((double)StartWidth)) / 2.0;
                }

                // The end width follows the same default and floor as the start width, but applies
                // at the value end.
                if (EndWidth == null)
                {
                    if (Convert.ToDouble(linearScale.ScaleThickness) < 0.1)
                    {
                        endWidthInPixel = (linearScale.ActualWidth * 0.1) / 2.0; 
                    }
                    else
                    {
                        endWidthInPixel = (linearScale.ActualWidth * Convert.ToDouble(linearScale.ScaleThickness)) / 2.0; 
                    }
                }
                else
                {
                    endWidthInPixel = (linearScale.ActualWidth * ((double)EndWidth)) / 2.0;
                }

                // The start width sets the breadth at the scale minimum and the end width at the
                // current value. A tapered bar therefore narrows or widens over its visible
                // length, not over the whole scale.
                Point outerPtA = GetPoint4LinearBar(offsetXLeft, offsetYBottom, startWidthInPixel, linearScale.Orientation, true);
                Point outerPtD = GetPoint4LinearBar(offsetXLeft, offsetYTop, endWidthInPixel, linearScale.Orientation, true);

                Point innerPtC = GetPoint4LinearBar(offsetXLeft, offsetYTop, endWidthInPixel, linearScale.Orientation, false);
                Point innerPtB = GetPoint4LinearBar(offsetXLeft, offsetYBottom, startWidthInPixel, linearScale.Orientation, false);


                // The outer list holds corners A (minimum) and D (value); the inner list holds C
                // (value) and B (minimum). The animations and the in-place updater address these
                // by index.
                List<PointInfo> outerPointsCollection4Vertical = new List<PointInfo> { new PointInfo { Point = outerPtA }, new PointInfo { Point = outerPtD } };
                dictionaryOfPointsCollection.Add(0, outerPointsCollection4Vertical);

                List<PointInfo> innerPointsCollection4Vertical = new List<PointInfo> { new PointInfo { Point = innerPtC }, new PointInfo { Point = innerPtB } };
                dictionaryOfPointsCollection.Add(1, innerPointsCollection4Vertical);

                // The label anchor uses the end width, the breadth at the value end where the
                // label sits.
                CalculateLabelPosition4LinearBar(linearScale, endWidthInPixel);
            }
            else
            {
                // Horizontal bar: the start margin is applied along x, and the pixel range runs
                // left to right.
                if (left != 0)
                {
                    left += (ActualWidth * linearScale.StartMargin); 
                }
                else
                {
                    left = (linearScale.ActualWidth * linearScale.StartMargin);
                }

                double scaleMaximumPos = (linearScale.ActualWidth - (linearScale.ActualWidth * linearScale.EndMargin));
                double thermometerWidthInPixel = (linearScale.ActualHeight * Convert.ToDouble(linearScale.ScaleThickness)) / 2.0; 

                // The same placement shift as the vertical branch, applied to top, across the bar.
                if (Placement == PlacementTypes.Inside)
                {
                    top += thermometerWidthInPixel/2.0;
                    top += (top * DistanceFromScale);
                }
                else if (Placement == PlacementTypes.Outside)
                {
                    top -= thermometerWidthInPixel/2.0;
                    top -= (top * DistanceFromScale);
                }
                else
                {
                    top += (top * DistanceFromScale);
                }
                
                // Horizontal pixel range: the scale minimum at left and the maximum at
                // scaleMaximumPos.
                barParams.MinPixelValue4LinearBar = left;
                barParams.MaxPixelValue4LinearBar = scaleMaximumPos;
                barParams.TopPosition4HorizontalBar = top;

                double offsetYBottom = top;
                double offsetXLeft = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, linearScale.InternalScaleMinimum);
                double offsetXRight;
                if (linearScale.Logarithmic)
                {
                    offsetXRight = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetXRight = Graphics.ValueToPixelPosition(left, scaleMaximumPos, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }

                double startWidthInPixel;
                double endWidthInPixel;

                // Width defaults, floor and halving match the vertical branch, using the scale's
                // height as the breadth.
                if (StartWidth == null)
                {
                    if (Convert.ToDouble(linearScale.ScaleThickness) < 0.1)
                    {
                        startWidthInPixel = (linearScale.ActualHeight * 0.1) / 2.0; 
                    }
                    else
                    {
                        startWidthInPixel = (linearScale.ActualHeight * Convert.ToDouble(linearScale.ScaleThickness)) / 2.0; 
                    }
                }
                else
                {
                    startWidthInPixel = (linearScale.ActualHeight * ((double)StartWidth)) / 2.0;
                }

                if (EndWidth == null)
                {
                    if (Convert.ToDouble(linearScale.ScaleThickness) < 0.1)
                    {
                        endWidthInPixel = (linearScale.ActualHeight * 0.1) / 2.0; 
                    }
                    else
                    {
                        endWidthInPixel = (linearScale.ActualHeight * Convert.ToDouble(linearScale.ScaleThickness)) / 2.0; 
                    }
                }
                else
                {
                    endWidthInPixel = (linearScale.ActualHeight * ((double)EndWidth)) / 2.0;
                }

                // Corners A and B sit at the minimum's x, D and C at the value's x; the width
                // offsets move them up or down.
                Point outerPtA = GetPoint4LinearBar(offsetXLeft, offsetYBottom, startWidthInPixel, linearScale.Orientation, true);
                Point outerPtD = GetPoint4LinearBar(offsetXRight, offsetYBottom, endWidthInPixel, linearScale.Orientation, true);

                Point innerPtC = GetPoint4LinearBar(offsetXRight, offsetYBottom, endWidthInPixel, linearScale.Orientation, false);
                Point innerPtB = GetPoint4LinearBar(offsetXLeft, offsetYBottom, startWidthInPixel, linearScale.Orientation, false);


                List<PointInfo> outerPointsCollection4Horizontal = new List<PointInfo> { new PointInfo { Point = outerPtA }, new PointInfo { Point = outerPtD } };
                dictionaryOfPointsCollection.Add(0, outerPointsCollection4Horizontal);

                List<PointInfo> innerPointsCollection4Horizontal = new List<PointInfo> { new PointInfo { Point = innerPtC }, new PointInfo { Point = innerPtB } };
                dictionaryOfPointsCollection.Add(1, innerPointsCollection4Horizontal);

                // As in the vertical branch, the label anchor uses the half end width.
                CalculateLabelPosition4LinearBar(linearScale, endWidthInPixel);
            }
            return dictionaryOfPointsCollection;
        }

        /// <summary>
        /// Method to calculate label position when scale's orientation is linear and DefualtTemplate has been set to anything other than thermometer.
        /// </summary>
        /// <param name="linearScale">The Representation of LinearScale for a LinearGauge.</param>
        /// <param name="endWidth">The value equivalent to 50 percent of EndWidth.</param>
        private void CalculateLabelPosition4LinearBar(LinearScale linearScale, double endWidth)
        {
            // The value's pixel is recomputed from the barParams range saved by
            // GetCoordinates4LinearBar, so that method must run first in the same pass.
            if (linearScale.Orientation == Orientation.Vertical)
            {
                double offsetXLeft = barParams.LeftPosition4VerticalBar;
                double offsetYBottom;
                
                if (linearScale.Logarithmic)
                {
                    offsetYBottom = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetYBottom = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }

                Point outerPoint4Vertical = GetPoint4LinearBar(offsetXLeft, offsetYBottom, endWidth, linearScale.Orientation, true);
                // endWidth already comes in halved from the callers; half of it is added to the
                // outer edge to reach the anchor.
                Point centerBottomPoint = new Point(outerPoint4Vertical.X + (endWidth / 2.0), outerPoint4Vertical.Y);

                LabelPositionOutside = new Point(centerBottomPoint.X, centerBottomPoint.Y);
            }
            else
            {
                double offsetXRight;
                
                if (linearScale.Logarithmic)
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                }
                else
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                }

                double offsetYBottom = barParams.TopPosition4HorizontalBar;
                
                // Horizontal: the anchor is at the value's x, offset from the outer (top) edge by
                // half the width passed in.
                Point outerPoint4Horizontal = GetPoint4LinearBar(offsetXRight, offsetYBottom, endWidth, linearScale.Orientation, true);
                Point centerBottomPoint = new Point(outerPoint4Horizontal.X, outerPoint4Horizontal.Y + (endWidth / 2.0));

                LabelPositionOutside = new Point(centerBottomPoint.X, centerBottomPoint.Y);
            }
        }

        /// <summary>
        /// This method returns a Point from point A to point B depending upon the value of left and top.
        /// </summary>
        /// <param name="left">This value represents left.</param>
        /// <param name="top">This value represents top.</param>
        /// <param name="width">This value represents a width.</param>
        /// <param name="orientation">This value represents other side of width.</param>
        /// <param name="isOuter">Flag to determine if wanted point is outer or inner w.r.t width.</param>
        /// <returns>returns Point A to point B.</returns>
        private Point GetPoint4LinearBar(double left, double top, double width, Orientation orientation, bool isOuter)
        {
            // Computes only the coordinate across the bar: x for vertical bars, y for horizontal
            // ones. The coordinate along the bar is passed through unchanged.
            double value = 0;

            Point pointBAInPixel;

            if (orientation == Orientation.Vertical)
            {
                // Placement decides where the reference line lies across the bar. Center keeps it
                // in the middle, with edges at ±w/2. Inside puts it on the outer edge, so the bar
                // extends by w towards larger coordinates. Outside puts it on the inner edge, so
                // the bar extends by w towards smaller ones. For left 60 and w 10: Center gives
                // 55/65, Inside 60/70, Outside 50/60.
                if (isOuter)
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        value = left - (width / 2.0);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        value = left;
                    }
                    else
                    {
                        value = left - (width);
                    }
                }
                else
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        value = left + (width / 2.0);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        value = left + (width);
                    }
                    else
                    {
                        value = left;
                    }

                }

                pointBAInPixel = new Point(value, top);
            }
            else
            {
                // The horizontal case applies the same three placements to top instead of left.
                if (isOuter)
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        value = top - (width / 2.0);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        value = top;
                    }
                    else
                    {
                        value = top - (width);
                    }
                } 
                else
                {
                    if (Placement == PlacementTypes.Center)
                    {
                        value = top + (width / 2.0);
                    }
                    else if (Placement == PlacementTypes.Inside)
                    {
                        value = top + (width);
                    }
                    else
                    {
                        value = top;
                    }
                }

                pointBAInPixel = new Point(left, value);
            }

            return pointBAInPixel;
        }

        /// <summary>
        /// This method is called to Create and position the label.
        /// </summary>
        /// <param name="isCircular">Flag to determine if gauge is circular or not</param>
        private void CreateAndPositionLabel(bool isCircular)
        {
            // Does nothing unless labels are enabled and both label parts exist. Hiding a disabled
            // label is left to UpdateLabelPosition.
            if (LabelEnabled && _labelBorder != null && _labelTextBlock != null)
            {
                if (isCircular)
                {
                    // The circular branch forces the label opaque and visible at once. The linear
                    // branch only sets visibility and leaves opacity to the bar animations, which
                    // fade the label in or keep it.
                    _labelBorder.Opacity = 1;
                    _labelBorder.Visibility = Visibility.Visible;
                    _labelTextBlock.Text = TextParser(LabelText);

                    if (Gauge != null && Scale != null)
                    {
                        // Automatic colour from the gauge background, the label background and
                        // LabelFontColor, applied only when the gauge and scale are known.
                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    }

                    _labelTextBlock.FontSize = GetDefaultFontSize();

                    // Measuring with unbounded space fills DesiredSize. PositionLabel subtracts it
                    // to centre or align the box, so the measurement must follow the new text and
                    // font size.
                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    // Angles of the scale minimum and of the value on the arc from
                    // StartAngleInRadian to EndAngleInRadian. Their difference is the bar's sweep,
                    // which the label method uses to interpolate a tapered width.
                    double offsetXLeft = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, Scale.InternalScaleMinimum);
                    double offsetXRight;
                    
                    if (Scale.Logarithmic)
                    {
                        offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, Math.Log(this.InternalValue, Scale.LogarithmBase)); 
                    }
                    else
                    {
                        offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, this.InternalValue); 
                    }

                    double sweepAngle = Scale.GetAngleFromRadian(offsetXRight) - Scale.GetAngleFromRadian(offsetXLeft);

                    // Needs the barParams centre, radius and angles from
                    // GetCoordinates4CircularBar, so it must follow that method, as
                    // SetIndicatorPosition does.
                    CalculateLabelPosition4CircularBar(Scale as CircularScale, sweepAngle, offsetXLeft);
                    PositionLabel(true);
                }
                else
                {
                    _labelBorder.Visibility = Visibility.Visible;
                    _labelTextBlock.Text = TextParser(LabelText);
                    
                    if (Gauge != null && Scale != null)
                    {
                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    }

                    _labelTextBlock.FontSize = GetDefaultFontSize();

                    _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
                    _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

                    if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                    {
                        // The Thermometer template recomputes its anchor from the stored tube
                        // geometry.
                        CalculateLabelPosition4ThermometerBar(Scale as LinearScale);
                    }
                    else
                    {
                        double barWidth;
                        // The breadth is the scale's width for vertical scales and its height for
                        // horizontal ones. Halving matches the half-width convention used when the
                        // bar's points were built.
                        double scaleBreadth = (Scale as LinearScale).Orientation == Orientation.Vertical ? (Scale as LinearScale).ActualWidth : (Scale as LinearScale).ActualHeight;

                        if (EndWidth == null)
                        {
                            barWidth = scaleBreadth * Convert.ToDouble((Scale as LinearScale).ScaleThickness) / 2.0;
                        }
                        else
                        {
                            barWidth = scaleBreadth * ((double)EndWidth) / 2.0;
                        }

                        CalculateLabelPosition4LinearBar(Scale as LinearScale, barWidth);
                    }

                    // Places the measured box relative to the anchor just computed.
                    PositionLabel(false);
                }
            }
        }

        /// <summary>
        /// This method is to position Label of BarIndicator.
        /// </summary>
        /// <param name="isCircular">Flag to determine if gauge is circular or not</param>
        private void PositionLabel(bool isCircular)
        {

            if (_labelBorder != null && _labelTextBlock != null)
            {
                if (isCircular)
                {
                    // Circular labels are centred on their anchor point, choosing the outside or
                    // inside anchor from CalculateLabelPosition4CircularBar by LabelStyle.
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - (_labelBorder.DesiredSize.Width / 2.0));
                        _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - (_labelBorder.DesiredSize.Height / 2.0));
                    }
                    else
                    {
                        _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionInside.X - (_labelBorder.DesiredSize.Width / 2.0));
                        _labelBorder.SetValue(Canvas.TopProperty, LabelPositionInside.Y - (_labelBorder.DesiredSize.Height / 2.0));
                    }
                }
                else
                {
                    if (Scale != null)
                    {
                        // Vertical linear: Outside puts the box just above the value end (Top = Y
                        // − height), and Inside puts it just below (Top = Y). Both cases centre it
                        // horizontally.
                        if ((Scale as LinearScale).Orientation == Orientation.Vertical)
                        {
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - (_labelBorder.DesiredSize.Width / 2.0));
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - (_labelBorder.DesiredSize.Height));
                            }
                            else
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - (_labelBorder.DesiredSize.Width / 2.0));
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y);
                            }
                        }
                        else
                        {
                            // Horizontal linear: Outside starts the box 2 pixels right of the
                            // value end, and Inside ends it 2 pixels left of it. Both centre it
                            // vertically. The label animations use the same offsets when they move
                            // the box.
                            if (LabelStyle == LabelStyles.Outside)
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X + 2);
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - (_labelBorder.DesiredSize.Height / 2.0));
                            }
                            else
                            {
                                _labelBorder.SetValue(Canvas.LeftProperty, LabelPositionOutside.X - _labelBorder.DesiredSize.Width - 2);
                                _labelBorder.SetValue(Canvas.TopProperty, LabelPositionOutside.Y - _labelBorder.DesiredSize.Height / 2.0);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// This method is called to calculate dictionary of points depending upon custom calculation for circular bar of circular gauge.
        /// </summary>
        /// <param name="circularScale">The Representaion of CircularScale for CircularGauge.</param>
        /// <returns>returns dictionary of points of circular bar indicator.</returns>
        private Dictionary<int, List<PointInfo>> GetCoordinates4CircularBar(CircularScale circularScale)
        {
            // The centre is given as fractions of the scale's size. The usable radius is half the
            // smaller side, e.g. 150 for a 400×300 scale.
            Point center = new Point(circularScale.ActualWidth * circularScale.Center.X, circularScale.ActualHeight * circularScale.Center.Y);
            double radiusToConsider = (Math.Min(circularScale.ActualWidth, circularScale.ActualHeight) / 2d);
            
            barParams.Center = center;
            
            double actualRadius = 0.0;
            
            // The reference radius depends on Placement. With radiusToConsider 150, Radius 0.8,
            // ScaleThickness 0.1 and DistanceFromScale 0.05: Center gives 120, then 114, then
            // 108.3. Inside subtracts the full thickness: 120, then 108, then 102.6. Outside only
            // adds the distance: 120 becomes 126.
            if (Placement == PlacementTypes.Center)
            {
                actualRadius = radiusToConsider * Convert.ToDouble(circularScale.Radius);
                actualRadius -= actualRadius * (Convert.ToDouble(circularScale.ScaleThickness) / 2.0);
                actualRadius -= actualRadius * DistanceFromScale;
            }
            else if (Placement == PlacementTypes.Inside)
            {
                actualRadius = radiusToConsider * Convert.ToDouble(circularScale.Radius);
                actualRadius -= actualRadius * Convert.ToDouble(circularScale.ScaleThickness);
                actualRadius -= actualRadius * DistanceFromScale;
            }
            else
            {
                actualRadius = radiusToConsider * Convert.ToDouble(circularScale.Radius);
                actualRadius += actualRadius * DistanceFromScale;
            }
            
            // Stored for the label methods, which place labels at this radius plus or minus a
            // distance.
            barParams.ActualRadius = actualRadius;

            // The scale's arc in radians runs from StartAngle through StartAngle + SweepAngle.
            // Graphics.ValueToPixelPosition maps values between the internal minimum and maximum
            // onto this angle range.
            double startAngleInRadian = Scale.GetRadians(circularScale.StartAngle);
            double endAngleInRadian = Scale.GetRadians(circularScale.StartAngle) + Scale.GetRadians(circularScale.SweepAngle);

            barParams.StartAngleInRadian = startAngleInRadian;
            barParams.EndAngleInRadian = endAngleInRadian;
          
            double offsetXLeft = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, circularScale.InternalScaleMinimum);
            double minScaleValue = offsetXLeft;
            double offsetXRight;
           
            if(circularScale.Logarithmic)
            {
                offsetXRight = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, Math.Log(InternalValue, circularScale.LogarithmBase)); 
            }
            else
            {
                offsetXRight = Graphics.ValueToPixelPosition(startAngleInRadian, endAngleInRadian, circularScale.InternalScaleMinimum, circularScale.InternalScaleMaximum, InternalValue); 
            }

            // Sweep from the scale minimum to the value. It is passed on as lastSweepAngle so
            // tapered widths can be interpolated by angle.
            double sweepAngle = Scale.GetAngleFromRadian(offsetXRight) - Scale.GetAngleFromRadian(minScaleValue);

            // The point loop works in the scale's value units. On a logarithmic scale the internal
            // minimum is raised to LogarithmBase to get a real value, because each point's value
            // is logged again before mapping.
            decimal startValue = (decimal)circularScale.InternalScaleMinimum;
            
            if (circularScale.Logarithmic)
            {
                startValue = (decimal)Math.Pow(circularScale.LogarithmBase, (double)startValue); 
            }

            _listOfRadiusAndAngle4OuterCircularCurve = new List<KeyValuePair<double, double>>();
            _listOfRadiusAndAngle4InnerCircularCurve = new List<KeyValuePair<double, double>>();
            Dictionary<int, List<PointInfo>> dictionaryOfOuterAndInnerPoints = new Dictionary<int, List<PointInfo>>();

            // Pass 0 builds the outer edge and pass 1 the inner edge from the same value steps, so
            // both lists get the same number of points at matching angles.
            for (int i = 0; i < 2; i++)
            {
                List<PointInfo> tempListOfPoints = new List<PointInfo>();

                decimal countTicks = 0;
                // offsetXRight is reset to the minimum's angle and passed as the startAngle
                // argument, the angle that every sweep and every arc start is measured from.
                offsetXRight = minScaleValue;

                decimal lastValue = 0;
                // Steps are one fifth of the Maximum − Minimum range. For a 0–100 scale and value
                // 55 the step is 20: the loop emits points at 0, 20 and 40, and the final block
                // adds one at 55, giving four points and three arcs per edge. Each value is
                // computed as start + count × step, so rounding does not build up from step to
                // step.
                decimal increment = (decimal)((Convert.ToDouble(circularScale.Maximum) - Convert.ToDouble(circularScale.Minimum)) * 2 / 10);
                for (decimal value = startValue; value <= (decimal)InternalValue; value = startValue + countTicks * increment)
                {
                    double angleToConsider;

                    // Only the end point of each two-point result is kept. The call also appends
                    // the point's angle and radius to the outer or inner list and overwrites
                    // barParams.OuterRadius or InnerRadius.
                    var listOfPoints = GetListOfPoints4CircularBar(circularScale, i, value, out angleToConsider, sweepAngle, startAngleInRadian, endAngleInRadian, minScaleValue, actualRadius, center, offsetXRight);
                    tempListOfPoints.Add(new PointInfo { Angle = angleToConsider, Point = listOfPoints.Last() });
                    lastValue = value;
 
                    countTicks++;
                }

                // Last tick 
                if (((decimal)InternalValue - lastValue) > 0)
                {
                    decimal value = (decimal)InternalValue;

                    double angleToConsider;

                    var listOfPoints = GetListOfPoints4CircularBar(circularScale, i, value, out angleToConsider, sweepAngle, startAngleInRadian, endAngleInRadian, minScaleValue, actualRadius, center, offsetXRight);
                    tempListOfPoints.Add(new PointInfo { Angle = angleToConsider, Point = listOfPoints.Last() });
                }

                dictionaryOfOuterAndInnerPoints.Add(i, tempListOfPoints);
            }
            
            // The label anchors are computed from the same sweep and the minimum's angle.
            CalculateLabelPosition4CircularBar(circularScale, sweepAngle, offsetXLeft);

            return dictionaryOfOuterAndInnerPoints;
        }

        /// <summary>
        /// This method is a event handler to calculate Label Position when gauge has been created using CircularScale.
        /// </summary>
        /// <param name="circularScale">The Representation of CircularScale for a CircularGauge.</param>
        /// <param name="sweepAngle">The value representing sweepAngle.</param>
        /// <param name="startAngle">The value representing startAngle.</param>
        private void CalculateLabelPosition4CircularBar(CircularScale circularScale, double sweepAngle, double startAngle)
        {
            // The label sits at the midpoint of the bar's value range: with minimum 0 and value
            // 60, it is placed at the angle for 30.
            double value = (InternalValue + circularScale.InternalScaleMinimum) / 2d;
            double distance;
            double percentage = 0.0;

            // Quarter-circle templates use 10% of the radius as label spacing; the others use 18%.
            if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
            {
                percentage = 0.10;
            }
            else
            {
                percentage = 0.18;
            }

            // When the bar and the label are on opposite sides, the bar does not lie between label
            // and reference radius, so half the percentage of the radius is enough: 100 × 0.18 / 2
            // = 9 pixels for a full-circle template with radius 100.
            if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Outside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Inside))
            {
                distance = barParams.ActualRadius * percentage / 2d;
            }
            else
            {
                double percentageCenter;

                // When the bar and the label are on the same side, the label must clear the bar.
                // The larger custom width plus a 0.05 margin is used, or the percentage for an
                // unset width. With EndWidth 0.3 and radius 100, the distance is 100 × 0.35 / 2 =
                // 17.5.
                if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Inside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Outside))
                {
                    double startWidth;
                    if (StartWidth == null)
                    {
                        startWidth = percentage;
                    }
                    else
                    {
                        startWidth = (double)StartWidth + 0.05;
                    }

                    double endWidth;

                    if (EndWidth == null)
                    {
                        endWidth = percentage;
                    }
                    else
                    {
                        endWidth = (double)EndWidth + 0.05;
                    }

                    percentageCenter = Math.Max(startWidth, endWidth);
                }
                else
                {
                    percentageCenter = percentage;
                }

                distance = barParams.ActualRadius * percentageCenter / 2d;
            }

            // Both anchors are computed every time, so PositionLabel can pick either one by
            // LabelStyle.
            LabelPositionOutside = GetPoint4Label(circularScale, value, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius + distance, barParams.Center, startAngle, LabelStyles.Outside);
            LabelPositionInside = GetPoint4Label(circularScale, value, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius - distance, barParams.Center, startAngle, LabelStyles.Inside);
        }

        /// <summary>
        /// This method is called to get the Point on which the label is to be positioned.
        /// </summary>
        /// <param name="scale">The Representation of CircularScale for a circular gauge.</param>
        /// <param name="value">This value represents the actual value which indicator is representing.</param>
        /// <param name="lastSweepAngle">This value represents the last sweepAngle.</param>
        /// <param name="minValInRadian">This value represents the minValInAngle.</param>
        /// <param name="maxValueInRadian">This value represents the maxValueInRadian.</param>
        /// <param name="radius">This value represents the radius.</param>
        /// <param name="center">This value represents the center.</param>
        /// <param name="startAngle">This value represents the startAngle.</param>
        /// <param name="labelStyle">This enum has style of label to positioned, either outside or inside</param>
        /// <returns>returns the point on which label is to be positioned.</returns>
        private Point GetPoint4Label(CircularScale scale, double value, double lastSweepAngle, double minValInRadian, double maxValueInRadian, double radius, Point center, double startAngle, LabelStyles labelStyle)
        {
            // Angle of the label's value, and its sweep measured from startAngle, which the
            // callers pass as the scale minimum's angle.
            double offsetXToGetAngle;

            if (scale.Logarithmic)
            {
                offsetXToGetAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log(value, scale.LogarithmBase));
            }
            else
            {
                offsetXToGetAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, value);
            }

            double angle = Scale.GetAngleFromRadian(offsetXToGetAngle) - Scale.GetAngleFromRadian(startAngle);

            double valueOfStartWidth;
            double valueOfEndWidth;

            // Unset widths fall back to the scale's ScaleThickness.
            if (StartWidth == null)
            {
                valueOfStartWidth = Convert.ToDouble(scale.ScaleThickness);
            }
            else
            {
                valueOfStartWidth = Convert.ToDouble(StartWidth);
            }

            if (EndWidth == null)
            {
                valueOfEndWidth = Convert.ToDouble(scale.ScaleThickness);
            }
            else
            {
                valueOfEndWidth = Convert.ToDouble(EndWidth);
            }

            double width = 0;
            double r1;
            double r2;
            double r;

            // When both widths round to the same value at 4 decimals the width is constant. When
            // they differ and at least one is custom, the width is interpolated by angle. For
            // StartWidth 0.1, EndWidth 0.3, angle 45 and lastSweepAngle 90: 0.1 + (45 × 0.2 × 10 /
            // 90) / 10 = 0.2.
            if (StartWidth != null || EndWidth != null || Math.Round(valueOfStartWidth, 4) == Math.Round(valueOfEndWidth, 4))
            {
                if (Math.Round(valueOfStartWidth, 4) == Math.Round(valueOfEndWidth, 4))
                {
                    width = valueOfEndWidth;
                }
            }

            if (StartWidth != null || EndWidth != null)
            {
                if (Math.Round(valueOfStartWidth, 4) < Math.Round(valueOfEndWidth, 4))
                {
                    width = valueOfStartWidth + ((angle * (valueOfEndWidth - valueOfStartWidth) * 10) / lastSweepAngle) / 10;
                }
                else if (Math.Round(valueOfStartWidth, 4) > Math.Round(valueOfEndWidth, 4))
                {
                    // Decreasing taper: the width falls from the start width toward the end width
                    // in proportion to the angle, and Math.Abs keeps the result non-negative.
                    width = Math.Abs(valueOfStartWidth - ((angle * (valueOfStartWidth - valueOfEndWidth) * 10) / lastSweepAngle) / 10);
                }
                else
                {
                    width = valueOfEndWidth;
                }
            }

            // A zero lastSweepAngle with a zero angle gives 0/0 = NaN, which becomes a zero width
            // here.
            if (double.IsNaN(width))
            {
                width = 0;
            }

            r1 = 0;
            r2 = 0;
            r = 0;
            
            // Outside anchor radius. For Center placement it is the average of the radii half the
            // start width and half the interpolated width beyond radius. For Inside, whose bar
            // lies inward, it is radius itself. For Outside the full widths are added.
            if (labelStyle == LabelStyles.Outside)
            {
                if (Placement == PlacementTypes.Center)
                {
                    r1 = radius + (radius * valueOfStartWidth) / 2.0;
                    r2 = radius + (radius * width) / 2.0;
                    r = (r1 + r2) / 2.0;
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    r = radius;
                }
                else
                {
                    r1 = radius + (radius * valueOfStartWidth);
                    r2 = radius + (radius * width);
                    r = (r1 + r2) / 2.0;
                }

                // Polar to screen coordinates. With y pointing down, growing angles run clockwise,
                // the direction in which the bar's arcs are drawn.
                double x = (r * Math.Cos(offsetXToGetAngle)) + center.X;
                double y = (r * Math.Sin(offsetXToGetAngle)) + center.Y;

                return new Point(x, y);
            }
            else
            {
                // Inside anchor: the mirror image of the outside case, subtracting the widths. For
                // Outside placement, whose bar lies outward, it is radius itself.
                if (Placement == PlacementTypes.Center)
                {
                    r1 = radius - (radius * valueOfStartWidth) / 2.0;
                    r2 = radius - (radius * width) / 2.0;

                    r = (r1 + r2) / 2.0;
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    r1 = radius - (radius * valueOfStartWidth);
                    r2 = radius - (radius * width);
                    r = (r1 + r2) / 2.0;
                }
                else
                {
                    r = radius;
                }

                double x = (r * Math.Cos(offsetXToGetAngle)) + center.X;
                double y = (r * Math.Sin(offsetXToGetAngle)) + center.Y;

                return new Point(x, y);
            }
        }

        /// <summary>
        /// This method is called to get the list of Points to make circular bar in circular gauge.
        /// </summary>
        /// <param name="scale">The Representation of CircularScale for a circular gauge.</param>
        /// <param name="i">This value acts as index.</param>
        /// <param name="value">This value represents the actual value which indicator is representing.</param>
        /// <param name="sweepAngle">out value, which is a representation of sweepAngle.</param>
        /// <param name="lastSweepAngle">This value represents the last sweepAngle.</param>
        /// <param name="minValInRadian">This value represents the minValInRadian.</param>
        /// <param name="maxValueInRadian">This value represents the maxValueInRadian.</param>
        /// <param name="initialStartAngle">This value represents the starting angle.</param>
        /// <param name="actualRadius">This value represents the actual Radius.</param>
        /// <param name="center">This value represents the Center of the circular gauge.</param>
        /// <param name="startAngle">This value represents the startAngle.</param>
        /// <returns>returns a list of points to make circular bar indicator.</returns>
        private List<Point> GetListOfPoints4CircularBar(CircularScale scale, int i, decimal value, out double sweepAngle, double lastSweepAngle, double minValInRadian, double maxValueInRadian, double initialStartAngle, double actualRadius, Point center, double startAngle)
        {
            // Converts one value step to an angle on the scale arc and works out the bar width at
            // that angle. It then delegates to the geometry overload for the outer (i == 0) or
            // inner (i == 1) edge point.
            double offsetXToGetAngle;

            if (scale.Logarithmic)
            {
                offsetXToGetAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, Math.Log((double)value, scale.LogarithmBase));
            }
            else
            {
                offsetXToGetAngle = Graphics.ValueToPixelPosition(minValInRadian, maxValueInRadian, scale.InternalScaleMinimum, scale.InternalScaleMaximum, (double)value);
            }

            // Sweep from the minimum's angle to this point. It is returned through the out
            // parameter and stored by the caller as the point's Angle.
            sweepAngle = Scale.GetAngleFromRadian(offsetXToGetAngle) - Scale.GetAngleFromRadian(startAngle);

            double valueOfStartWidth;
            double valueOfEndWidth;

            // Default widths use ScaleThickness, but at least 0.05.
            if (StartWidth == null)
            {
                if (Convert.ToDouble(scale.ScaleThickness) < 0.05)
                {
                    valueOfStartWidth = 0.05; 
                }
                else
                {
                    valueOfStartWidth = Convert.ToDouble(scale.ScaleThickness);
                }
            }
            else
            {
                valueOfStartWidth = Convert.ToDouble(StartWidth);
            }

            if (EndWidth == null)
            {
                if (Convert.ToDouble(scale.ScaleThickness) < 0.05)
                {
                    valueOfEndWidth = 0.05; 
                }
                else
                {
                    valueOfEndWidth = Convert.ToDouble(scale.ScaleThickness);
                }
            }
            else
            {
                valueOfEndWidth = Convert.ToDouble(EndWidth);
            }


            double width = 0;

            List<Point> listOfPoints;

            // Same constant-or-interpolated width rule as GetPoint4Label, here applied to the bar
            // outline.
            if (StartWidth != null || EndWidth != null || Math.Round(valueOfStartWidth, 4) == Math.Round(valueOfEndWidth, 4))
            {
                if (Math.Round(valueOfStartWidth, 4) == Math.Round(valueOfEndWidth, 4))
                {
                    width = valueOfEndWidth;
                }
            }

            if (StartWidth != null || EndWidth != null)
            {
                if (Math.Round(valueOfStartWidth, 4) < Math.Round(valueOfEndWidth, 4))
                {
                    width = valueOfStartWidth + ((sweepAngle * (valueOfEndWidth - valueOfStartWidth) * 10) / lastSweepAngle) / 10;
                }
                else if (Math.Round(valueOfStartWidth, 4) > Math.Round(valueOfEndWidth, 4))
                {
                    width = Math.Abs(valueOfStartWidth - ((sweepAngle * (valueOfStartWidth - valueOfEndWidth) * 10) / lastSweepAngle) / 10);
                }
                else
                {
                    width = valueOfEndWidth;
                }
            }

            if (double.IsNaN(width))
            {
                width = 0;
            }

            // valueOfStartWidth is passed as the width at the arc start, and the interpolated
            // width as the width at this point.
            if (i == 0)
            {
                listOfPoints = GetListOfPoints4CircularBar(scale, actualRadius, center, startAngle, offsetXToGetAngle, valueOfStartWidth, width, true);
            }
            else
            {
                listOfPoints = GetListOfPoints4CircularBar(scale, actualRadius, center, startAngle, offsetXToGetAngle, valueOfStartWidth, width, false);
            }

            startAngle = offsetXToGetAngle;

            return listOfPoints;
        }

        /// <summary>
        /// This method is called to get the list of points to draw circular bar on given parameters.
        /// </summary>
        /// <param name="scale">The Representation of CircularScale for a circular gauge.</param>
        /// <param name="radius">This value represents the Radius.</param>
        /// <param name="center">This value represents the Center of the circular gauge.</param>
        /// <param name="startAngle">This value represents the startAngle.</param>
        /// <param name="endAngle">This value represents the endAngle.</param>
        /// <param name="startWidth">This value represents the startWidth.</param>
        /// <param name="endWidth">This value represents the endWidth.</param>
        /// <param name="isOuter">Flag to determine if Point on curve is outer or inner.</param>
        /// <returns>returns List of Points to draw circular bar.</returns>
        private List<Point> GetListOfPoints4CircularBar(CircularScale scale, double radius, Point center, double startAngle, double endAngle, double startWidth, double endWidth, bool isOuter)
        {
            // Returns the point at startAngle and the point at endAngle on one edge of the bar.
            // Widths are scaled by the scale's own radius (half the smaller side × Radius), not by
            // the placed reference radius.
            double r1 = 0.0, r2 = 0.0;
            double scaleRadius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2d;
            scaleRadius *= Convert.ToDouble(scale.Radius);

            // Outer edge: Center placement adds half the width, Inside uses the reference radius
            // itself, and Outside adds the full width. With radius 108.3, scaleRadius 120 and
            // width 0.1, Center puts the outer edge at 114.3 and the inner edge at 102.3.
            if (isOuter)
            {
                if (Placement == PlacementTypes.Center)
                {
                    r1 = radius + ((scaleRadius * startWidth)) / 2.0;
                    r2 = radius + ((scaleRadius * endWidth)) / 2.0;
                    // OuterRadius and InnerRadius are overwritten on every call. After a pass they
                    // hold the average radius of the last point computed, and the path builders
                    // use that single value as the Size of every arc on that edge.
                    barParams.OuterRadius = ((r1 + r2) / 2.0);
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    r1 = r2 = radius;
                    barParams.OuterRadius = radius;
                }
                else
                {
                    r1 = radius + ((scaleRadius * startWidth));
                    r2 = radius + ((scaleRadius * endWidth));
                    barParams.OuterRadius = ((r1 + r2) / 2.0);
                }
            }
            else
            {
                if (Placement == PlacementTypes.Center)
                {
                    r1 = radius - ((scaleRadius * startWidth)) / 2.0;
                    r2 = radius - ((scaleRadius * endWidth)) / 2.0;

                    // A wide bar on a small radius could give a negative radius, so the inner edge
                    // is clamped to stop at the centre.
                    if (r1 < 0)
                    {
                        r1 = 0;
                    }

                    if (r2 < 0)
                    {
                        r2 = 0;
                    }

                    barParams.InnerRadius = ((r1 + r2) / 2.0);
                }
                else if (Placement == PlacementTypes.Inside)
                {
                    r1 = radius - ((scaleRadius * startWidth));
                    r2 = radius - ((scaleRadius * endWidth));
                    if (r1 < 0)
                    {
                        r1 = 0;
                    }

                    if (r2 < 0)
                    {
                        r2 = 0;
                    }
                    barParams.InnerRadius = ((r1 + r2) / 2.0);
                }
                else
                {
                    r1 = r2 = radius;
                    barParams.InnerRadius = radius;
                }
            }

            // Records the end angle and radius for the animations, which sweep arcs to these
            // stored angles. One entry per call keeps the list aligned with the point list.
            if (isOuter)
            {
                _listOfRadiusAndAngle4OuterCircularCurve.Add(new KeyValuePair<double, double>(endAngle, r2));
            }
            else
            {
                _listOfRadiusAndAngle4InnerCircularCurve.Add(new KeyValuePair<double, double>(endAngle, r2));
            }

            // Point 0 lies on the start angle at the start-width radius, and point 1 on the end
            // angle at the interpolated radius; callers keep the last one.
            List<Point> listOfPoints = new List<Point>();
            double x1 = (r1 * Math.Cos(startAngle)) + center.X;
            double y1 = (r1 * Math.Sin(startAngle)) + center.Y;

            listOfPoints.Add(new Point(x1, y1));

            double x2 = (r2 * Math.Cos(endAngle)) + center.X;
            double y2 = (r2 * Math.Sin(endAngle)) + center.Y;

            listOfPoints.Add(new Point(x2, y2));

            return listOfPoints;
        }

        /// <summary>
        /// This method is called to Create the Path Geometry depending upon dictionary of points passed to it.Here Bar Indicator is Linear.
        /// </summary>
        /// <param name="dictionaryOfPointsCollection">In key have index, key = 0 indicates Outer points and key = 1 indicates Inner points.</param>
        /// <returns>returns Path Geometry to make linear bar indicator.</returns>
        private Geometry GetPathGeometry4LinearBar(Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // Takes outer[0], outer[1], inner[0] and inner[1]: A as the start, then lines to D, C
            // and B, with IsClosed adding the edge back to A. UpdatePathFigure4LinearBar and the
            // linear animations address these three LineSegments as indices 0 to 2.
            List<Point> listOfAllPointsToConsider = new List<Point>();
            listOfAllPointsToConsider.Add(dictionaryOfPointsCollection[0].ElementAt(0).Point);
            listOfAllPointsToConsider.Add(dictionaryOfPointsCollection[0].ElementAt(1).Point);
            listOfAllPointsToConsider.Add(dictionaryOfPointsCollection[1].ElementAt(0).Point);
            listOfAllPointsToConsider.Add(dictionaryOfPointsCollection[1].ElementAt(1).Point);
            
            PathGeometry barGeometry = new PathGeometry();
            PathFigure pf = new PathFigure();

            pf.StartPoint = listOfAllPointsToConsider[0];
            pf.IsClosed = true;

            for (int i = 1; i < listOfAllPointsToConsider.Count; i++)
            {
                LineSegment ls = new LineSegment();
                ls.Point = listOfAllPointsToConsider[i];
                pf.Segments.Add(ls);
            }

            barGeometry.Figures.Add(pf);

            return barGeometry;
        }

        /// <summary>
        /// This method is called to Create the Path Geometry depending upon dictionary of points passed to it.Here Bar Indicator is Circular.
        /// </summary>
        /// <param name="dictionaryOfOuterAndInnerPoints">In key have index, key = 0 indicates Outer points and key = 1 indicates Inner points.</param>
        /// <param name="outerArcSegments">This parameter represents a list of ArcSegments of Outer curve.</param>
        /// <param name="innerArcSegments">This parameter represents a list of ArcSegments of Inner curve.</param>
        /// <returns>returns Path Geometry to make circular bar indicator.</returns>
        private Geometry GetPathGeometry4CircularBar(Dictionary<int, List<PointInfo>> dictionaryOfOuterAndInnerPoints, ref List<ArcSegment> outerArcSegments, ref List<ArcSegment> innerArcSegments)
        {
            // Produces figure 0 for the outer curve and figure 1 for the inner one. The in-place
            // update and animation code reach them as Figures[0] and Figures[1], so this order
            // must stay.
            PathGeometry barGeometry = new PathGeometry();
            PathFigureCollection pfc = new PathFigureCollection();

            foreach (KeyValuePair<int, List<PointInfo>> kvp in dictionaryOfOuterAndInnerPoints)
            {
                double radius;
                bool isOuterCurve;
                if (kvp.Key == 0)
                {
                    radius = barParams.OuterRadius;
                    isOuterCurve = true;
                }
                else
                {
                    radius = barParams.InnerRadius;
                    isOuterCurve = false;
                }

                PathFigure pf = GetPathFigure(kvp.Value, radius, isOuterCurve);

                pfc.Add(pf);

                if (kvp.Key == 0)
                {
                    // Every segment of the outer figure is an arc, so all of them are reported.
                    for (int i = 0; i < pf.Segments.Count; i++)
                    {
                        outerArcSegments.Add(pf.Segments[i] as ArcSegment);
                    }
                }
                else
                {
                    // The inner figure begins and ends with LineSegments that join it to the outer
                    // curve's ends, so only the arcs in between, indices 1 to Count − 2, are
                    // reported. The outer and inner counts then match, which the initial animation
                    // relies on when it walks both lists with one index.
                    for (int i = 1; i < pf.Segments.Count - 1; i++)
                    {
                        innerArcSegments.Add(pf.Segments[i] as ArcSegment);
                    }
                }
            }

            barGeometry.Figures = pfc;

            return barGeometry;
        }

        /// <summary>
        /// This method creates the path figure depending upon 3 parameters, list of points for circular bar, radius, and flag to determine if the points are outer or inner.
        /// </summary>
        /// <param name="listOfCircularPoints">This parameter represents the list of points of circular bar when isOuterCurve is true points are Outer, otherwise inner.</param>
        /// <param name="radius">This parameter represent radius.</param>
        /// <param name="isOuterCurve">Flag to determine if points to consider are of outer curve or inner curve.</param>
        /// <returns>returns a path figure.</returns>
        private PathFigure GetPathFigure(List<PointInfo> listOfCircularPoints, double radius, bool isOuterCurve)
        {
            PathFigure pf = new PathFigure();

            pf.StartPoint = listOfCircularPoints[0].Point;

            // The outer figure records its first and last points. The inner figure, built
            // afterwards, starts at the outer start, draws a line to the inner start, and finishes
            // with a line back to the outer end.
            if (isOuterCurve)
            {
                _listOfFirstAndLastOuterCircularBarPoints = new List<Point>();
                _listOfFirstAndLastOuterCircularBarPoints.Add(listOfCircularPoints[0].Point);
                _listOfFirstAndLastOuterCircularBarPoints.Add(listOfCircularPoints[listOfCircularPoints.Count - 1].Point);
            }
            else
            {
                pf.StartPoint = _listOfFirstAndLastOuterCircularBarPoints[0];

                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = listOfCircularPoints[0].Point;
                pf.Segments.Add(lineSegment);
            }

            // One clockwise arc per following point. IsLargeArc stays false: consecutive points
            // are at most one value step, a fifth of the range, apart, so each arc spans at most a
            // fifth of the scale's sweep, e.g. 72° on a full 360° scale.
            for (int j = 1; j < listOfCircularPoints.Count; j++)
            {
                ArcSegment arcSegment = new ArcSegment();
                arcSegment.Point = listOfCircularPoints[j].Point;
                arcSegment.Size = new Size(radius, radius);
                arcSegment.SweepDirection = SweepDirection.Clockwise;

                pf.Segments.Add(arcSegment);
            }

            if (!isOuterCurve)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = _listOfFirstAndLastOuterCircularBarPoints[_listOfFirstAndLastOuterCircularBarPoints.Count - 1];
                pf.Segments.Add(lineSegment);
            }

            return pf;
        }

        /// <summary>
        /// This method is called to update the Path Figure of thermometer bulb indicator.
        /// </summary>
        /// <param name="pathFigure">This parameter represents the path figure of the thermometer which has to be updated.</param>
        /// <param name="dictionaryOfPointsCollection">This parameter represents the dictionary of points.</param>
        private void UpdatePathFigure4ThermometerBulb(PathFigure pathFigure, Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // Edits the single-arc figure built by GetPathGeometry4ThermometerBulb in place. The
            // arc still runs from the outer wall's bulb attachment (outer[2]) to the inner one
            // (inner[0]).
            pathFigure.StartPoint = dictionaryOfPointsCollection[0].ElementAt(2).Point;

            ArcSegment arcSegment = pathFigure.Segments[0] as ArcSegment;

            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);
        }

        /// <summary>
        /// This method is called to update the Path Figure of thermometer bar indicator.
        /// </summary>
        /// <param name="pathFigure1">This parameter represents the outer path figure of the thermometer which has to be updated.</param>
        /// <param name="pathFigure2">This parameter represents the inner path figure of the thermometer which has to be updated.</param>
        /// <param name="dictionaryOfPointsCollection">This parameter represents the dictionary of points.</param>
        private void UpdatePathFigure4ThermometerBar(PathFigure pathFigure1, PathFigure pathFigure2, Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // Writes new points into the two figures built by GetPathGeometry4ThermometerBar
            // without changing their structure, so the segment indices must follow the builder's
            // order. With four-point lists, figure 1 has lines to outer[1] and outer[2], an arc to
            // inner[0], and lines to inner[1] and inner[2]: five segments at indices 0 to 4.
            pathFigure1.StartPoint = dictionaryOfPointsCollection[0].ElementAt(0).Point;

            int count = 0;
            LineSegment lineSegment;

            for (int i = 1; i < dictionaryOfPointsCollection[0].Count - 1; i++)
            {
                lineSegment = pathFigure1.Segments[count] as LineSegment;

                lineSegment.Point = dictionaryOfPointsCollection[0].ElementAt(i).Point;

                count++;
            }

            ArcSegment arcSegment = pathFigure1.Segments[count] as ArcSegment;

            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);

            count++;

            for (int i = 1; i < dictionaryOfPointsCollection[1].Count - 1; i++)
            {
                lineSegment = pathFigure1.Segments[count] as LineSegment;
                lineSegment.Point = dictionaryOfPointsCollection[1].ElementAt(i).Point;

                count++;
            }

            // Figure 2, the outline, starts at outer[3]. It has lines to outer[0..2] at indices 0
            // to 2, the arc at index 3, and lines to inner[1..3] at indices 4 to 6.
            pathFigure2.StartPoint = dictionaryOfPointsCollection[0].ElementAt(dictionaryOfPointsCollection[0].Count - 1).Point;

            count = 0;

            for (int i = 0; i < dictionaryOfPointsCollection[0].Count - 1; i++)
            {
                lineSegment = pathFigure2.Segments[count] as LineSegment;

                lineSegment.Point = dictionaryOfPointsCollection[0].ElementAt(i).Point;

                count++;
            }

            arcSegment = pathFigure2.Segments[count] as ArcSegment;

            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);

            count++;

            for (int i = 1; i < dictionaryOfPointsCollection[1].Count; i++)
            {
                lineSegment = pathFigure2.Segments[count] as LineSegment;
                lineSegment.Point = dictionaryOfPointsCollection[1].ElementAt(i).Point;

                count++;
            }
        }

        /// <summary>
        /// This method is called to Create the Path Geometry depending upon dictionary of points passed to it.Here funtionality is to create Geometry for ThermometerBulb.
        /// </summary>
        /// <param name="dictionaryOfPointsCollection">In key have index, key = 0 indicates Outer points and key = 1 indicates Inner points.</param>
        /// <returns>returns Path Geometry to make thermometer bulb indicator.</returns>
        private Geometry GetPathGeometry4ThermometerBulb(Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // A single filled figure: a large arc of radius ThermometerBulbSize from the tube's
            // outer bulb attachment to the inner one. The endpoints are only the tube's width
            // apart, so the large-arc flag makes it go round most of the circle and form the bulb.
            PathGeometry barGeometry = new PathGeometry();
            PathFigure pf = new PathFigure();

            pf.StartPoint = dictionaryOfPointsCollection[0].ElementAt(2).Point;
            pf.IsFilled = true;

            ArcSegment arcSegment = new ArcSegment();
            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.IsLargeArc = true;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);
            pf.Segments.Add(arcSegment);

            barGeometry.Figures.Add(pf);

            return barGeometry;
        }

        /// <summary>
        /// This method is called to Create the Path Geometry depending upon dictionary of points passed to it.Here funtionality is to create Geometry for Thermometer Bar.
        /// </summary>
        /// <param name="dictionaryOfPointsCollection">In key have index, key = 0 indicates Outer points and key = 1 indicates Inner points.</param>
        /// <returns>returns Path Geometry to make thermometer bar indicator.</returns>
        private Geometry GetPathGeometry4ThermometerBar(Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // Figure 1 is the filled part. It runs from the value point down one wall, round the
            // bulb and up the other wall to the value point, leaving out each list's last point
            // (the top).
            PathGeometry barGeometry = new PathGeometry();
            PathFigureCollection pfc = new PathFigureCollection();

            PathFigure pf = new PathFigure();

            pf.StartPoint = dictionaryOfPointsCollection[0].ElementAt(0).Point;
            pf.IsFilled = true;

            LineSegment lineSegment;

            // Middle points of the outer wall, i.e. the scale minimum and the bulb attachment for
            // four-point lists.
            for (int i = 1; i < dictionaryOfPointsCollection[0].Count - 1; i++)
            {
                lineSegment = new LineSegment();
                lineSegment.Point = dictionaryOfPointsCollection[0].ElementAt(i).Point;
                pf.Segments.Add(lineSegment);
            }

            ArcSegment arcSegment = new ArcSegment();
            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.IsLargeArc = true;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);
            pf.Segments.Add(arcSegment);

            for (int i = 1; i < dictionaryOfPointsCollection[1].Count - 1; i++)
            {
                lineSegment = new LineSegment();
                lineSegment.Point = dictionaryOfPointsCollection[1].ElementAt(i).Point;
                pf.Segments.Add(lineSegment);
            }

            pfc.Add(pf);

            // Figure 2 is unfilled and closed. It starts at the top of one wall and traces the
            // whole tube, including the bulb and the other wall up to its top, giving the outline
            // drawn above the fill.
            PathFigure pf1 = new PathFigure();

            pf1.StartPoint = dictionaryOfPointsCollection[0].ElementAt(dictionaryOfPointsCollection[0].Count - 1).Point;
            pf1.IsFilled = false;
            pf1.IsClosed = true;

            for (int i = 0; i < dictionaryOfPointsCollection[0].Count - 1; i++)
            {
                lineSegment = new LineSegment();
                lineSegment.Point = dictionaryOfPointsCollection[0].ElementAt(i).Point;
                pf1.Segments.Add(lineSegment);
            }

            arcSegment = new ArcSegment();
            arcSegment.Point = dictionaryOfPointsCollection[1].ElementAt(0).Point;
            arcSegment.IsLargeArc = true;
            arcSegment.Size = new Size(ThermometerBulbSize, ThermometerBulbSize);

            pf1.Segments.Add(arcSegment);

            for (int i = 1; i < dictionaryOfPointsCollection[1].Count; i++)
            {
                lineSegment = new LineSegment();
                lineSegment.Point = dictionaryOfPointsCollection[1].ElementAt(i).Point;
                pf1.Segments.Add(lineSegment);
            }

            pfc.Add(pf1);

            barGeometry.Figures = pfc;

            return barGeometry;
        }
        
        /// <summary>
        /// This method is declared in the base class; the bar indicator applies no shadow.
        /// </summary>
        internal override void ApplyOrRemoveShadow()
        {
        }

        /// <summary>
        /// This method is called to update the label position.
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            // Requires the label border. An enabled label is rebuilt and positioned for the
            // gauge's type, and a disabled one is collapsed.
            if (_labelBorder != null)
            {
                if (LabelEnabled)
                {
                    if (Gauge != null)
                    {
                        if (Gauge.Type == GaugeTypes.Circular)
                        {
                            CreateAndPositionLabel(true);
                        }
                        else
                        {
                            CreateAndPositionLabel(false);
                        }
                    }
                }
                else
                {
                    _labelBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// This method is called to Update Label's font color
        /// </summary>
        /// <param name="fontColor">Font color of the Label</param>
        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            if (_labelTextBlock != null)
            {
                // A given brush is used as it is. Null falls back to the automatic colour from the
                // gauge background, the label background and LabelFontColor, as in
                // CreateAndPositionLabel.
                if (fontColor != null)
                {
                    _labelTextBlock.Foreground = fontColor;
                }
                else
                {
                    if (Gauge != null && Scale != null)
                    {
                        _labelTextBlock.Foreground = Indicator.GetAutoFontColor(Gauge.Background, LabelBackground, LabelFontColor);
                    }
                }
            }
        }

        /// <summary>
        /// This method stops the current storyboard
        /// </summary>
        internal override void StopCurrentAnimation()
        {
            // Stops only the storyboard; the figures keep whatever point values the animation had
            // reached.
            if (Storyboard != null)
            {
                Storyboard.Stop();
            }
        }

        /// <summary>
        /// This method is called to set the indicator's position by relocating the indicator
        /// </summary>
        internal override void SetIndicatorPosition()
        {
            // Without a scale or the bar path there is nothing to draw against. Later layout
            // passes repeat the call.
            if (Scale == null || _barShape == null)
            {
                return;
            }

            // The tooltip text is refreshed for the current value, and any open tooltip is hidden,
            // since it would show the old value.
            _parsedToolTipText = TextParser(ToolTipText);
            Gauge._toolTip.Hide();

            if (Gauge.Type == GaugeTypes.Circular)
            {
                CircularScale circularScale = Scale as CircularScale;

                // Created on first use and reused. UpdatePathGeometry stops and empties it before
                // adding new animations.
                if (Storyboard == null)
                {
                    Storyboard = new Storyboard();
                }

                // Order matters: the coordinate method fills barParams, the label method reads it,
                // and UpdatePathGeometry then builds or edits the path and starts the animations.
                var dictionaryOfCircularPoints = GetCoordinates4CircularBar(circularScale);
                CreateAndPositionLabel(true);

                UpdatePathGeometry(_barShape, dictionaryOfCircularPoints, true);


                // The label canvas is clipped. Quarter-circle templates clip to a square whose
                // side is the scale's smaller dimension (300×300 for a 400×300 scale). Other
                // templates clip to the gauge's size, so a label pushed past that boundary is cut
                // off.
                if (_labelCanvas != null)
                {
                    RectangleGeometry rg = new RectangleGeometry();

                    if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                            Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        double radius = Math.Min(circularScale.ActualWidth, circularScale.ActualHeight) / 2d;
                        rg.Rect = new Rect(0, 0, radius * 2d, radius * 2d);
                    }
                    else
                    {
                        rg.Rect = new Rect(0, 0, Gauge.ActualWidth, Gauge.ActualHeight);
                    }

                    _labelCanvas.Clip = rg;
                }
            }
            else
            {
                var linearScale = Scale as LinearScale;

                if (Storyboard == null)
                {
                    Storyboard = new Storyboard();
                }

                if (linearScale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    var dictionaryOfCoordinatesLinear = GetCoordinates4Thermometer(linearScale);

                    CreateAndPositionLabel(false);

                    // The bulb becomes visible here after UpdateBarLayout hid it, and only on this
                    // Thermometer branch.
                    _thermometerBulbShape.Visibility = Visibility.Visible;

                    UpdatePathGeometry(_barShape, dictionaryOfCoordinatesLinear, false);
                }
                else
                {
                    var dictionaryOfCoordinatesLinear = GetCoordinates4LinearBar(linearScale);

                    CreateAndPositionLabel(false);

                    UpdatePathGeometry(_barShape, dictionaryOfCoordinatesLinear, false);
                }
            }

            // Recorded after UpdatePathGeometry, so during that call these fields still describe
            // the previous pass. A change in type, template or scale maximum is how it detects
            // that a rebuild is needed.
            _oldGaugeType = Gauge.Type;
            _oldDefaultTemplate = Gauge.DefaultTemplate;
            _oldScaleMaximum = Scale.InternalScaleMaximum;
            _actualOldValue = Value;
        }

        /// <summary>
        /// Method to update path geometry of Bar.
        /// </summary>
        /// <param name="path">path to be drawn.</param>
        /// <param name="dictionaryOfPointsCollection">dictionary of points to update figure inside geometry of path.</param>
        /// <param name="isCircular">identifying gauge type.</param>
        private void UpdatePathGeometry(Path path, Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection, bool isCircular)
        {
            // Any Completed handler from an earlier circular rebuild is disarmed, so it cannot
            // swap in its older final geometry.
            _fireAnimationCompletedEventLogic = false;
            
            if (Storyboard != null)
            {
                // Running animations are stopped and their children dropped, so animations from
                // the previous update cannot keep writing into segments that this update edits.
                Storyboard.Stop();
                Storyboard.Children.Clear();
            }

            // Full rebuild when there is no geometry yet, or when the gauge type, default template
            // or scale maximum changed. Otherwise the existing figures are edited in place, which
            // keeps segment objects stable for the real-time animations.
            if (path.Data == null || _oldGaugeType != Gauge.Type || _oldDefaultTemplate != Gauge.DefaultTemplate || _oldScaleMaximum != Scale.InternalScaleMaximum)
            {
                barParams.DictionaryOfPointsCollection = dictionaryOfPointsCollection;

                if (isCircular)
                {
                    List<ArcSegment> outerArcSegments = new List<ArcSegment>();
                    List<ArcSegment> innerArcSegments = new List<ArcSegment>();

                    // actualGeometry is the final shape. It is set first and, when an animation
                    // runs, replaced by a collapsed copy until the storyboard completes.
                    Geometry actualGeometry = Geometry = GetPathGeometry4CircularBar(barParams.DictionaryOfPointsCollection, ref outerArcSegments, ref innerArcSegments);
                    if (Gauge.AnimationEnabled)
                    {
                        // Animates only when Value changed since the last SetIndicatorPosition;
                        // otherwise the final shape stays.
                        if (_actualOldValue != this.Value)
                        {
                            List<ArcSegment> newOuterArcSegments = new List<ArcSegment>();
                            List<ArcSegment> newInnerArcSegments = new List<ArcSegment>();

                            Dictionary<int, List<PointInfo>> dictionaryOfInitialPointsCollection = new Dictionary<int, List<PointInfo>>();

                            List<PointInfo> listOfInitialValues = new List<PointInfo>();

                            // The collapsed start shape repeats the first outer point, and below
                            // it the first inner point, as many times as the real lists have
                            // points. It therefore has the same number of arcs, and each arc can
                            // be swept from the minimum's angle to its final angle.
                            var outerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 0).Select(info => info.Value);

                            if (outerPointsCollection.Count() > 0)
                            {
                                for (int i = 0; i < outerPointsCollection.First().Count(); i++)
                                {
                                    listOfInitialValues.Add(outerPointsCollection.First().First());
                                }

                                dictionaryOfInitialPointsCollection.Add(0, listOfInitialValues);
                            }

                            listOfInitialValues = new List<PointInfo>();

                            var innerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 1).Select(info => info.Value);

                            if (innerPointsCollection.Count() > 0)
                            {
                                for (int i = 0; i < innerPointsCollection.First().Count(); i++)
                                {
                                    listOfInitialValues.Add(innerPointsCollection.First().First());
                                }

                                dictionaryOfInitialPointsCollection.Add(1, listOfInitialValues);
                            }

                            // Geometry now shows the collapsed shape. newOuterArcSegments and
                            // newInnerArcSegments are its arcs, which
                            // ApplyCircularBarInitialAnimation animates.
                            Geometry = GetPathGeometry4CircularBar(dictionaryOfInitialPointsCollection, ref newOuterArcSegments, ref newInnerArcSegments);

                            _fireAnimationCompletedEventLogic = true;

                            EventHandler<object> del = null;
                            // On completion the final geometry replaces the animated one unless a
                            // newer update has cleared the flag. The label is made opaque either
                            // way, and the handler detaches itself so it runs once.
                            del = (object a, object b) =>
                            {
                                if (_fireAnimationCompletedEventLogic)
                                {
                                    Geometry = actualGeometry;
                                }
                                _labelBorder.Opacity = 1;
                                Storyboard.Completed -= del;
                            };

                            Storyboard.Completed += del;

                            ApplyCircularBarInitialAnimation(this, path, newOuterArcSegments, newInnerArcSegments);
                        }
                        else
                        {
                            _labelBorder.Opacity = 1;
                        }

                        // The current lists and count become the old state that the next in-place
                        // update animates from.
                        _oldCircularCurvePointCount = _listOfRadiusAndAngle4InnerCircularCurve.Count;
                        _oldListOfRadiusAndAngle4InnerCircularCurve = _listOfRadiusAndAngle4InnerCircularCurve;
                        _oldListOfRadiusAndAngle4OuterCircularCurve = _listOfRadiusAndAngle4OuterCircularCurve;
                    }
                }
                else
                {
                    // Saved so that a later in-place update can detect an orientation change and
                    // rebuild.
                    _oldOrientation = (Scale as LinearScale).Orientation;

                    if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                    {
                        // The bulb geometry is built once per rebuild and edited in place
                        // afterwards.
                        ThermometerGeometry = GetPathGeometry4ThermometerBulb(barParams.DictionaryOfPointsCollection);

                        if (Gauge.AnimationEnabled)
                        {
                            Dictionary<int, List<PointInfo>> dictionaryOfInitialPointsCollection = new Dictionary<int, List<PointInfo>>();

                            // Start shape for the fill-up animation. The value points, outer[0]
                            // and inner[2], are replaced by the scale-minimum points outer[1] and
                            // inner[1]. The filled part therefore starts empty, and only those two
                            // corners have to move.
                            if (_oldValue != this.InternalValue)
                            {
                                List<PointInfo> listOfInitialValues = new List<PointInfo>();

                                var outerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 0).Select(info => info.Value);

                                if (outerPointsCollection.Count() > 0)
                                {
                                    listOfInitialValues.Add(outerPointsCollection.First().ElementAt(1));

                                    for (int i = 1; i < outerPointsCollection.First().Count(); i++)
                                    {
                                        listOfInitialValues.Add(outerPointsCollection.First().ElementAt(i));
                                    }

                                    dictionaryOfInitialPointsCollection.Add(0, listOfInitialValues);
                                }

                                listOfInitialValues = new List<PointInfo>();

                                var innerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 1).Select(info => info.Value);

                                if (innerPointsCollection.Count() > 0)
                                {
                                    for (int i = 0; i < innerPointsCollection.First().Count(); i++)
                                    {
                                        if (i != 2)
                                        {
                                            listOfInitialValues.Add(innerPointsCollection.First().ElementAt(i));
                                        }
                                        else
                                        {
                                            listOfInitialValues.Add(innerPointsCollection.First().ElementAt(i - 1));
                                        }
                                    }

                                    dictionaryOfInitialPointsCollection.Add(1, listOfInitialValues);
                                }

                                // The empty tube is shown first; ApplyThermometerBarAnimation
                                // moves its two value corners up to the final points.
                                Geometry = GetPathGeometry4ThermometerBar(dictionaryOfInitialPointsCollection);
                            }
                            else
                            {
                                // Value unchanged: the final shape and the label are shown at
                                // once. ApplyThermometerBarAnimation below returns without
                                // animating, because _oldValue still equals InternalValue.
                                _labelBorder.Opacity = 1;

                                Geometry = GetPathGeometry4ThermometerBar(barParams.DictionaryOfPointsCollection);
                                ThermometerGeometry = GetPathGeometry4ThermometerBulb(barParams.DictionaryOfPointsCollection);
                            }

                            ApplyThermometerBarAnimation(this, path, true, dictionaryOfInitialPointsCollection);
                        }
                        else
                        {
                            // Without animation the final tube is built directly.
                            Geometry = GetPathGeometry4ThermometerBar(barParams.DictionaryOfPointsCollection);
                        }
                    }
                    else
                    {
                        if (Gauge.AnimationEnabled)
                        {
                            Dictionary<int, List<PointInfo>> dictionaryOfInitialPointsCollection = new Dictionary<int, List<PointInfo>>();

                            if (_oldValue != this.InternalValue)
                            {
                                // Start shape for a plain bar: the outer list becomes [A, A] and
                                // the inner list [B, B], a zero-length bar at the scale minimum.
                                // The animation moves D and C out from there.
                                List<PointInfo> listOfInitialValues = new List<PointInfo>();

                                var outerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 0).Select(info => info.Value);

                                if (outerPointsCollection.Count() > 0)
                                {
                                    for (int i = 0; i < outerPointsCollection.First().Count(); i++)
                                    {
                                        listOfInitialValues.Add(outerPointsCollection.First().First());
                                    }

                                    dictionaryOfInitialPointsCollection.Add(0, listOfInitialValues);
                                }

                                listOfInitialValues = new List<PointInfo>();

                                var innerPointsCollection = barParams.DictionaryOfPointsCollection.Where(info => info.Key == 1).Select(info => info.Value);

                                if (innerPointsCollection.Count() > 0)
                                {
                                    for (int i = 0; i < innerPointsCollection.First().Count(); i++)
                                    {
                                        listOfInitialValues.Add(innerPointsCollection.First().Last());
                                    }

                                    dictionaryOfInitialPointsCollection.Add(1, listOfInitialValues);
                                }

                                Geometry = GetPathGeometry4LinearBar(dictionaryOfInitialPointsCollection);
                            }
                            else
                            {
                                _labelBorder.Opacity = 1;
                                // Value unchanged: the final bar and label are shown directly, and
                                // the animation call that follows finds no change.
                                Geometry = GetPathGeometry4LinearBar(barParams.DictionaryOfPointsCollection);
                            }

                            ApplyLinearBarAnimation(this, path, true, dictionaryOfInitialPointsCollection);
                        }
                        else
                        {
                            // Without animation the final quadrilateral is built directly.
                            Geometry = GetPathGeometry4LinearBar(barParams.DictionaryOfPointsCollection);
                        }
                    }
                }

                // This pass's dictionary and scale limits become the starting state of the next
                // animation. The animations start their storyboard only when the limits are
                // unchanged.
                barParams.DictionaryOfOldPointsCollection = barParams.DictionaryOfPointsCollection;
                _oldScaleMinimumUsed4Animation = this.Scale.InternalScaleMinimum;
                _oldScaleMaximumUsed4Animation = this.Scale.InternalScaleMaximum;
            }
            else
            {
                barParams.DictionaryOfPointsCollection = dictionaryOfPointsCollection;

                if (isCircular)
                {
                    List<ArcSegment> outerArcSegments = new List<ArcSegment>();
                    List<ArcSegment> innerArcSegments = new List<ArcSegment>();
                    List<ArcSegment> newOuterArcSegments = new List<ArcSegment>();
                    List<ArcSegment> newInnerArcSegments = new List<ArcSegment>();

                    double radius;

                    bool isOuterCurve;

                    // Outer first, so the first and last outer points are current when the inner
                    // figure is joined to them. outerArcSegments receives arcs appended for new
                    // points, and newOuterArcSegments receives existing arcs beyond the new point
                    // count.
                    foreach (KeyValuePair<int, List<PointInfo>> kvp in barParams.DictionaryOfPointsCollection)
                    {
                        if (kvp.Key == 0)
                        {
                            radius = barParams.OuterRadius;
                            isOuterCurve = true;

                            UpdatePathFigure4CircularBar((path.Data as PathGeometry).Figures[0], kvp.Value, radius, outerArcSegments, newOuterArcSegments, isOuterCurve);
                        }
                        else
                        {
                            radius = barParams.InnerRadius;
                            isOuterCurve = false;

                            UpdatePathFigure4CircularBar((path.Data as PathGeometry).Figures[1], kvp.Value, radius, innerArcSegments, newInnerArcSegments, isOuterCurve);
                        }
                    }

                    if (Gauge.AnimationEnabled)
                    {
                        // When the value grew or stayed the same, added arcs are animated and
                        // surplus arcs removed at once. When it shrank, the surplus arcs are
                        // animated collapsing, and ApplyCircularBarAnimation4RealTime removes them
                        // when its storyboard completes. A NaN _oldValue fails this test and takes
                        // the shrink path, which starts from the scale minimum.
                        if (_oldValue <= InternalValue)
                        {
                            ApplyCircularBarAnimation4RealTime(this, outerArcSegments, innerArcSegments, path);

                            foreach (ArcSegment val in newOuterArcSegments)
                            {
                                (path.Data as PathGeometry).Figures[0].Segments.Remove(val);
                            }

                            foreach (ArcSegment val in newInnerArcSegments)
                            {
                                (path.Data as PathGeometry).Figures[1].Segments.Remove(val);
                            }
                        }
                        else
                        {
                            ApplyCircularBarAnimation4RealTime(this, newOuterArcSegments, newInnerArcSegments, path);
                        }
                    }
                    else
                    {
                        // Without animation, surplus arcs are removed immediately, so the figures
                        // end at the new value.
                        foreach (ArcSegment val in newOuterArcSegments)
                        {
                            (path.Data as PathGeometry).Figures[0].Segments.Remove(val);
                        }

                        foreach (ArcSegment val in newInnerArcSegments)
                        {
                            (path.Data as PathGeometry).Figures[1].Segments.Remove(val);
                        }
                    }
                    // These become the old state for the next update's animation.
                    _oldListOfRadiusAndAngle4InnerCircularCurve = _listOfRadiusAndAngle4InnerCircularCurve;
                    _oldListOfRadiusAndAngle4OuterCircularCurve = _listOfRadiusAndAngle4OuterCircularCurve;
                    _oldCircularCurvePointCount = _listOfRadiusAndAngle4InnerCircularCurve.Count; 
                }
                else
                {
                    if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                    {
                        // An orientation change moves the points onto the other axis, so the
                        // figures are rebuilt rather than edited.
                        if ((Scale as LinearScale).Orientation != _oldOrientation)
                        {
                            Geometry = GetPathGeometry4ThermometerBar(barParams.DictionaryOfPointsCollection);
                            ThermometerGeometry = GetPathGeometry4ThermometerBulb(barParams.DictionaryOfPointsCollection);
                        }
                        else
                        {
                            // Same orientation: the existing segments receive the new points, and
                            // the bulb figure is edited too when its part exists.
                            UpdatePathFigure4ThermometerBar((path.Data as PathGeometry).Figures[0], (path.Data as PathGeometry).Figures[1], dictionaryOfPointsCollection);

                            if (_thermometerBulbShape != null)
                            {
                                UpdatePathFigure4ThermometerBulb((_thermometerBulbShape.Data as PathGeometry).Figures[0], dictionaryOfPointsCollection);
                            }
                        }

                        if (Gauge.AnimationEnabled)
                        {
                            // isFirstTimeAnimation false animates from
                            // DictionaryOfOldPointsCollection to the new points.
                            ApplyThermometerBarAnimation(this, path, false, null);
                        }
                    }
                    else
                    {
                        if ((Scale as LinearScale).Orientation != _oldOrientation)
                        {
                            Geometry = GetPathGeometry4LinearBar(barParams.DictionaryOfPointsCollection);
                        }
                        else
                        {
                            // Same orientation: the existing quadrilateral's corners are
                            // overwritten.
                            UpdatePathFigure4LinearBar((path.Data as PathGeometry).Figures[0], dictionaryOfPointsCollection);
                        }

                        if (Gauge.AnimationEnabled)
                        {
                            ApplyLinearBarAnimation(this, path, false, null);
                        }
                    }
                    // Recorded so that the next in-place update can compare orientations.
                    _oldOrientation = (Scale as LinearScale).Orientation;
                }

                barParams.DictionaryOfOldPointsCollection = barParams.DictionaryOfPointsCollection;
                _oldScaleMinimumUsed4Animation = this.Scale.InternalScaleMinimum;
                _oldScaleMaximumUsed4Animation = this.Scale.InternalScaleMaximum;
            }
        }

        /// <summary>
        /// This procedure applies the animation of ThermometerBar for the first time it gets updated.
        /// </summary>
        /// <param name="parentObj">parent Object</param>
        /// <param name="path">path to be animated</param>
        /// <param name="isFirstTimeAnimation">flag to set animation for first time</param>
        /// <param name="dictionaryOfInitialPointsCollection">dictionary of Initial points collection</param>
        private void ApplyThermometerBarAnimation(FrameworkElement parentObj, Path path, bool isFirstTimeAnimation, Dictionary<int, List<PointInfo>> dictionaryOfInitialPointsCollection)
        {
            // Runs only when the value changed since the last animation. _oldValue is updated at
            // the end, so repeated calls with the same value do nothing.
            if (_oldValue != this.InternalValue)
            {
                if (isFirstTimeAnimation)
                {
                    // The first-time animation begins at offset 0.5 with duration 1, as passed to
                    // AnimationHelper. It moves the two value corners from the minimum points of
                    // the collapsed start shape: the filled figure's StartPoint (outer[0]) and its
                    // last LineSegment (inner[2], index Count − 2 of the inner list).
                    double beginTime = 0.5d;

                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0], "StartPoint", this, Storyboard, beginTime, 1d, new double[] { 0, 1 }, new Point[] { dictionaryOfInitialPointsCollection[0].ElementAt(1).Point, barParams.DictionaryOfPointsCollection[0].ElementAt(0).Point }, null, 1d);
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[(path.Data as PathGeometry).Figures[0].Segments.Count - 1] as LineSegment, "Point", this, Storyboard, beginTime, 1d, new double[] { 0, 1 }, new Point[] { dictionaryOfInitialPointsCollection[1].ElementAt(1).Point, barParams.DictionaryOfPointsCollection[1].ElementAt(barParams.DictionaryOfPointsCollection[1].Count - 2).Point }, null, 1d);

                    // The label is hidden and then faded in over the same interval.
                    _labelBorder.Opacity = 0;
                    AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, beginTime, 1d, 0d, 1d);

                    Storyboard.Begin();
                }
                else
                {
                    // Later updates animate the same two corners from the previous pass's points,
                    // starting immediately.
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0], "StartPoint", this, Storyboard, 0, 1d, new double[] { 0, 1 }, new Point[] { barParams.DictionaryOfOldPointsCollection[0].ElementAt(0).Point, barParams.DictionaryOfPointsCollection[0].ElementAt(0).Point }, null, 1d);
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[(path.Data as PathGeometry).Figures[0].Segments.Count - 1] as LineSegment, "Point", this, Storyboard, 0, 1d, new double[] { 0, 1 }, new Point[] { barParams.DictionaryOfOldPointsCollection[1].ElementAt(barParams.DictionaryOfPointsCollection[1].Count - 2).Point, barParams.DictionaryOfPointsCollection[1].ElementAt(barParams.DictionaryOfPointsCollection[1].Count - 2).Point }, null, 1d);

                    LinearScale linearScale = Scale as LinearScale;

                    // The label follows the value: its Canvas.Top (vertical) or Canvas.Left
                    // (horizontal) is animated between the pixels of the old and new values.
                    if (linearScale.Orientation == Orientation.Vertical)
                    {
                        string propertyOfLabelBorder = "(Canvas.Top)";
                        double value = _oldValue;
                        double fromValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(value, linearScale.LogarithmBase));
                        }
                        else
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, value);
                        }

                        double toValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                        }
                        else
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                        }

                        // Outside labels sit above the value end, so both ends of the animation
                        // are raised by the label's height, matching PositionLabel.
                        if (LabelStyle == LabelStyles.Outside)
                        {
                            fromValueOfLabelBorder -= _labelBorder.DesiredSize.Height;
                            toValueOfLabelBorder -= _labelBorder.DesiredSize.Height;
                        }

                        _labelBorder.Opacity = 1;
                        AnimationHelper.ApplyPropertyAnimation(_labelBorder, propertyOfLabelBorder, this, Storyboard, 0d, 1d, new double[] { 0, 1 }, new double[] { fromValueOfLabelBorder, toValueOfLabelBorder });
                    }
                    else
                    {
                        string propertyOfLabelBorder = "(Canvas.Left)";
                        double fromValueOfLabelBorder;
                        double value = _oldValue;

                        if (linearScale.Logarithmic)
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(value, linearScale.LogarithmBase));
                        }
                        else
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, value);
                        }

                        double toValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                        }
                        else
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                        }

                        // The horizontal offsets match PositionLabel: 2 pixels right for Outside,
                        // and the label's width plus 2 pixels left for Inside.
                        if (LabelStyle == LabelStyles.Outside)
                        {
                            fromValueOfLabelBorder += 2;
                            toValueOfLabelBorder += 2;
                        }
                        else
                        {
                            fromValueOfLabelBorder -= _labelBorder.DesiredSize.Width + 2;
                            toValueOfLabelBorder -= _labelBorder.DesiredSize.Width + 2;
                        }

                        _labelBorder.Opacity = 1;
                        AnimationHelper.ApplyPropertyAnimation(_labelBorder, propertyOfLabelBorder, this, Storyboard, 0d, 1d, new double[] { 0, 1 }, new double[] { fromValueOfLabelBorder, toValueOfLabelBorder });
                    }

                    // The storyboard is started only if the scale limits match those of the
                    // previous geometry update. Otherwise the in-place edits already show the
                    // final shape, and the next update clears the queued animations.
                    if (_oldScaleMinimumUsed4Animation == this.Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == this.Scale.InternalScaleMaximum)
                    {
                        Storyboard.Begin();
                    }
                }

                _oldValue = this.InternalValue;
            }
        }

        /// <summary>
        /// This procedure applies the animation of LinearBar for the first time it gets updated.
        /// </summary>
        /// <param name="parentObj">parent of Object</param>
        /// <param name="path">path to be animated</param>
        /// <param name="isFirstTimeAnimation">flag to set animation for first time</param>
        /// <param name="dictionaryOfInitialCoordinates">dictionary of Initial Coordinates</param>
        private void ApplyLinearBarAnimation(FrameworkElement parentObj, Path path, bool isFirstTimeAnimation, Dictionary<int, List<PointInfo>> dictionaryOfInitialCoordinates)
        {
            // Same structure as the thermometer animation, but for the quadrilateral, whose moving
            // corners are D and C.
            if (_oldValue != this.InternalValue)
            {
                if (isFirstTimeAnimation)
                {
                    double beginTime = 0.5d;

                    // Segment 0 (to corner D) grows from A and segment 1 (to corner C) from B,
                    // starting after an offset of 0.5. The fixed corners A and B are the figure's
                    // StartPoint and segment 2.
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[0] as LineSegment, "Point", this, Storyboard, beginTime, 1d, new double[] { 0, 1 }, new Point[] { dictionaryOfInitialCoordinates[0].ElementAt(0).Point, barParams.DictionaryOfPointsCollection[0].ElementAt(1).Point }, null, 1d);
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[1] as LineSegment, "Point", this, Storyboard, beginTime, 1d, new double[] { 0, 1 }, new Point[] { dictionaryOfInitialCoordinates[1].ElementAt(1).Point, barParams.DictionaryOfPointsCollection[1].ElementAt(0).Point }, null, 1d);

                    // The label fade is added only when labels are enabled.
                    if (LabelEnabled)
                    {
                        _labelBorder.Opacity = 0;
                        AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, beginTime, 1, 0, 1);
                    }

                    Storyboard.Begin();
                }
                else
                {
                    // Later updates move D and C from their previous positions to the new ones,
                    // starting immediately.
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[0] as LineSegment, "Point", this, Storyboard, 0, 1d, new double[] { 0, 1 }, new Point[] { barParams.DictionaryOfOldPointsCollection[0].ElementAt(1).Point, barParams.DictionaryOfPointsCollection[0].ElementAt(1).Point }, null, 1d);
                    AnimationHelper.ApplyPointAnimation((path.Data as PathGeometry).Figures[0].Segments[1] as LineSegment, "Point", this, Storyboard, 0, 1d, new double[] { 0, 1 }, new Point[] { barParams.DictionaryOfOldPointsCollection[1].ElementAt(0).Point, barParams.DictionaryOfPointsCollection[1].ElementAt(0).Point }, null, 1d);

                    // The label position animation follows the value with the same offsets as the
                    // thermometer case.
                    LinearScale linearScale = Scale as LinearScale;

                    if (linearScale.Orientation == Orientation.Vertical)
                    {
                        string propertyOfLabelBorder = "(Canvas.Top)";
                        double value = _oldValue;
                        double fromValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(value, linearScale.LogarithmBase));
                        }
                        else
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, value);
                        }

                        double toValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                        }
                        else
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                        }

                        if (LabelStyle == LabelStyles.Outside)
                        {
                            fromValueOfLabelBorder -= _labelBorder.DesiredSize.Height;
                            toValueOfLabelBorder -= _labelBorder.DesiredSize.Height;
                        }

                        if (LabelEnabled)
                        {
                            _labelBorder.Opacity = 1;
                            AnimationHelper.ApplyPropertyAnimation(_labelBorder, propertyOfLabelBorder, this, Storyboard, 0d, 1d, new double[] { 0, 1 }, new double[] { fromValueOfLabelBorder, toValueOfLabelBorder });
                        }
                    }
                    else
                    {
                        string propertyOfLabelBorder = "(Canvas.Left)";
                        double fromValueOfLabelBorder;
                        double value = _oldValue;

                        if (linearScale.Logarithmic)
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(value, linearScale.LogarithmBase));
                        }
                        else
                        {
                            fromValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, value);
                        }

                        double toValueOfLabelBorder;

                        if (linearScale.Logarithmic)
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, Math.Log(InternalValue, linearScale.LogarithmBase));
                        }
                        else
                        {
                            toValueOfLabelBorder = Graphics.ValueToPixelPosition(barParams.MinPixelValue4LinearBar, barParams.MaxPixelValue4LinearBar, linearScale.InternalScaleMinimum, linearScale.InternalScaleMaximum, InternalValue);
                        }

                        if (LabelStyle == LabelStyles.Outside)
                        {
                            fromValueOfLabelBorder += 2;
                            toValueOfLabelBorder += 2;
                        }
                        else
                        {
                            fromValueOfLabelBorder = fromValueOfLabelBorder - _labelBorder.DesiredSize.Width - 2;
                            toValueOfLabelBorder = toValueOfLabelBorder - _labelBorder.DesiredSize.Width - 2;
                        }

                        if (LabelEnabled)
                        {
                            _labelBorder.Opacity = 1;
                            AnimationHelper.ApplyPropertyAnimation(_labelBorder, propertyOfLabelBorder, this, Storyboard, 0d, 1d, new double[] { 0, 1 }, new double[] { fromValueOfLabelBorder, toValueOfLabelBorder });
                        }
                    }

                    // The start condition is the same as in the thermometer animation.
                    if (_oldScaleMinimumUsed4Animation == this.Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == this.Scale.InternalScaleMaximum)
                    {
                        Storyboard.Begin();
                    }
                }

                _oldValue = this.InternalValue;
            }
        }

        /// <summary>
        /// This procedure applies the animation for circularBar for first time when it gets updated.
        /// </summary>
        /// <param name="parentObj">parent Object</param>
        /// <param name="path">path to be animated</param>
        /// <param name="outerArcSegments">a list of outer ArcSegments.</param>
        /// <param name="innerArcSegments">a list of inner ArcSegments.</param>
        private void ApplyCircularBarInitialAnimation(FrameworkElement parentObj, Path path, List<ArcSegment> outerArcSegments, List<ArcSegment> innerArcSegments)
        {
            // Animates only when the value changed, but _oldValue is updated below in either case.
            if (_oldValue != this.InternalValue)
            {
                double beginTime = 0.5;

                // offsetXRight ends up as the angle of the scale minimum. On a logarithmic scale
                // the internal minimum is first raised to LogarithmBase, and the mapping logs it
                // again.
                double offsetXLeft = (Scale as CircularScale).InternalScaleMinimum;

                if (Scale.Logarithmic)
                {
                    offsetXLeft = Math.Pow(Scale.LogarithmBase, offsetXLeft);
                }

                double offsetXRight;

                if (Scale.Logarithmic)
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, Math.Log(offsetXLeft, (this.Scale as CircularScale).LogarithmBase)); 
                }
                else
                {
                    offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, offsetXLeft); 
                }

                // Arc i ends at list entry i + 1, because entry 0 is the figure's start point.
                // Each arc is swept from the minimum's angle to that entry's angle at that entry's
                // radius. The inner arcs use the same index, since both lists have equal length.
                for (int i = 0; i < outerArcSegments.Count; i++)
                {
                    AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, outerArcSegments[i], beginTime, 1d, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[i + 1].Value, offsetXRight, _listOfRadiusAndAngle4OuterCircularCurve[i + 1].Key);
                    AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, innerArcSegments[i], beginTime, 1d, barParams.Center, _listOfRadiusAndAngle4InnerCircularCurve[i + 1].Value, offsetXRight, _listOfRadiusAndAngle4InnerCircularCurve[i + 1].Key);
                }

                // The inner figure's closing LineSegment leads to the outer curve's end, so it is
                // animated along the outer curve's last radius and angle.
                PathFigure pf = (path.Data as PathGeometry).Figures[1];

                AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, pf.Segments[pf.Segments.Count - 1], beginTime, 1d, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, offsetXRight, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);

                if (LabelEnabled)
                {
                    _labelBorder.Opacity = 0;
                    AnimationHelper.ApplyOpacityAnimation(_labelBorder, this, Storyboard, beginTime, 1d, 0d, 1d);
                }

                Storyboard.Begin();
            }

            _oldValue = this.InternalValue;
        }
        
        /// <summary>
        ///  This procedure applies the animation for circularBar for next time, next time link first time it just gets updated.
        /// </summary>
        /// <param name="parentObj">parent Object</param>
        /// <param name="outerArcSegments">a list of outer ArcSegments.</param>
        /// <param name="innerArcSegments">a list of inner ArcSegments.</param>
        /// <param name="path">path to be animated</param>
        private void ApplyCircularBarAnimation4RealTime(FrameworkElement parentObj, List<ArcSegment> outerArcSegments, List<ArcSegment> innerArcSegments, Path path)
        {
            // Animates the circular bar between the previous and the current value after
            // UpdatePathFigure4CircularBar has edited the figures. The two lists hold either the
            // added arcs (growth) or the surplus arcs (shrink).
            if (_oldValue != this.InternalValue)
            {
                if (_oldValue < this.InternalValue)
                {
                    double presentValue = _oldValue;

                    // The first added arc ends at the first new point, whose index in the new
                    // lists equals the old point count. Growing from 4 to 6 points, for example,
                    // animates the added arcs to entries 4 and 5.
                    int count = _oldCircularCurvePointCount;

                    if (outerArcSegments.Count != 0)
                    {
                        // The arc just before the added ones was the old last arc. It is swept
                        // from the old end angle to its new angle at the matching new index. For
                        // the inner figure the trailing LineSegment is skipped (Count − 2), and
                        // the target is checked to be an arc.
                        if ((path.Data as PathGeometry).Figures[0].Segments.Count - outerArcSegments.Count > 0)
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[0].Segments[(path.Data as PathGeometry).Figures[0].Segments.Count - 1 - outerArcSegments.Count], 0, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1 - outerArcSegments.Count].Value, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1 - outerArcSegments.Count].Key);
                        }

                        if ((path.Data as PathGeometry).Figures[1].Segments.Count - 2 - innerArcSegments.Count > 0 && (path.Data as PathGeometry).Figures[1].Segments[(path.Data as PathGeometry).Figures[1].Segments.Count - 2 - innerArcSegments.Count].GetType() == typeof(ArcSegment))
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[1].Segments[(path.Data as PathGeometry).Figures[1].Segments.Count - 2 - innerArcSegments.Count], 0, 1, barParams.Center, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1 - innerArcSegments.Count].Value, _oldListOfRadiusAndAngle4InnerCircularCurve[_oldListOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1 - innerArcSegments.Count].Key);
                        }
                    }

                    for (int i = 0; i < outerArcSegments.Count; i++)
                    {
                        // Returns if the index runs past the new list; the storyboard is then not
                        // started.
                        if (count > _listOfRadiusAndAngle4OuterCircularCurve.Count - 1)
                        {
                            return;
                        }

                        // Each added arc starts at the old end angle and sweeps to its own angle,
                        // so the bar appears to extend from where it ended.
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, outerArcSegments[i], 0, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[count].Value, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4OuterCircularCurve[count].Key);
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, innerArcSegments[i], 0, 1, barParams.Center, _listOfRadiusAndAngle4InnerCircularCurve[count].Value, _oldListOfRadiusAndAngle4InnerCircularCurve[_oldListOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4InnerCircularCurve[count].Key);

                        count++;
                    }

                    PathFigure pf = (path.Data as PathGeometry).Figures[1];

                    // No arcs added: the value rose within the same step, so only the last outer
                    // and inner arcs are swept from the old end angle to the new one.
                    if (outerArcSegments.Count == 0)
                    {

                        if ((path.Data as PathGeometry).Figures[0].Segments.Count > 0)
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[0].Segments[(path.Data as PathGeometry).Figures[0].Segments.Count - 1], 0, 1, barParams.Center, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);
                        }
                        
                        if (pf.Segments.Count > 0 && pf.Segments[pf.Segments.Count - 2].GetType() == typeof(ArcSegment))
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[1].Segments[(path.Data as PathGeometry).Figures[1].Segments.Count - 2], 0, 1, barParams.Center, _oldListOfRadiusAndAngle4InnerCircularCurve[_oldListOfRadiusAndAngle4InnerCircularCurve.Count - 1].Value, _oldListOfRadiusAndAngle4InnerCircularCurve[_oldListOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key);
                        }

                        // In both cases the inner figure's closing line is moved along the outer
                        // radius from the old end angle to the new one.
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, pf.Segments[pf.Segments.Count - 1], 0, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);
                    }
                    else
                    {
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, pf.Segments[pf.Segments.Count - 1], 0, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, _oldListOfRadiusAndAngle4OuterCircularCurve[_oldListOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);
                    }

                    if (LabelEnabled)
                    {
                        // The label walks from the old value to the new one on the same
                        // storyboard.
                        ApplyLabelAnimationAtRealTime4CircularScale(presentValue);
                    }

                    // Started only when the scale limits match the previous geometry update, as in
                    // the linear animations.
                    if (_oldScaleMinimumUsed4Animation == this.Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == this.Scale.InternalScaleMaximum)
                    {
                        Storyboard.Begin();
                    }
                    
                    _oldValue = this.InternalValue;
                }
                else
                {
                    // Shrink: any arcs still present from a previous shrink animation are removed
                    // first.
                    bool noArcRemoved = true;

                    foreach (ArcSegment arcSeg in animatedOuterArcSegments)
                    {
                        if ((path.Data as PathGeometry).Figures[0].Segments.Contains(arcSeg))
                        {
                            (path.Data as PathGeometry).Figures[0].Segments.Remove(arcSeg);
                            noArcRemoved = false;
                        }
                    }

                    foreach (ArcSegment arcSeg in animatedInnerArcSegments)
                    {
                        if ((path.Data as PathGeometry).Figures[1].Segments.Contains(arcSeg))
                        {
                            (path.Data as PathGeometry).Figures[1].Segments.Remove(arcSeg);
                            noArcRemoved = false;
                        }
                    }

                    animatedOuterArcSegments.Clear();
                    animatedInnerArcSegments.Clear();

                    double presentValue;

                    // A NaN _oldValue means no animation has run yet. The start is then the scale
                    // minimum, raised to LogarithmBase on a logarithmic scale.
                    if (double.IsNaN(_oldValue))
                    {
                        presentValue = (Scale as CircularScale).InternalScaleMinimum;
                        if (Scale.Logarithmic)
                        {
                            presentValue = Math.Pow(Scale.LogarithmBase, presentValue); 
                        }
                    }
                    else
                    {
                        presentValue = _oldValue;
                    }

                    Storyboard.Stop();

                    // If leftover arcs had to be removed, the previous shrink had not finished.
                    // This update skips animating, removes its surplus arcs directly and returns
                    // with _oldValue current.
                    if (!noArcRemoved)
                    {
                        _oldValue = this.InternalValue;
                        foreach (ArcSegment arcSeg in outerArcSegments)
                        {
                            (path.Data as PathGeometry).Figures[0].Segments.Remove(arcSeg);
                        }

                        foreach (ArcSegment arcSeg in innerArcSegments)
                        {
                            (path.Data as PathGeometry).Figures[1].Segments.Remove(arcSeg);
                        }

                        return;
                    }

                    double offsetXRight;
                    
                    if (this.Scale.Logarithmic)
                    {
                        offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, Math.Log(presentValue, this.Scale.LogarithmBase)); 
                    }
                    else
                    {
                        offsetXRight = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, presentValue); 
                    }

                    double fromAngle = offsetXRight;
                    double beginTime = 0;
                    // Surplus arcs are processed from the last one backwards, and each collapses
                    // onto the new end angle and radius. The timing argument after beginTime
                    // starts at 1 and drops by 1/n per arc: with two surplus arcs, the last gets 1
                    // and the one before it 0.5.
                    double perArcIncrement = 1.0 / outerArcSegments.Count;
                    double endTime = 1;

                    int count = _oldCircularCurvePointCount - 1;

                    // fromAngle walks backwards through the old angles, so each surplus arc starts
                    // at the angle it had in the previous frame.
                    fromAngle = _oldListOfRadiusAndAngle4OuterCircularCurve[count].Key;

                    for (int i = outerArcSegments.Count - 1; i >= 0; i--)
                    {
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, outerArcSegments[i], beginTime, endTime, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, fromAngle, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);
                        AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, innerArcSegments[i], beginTime, endTime, barParams.Center, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1].Value, fromAngle, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key);

                        // Collapsing arcs are remembered, so that the Completed handler or the
                        // next update can remove them from the figures.
                        animatedOuterArcSegments.Add(outerArcSegments[i]);
                        animatedInnerArcSegments.Add(innerArcSegments[i]);

                        count--;
                        endTime -= perArcIncrement;

                        if (count >= 0)
                        {
                            fromAngle = _oldListOfRadiusAndAngle4OuterCircularCurve[count].Key;
                        }
                    }

                    // No surplus arcs: the value fell within the same step, so the last arcs are
                    // swept back to the new end angle.
                    if (outerArcSegments.Count == 0)
                    {
                        if ((path.Data as PathGeometry).Figures[0].Segments.Count > 0)
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[0].Segments[(path.Data as PathGeometry).Figures[0].Segments.Count - 1], beginTime, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, fromAngle, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);
                        }

                        if ((path.Data as PathGeometry).Figures[1].Segments.Count - 2 > 0 && (path.Data as PathGeometry).Figures[1].Segments[(path.Data as PathGeometry).Figures[1].Segments.Count - 2].GetType() == typeof(ArcSegment))
                        {
                            AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, (path.Data as PathGeometry).Figures[1].Segments[(path.Data as PathGeometry).Figures[1].Segments.Count - 2], beginTime, 1, barParams.Center, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1].Value, fromAngle, _listOfRadiusAndAngle4InnerCircularCurve[_listOfRadiusAndAngle4InnerCircularCurve.Count - 1].Key);
                        }
                    }

                    PathFigure pf = (path.Data as PathGeometry).Figures[1];

                    // The inner figure's closing line moves along the outer radius from the old
                    // value's angle (offsetXRight) to the new end angle.
                    AnimationHelper.CreatePathSegmentAnimation(parentObj, Storyboard, pf.Segments[pf.Segments.Count - 1], 0, 1, barParams.Center, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Value, offsetXRight, _listOfRadiusAndAngle4OuterCircularCurve[_listOfRadiusAndAngle4OuterCircularCurve.Count - 1].Key);

                    if (LabelEnabled)
                    {
                        ApplyLabelAnimationAtRealTime4CircularScale(presentValue);
                    }

                    EventHandler<object> del = null;
                    // When the storyboard completes, the collapsed arcs are removed, leaving arcs
                    // that match the new point list. The handler then detaches itself.
                    del = (object a, object b) =>
                        {
                            foreach (ArcSegment animatedOuterArcSegment in animatedOuterArcSegments)
                            {
                                (path.Data as PathGeometry).Figures[0].Segments.Remove(animatedOuterArcSegment);
                            }

                            foreach (ArcSegment animatedInnerArcSegment in animatedInnerArcSegments)
                            {
                                if ((path.Data as PathGeometry).Figures.Count > 1)
                                {
                                    (path.Data as PathGeometry).Figures[1].Segments.Remove(animatedInnerArcSegment);
                                }
                            }

                            Storyboard.Completed -= del;
                        };

                    Storyboard.Completed += del;

                    // Started when this is the first animation (NaN _oldValue) or when the scale
                    // limits are unchanged.
                    if (double.IsNaN(_oldValue) || (_oldScaleMinimumUsed4Animation == this.Scale.InternalScaleMinimum && _oldScaleMaximumUsed4Animation == this.Scale.InternalScaleMaximum))
                    {
                        Storyboard.Begin();
                    }

                    _oldValue = this.InternalValue;
                }
            }
            else
            {
                // Value unchanged: only arcs left collapsing from an earlier shrink are removed.
                foreach (ArcSegment arcSeg in animatedOuterArcSegments)
                {
                    (path.Data as PathGeometry).Figures[0].Segments.Remove(arcSeg);
                }

                foreach (ArcSegment arcSeg in animatedInnerArcSegments)
                {
                    (path.Data as PathGeometry).Figures[1].Segments.Remove(arcSeg);
                }
            }
        }

        /// <summary>
        /// This procedure applies the animation of label for circularBar for next time, next time link first time it just gets updated.
        /// </summary>
        /// <param name="startValue">The value the label animation starts from.</param>
        private void ApplyLabelAnimationAtRealTime4CircularScale(double startValue)
        {
            // Builds key frames for the label moving along the arc between two values.
            double currentAngle = 0.0;
            DoubleCollection listOfLeftValuesOfLabelBorder = new DoubleCollection();
            DoubleCollection listOfTopValuesOfLabelBorder = new DoubleCollection();

            if (startValue < this.InternalValue)
            {
                // The loop variable is the label's midpoint value, since the label sits halfway
                // between the minimum and the value, and it steps by 1. For a minimum of 0, 2 × i
                // is the bar value whose label sits at i. From 20 to 60, i runs 10, 11, …, 30: 21
                // frames.
                for (double i = (startValue + Scale.InternalScaleMinimum) / 2d; i <= (this.InternalValue + Scale.InternalScaleMinimum) / 2d; i++)
                {
                    if (Scale.Logarithmic)
                    {
                        currentAngle = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, Math.Log(2 * i, Scale.LogarithmBase));
                    }
                    else
                    {
                        currentAngle = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, 2 * i); 
                    }

                    // Angle of the scale minimum; the sweep for each frame is measured from it.
                    double initValueInPixel = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, (Scale as CircularScale).InternalScaleMinimum);
                    double sweepAngle = Scale.GetAngleFromRadian(currentAngle) - Scale.GetAngleFromRadian(initValueInPixel);
                    
                    double dist;
                    double percentage = 0.0;
                    // Spacing and distance follow the same rules as
                    // CalculateLabelPosition4CircularBar, repeated for every frame.
                    if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        percentage = 0.10;
                    }
                    else
                    {
                        percentage = 0.18;
                    }

                    if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Outside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Inside))
                    {
                        dist = barParams.ActualRadius * percentage / 2d;
                    }
                    else
                    {
                        double percentageCenter;
                        if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Inside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Outside))
                        {
                            double startWidth;

                            if (StartWidth == null)
                            {
                                startWidth = percentage;
                            }
                            else
                            {
                                startWidth = (double)StartWidth + 0.05;
                            }

                            double endWidth;

                            if (EndWidth == null)
                            {
                                endWidth = percentage;
                            }
                            else
                            {
                                endWidth = (double)EndWidth + 0.05;
                            }
 
                            percentageCenter = Math.Max(startWidth, endWidth);
                        }
                        else
                        {
                            percentageCenter = percentage;
                        }

                        dist = barParams.ActualRadius * percentageCenter / 2d;
                    }

                    Point labelPt;

                    // Only the anchor for the current LabelStyle is computed per frame.
                    if (LabelStyle == LabelStyles.Outside)
                    {
                        labelPt = GetPoint4Label(Scale as CircularScale, i, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius + dist, barParams.Center, initValueInPixel, LabelStyles.Outside);
                    }
                    else
                    {
                        labelPt = GetPoint4Label(Scale as CircularScale, i, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius - dist, barParams.Center, initValueInPixel, LabelStyles.Inside);
                    }

                    // The label's ActualWidth and ActualHeight centre the box on the anchor, as
                    // PositionLabel does with DesiredSize.
                    listOfLeftValuesOfLabelBorder.Add(labelPt.X - (_labelBorder.ActualWidth / 2d));
                    listOfTopValuesOfLabelBorder.Add(labelPt.Y - (_labelBorder.ActualHeight / 2d));
                }
            }
            else
            {
                // Downward movement mirrors the loop above, stepping i down by 1. Equal start and
                // end values give a single frame.
                for (double i = (startValue + Scale.InternalScaleMinimum) / 2d; i >= (this.InternalValue + Scale.InternalScaleMinimum) / 2d; i--)
                {
                    if (Scale.Logarithmic)
                    {
                        currentAngle = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, Math.Log(2 * i, Scale.LogarithmBase));
                    }
                    else
                    {
                        currentAngle = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, Scale.InternalScaleMinimum, Scale.InternalScaleMaximum, 2 * i); 
                    }

                    double initValueInPixel = Graphics.ValueToPixelPosition(barParams.StartAngleInRadian, barParams.EndAngleInRadian, (Scale as CircularScale).InternalScaleMinimum, (Scale as CircularScale).InternalScaleMaximum, Scale.InternalScaleMinimum);
                    double sweepAngle = Scale.GetAngleFromRadian(currentAngle) - Scale.GetAngleFromRadian(initValueInPixel);
                    
                    double dist;
                    double percentage = 0.0;
                    if (Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle || Gauge.DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle)
                    {
                        percentage = 0.10;
                    }
                    else
                    {
                        percentage = 0.18;
                    }

                    if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Outside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Inside))
                    {
                        dist = barParams.ActualRadius * percentage / 2d;
                    }
                    else
                    {
                        double percentageCenter;
                        if ((Placement == PlacementTypes.Inside && LabelStyle == LabelStyles.Inside) || (Placement == PlacementTypes.Outside && LabelStyle == LabelStyles.Outside))
                        {
                            double startWidth;

                            if (StartWidth == null)
                            {
                                startWidth = percentage;
                            }
                            else
                            {
                                startWidth = (double)StartWidth + 0.05;
                            }

                            double endWidth;

                            if (EndWidth == null)
                            {
                                endWidth = percentage;
                            }
                            else
                            {
                                endWidth = (double)EndWidth + 0.05;
                            }

                            percentageCenter = Math.Max(startWidth, endWidth);
                        }
                        else
                        {
                            percentageCenter = percentage;
                        }

                        dist = barParams.ActualRadius * percentageCenter / 2d;
                    }

                    Point labelPt;

                    if (LabelStyle == LabelStyles.Outside)
                    {
                        labelPt = GetPoint4Label(Scale as CircularScale, i, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius + dist, barParams.Center, initValueInPixel, LabelStyles.Outside);
                    }
                    else
                    {
                        labelPt = GetPoint4Label(Scale as CircularScale, i, sweepAngle, barParams.StartAngleInRadian, barParams.EndAngleInRadian, barParams.ActualRadius - dist, barParams.Center, initValueInPixel, LabelStyles.Inside);
                    }

                    listOfLeftValuesOfLabelBorder.Add(labelPt.X - (_labelBorder.ActualWidth / 2d));
                    listOfTopValuesOfLabelBorder.Add(labelPt.Y - (_labelBorder.ActualHeight / 2d));
                }
            }

            // No frames means nothing to animate. A NaN startValue, for instance, fails both loop
            // conditions.
            if (listOfLeftValuesOfLabelBorder.Count == 0)
            {
                return;
            }

            DoubleCollection timePointCollection = new DoubleCollection();

            // Key times are evenly spaced from 0: with 4 frames they are 0, 0.25, 0.5 and 0.75.
            // The interval is computed as a decimal, then converted back.
            decimal interval = (decimal)(1d / listOfLeftValuesOfLabelBorder.Count);

            double timeCounter = 0;
            
            for (int i = 0; i < listOfLeftValuesOfLabelBorder.Count; i++)
            {
                timePointCollection.Add(timeCounter);

                timeCounter += (double)interval;
            }


            string propertyOfLabelBorder1 = "(Canvas.Left)";
            string propertyOfLabelBorder2 = "(Canvas.Top)";

            _labelBorder.Opacity = 1;

            // Canvas.Left and Canvas.Top are driven together from the same key times on the shared
            // storyboard.
            AnimationHelper.ApplyPropertyAnimation(_labelBorder, propertyOfLabelBorder1, propertyOfLabelBorder2, "", this, Storyboard, 0d, 1d, timePointCollection, listOfLeftValuesOfLabelBorder, listOfTopValuesOfLabelBorder, null);
        }

        /// <summary>
        /// This method is called to update the points of linear bar
        /// </summary>
        /// <param name="pathFigure">The same path figure of the indicator.</param>
        /// <param name="dictionaryOfPointsCollection">The dictionary of points of linear bar</param>
        private void UpdatePathFigure4LinearBar(PathFigure pathFigure, Dictionary<int, List<PointInfo>> dictionaryOfPointsCollection)
        {
            // Edits the figure built by GetPathGeometry4LinearBar. StartPoint gets A, segment 0
            // gets D from the outer list, and segments 1 and 2 get C and B from the inner list.
            pathFigure.StartPoint = dictionaryOfPointsCollection[0].ElementAt(0).Point;

            int index = 0;

            for (int i = 1; i < dictionaryOfPointsCollection[0].Count; i++)
            {
                LineSegment lineSegment = pathFigure.Segments[index] as LineSegment;

                lineSegment.Point = dictionaryOfPointsCollection[0].ElementAt(i).Point;
                index++;
            }

            index = 1;

            for (int i = 0; i < dictionaryOfPointsCollection[1].Count; i++)
            {
                LineSegment lineSegment = pathFigure.Segments[index] as LineSegment;

                lineSegment.Point = dictionaryOfPointsCollection[1].ElementAt(i).Point;
                index++;
            }
        }

        /// <summary>
        /// This method is called to update the points of circularBar.
        /// </summary>
        /// <param name="pathFigure">This parameter represents the path figure whose points are to be updated.</param>
        /// <param name="listOfCircularPoints">This parameter represents the list of point which are used for updation of points. if isOuterCurve is true, then points will be treated as outer points, other wise inner.</param>
        /// <param name="radius">This parameter represents the radius of Arc Segments.</param>
        /// <param name="incrementedArcSegments">This parameter represents the list of Arc Segments, to which we need to add arcs when there is a increment to bar indicator</param>
        /// <param name="decrementedArcSegments">This parameter represents the list of Arc Segments, to which we need to remove arcs when there is a decrement to bar indicator</param>
        /// <param name="isOuterCurve">Flag to determine if points to consider are outer or inner points.</param>
        private void UpdatePathFigure4CircularBar(PathFigure pathFigure, List<PointInfo> listOfCircularPoints, double radius, List<ArcSegment> incrementedArcSegments, List<ArcSegment> decrementedArcSegments, bool isOuterCurve)
        {
            // Edits one circular figure in place for a new point list, reusing existing arc
            // segments, inserting new ones and reporting added and surplus arcs to the caller.
            int initIndex;

            if (isOuterCurve)
            {
                if (pathFigure.StartPoint != listOfCircularPoints[0].Point)
                {
                    pathFigure.StartPoint = listOfCircularPoints[0].Point;
                }

                // The outer end points are refreshed for the inner figure, which is edited next.
                _listOfFirstAndLastOuterCircularBarPoints = new List<Point>();
                _listOfFirstAndLastOuterCircularBarPoints.Add(listOfCircularPoints[0].Point);
                _listOfFirstAndLastOuterCircularBarPoints.Add(listOfCircularPoints[listOfCircularPoints.Count - 1].Point);

                initIndex = 0;
            }
            else
            {
                // Inner figure: it starts at the outer start, segment 0 is the leading line to the
                // inner start, and arcs begin at index 1.
                pathFigure.StartPoint = _listOfFirstAndLastOuterCircularBarPoints[0];

                LineSegment segment = pathFigure.Segments[0] as LineSegment;
                segment.Point = listOfCircularPoints[0].Point;

                initIndex = 1;
            }

            if (isOuterCurve)
            {
                // Arcs still collapsing from an earlier shrink are removed first, so the remaining
                // indices line up with the points.
                foreach (ArcSegment animatedSegment in animatedOuterArcSegments)
                {
                    if (pathFigure.Segments.Contains(animatedSegment) == true)
                    {
                        pathFigure.Segments.Remove(animatedSegment);
                    }
                }

                int previousCount = pathFigure.Segments.Count;

                animatedOuterArcSegments.Clear();

                // Point j is the end of arc j − 1. Existing arcs are reused and given the new
                // point and the edge's radius. Missing arcs are created, inserted in place and
                // reported as added. Growing from 3 arcs to 4 reuses indices 0 to 2 and inserts
                // one at 3.
                for (int j = 1; j < listOfCircularPoints.Count; j++)
                {
                    if (previousCount > initIndex)
                    {
                        if (pathFigure.Segments[initIndex].GetType() == typeof(ArcSegment))
                        {
                            ArcSegment arcSegment = pathFigure.Segments[initIndex] as ArcSegment;
                            arcSegment.Point = listOfCircularPoints[j].Point;
                            arcSegment.Size = new Size(radius, radius);
                            arcSegment.IsLargeArc = false;
                        }
                    }
                    else
                    {
                        ArcSegment arcSegment = new ArcSegment();
                        arcSegment.Point = listOfCircularPoints[j].Point;
                        arcSegment.Size = new Size(radius, radius);
                        arcSegment.SweepDirection = SweepDirection.Clockwise;
                        arcSegment.IsLargeArc = false;
                        pathFigure.Segments.Insert(j - 1, arcSegment);

                        incrementedArcSegments.Add(arcSegment);
                    }

                    initIndex++;
                }

                int count = pathFigure.Segments.Count;
                // Arcs from the new arc count upward are surplus. They are only reported here, and
                // the caller either animates them away or removes them. Shrinking from 4 arcs to 2
                // reports those at indices 2 and 3.
                if (listOfCircularPoints.Count - 1 < count)
                {
                    int i = listOfCircularPoints.Count - 1;
                    for (int index = listOfCircularPoints.Count - 1; index < count; index++)
                    {
                        if (pathFigure.Segments.Count > i && pathFigure.Segments[i].GetType() == typeof(ArcSegment))
                        {
                            decrementedArcSegments.Add(pathFigure.Segments.ElementAt(i) as ArcSegment);
                        }

                        i++;
                    }
                }

            }
            else
            {
                foreach (ArcSegment animatedSegment in animatedInnerArcSegments)
                {
                    if (pathFigure.Segments.Contains(animatedSegment) == true)
                    {
                        pathFigure.Segments.Remove(animatedSegment);
                    }
                }

                // previousCount leaves out the trailing LineSegment, so only arcs are candidates
                // for reuse. New arcs go in at index j, after the leading line.
                int previousCount = pathFigure.Segments.Count - 1;

                animatedInnerArcSegments.Clear();

                for (int j = 1; j < listOfCircularPoints.Count; j++)
                {
                    if (previousCount > initIndex)
                    {
                        if (pathFigure.Segments[initIndex].GetType() == typeof(ArcSegment))
                        {
                            ArcSegment arcSegment = pathFigure.Segments[initIndex] as ArcSegment;
                            arcSegment.Point = listOfCircularPoints[j].Point;
                            arcSegment.Size = new Size(radius, radius);
                            arcSegment.IsLargeArc = false;
                        }
                    }
                    else
                    {
                        ArcSegment arcSegment = new ArcSegment();
                        arcSegment.Point = listOfCircularPoints[j].Point;
                        arcSegment.Size = new Size(radius, radius);
                        arcSegment.SweepDirection = SweepDirection.Clockwise;
                        arcSegment.IsLargeArc = false;
                        pathFigure.Segments.Insert(j, arcSegment);

                        incrementedArcSegments.Add(arcSegment);
                    }

                    initIndex++;
                }

                // The surplus range is shifted by one for the leading line and leaves out both
                // lines, so only inner arcs are reported.
                int count = pathFigure.Segments.Count - 2;
                if (listOfCircularPoints.Count - 1 < count)
                {
                    int i = listOfCircularPoints.Count - 1;
                    for (int index = listOfCircularPoints.Count - 1; index < count; index++)
                    {
                        if (pathFigure.Segments.Count > (i + 1) && pathFigure.Segments[i + 1].GetType() == typeof(ArcSegment))
                        {
                            decrementedArcSegments.Add(pathFigure.Segments.ElementAt(i + 1) as ArcSegment);
                        }
                        i++;
                    }
                }
            }
            // The inner figure's last segment is the closing line to the outer curve's end point.
            if (isOuterCurve == false)
            {
                LineSegment lineSegment = pathFigure.Segments[pathFigure.Segments.Count - 1] as LineSegment;

                lineSegment.Point = _listOfFirstAndLastOuterCircularBarPoints[_listOfFirstAndLastOuterCircularBarPoints.Count - 1];
            }
        }

        /// <summary>
        /// This method is called to Get Lighting Brush.
        /// </summary>
        /// <returns>returns Brush which has to be used for lighting purpose.</returns>
        private Brush GetLightingBrush()
        {
            // A left-to-right gradient of seven stops. The first, at offset 0, is made from white
            // with factor 0.05. The others, at offsets 0.2 to 1, are made from Background with
            // factors 0.1, 0.6, 1, 0.4, 0.2 and 0.1 passed to Graphics.GetColorFromBrush, the
            // strongest at offset 0.4.
            var lightingBrush = new LinearGradientBrush();
            
            lightingBrush.StartPoint = new Point(0, 0.5);
            lightingBrush.EndPoint = new Point(1, 0.5);

            var gs1 = new GradientStop();
            gs1.Color = Graphics.GetColorFromBrush(new SolidColorBrush(Colors.White), 0.05);
            gs1.Offset = 0;

            lightingBrush.GradientStops.Add(gs1);

            var gs2 = new GradientStop();
            gs2.Color = Graphics.GetColorFromBrush(this.Background, 0.1);
            gs2.Offset = 0.2;

            lightingBrush.GradientStops.Add(gs2);

            var gs3 = new GradientStop();
            gs3.Color = Graphics.GetColorFromBrush(this.Background, 0.6);
            gs3.Offset = 0.3;

            lightingBrush.GradientStops.Add(gs3);

            var gs4 = new GradientStop();
            gs4.Color = Graphics.GetColorFromBrush(this.Background, 1);
            gs4.Offset = 0.4;

            lightingBrush.GradientStops.Add(gs4);

            var gs5 = new GradientStop();
            gs5.Color = Graphics.GetColorFromBrush(this.Background, 0.4);
            gs5.Offset = 0.6;

            lightingBrush.GradientStops.Add(gs5);

            var gs6 = new GradientStop();
            gs6.Color = Graphics.GetColorFromBrush(this.Background, 0.2);
            gs6.Offset = 0.8;

            lightingBrush.GradientStops.Add(gs6);

            var gs7 = new GradientStop();
            gs7.Color = Graphics.GetColorFromBrush(this.Background, 0.1);
            gs7.Offset = 1;

            lightingBrush.GradientStops.Add(gs7);

            return lightingBrush;
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// This method is used to update the layout of indicators
        /// </summary>
        internal override void UpdateIndicatorLayout()
        {
            // Requests a relayout through the same guards as the Loaded and SizeChanged handlers.
            UpdateBarLayout();
        }

        #endregion Internal Methods
    }
}
