using System;

namespace Visifire.Gauges
{
    /// <summary>
    /// Works out the minimum, maximum and interval of a scale. Scale.UpdateScaleManager builds one
    /// for the main scale (isMainScale true) and a second one over a single major interval, whose
    /// Interval becomes the minor-tick step (isMainScale false).
    /// </summary>
    internal class ScaleManager
    {
        #region Data Members

        private readonly bool _logarithmic;
        private readonly double _logarithmBase;
        private readonly bool _isMainScale;

        #endregion

        #region Public Properties

        /// <summary>
        /// The interval. A positive value set before Calculate is kept; otherwise Calculate picks
        /// one. On a logarithmic main scale it is in exponent units.
        /// </summary>
        public double Interval { get; set; }

        /// <summary>
        /// Set in actual values; after Calculate on a logarithmic main scale it reads as the
        /// exponent (for example 1000 in base 10 reads as 3).
        /// </summary>
        public double ScaleMaximumValue { get; set; }

        /// <summary>
        /// Set in actual values; after Calculate on a logarithmic main scale it reads as the
        /// exponent (for example 1 reads as 0).
        /// </summary>
        public double ScaleMinimumValue { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The representation does not change the result: linear and circular scales get the same
        /// steps.
        /// </summary>
        public ScaleManager(double minValue, double maxValue, ScaleRepresentations representation, bool logarithmic, double logarithmBase, bool isMainScale)
        {
            ScaleMinimumValue = minValue;
            ScaleMaximumValue = maxValue;
            Interval = double.NaN;
            _logarithmic = logarithmic;
            _logarithmBase = logarithmBase;
            _isMainScale = isMainScale;
        }

        /// <summary>
        /// Main linear scale: minimum and maximum are kept and a missing interval becomes a step of
        /// 1, 2 or 5 times a power of ten giving at most 10 intervals. Main logarithmic scale:
        /// minimum and maximum become exponents and a missing interval is a whole number of
        /// decades. The minor-tick pass is always linear over the range it is given, aiming at 5
        /// steps on a linear scale and 10 inside a decade (1, 2, ... 9 in base 10).
        /// </summary>
        public void Calculate()
        {
            double min = ScaleMinimumValue;
            double max = ScaleMaximumValue;

            if (_logarithmic && _isMainScale)
            {
                if (min <= 0 || max <= 0)
                    throw new ArgumentException("Minimum and Maximum of a logarithmic scale must be greater than 0.");

                min = GetExponent(min);
                max = GetExponent(max);
            }

            ScaleMinimumValue = min;
            ScaleMaximumValue = max;

            if (Interval > 0)
                return;

            double range = Math.Abs(max - min);

            if (_logarithmic && _isMainScale)
                Interval = Math.Max(1, Math.Ceiling(GetNiceInterval(range, 10)));
            else
                Interval = GetNiceInterval(range, (_isMainScale || _logarithmic) ? 10 : 5);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Logarithm in the scale's base, snapped to a whole number when it is one up to rounding
        /// (Math.Log(1000, 10) gives 2.9999999999999996, which would drop the last decade).
        /// </summary>
        private double GetExponent(double value)
        {
            double exponent = Math.Log(value, _logarithmBase);
            double rounded = Math.Round(exponent);
            return Math.Abs(exponent - rounded) < 1e-9 ? rounded : exponent;
        }

        /// <summary>
        /// The smallest step of 1, 2 or 5 times a power of ten that cuts the range into at most
        /// maxCount pieces. A larger candidate that divides the range exactly is preferred, so the
        /// last tick lands on the maximum. For example 100 gives 10 and 7 gives 1.
        /// </summary>
        private static double GetNiceInterval(double range, int maxCount)
        {
            if (range <= 0 || double.IsNaN(range) || double.IsInfinity(range))
                return 1;

            double rawInterval = range / maxCount;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rawInterval)));
            double[] multipliers = { 1, 2, 5, 10, 20, 50 };

            double first = double.NaN;
            foreach (double multiplier in multipliers)
            {
                double candidate = multiplier * magnitude;
                if (candidate < rawInterval * (1 - 1e-9))
                    continue;

                if (double.IsNaN(first))
                    first = candidate;

                double pieces = range / candidate;
                if (Math.Abs(pieces - Math.Round(pieces)) < 1e-9 * Math.Max(1, pieces))
                    return candidate;
            }

            return first;
        }

        #endregion
    }
}
