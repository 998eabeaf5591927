using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Visifire.Gauges.Commons
{
    /// <summary>
    /// Base class of the gauge's elements (scales, ticks, indicators, ranges, tooltip) and of the gauge
    /// itself: the owning gauge, the tooltip text and links.
    /// </summary>
    public class VisifireElement : Control
    {
        #region Constructor

        /// <summary>
        /// Elements, and the gauge itself, show the gauge's tooltip while the pointer moves over
        /// them. The tooltip does not.
        /// </summary>
        public VisifireElement()
        {
            if (!(this is Visifire.Gauges.ToolTip))
            {
                PointerMoved += Element_PointerMoved;
                PointerExited += Element_PointerExited;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The gauge this element belongs to; set by the gauge when the element is attached.
        /// </summary>
        public Gauge Gauge { get; internal set; }

        /// <summary>
        /// Tooltip text. Null shows no tooltip; the default, an empty string, lets an element show
        /// its default text.
        /// </summary>
        public virtual string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(VisifireElement), new PropertyMetadata(string.Empty, OnToolTipTextChanged));

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the parsed text; the base turns "\n" escapes into line breaks.
        /// </summary>
        public virtual string TextParser(string unParsed)
        {
            return Helper.GetFormattedMultilineText(unParsed);
        }

        /// <summary>
        /// Returns the text the tooltip shows for the given tooltip text.
        /// </summary>
        public virtual string ParseToolTipText(string unParsed)
        {
            return TextParser(unParsed);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called when ToolTipText changes; nothing to do in the base.
        /// </summary>
        internal virtual void OnToolTipTextPropertyChanged(string newValue)
        {
        }

        /// <summary>
        /// Opens href when the pointer is released over the element. Every target opens the address
        /// with the system launcher.
        /// </summary>
        internal void AttachHref(FrameworkElement element, string href, HrefTargets target)
        {
            DetachHref(element, href, target);

            if (String.IsNullOrEmpty(href))
                return;

            PointerEventHandler handler = async (sender, e) =>
            {
                await Windows.System.Launcher.LaunchUriAsync(new Uri(href));
            };

            element.PointerReleased += handler;
            _hrefHandlers[element] = handler;
        }

        /// <summary>
        /// Removes the link that AttachHref set on the element, whatever its address and target.
        /// </summary>
        internal void DetachHref(FrameworkElement element, string href, HrefTargets target)
        {
            PointerEventHandler handler;

            if (_hrefHandlers.TryGetValue(element, out handler))
            {
                element.PointerReleased -= handler;
                _hrefHandlers.Remove(element);
            }
        }

        /// <summary>
        /// The named element of the applied template, or null (used by HelperMethods.FindElement).
        /// </summary>
        internal DependencyObject GetTemplatePart(string name)
        {
            return GetTemplateChild(name);
        }

        #endregion

        #region Private Methods

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as VisifireElement).OnToolTipTextPropertyChanged((string)e.NewValue);
        }

        /// <summary>
        /// Shows the gauge's tooltip with this element's text. A gauge's own text suppresses the
        /// elements' texts (they read as null), so the two never compete.
        /// </summary>
        private void Element_PointerMoved(object sender, PointerRoutedEventArgs e)
        {
            Gauge gauge = (this as Gauge) ?? Gauge;

            if (gauge == null || gauge._toolTip == null || ToolTipText == null)
                return;

            string text = ParseToolTipText(ToolTipText);

            if (String.IsNullOrEmpty(text))
                return;

            gauge._toolTip.Text = text;
            gauge._toolTip.Show();
            gauge.UpdateToolTipPosition(sender, e);
        }

        private void Element_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            Gauge gauge = (this as Gauge) ?? Gauge;

            if (gauge != null && gauge._toolTip != null)
                gauge._toolTip.Hide();
        }

        #endregion

        #region Fields

        /// <summary>
        /// The release handler AttachHref set on each element.
        /// </summary>
        private Dictionary<FrameworkElement, PointerEventHandler> _hrefHandlers = new Dictionary<FrameworkElement, PointerEventHandler>();

        #endregion
    }
}
