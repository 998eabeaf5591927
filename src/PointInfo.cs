namespace Visifire.Gauges
{
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;

    /// <summary>
    /// Internal structure to hold point and angle
    /// </summary>
    internal struct PointInfo
    {
        /// <summary>
        /// A struct, so copies taken from a list are independent and editing one leaves the list
        /// entry unchanged.
        /// </summary>
        public Point Point { get; set; }

        public double Angle { get; set; }
    }
}
