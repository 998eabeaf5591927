using System;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Visifire.Gauges.Commons.Converters;
using Visifire.Gauges.Commons.Utils;

namespace Visifire.Gauges
{
    /// <summary>
    /// A circular scale drawn as a ring band. Values run clockwise from StartAngle over SweepAngle
    /// (degrees, 0 = east). Center is a fraction of the scale's size and Radius a fraction of half
    /// its smaller side. Where they are not set, the gauge's half and quarter DefaultTemplates give
    /// their own angles, centre and radius.
    /// </summary>
    public class CircularScale : Scale
    {
        #region Data Members

        /// <summary>
        /// Its Collection is pointed at ScaleChildren in the constructor and its target at the
        /// scale grid in OnApplyTemplate.
        /// </summary>
        ObservableCollectionListAdapter<UIElement> _scaleChildrenAdapter = new ObservableCollectionListAdapter<UIElement>();

        #endregion

        #region Public Properties

        #region Center

        /// <summary>
        /// Unset is (NaN, NaN): the getter then gives the default template's centre.
        /// </summary>
        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center",
                                        typeof(Point),
                                        typeof(CircularScale),
                                        new PropertyMetadata(new Point(double.NaN, double.NaN), OnCenterPropertyChanged));

        /// <summary>
        /// Centre of the dial as fractions of ActualWidth and ActualHeight. The default is (0.5,
        /// 0.5), moved towards the flat side on half and quarter templates.
        /// </summary>
        public Point Center
        {
            get
            {
                Point center = (Point)GetValue(CenterProperty);
                if (double.IsNaN(center.X) || double.IsNaN(center.Y))
                {
                    switch (DefaultTemplate)
                    {
                        case DefaultTemplates.CircularGaugeHalfNStyle: return new Point(0.5, 0.7);
                        case DefaultTemplates.CircularGaugeHalfSStyle: return new Point(0.5, 0.3);
                        case DefaultTemplates.CircularGaugeHalfEStyle: return new Point(0.3, 0.5);
                        case DefaultTemplates.CircularGaugeHalfWStyle: return new Point(0.7, 0.5);
                        case DefaultTemplates.CircularGaugeQuarterNEStyle: return new Point(0.15, 0.85);
                        case DefaultTemplates.CircularGaugeQuarterNWStyle: return new Point(0.85, 0.85);
                        case DefaultTemplates.CircularGaugeQuarterSEStyle: return new Point(0.15, 0.15);
                        case DefaultTemplates.CircularGaugeQuarterSWStyle: return new Point(0.85, 0.15);
                        default: return new Point(0.5, 0.5);
                    }
                }
                return center;
            }
            set
            {
                SetValue(CenterProperty, value);
            }
        }

        #endregion

