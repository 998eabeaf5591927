using Windows.UI.Xaml;

namespace Visifire.Gauges.Commons
{
    /// <summary>
    /// Template helpers for the gauge's controls.
    /// </summary>
    public static class HelperMethods
    {
        /// <summary>
        /// The element named name in the applied template of root, or null (template parts are
        /// optional).
        /// </summary>
        public static DependencyObject FindElement(FrameworkElement root, string name)
        {
            VisifireElement element = root as VisifireElement;

            return element != null ? element.GetTemplatePart(name) : null;
        }
    }
}
