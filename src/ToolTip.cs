using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Popups;
using Visifire.Gauges.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    ///  Gets / Sets tool tip
    /// </summary>
    public class ToolTip : VisifireElement
    {
        /// <summary>
        ///  Represents Visifire ToolTip CornerRadius DependancyProperty
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ToolTip), null);

        /// <summary>
        ///  Represents Visifire ToolTip FontColor DependancyProperty
        /// </summary>
        public static readonly DependencyProperty FontColorProperty = DependencyProperty.Register("FontColor", typeof(Brush), typeof(ToolTip), null);

        /// <summary>
        ///  Represents Visifire ToolTip Enabled DependancyProperty
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register(
            "Enabled", typeof(object), typeof(ToolTip), new PropertyMetadata(null, OnEnabledPropertyChanged));

        /// <summary>
        ///  Represents Visifire ToolTip Text DependancyProperty
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ToolTip), new PropertyMetadata(string.Empty, OnTextPropertyChanged));

        internal Border _borderElement;
        private TextBlock _toolTipTextBlock;

        /// <summary>
        ///  Initialize the ToolTip instance
        /// </summary>
        public ToolTip()            
        {
            // Assigned through the property so the initial value gets the same multiline
            // formatting as later ones.
            Text = "";
            DefaultStyleKey = typeof(ToolTip);                        
        }
      
        /// <summary>
        ///  Template apply event handler
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Either template part may be absent, so every later use of these fields checks for
            // null first.
            _borderElement = GetTemplateChild("ToolTipBorder") as Border;
            _toolTipTextBlock = GetTemplateChild("ToolTipTextBlock") as TextBlock;   
            
            // Line height is 1.4 times the font size, truncated to a whole number: a font size of
            // 15 gives 21.
            if (_toolTipTextBlock != null)
                _toolTipTextBlock.LineHeight = (int)(_toolTipTextBlock.FontSize * 1.4);
                      
            // The tooltip starts collapsed, and only Show makes it visible.
            Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }

        /// <summary>
        /// If set to true, displays a tool tip when hovering over the Gauge DataPoints
        /// </summary>
        public object Enabled
        { 
            get 
            { 
                // An unset value inherits the gauge's ToolTipEnabled, and with no gauge attached
                // the tooltip counts as enabled.
                if (GetValue(EnabledProperty) == null)
                {
                    if( Gauge != null )
                        return Gauge.ToolTipEnabled;

                    return true;
                }
                return GetValue(EnabledProperty);
            } 
            set
            {
                SetValue(EnabledProperty, value);
            } 
        }

        /// <summary>
        /// ToolTip default text
        /// </summary>
        public string Text
        {
            get
            {
                // Never returns null, so callers can compare the result with string.Empty.
                if (GetValue(TextProperty) != null)
                    return (string)GetValue(TextProperty);
                return "";
            }
            set
            {
                // The stored value is always the formatted text, not the text as assigned.
                SetValue(TextProperty, Helper.GetFormattedMultilineText(value));
            }
        }

        /// <summary>
        /// ToolTip Corner radius 
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }


        /// <summary>
        /// Font Color of ToolTip content
        /// </summary>
        public Brush FontColor
        {
            get { return (Brush)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }

        private static void OnEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolTip t = d as ToolTip;

            if (t._borderElement != null)
            {
                // When enabled, the border is shown again and the tooltip's own visibility, which
                // Show and Hide set, decides whether it appears; when disabled, only the border is
                // collapsed. A cleared value inherits through the Enabled getter, and text is
                // converted, as in Show.
                if (Convert.ToBoolean(t.Enabled))
                    t._borderElement.Visibility = Windows.UI.Xaml.Visibility.Visible;
                else
                    t._borderElement.Visibility = Windows.UI.Xaml.Visibility.Collapsed;               
            }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolTip t = d as ToolTip;

            if (t._toolTipTextBlock != null)
                t._toolTipTextBlock.Text = (string)e.NewValue;           
          
            if (t.Gauge != null)
            {
                // Width follows the gauge's size at the moment the text changes, and the text
                // block keeps 4 units less: a gauge 300 wide gives 300 and 296.
                t.MaxWidth = t.Gauge.ActualWidth;
                if (t._toolTipTextBlock != null)
                    t._toolTipTextBlock.MaxWidth = t.Gauge.ActualWidth - 4;
            }                
        }

        internal void Show()
        {
            // Enabled holds an object, so it is converted to bool before it is tested.
            if(Convert.ToBoolean(Enabled))
            {
                // With no text the tooltip is hidden rather than shown as an empty box.
                if (Text == string.Empty)
                {
                    Hide();
                    return;
                }

                Visibility = Windows.UI.Xaml.Visibility.Visible;
            }
            else
            {
                Hide();
            }           
        }

        internal void Hide()
        {            
            Visibility = Windows.UI.Xaml.Visibility.Collapsed;
        }
    }
}