        #region Radius

        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius",
                                        typeof(object),
                                        typeof(CircularScale),
                                        new PropertyMetadata(null, OnRadiusPropertyChanged));

        /// <summary>
        /// Outer radius of the band as a fraction of half the smaller side; always read back as a
        /// boxed double. The default is 0.8 (0.9 on half, 1.4 on quarter templates).
        /// </summary>
        public object Radius
        {
            get
            {
                if (GetValue(RadiusProperty) == null)
                {
                    if (IsHalfTemplate)
                        return 0.9;
                    if (IsQuarterTemplate)
                        return 1.4;
                    return 0.8;
                }
                return GetValue(RadiusProperty);
            }
            set
            {
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double convertedValue = (double)converter.Convert(value, null, null, null);
                SetValue(RadiusProperty, convertedValue);
            }
        }

        #endregion

        #region StartAngle

        /// <summary>
        /// Unset is NaN: the getter then gives the default template's angle.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle",
                                        typeof(double),
                                        typeof(CircularScale),
                                        new PropertyMetadata(double.NaN, OnAnglePropertyChanged));

        /// <summary>
        /// Angle in degrees of the minimum, clockwise from east. The default is 135 (half N 180,
        /// E 270, S 0, W 90; quarter NE 270, NW 180, SE 0, SW 90).
        /// </summary>
        public double StartAngle
        {
            get
            {
                double startAngle = (double)GetValue(StartAngleProperty);
                if (double.IsNaN(startAngle))
                {
                    switch (DefaultTemplate)
                    {
                        case DefaultTemplates.CircularGaugeHalfNStyle: return 180;
                        case DefaultTemplates.CircularGaugeHalfEStyle: return 270;
                        case DefaultTemplates.CircularGaugeHalfSStyle: return 0;
                        case DefaultTemplates.CircularGaugeHalfWStyle: return 90;
                        case DefaultTemplates.CircularGaugeQuarterNEStyle: return 270;
                        case DefaultTemplates.CircularGaugeQuarterNWStyle: return 180;
                        case DefaultTemplates.CircularGaugeQuarterSEStyle: return 0;
                        case DefaultTemplates.CircularGaugeQuarterSWStyle: return 90;
                        default: return 135;
                    }
                }
                return startAngle;
            }
            set
            {
                SetValue(StartAngleProperty, value);
            }
        }

        #endregion

        #region SweepAngle

        /// <summary>
        /// Unset is NaN: the getter then gives the default template's sweep.
        /// </summary>
        public static readonly DependencyProperty SweepAngleProperty =
            DependencyProperty.Register("SweepAngle",
                                        typeof(double),
                                        typeof(CircularScale),
                                        new PropertyMetadata(double.NaN, OnAnglePropertyChanged));

        /// <summary>
        /// Extent in degrees from StartAngle to the maximum, clockwise. The default is 270 (180 on
        /// half, 90 on quarter templates); 360 or more draws a full ring.
        /// </summary>
        public double SweepAngle
        {
            get
            {
                double sweepAngle = (double)GetValue(SweepAngleProperty);
                if (double.IsNaN(sweepAngle))
                {
                    if (IsHalfTemplate)
                        return 180;
                    if (IsQuarterTemplate)
                        return 90;
                    return 270;
                }
                return sweepAngle;
            }
            set
            {
                SetValue(SweepAngleProperty, value);
            }
        }

        #endregion

        #endregion

        #region Internal Properties

        /// <summary>
        /// Outer radius of the band in pixels: half the smaller side times Radius.
        /// </summary>
        internal double OuterRadius
        {
            get
            {
                return Math.Min(ActualWidth, ActualHeight) / 2 * Convert.ToDouble(Radius);
            }
        }

        /// <summary>
        /// Inner radius of the band in pixels: ScaleThickness is a fraction of OuterRadius.
        /// </summary>
        internal double InnerRadius
        {
            get
            {
                return OuterRadius - OuterRadius * Convert.ToDouble(ScaleThickness);
            }
        }

        #endregion

        #region Public Methods

        public CircularScale()
        {
            this.DefaultStyleKey = typeof(CircularScale);

            ScaleChildren = new ObservableCollection<UIElement>();
            _scaleChildrenAdapter.Collection = ScaleChildren;
            ScaleRepresentation = ScaleRepresentations.Circular;
        }

        /// <summary>
        /// Fetches the template parts, puts the scale parts (labels, ticks) into the scale grid and
        /// runs the first full update.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _scaleGrid = GetTemplateChild(ScaleGridName) as Grid;
            _path = GetTemplateChild(PathName) as Path;
            Bind(_path);
            if (_scaleGrid != null)
                _scaleChildrenAdapter.TargetList = _scaleGrid.Children;
            AddScaleElements(ScaleChildren);
            SizeChanged -= CircularScale_SizeChanged;
            SizeChanged += CircularScale_SizeChanged;
            UpdateElementsWithRespectToScale(true);
        }

        private void CircularScale_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only circular gauges draw this scale. Ticks and labels follow their own SizeChanged.
            if (Gauge != null && Gauge.Type == GaugeTypes.Circular)
            {
                UpdateScaleVisual();
                UpdateIndicators();
                UpdateRanges();
            }
        }

        #endregion

        #region Internal Methods

        internal override void UpdateScaleVisual()
        {
            UpdateScaleLayout();
        }

        internal override void UpdateMajorTicksVisual()
        {
            if (MajorTicks != null)
                MajorTicks.UpdateTicksVisual();
        }

        internal override void UpdateMinorTicksVisual()
        {
            if (MinorTicks != null)
                MinorTicks.UpdateTicksVisual();
        }

        internal override void UpdateScaleLabelsVisual(bool createNewLabels)
        {
            if (ScaleLabels != null)
            {
                if (createNewLabels)
                    ScaleLabels.CreateLabels();
                ScaleLabels.UpdateLabelPosition();
            }
        }

        #endregion

        #region Private Methods

        private DefaultTemplates? DefaultTemplate
        {
            get
            {
                if (Gauge == null)
                    return null;
                return Gauge.DefaultTemplate;
            }
        }

        private bool IsHalfTemplate
        {
            get
            {
                return DefaultTemplate == DefaultTemplates.CircularGaugeHalfNStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeHalfEStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeHalfWStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeHalfSStyle;
            }
        }

        private bool IsQuarterTemplate
        {
            get
            {
                return DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNEStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeQuarterNWStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSEStyle ||
                    DefaultTemplate == DefaultTemplates.CircularGaugeQuarterSWStyle;
            }
        }

        /// <summary>
        /// Binds the StrokeThickness of a shape to the BorderThickness of this scale.
        /// </summary>
        private void Bind(Shape shape)
        {
            if (shape != null)
            {
                Binding binding = new Binding();
                binding.Path = new PropertyPath("BorderThickness");
                binding.Source = this;
                binding.Converter = new BorderThicknessConverter();
                binding.Mode = BindingMode.TwoWay;
                shape.SetBinding(Shape.StrokeThicknessProperty, binding);
            }
        }

        /// <summary>
        /// Sets Geometry to the band: outer arc clockwise from StartAngle over SweepAngle, a line
        /// in to the inner edge, the inner arc back, closed. A sweep of 360 or more is a full ring
        /// (two half arcs outside, two inside, the inner circle drawn the other way round).
        /// </summary>
        private void UpdateScaleLayout()
        {
            if (_path == null)
                return;

            Visibility = Visibility.Visible;

            Point center = new Point(ActualWidth * Center.X, ActualHeight * Center.Y);
            double outerRadius = OuterRadius;
            double innerRadius = InnerRadius;

            double sweepAngle = Scale.GetAngle(SweepAngle);
            double startAngle = Scale.GetRadians(StartAngle);
            double endAngle = startAngle + Scale.GetRadians(SweepAngle);

            PathGeometry pathGeometry = new PathGeometry();

            if (sweepAngle >= 360)
            {
                pathGeometry.Figures.Add(GetCircleFigure(center, outerRadius, startAngle, SweepDirection.Clockwise));
                pathGeometry.Figures.Add(GetCircleFigure(center, innerRadius, startAngle, SweepDirection.Counterclockwise));
            }
            else
            {
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = GetPoint(center, outerRadius, startAngle);
                pathFigure.IsClosed = true;

                ArcSegment outerArc = new ArcSegment();
                outerArc.Point = GetPoint(center, outerRadius, endAngle);
                outerArc.Size = new Size(outerRadius, outerRadius);
                outerArc.IsLargeArc = sweepAngle > 180;
                outerArc.SweepDirection = SweepDirection.Clockwise;
                pathFigure.Segments.Add(outerArc);

                LineSegment line = new LineSegment();
                line.Point = GetPoint(center, innerRadius, endAngle);
                pathFigure.Segments.Add(line);

                ArcSegment innerArc = new ArcSegment();
                innerArc.Point = GetPoint(center, innerRadius, startAngle);
                innerArc.Size = new Size(innerRadius, innerRadius);
                innerArc.IsLargeArc = sweepAngle > 180;
                innerArc.SweepDirection = SweepDirection.Counterclockwise;
                pathFigure.Segments.Add(innerArc);

                pathGeometry.Figures.Add(pathFigure);
            }

            Geometry = pathGeometry;
        }

        private static PathFigure GetCircleFigure(Point center, double radius, double startAngle, SweepDirection direction)
        {
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = GetPoint(center, radius, startAngle);
            pathFigure.IsClosed = true;

            ArcSegment firstHalf = new ArcSegment();
            firstHalf.Point = GetPoint(center, radius, startAngle + Math.PI);
            firstHalf.Size = new Size(radius, radius);
            firstHalf.SweepDirection = direction;
            pathFigure.Segments.Add(firstHalf);

            ArcSegment secondHalf = new ArcSegment();
            secondHalf.Point = GetPoint(center, radius, startAngle);
            secondHalf.Size = new Size(radius, radius);
            secondHalf.SweepDirection = direction;
            pathFigure.Segments.Add(secondHalf);

            return pathFigure;
        }

        private static Point GetPoint(Point center, double radius, double angle)
        {
            return new Point(radius * Math.Cos(angle) + center.X, radius * Math.Sin(angle) + center.Y);
        }

        private static void OnCenterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(false);
        }

        private static void OnRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(false);
        }

        private static void OnAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CircularScale).UpdateElementsWithRespectToScale(false);
        }

        #endregion
    }
}
