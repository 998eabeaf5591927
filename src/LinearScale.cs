/*
 * Draws a straight gauge scale as one closed path: either a plain bar or a thermometer tube with a
 * round bulb. The path is sized from the control's actual width and height. Position gives the
 * bar's start as fractions of the control. StartMargin and EndMargin trim the ends, ScaleThickness
 * sets the cross size, and the thermometer properties size the bulb and the neck before it.
 * OnApplyTemplate must run first, because it fetches the path and grid and wires SizeChanged.
 * Until then UpdateScaleLayout draws nothing. Resizes and property changes rebuild the geometry.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Visifire.Gauges.Commons;
using Visifire.Gauges.Commons.Converters;
using System.Collections.ObjectModel;
using Visifire.Gauges.Commons.Utils;

namespace Visifire.Gauges
{
    /// <summary>
    /// Sizes are fractions turned into pixels at layout time, with the cross dimension halved
    /// first: a thickness of 0.2 on a 100-pixel-wide vertical scale is 10 pixels.
    /// </summary>
    public class LinearScale : Scale
    {
        #region Data Members

        /// <summary>
        /// Bulb radius in pixels from the last point computation. GetPathGeometry4Thermometer uses
        /// it as the arc size, so the point list must be built before the geometry.
        /// UpdateScaleLayout does this by passing the builder's result as the argument.
        /// </summary>
        private double BulbSizeInPixel { get; set; }

        /// <summary>
        /// Linked to ScaleChildren in the constructor and to the template grid's Children once the
        /// template is applied; before that it has a collection but no target list.
        /// </summary>
        ObservableCollectionListAdapter<UIElement> _scaleChildrenAdapter = new ObservableCollectionListAdapter<UIElement>();

        #endregion

        #region Public Properties

        #region Position

        /// <summary>
        /// Registered as object with a null default so the getter can tell "never set" apart from a
        /// real point and pick a default based on Orientation.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position",
                                        typeof(object),
                                        typeof(LinearScale),
                                        new PropertyMetadata(null, OnPositionPropertyChanged));

        public Point Position
        {
            get
            {
                // An unset Position falls back to (0.5, 0) when vertical, the horizontal centre at
                // the top, and to (0, 0.5) when horizontal, the left edge at mid-height. Both are
                // fractions of ActualWidth and ActualHeight.
                if (GetValue(PositionProperty) == null)
                {
                    if (Orientation == Orientation.Vertical)
                        return new Point(0.5, 0);
                    else
                        return new Point(0, 0.5);
                }
                else
                    return (Point)GetValue(PositionProperty);
            }
            set
            {
                // Input is stored as a Point because the getter casts the stored value straight to
                // Point.
                ObjectToPointConverter converter = new ObjectToPointConverter();
                Point convertedValue = (Point)converter.Convert(value, null, null, null);

                SetValue(PositionProperty, convertedValue);
            }
        }

        #endregion //Position

        #region ThermometerBulbSize

        /// <summary>
        /// The null default marks "unset", letting the getter derive the bulb size from
        /// ScaleThickness.
        /// </summary>
        public static readonly DependencyProperty ThermometerBulbSizeProperty =
            DependencyProperty.Register("ThermometerBulbSize",
                                        typeof(object),
                                        typeof(LinearScale),
                                        new PropertyMetadata(null, OnThermometerBulbSizePropertyChanged));

        public double ThermometerBulbSize
        {
            get
            {
                if (GetValue(ThermometerBulbSizeProperty) == null)
                {
                    // An unset bulb size tracks ScaleThickness with a floor of 0.05: a thickness
                    // of 0.02 gives 0.05, a thickness of 0.2 gives 0.2.
                    if (Convert.ToDouble(ScaleThickness) < 0.05)
                        return 0.05;
                    else
                        return Convert.ToDouble(ScaleThickness);

                }
                else
                    return (double)GetValue(ThermometerBulbSizeProperty);
            }
            set
            {
                // Stored as double because the getter casts the stored value with (double).
                ObjectToDoubleConverter converter = new ObjectToDoubleConverter();
                double convertedValue = (double)converter.Convert(value, null, null, null);

                SetValue(ThermometerBulbSizeProperty, convertedValue);
            }
        }

        #endregion //ThermometerBulbSize

        #region StartMargin

        /// <summary>
        /// Fraction of the length cut off at the start of the bar; with the 0.1 default and a
        /// 400-pixel-high vertical scale the bar starts 40 pixels below Position.Y.
        /// </summary>
        public static readonly DependencyProperty StartMarginProperty =
            DependencyProperty.Register("StartMargin",
                                        typeof(double),
                                        typeof(LinearScale),
                                        new PropertyMetadata(0.1, OnStartMarginPropertyChanged));

        public double StartMargin
        {
            get
            {
                return (double)GetValue(StartMarginProperty);
            }
            set
            {
                SetValue(StartMarginProperty, value);
            }
        }

        #endregion //StartMargin

        #region EndMargin

        /// <summary>
        /// Fraction of the length cut off at the far end, measured in from the bottom or right edge
        /// of the control rather than from the start point.
        /// </summary>
        public static readonly DependencyProperty EndMarginProperty =
            DependencyProperty.Register("EndMargin",
                                        typeof(double),
                                        typeof(LinearScale),
                                        new PropertyMetadata(0.1, OnEndMarginPropertyChanged));

        public double EndMargin
        {
            get
            {
                return (double)GetValue(EndMarginProperty);
            }
            set
            {
                SetValue(EndMarginProperty, value);
            }
        }

        #endregion //EndMargin

        #region Orientation

        /// <summary>
        /// Picks which dimension is the bar's length (ActualHeight when vertical) and which one
        /// scales thickness, bulb size and tick sizes (ActualWidth when vertical).
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation",
                                        typeof(Orientation),
                                        typeof(LinearScale),
                                        new PropertyMetadata(Orientation.Vertical, OnOrientationPropertyChanged));

        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        #endregion //Orientation

        #region ThermometerBulbOffset

        /// <summary>
        /// Length of the neck between the bar and the bulb, as a fraction of half the length
        /// dimension; the 0.05 default on a 400-pixel-high scale is 10 pixels.
        /// </summary>
        public static readonly DependencyProperty ThermometerBulbOffsetProperty =
            DependencyProperty.Register("ThermometerBulbOffset",
                                        typeof(double),
                                        typeof(LinearScale),
                                        new PropertyMetadata(5.0 / 100.0, OnThermometerBulbOffsetPropertyChanged));

        public double ThermometerBulbOffset
        {
            get
            {
                return (double)GetValue(ThermometerBulbOffsetProperty);
            }
            set
            {
                SetValue(ThermometerBulbOffsetProperty, value);
            }
        }

        #endregion //ThermometerBulbOffset

        #endregion //Public Properties

        #region Public Methods

        public LinearScale()
        {
            // Selects the style keyed by LinearScale as this control's default template.
            this.DefaultStyleKey = typeof(LinearScale);

            // The collection must exist before the adapter is pointed at it; OnApplyTemplate later
            // adds the scale elements to it and attaches the grid as the adapter's target.
            ScaleChildren = new ObservableCollection<UIElement>();
            _scaleChildrenAdapter.Collection = ScaleChildren;
            ScaleRepresentation = ScaleRepresentations.Linear;
        }

        /// <summary>
        /// Fetches the template parts, puts the scale parts (labels, ticks) into the scale grid and
        /// runs the first full update.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Either part may be missing. The casts then yield null, Bind skips a null path, the
            // adapter gets no target and UpdateScaleLayout draws nothing.
            _scaleGrid = GetTemplateChild(ScaleGridName) as Grid;
            _path = GetTemplateChild(PathName) as Path;
            Bind(_path);
            if (_scaleGrid != null)
                _scaleChildrenAdapter.TargetList = _scaleGrid.Children;
            AddScaleElements(ScaleChildren);
            // Removing before adding keeps a single SizeChanged subscription when the template is
            // applied more than once.
            SizeChanged -= LinearScale_SizeChanged;
            SizeChanged += LinearScale_SizeChanged;
            UpdateElementsWithRespectToScale(true);
        }

        private void LinearScale_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Gauge is read without a null check, so it must be assigned before the first resize;
            // circular gauges do nothing here.
            if (Gauge.Type != GaugeTypes.Circular)
            {
                // The geometry is rebuilt first, then indicators and ranges are updated against
                // the new size.
                UpdateScaleVisual();
                UpdateIndicators();
                UpdateRanges();
            }
        }

        #endregion //Public Methods

        #region Internal Methods

        /// <summary>
        /// Updates the display of Scale
        /// </summary>
        internal override void UpdateScaleVisual()
        {
            UpdateScaleLayout();
        }

        /// <summary>
        /// Updates the visual display of the MinorTicks
        /// </summary>
        internal override void UpdateMinorTicksVisual()
        {
            // Tick sets and labels may be unassigned, so each update checks for null first.
            if (MinorTicks != null)
                 MinorTicks.UpdateTicksVisual();
        }

        /// <summary>
        /// Updates the display of the MajorTicks
        /// </summary>
        internal override void UpdateMajorTicksVisual()
        {
            if (MajorTicks != null)
                MajorTicks.UpdateTicksVisual();
        }

        /// <summary>
        /// Updates the visual display of the Scale labels
        /// </summary>
        internal override void UpdateScaleLabelsVisual(bool createNewLabels)
        {
            if (ScaleLabels != null)
            {
                // True rebuilds the labels before placing them; false only repositions the labels
                // already there.
                if (createNewLabels)
                    ScaleLabels.CreateLabels();
                ScaleLabels.UpdateLabelPosition();
            }
        }

        #endregion

        #region Non-Public Methods

        #region Private Methods - Shape Manupulation

        #region Bind

        /// <summary>
        /// Binds the StrokeThickness of a shape to some properties of this LinearScale
        /// </summary>
        /// <param name="shape">Shape to bind the properties</param>
        private void Bind(Shape shape)
        {
            if (shape != null)
            {
                // Ties the path's StrokeThickness to this scale's BorderThickness through
                // BorderThicknessConverter, so the outline follows the border setting without
                // rebuilding the geometry.
                Binding binding = new Binding();
                binding.Path = new PropertyPath("BorderThickness");
                binding.Source = this;

                BorderThicknessConverter converter = new BorderThicknessConverter();
                converter.Convert(BorderThickness, null, null, null);
                binding.Converter = converter;

                binding.Mode = BindingMode.TwoWay;

                shape.SetBinding(Shape.StrokeThicknessProperty, binding);
            }
        }

        #endregion

        #region GetPathGeometry

        /// <summary>
        /// Gets PathGeometry from the collection of points
        /// </summary>
        /// <param name="listOfPoints">List of points from which PathGeometry will be retrieved</param>
        /// <returns>PathGeometry from the collection of points</returns>
        private Geometry GetPathGeometry(List<Point> listOfPoints)
        {
            // The list must hold at least one point. The first starts the figure, each later one
            // adds a straight edge, and IsClosed joins the last back to the first. The four points
            // from GetListOfPoints4LinearScale make a rectangle.
            PathGeometry finalPathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = listOfPoints[0];
            pathFigure.IsClosed = true;
            
            for (int i = 1; i < listOfPoints.Count; i++)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = listOfPoints[i];
                pathFigure.Segments.Add(lineSegment);
            }

            finalPathGeometry.Figures.Add(pathFigure);

            return finalPathGeometry;
        }

        /// <summary>
        /// Gets PathGeometry from the collection of points
        /// </summary>
        /// <param name="listOfPoints">List of points from which PathGeometry will be retrieved</param>
        /// <returns>PathGeometry from the collection of points</returns>
        private Geometry GetPathGeometry4Thermometer(List<Point> listOfPoints)
        {
            // Expects one point, or at least three in the order GetListOfPoints4ThermometerScale
            // builds them. There is a straight edge from point 0 to 1, then the bulb arc from 1 to
            // 2, then straight edges through the rest, closed back to point 0.
            PathGeometry finalPathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = listOfPoints[0];
            pathFigure.IsClosed = true;

            if (listOfPoints.Count > 1)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = listOfPoints[1];
                pathFigure.Segments.Add(lineSegment);

                ArcSegment segment = new ArcSegment();
                segment.Point = listOfPoints[2];
                // Points 1 and 2 are only the bar's thickness apart, so the large arc of radius
                // BulbSizeInPixel swings round more than half a circle, forming the bulb rather
                // than a shallow cap.
                segment.IsLargeArc = true;
                
                segment.Size = new Size(BulbSizeInPixel, BulbSizeInPixel);
                pathFigure.Segments.Add(segment);
                
                for (int i = 3; i < listOfPoints.Count; i++)
                {
                    lineSegment = new LineSegment();
                    lineSegment.Point = listOfPoints[i];
                    pathFigure.Segments.Add(lineSegment);
                }
            }

            finalPathGeometry.Figures.Add(pathFigure);

            return finalPathGeometry;
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Updates the layout of the Scale Element contained in ControlTemplate with respect to the Size and Position of the Scale
        /// </summary>
        private void UpdateScaleLayout()
        {
            // Nothing is drawn until OnApplyTemplate has found the path.
            if (_path != null)
            {
                Visibility = Visibility.Visible;

                
                // The thermometer template gets the bulb outline; every other template gets a
                // plain bar.
                if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    Geometry = GetPathGeometry4Thermometer(GetListOfPoints4ThermometerScale());
                }
                else
                {
                    Geometry = GetPathGeometry(GetListOfPoints4LinearScale());
                }
            }
        }

        private List<Point> GetListOfPoints4ThermometerScale()
        {
            List<Point> listOfPoints = new List<Point>();
            // Vertical: length runs down ActualHeight, while thickness and bulb size are fractions
            // of half of ActualWidth.
            if (Orientation == Orientation.Vertical)
            {
                // Position is scaled to pixels, then the start margin is added to y; both branches
                // below give y plus ActualHeight times StartMargin.
                double x = ActualWidth * Position.X;
                double y = ActualHeight * Position.Y;

                // Adjust for the margins for vertical scale
                if (y != 0)
                    y += ActualHeight * StartMargin;
                else
                    y = ActualHeight * StartMargin;

                // x is moved back by half the thickness so the bar is centred on Position.X.
                double thicknessInpixel = ActualWidth / 2 * Convert.ToDouble(ScaleThickness);

                x -= (thicknessInpixel / 2);
                // The bottom end is measured up from the control's bottom edge, then raised by the
                // bulb diameter and the neck, leaving room for both below the bar.
                double y2 = ActualHeight - ActualHeight * EndMargin;

                double bulbSizeInPixel = ActualWidth / 2 * ThermometerBulbSize;
                // Kept for the arc radius used by GetPathGeometry4Thermometer.
                BulbSizeInPixel = bulbSizeInPixel;
                y2 -= bulbSizeInPixel * 2;

                double bulbOffsetInPixel = ActualHeight / 2 * ThermometerBulbOffset;
                y2 -= bulbOffsetInPixel;

                // Width 100, height 400, default Position and margins, ScaleThickness 0.2, bulb
                // 0.3: thickness 10, x 45, y 40, bulb 15, neck 10, y2 320. The points are
                // (45,320), (45,330), (55,330), (55,320), (55,40) and (45,40), and the arc hangs
                // below y 330.
                listOfPoints.Add(new Point(x, y2));
                listOfPoints.Add(new Point(x, y2 + bulbOffsetInPixel));

                listOfPoints.Add(new Point(x + thicknessInpixel, y2 + bulbOffsetInPixel));
                listOfPoints.Add(new Point(x + thicknessInpixel, y2));

                listOfPoints.Add(new Point(x + thicknessInpixel, y));
                listOfPoints.Add(new Point(x, y));
            }
            else
            {
                // Horizontal mirror: length runs along ActualWidth and thickness and bulb come
                // from half of ActualHeight. The bulb sits at the left, so the start x is pushed
                // right by the bulb diameter and the neck.
                double x = ActualWidth * Position.X;
                double y = ActualHeight * Position.Y;

                // Adjust for the margins for horizontal scale
                if (x != 0)
                    x += ActualWidth * StartMargin;
                else
                    x = ActualWidth * StartMargin;

                double thicknessInpixel = ActualHeight / 2 * Convert.ToDouble(ScaleThickness);

                y -= (thicknessInpixel / 2);
                double x2 = ActualWidth - ActualWidth * EndMargin;

                double bulbSizeInPixel = ActualHeight / 2 * ThermometerBulbSize;
                BulbSizeInPixel = bulbSizeInPixel;
                x += bulbSizeInPixel * 2;

                double bulbOffsetInPixel = ActualWidth / 2 * ThermometerBulbOffset;
                x += bulbOffsetInPixel;

                // The same settings on a 400 by 100 control give x 80, y 45 and x2 360. The points
                // are (80,45), (70,45), (70,55), (80,55), (360,55) and (360,45), with the arc from
                // (70,45) to (70,55) bulging left.
                listOfPoints.Add(new Point(x, y));
                listOfPoints.Add(new Point(x - bulbOffsetInPixel, y));
                
                listOfPoints.Add(new Point(x - bulbOffsetInPixel, y + thicknessInpixel));
                listOfPoints.Add(new Point(x, y + thicknessInpixel));

                listOfPoints.Add(new Point(x2, y + thicknessInpixel));
                listOfPoints.Add(new Point(x2, y));
            }

            return listOfPoints;
        }

        private List<Point> GetListOfPoints4LinearScale()
        {
            List<Point> listOfPoints = new List<Point>();
            // Builds the bar's four corners clockwise on screen, starting at the top-left.
            if (Orientation == Orientation.Vertical)
            {
                double x = ActualWidth * Position.X;
                double y = ActualHeight * Position.Y;

                // Adjust for the margins for vertical scale
                if (y != 0)
                    y += ActualHeight * StartMargin;
                else
                    y = ActualHeight * StartMargin;
                
                double y2 = ActualHeight - ActualHeight * EndMargin;
                // Under the thermometer template the bar is shortened on the bulb side by the bulb
                // diameter and neck. Here the bulb size comes from the average of width and height
                // rather than half the width.
                if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double avgActualWidthHeight = (this.ActualWidth + this.ActualHeight) / 2;
                    double bulbSizeInPixel = (avgActualWidthHeight / 2) * ThermometerBulbSize;
                    BulbSizeInPixel = bulbSizeInPixel;
                    y2 -= bulbSizeInPixel * 2;

                    double bulbOffsetInPixel = ActualHeight / 2 * ThermometerBulbOffset;
                    y2 -= bulbOffsetInPixel;
                }

                double thicknessInpixel = ActualWidth / 2 * Convert.ToDouble(ScaleThickness);

                x -= (thicknessInpixel / 2);
                
                // Width 100, height 400, defaults and ScaleThickness 0.2 give the corners (45,40),
                // (55,40), (55,360) and (45,360).
                listOfPoints.Add(new Point(x, y));
                listOfPoints.Add(new Point(x + thicknessInpixel, y));
                listOfPoints.Add(new Point(x + thicknessInpixel, y2));
                listOfPoints.Add(new Point(x, y2));
            }
            else
            {
                // Horizontal: the start x gets the start margin and the end is measured in from
                // the right edge by EndMargin.
                double x = ActualWidth * Position.X;
                double y = ActualHeight * Position.Y;

                // Adjust for the margins for horizontal scale
                if (x != 0)
                    x += ActualWidth * StartMargin;
                else
                    x = ActualWidth * StartMargin;
                
                double x2 = ActualWidth - ActualWidth * EndMargin;

                if (Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    double avgActualWidthHeight = (this.ActualWidth + this.ActualHeight) / 2;
                    double bulbSizeInPixel = (avgActualWidthHeight / 2) * ThermometerBulbSize ;
                    BulbSizeInPixel = bulbSizeInPixel;
                    x += bulbSizeInPixel * 2;

                    double bulbOffsetInPixel = ActualWidth / 2 * ThermometerBulbOffset;
                    x += bulbOffsetInPixel;
                }

                double thicknessInpixel = ActualHeight / 2 * Convert.ToDouble(ScaleThickness);

                y -= (thicknessInpixel / 2);

                // A 400 by 100 control with the same settings gives (40,45), (360,45), (360,55)
                // and (40,55).
                listOfPoints.Add(new Point(x, y));
                listOfPoints.Add(new Point(x2, y));
                listOfPoints.Add(new Point(x2, y + thicknessInpixel));
                listOfPoints.Add(new Point(x, y + thicknessInpixel));
            }

            return listOfPoints;
        }

        #endregion //Update Methods

        #endregion //Private Methods - Shapes

        #region Event Handler

        #region OnPositionPropertyChanged

        /// <summary>
        /// Each callback casts d with as and uses it directly; the properties are registered on
        /// LinearScale, so d is a LinearScale.
        /// </summary>
        private static void OnPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;

            // Position, Orientation and the two thermometer properties pass false; the two margin
            // callbacks pass true, as OnApplyTemplate does.
            linearScale.UpdateElementsWithRespectToScale(false);
        }

        #endregion //OnPositionPropertyChanged

        #region OnStartMarginPropertyChanged

        private static void OnStartMarginPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;
            
            // A start margin change passes true, like the first update in OnApplyTemplate.
            linearScale.UpdateElementsWithRespectToScale(true);
        }
        
        #endregion //OnStartMarginPropertyChanged

        #region OnEndMarginPropertyChanged

        private static void OnEndMarginPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;
            
            // An end margin change passes true, the same as the start margin.
            linearScale.UpdateElementsWithRespectToScale(true);
        }
        
        #endregion //OnEndMarginPropertyChanged

        #region OnOrientationPropertyChanged

        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;

            linearScale.UpdateElementsWithRespectToScale(false);
        }

        #endregion //OnOrientationPropertyChanged
        #region OnThermometerBulbOffsetPropertyChanged

        private static void OnThermometerBulbOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;

            linearScale.UpdateElementsWithRespectToScale(false);
        }

        #endregion //OnThermometerBulbOffsetPropertyChanged

        #region OnThermometerBulbSizePropertyChanged

        private static void OnThermometerBulbSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinearScale linearScale = d as LinearScale;

            linearScale.UpdateElementsWithRespectToScale(false);
        }

        #endregion //OnThermometerBulbSizePropertyChanged

        #endregion //Event Handler

        #endregion //Non-Public Methods
    }
}
