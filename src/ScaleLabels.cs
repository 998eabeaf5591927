using System;
using System.Collections.Generic;
using Visifire.Gauges.Commons;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Visifire.Gauges
{
    /// <summary>
    /// The labels of a scale: one ScaleLabel per major tick value, placed beyond the major ticks on
    /// the side their Placement gives (Inside, or Outside; Center puts them on the inside).
    /// </summary>
    [TemplatePart(Name = ScaleLabelsCanvasName, Type = typeof(Canvas))]
    public class ScaleLabels : Control
    {
        #region Data Members

        private const string ScaleLabelsCanvasName = "ScaleLabelsCanvas";

        /// <summary>
        /// Space in pixels between the end of a major tick and its label.
        /// </summary>
        private const double LabelGap = 2;

        private Canvas _scaleLabelsCanvas;

        /// <summary>
        /// The labels with the scale value (an exponent on logarithmic scales) each one shows.
        /// </summary>
        private List<KeyValuePair<ScaleLabel, double>> _labels = new List<KeyValuePair<ScaleLabel, double>>();

        #endregion

        #region Public Methods

        public ScaleLabels()
            : base()
        {
            DefaultStyleKey = typeof(ScaleLabels);
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The scale that owns these labels (set by the scale). Hides FrameworkElement.Parent like
        /// MajorTicks.Parent.
        /// </summary>
        internal Scale Parent
        {
            get;
            set;
        }

        #endregion

        #region Internal Methods

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _scaleLabelsCanvas = GetTemplateChild(ScaleLabelsCanvasName) as Canvas;
            SizeChanged -= ScaleLabels_SizeChanged;
            SizeChanged += ScaleLabels_SizeChanged;
            // A part that arrives after the scale's last recalculation builds its labels here.
            CreateLabels();
        }

        /// <summary>
        /// Rebuilds the labels: from the scale minimum to the maximum in steps of the major-tick
        /// interval, with the same decimal loop as MajorTicks so every label has its tick.
        /// </summary>
        internal void CreateLabels()
        {
            _labels.Clear();
            if (_scaleLabelsCanvas != null)
                _scaleLabelsCanvas.Children.Clear();

            if (Parent == null || !Parent.ValidateParent())
                return;

            double interval = Parent.MajorTicks != null ? (double)Parent.MajorTicks.Interval : Parent.InternalInterval;

            decimal count = new decimal(0);
            decimal scaleMinimum = (decimal)Parent.InternalScaleMinimum;
            decimal scaleMaximum = (decimal)Parent.InternalScaleMaximum;
            decimal scaleInterval = (decimal)interval;

            if (scaleMinimum != scaleMaximum && scaleInterval > 0)
            {
                for (decimal value = scaleMinimum; value <= scaleMaximum; value = scaleMinimum + count * scaleInterval)
                {
                    double labelValue = Parent.Logarithmic ? Math.Pow(Parent.LogarithmBase, (double)value) : (double)value;
                    if (labelValue == 0) labelValue = 0; // a negative zero would read "-0"

                    ScaleLabel label = new ScaleLabel();
                    label.Text = Parent.GetFormattedString(labelValue);
                    label.Parent = this;

                    _labels.Add(new KeyValuePair<ScaleLabel, double>(label, (double)value));
                    if (_scaleLabelsCanvas != null)
                        _scaleLabelsCanvas.Children.Add(label);
                    count++;
                }
            }
        }

        /// <summary>
        /// Places every label beside its major tick (Canvas.Left/Top), centred on the tick.
        /// </summary>
        internal void UpdateLabelPosition()
        {
            if (_scaleLabelsCanvas == null || Parent == null || !Parent.ValidateParent())
                return;

            foreach (var item in _labels)
            {
                ScaleLabel label = item.Key;
                label.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                Point position;
                if (Parent.Gauge.Type == GaugeTypes.Circular)
                    position = GetPosition4CircularScale(Parent as CircularScale, item.Value, label.DesiredSize);
                else
                    position = GetPosition4LinearScale(Parent as LinearScale, item.Value, label.DesiredSize);

                label.SetValue(Canvas.LeftProperty, position.X);
                label.SetValue(Canvas.TopProperty, position.Y);
            }
        }

        #endregion

        #region Private Methods

        private void ScaleLabels_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateLabelPosition();
        }

        private PlacementTypes LabelPlacement
        {
            get
            {
                if (Parent.MajorTicks != null)
                    return Parent.MajorTicks.Placement;
                return PlacementTypes.Inside;
            }
        }

        /// <summary>
        /// Length in pixels of the major ticks, computed as MajorTicks does (0 without ticks).
        /// </summary>
        private double GetMajorTickLength(Scale scale)
        {
            if (scale.MajorTicks == null)
                return 0;
            return Math.Max(Ticks.GetTickLengthInPixel((double)scale.MajorTicks.TickLength, scale), 0.05);
        }

        /// <summary>
        /// Top-left corner of a label on a linear scale. The value maps to a pixel exactly as in
        /// MajorTicks (margins, thermometer bulb); across the scale the label starts where the
        /// tick ends: right of (below) a vertical (horizontal) scale for Inside, left of (above)
        /// it for Outside.
        /// </summary>
        private Point GetPosition4LinearScale(LinearScale scale, double value, Size labelSize)
        {
            double tickLength = GetMajorTickLength(scale);
            double width = scale.ActualWidth * scale.Position.X;
            double height = scale.ActualHeight * scale.Position.Y;

            if (scale.Orientation == Orientation.Vertical)
            {
                if (height != 0)
                    height = height + scale.ActualHeight * scale.StartMargin;
                else
                    height = scale.ActualHeight * scale.StartMargin;

                double valueEndPixel = scale.ActualHeight - scale.ActualHeight * scale.EndMargin;

                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    valueEndPixel -= scale.ActualWidth / 2 * scale.ThermometerBulbSize * 2;
                    valueEndPixel -= scale.ActualHeight / 2 * scale.ThermometerBulbOffset;
                }

                double scaleThicknessPixel = (scale.ActualWidth / 2) * Convert.ToDouble(scale.ScaleThickness);
                double y = Graphics.ValueToPixelPosition(valueEndPixel, height, scale.InternalScaleMinimum, scale.InternalScaleMaximum, value);

                double x;
                if (LabelPlacement == PlacementTypes.Outside)
                    x = width - scaleThicknessPixel / 2 - tickLength - LabelGap - labelSize.Width;
                else if (LabelPlacement == PlacementTypes.Inside)
                    x = width + scaleThicknessPixel / 2 + tickLength + LabelGap;
                else
                    x = width + Math.Max(scaleThicknessPixel, tickLength) / 2 + LabelGap;

                return new Point(x, y - labelSize.Height / 2);
            }
            else
            {
                if (width != 0)
                    width = width + scale.ActualWidth * scale.StartMargin;
                else
                    width = scale.ActualWidth * scale.StartMargin;

                double valueEndPixel = scale.ActualWidth - scale.ActualWidth * scale.EndMargin;

                if (scale.Gauge.DefaultTemplate == DefaultTemplates.Thermometer)
                {
                    width += scale.ActualHeight / 2 * scale.ThermometerBulbSize * 2;
                    width += scale.ActualWidth / 2 * scale.ThermometerBulbOffset;
                }

                double scaleThicknessPixel = (scale.ActualHeight / 2) * Convert.ToDouble(scale.ScaleThickness);
                double x = Graphics.ValueToPixelPosition(width, valueEndPixel, scale.InternalScaleMinimum, scale.InternalScaleMaximum, value);

                double y;
                if (LabelPlacement == PlacementTypes.Outside)
                    y = height - scaleThicknessPixel / 2 - tickLength - LabelGap - labelSize.Height;
                else if (LabelPlacement == PlacementTypes.Inside)
                    y = height + scaleThicknessPixel / 2 + tickLength + LabelGap;
                else
                    y = height + Math.Max(scaleThicknessPixel, tickLength) / 2 + LabelGap;

                return new Point(x - labelSize.Width / 2, y);
            }
        }

        /// <summary>
        /// Top-left corner of a label on a circular scale: at the tick's angle, its centre just
        /// inside the inner end of an Inside (or Center) tick or just outside an Outside one. The
        /// label's half extent along the radius keeps its nearest edge LabelGap from the tick.
        /// </summary>
        private Point GetPosition4CircularScale(CircularScale scale, double value, Size labelSize)
        {
            double tickLength = GetMajorTickLength(scale);
            Point center = new Point(scale.ActualWidth * scale.Center.X, scale.ActualHeight * scale.Center.Y);
            double outerRadius = Math.Min(scale.ActualWidth, scale.ActualHeight) / 2 * Convert.ToDouble(scale.Radius);
            double innerRadius = outerRadius - outerRadius * Convert.ToDouble(scale.ScaleThickness);

            double startAngleInRadians = Scale.GetRadians(scale.StartAngle);
            double endAngleInRadians = Scale.GetRadians(scale.StartAngle) + Scale.GetRadians(scale.SweepAngle);
            double angle = Graphics.ValueToPixelPosition(startAngleInRadians, endAngleInRadians, scale.InternalScaleMinimum, scale.InternalScaleMaximum, value);

            double halfExtent = Math.Abs(Math.Cos(angle)) * labelSize.Width / 2 + Math.Abs(Math.Sin(angle)) * labelSize.Height / 2;

            double radius;
            if (LabelPlacement == PlacementTypes.Outside)
                radius = outerRadius + tickLength + LabelGap + halfExtent;
            else if (LabelPlacement == PlacementTypes.Inside)
                radius = innerRadius - tickLength - LabelGap - halfExtent;
            else
                radius = Math.Min(innerRadius, (outerRadius + innerRadius) / 2 - tickLength / 2) - LabelGap - halfExtent;

            double x = radius * Math.Cos(angle) + center.X;
            double y = radius * Math.Sin(angle) + center.Y;

            return new Point(x - labelSize.Width / 2, y - labelSize.Height / 2);
        }

        #endregion
    }
}
