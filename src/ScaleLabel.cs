/*
 * A templated control that shows a text value and holds a reference to a ScaleLabels owner, both
 * stored as dependency properties, and keeps the template's named TextBlock once the template is
 * applied.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Visifire.Gauges
{
    [TemplatePart(Name = ScaleLabelTextBlockName, Type = typeof(TextBlock))]
    public class ScaleLabel : Control
    {
        private const string ScaleLabelTextBlockName = "ScaleLabelTextBlock";
        private TextBlock _scaleLabelTextBlock;
        public ScaleLabel()
            : base()
        {
            // Makes the framework find this control's default template through the style keyed by
            // this type.
            base.DefaultStyleKey = typeof(ScaleLabel);
        }

        /// <summary>
        /// Registered with null metadata, so it has no default beyond null and no change callback;
        /// setting Text never touches the cached TextBlock.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ScaleLabel), null);

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as cast leaves the field null when the template lacks this name or the element
            // is not a TextBlock.
            _scaleLabelTextBlock = GetTemplateChild(ScaleLabelTextBlockName) as TextBlock;
        }
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Like Text, this has no change callback.
        /// </summary>
        public static readonly DependencyProperty ParentProperty =
            DependencyProperty.Register("Parent", typeof(ScaleLabels), typeof(ScaleLabel), null);

        public ScaleLabels Parent
        {
            get
            {
                return (ScaleLabels)GetValue(ParentProperty);
            }
            set
            {
                SetValue(ParentProperty, value);
            }
        }
    }
}
