/*
 * Shows a text label centred inside the indicator, with no scale involved. OnApplyTemplate looks
 * up the template's border and text block, subscribes to size changes and runs the layout once.
 * Each layout pass, whether from the template or from a resize, follows the same chain:
 * UpdateIndicatorLayout drops any scale, SetIndicatorPosition parses the tooltip text, and
 * UpdateLabelPosition fills, sizes, colours and centres the label. Nothing happens to the label
 * until both template parts have been found.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Visifire.Gauges.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// An indicator that needs no scale: it shows its label (by default its Value, formatted plainly)
    /// centred in itself, sized from its own size.
    /// </summary>
    [TemplatePart(Name = LabelCanvasName, Type = typeof(Canvas))]
    [TemplatePart(Name = LabelBorderName, Type = typeof(Border))]
    [TemplatePart(Name = LabelTextBlockName, Type = typeof(TextBlock))]
    public class StateIndicator : Indicator
    {
        #region Public Methods

        public StateIndicator()
        {
            DefaultStyleKey = typeof(StateIndicator);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _labelBorder = GetTemplateChild(LabelBorderName) as Border;
            _labelTextBlock = GetTemplateChild(LabelTextBlockName) as TextBlock;

            // Removing the handler before adding it keeps a re-applied template from attaching it
            // twice, which would run the layout twice on every resize.
            this.SizeChanged -= StateIndicator_SizeChanged;
            this.SizeChanged += StateIndicator_SizeChanged;

            // Template parts exist only from here on, so any layout call made earlier returned at
            // the null check in UpdateLabelPosition.
            UpdateIndicatorLayout();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The label's default font size and its centre follow the indicator's size.
        /// </summary>
        private void StateIndicator_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateIndicatorLayout();
        }

        #endregion

        #region Implementation of Abstract Methods

        internal override void UpdateIndicatorLayout()
        {
            // No scale binds a state indicator, not even through ScaleName.
            Scale = null;

            SetIndicatorPosition();
        }

        internal override void SetIndicatorPosition()
        {
            // The tooltip text is parsed again on every layout pass, including each resize.
            _parsedToolTipText = TextParser(ToolTipText);

            UpdateLabelPosition();
        }

        /// <summary>
        /// Shows the parsed LabelText, measured and centred in the indicator.
        /// </summary>
        internal override void UpdateLabelPosition()
        {
            if (_labelBorder == null || _labelTextBlock == null)
                return;

            // A disabled label is collapsed but keeps its last text.
            if (!LabelEnabled)
            {
                _labelBorder.Visibility = Visibility.Collapsed;
                return;
            }

            _labelBorder.Visibility = Visibility.Visible;
            _labelTextBlock.Text = TextParser(LabelText);
            _labelTextBlock.FontSize = GetDefaultFontSize();
            UpdateLabelFontColor(LabelFontColor);

            // An unbounded measure gives each element its natural DesiredSize, which the centring
            // below depends on.
            _labelTextBlock.Measure(new Size(Double.MaxValue, Double.MaxValue));
            _labelBorder.Measure(new Size(Double.MaxValue, Double.MaxValue));

            // For example, an indicator 200 wide with a border 60 wide gives Left 70. A border
            // wider than the indicator gets a negative offset and overhangs both sides equally.
            Canvas.SetLeft(_labelBorder, (ActualWidth - _labelBorder.DesiredSize.Width) / 2);
            Canvas.SetTop(_labelBorder, (ActualHeight - _labelBorder.DesiredSize.Height) / 2);
        }

        internal override void UpdateLabelFontColor(Brush fontColor)
        {
            if (_labelTextBlock != null)
            {
                // With no colour given, the automatic colour uses the gauge background (null when
                // there is no gauge) and the label background.
                if (fontColor != null)
                    _labelTextBlock.Foreground = fontColor;
                else
                    _labelTextBlock.Foreground = Indicator.GetAutoFontColor((Gauge != null) ? Gauge.Background : null, LabelBackground, LabelFontColor);
            }
        }

        #endregion

        #region Fields

        private const string LabelCanvasName = "LabelCanvas";
        private const string LabelBorderName = "LabelBorder";
        private const string LabelTextBlockName = "LabelTextBlock";

        private Border _labelBorder;
        private TextBlock _labelTextBlock;

        #endregion
    }
}
