using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Visifire.Gauges.Commons
{
    /// <summary>
    /// Builds key-frame animations on an indicator's storyboard. Times are in seconds: an animation
    /// starts at beginTime and its key frames are placed at fractions of the span from beginTime to
    /// endTime. The caller stops, clears and begins the storyboard.
    /// </summary>
    public static class AnimationHelper
    {
        #region Public Methods

        /// <summary>
        /// Fades the target's Opacity from fromOpacity to toOpacity.
        /// </summary>
        public static void ApplyOpacityAnimation(UIElement target, FrameworkElement parent, Storyboard storyboard, double beginTime, double endTime, double fromOpacity, double toOpacity)
        {
            DoubleAnimationUsingKeyFrames animation = CreateDoubleAnimation(target, "Opacity", beginTime, endTime, new double[] { 0, 1 }, new double[] { fromOpacity, toOpacity });
            storyboard.Children.Add(animation);
        }

        /// <summary>
        /// Animates a double property (e.g. "(Canvas.Left)") through values at the time fractions.
        /// </summary>
        public static void ApplyPropertyAnimation(DependencyObject target, string property, FrameworkElement parent, Storyboard storyboard, double beginTime, double endTime, double[] timeFractions, double[] values)
        {
            storyboard.Children.Add(CreateDoubleAnimation(target, property, beginTime, endTime, timeFractions, values));
        }

        /// <summary>
        /// Animates up to three double properties together over the same time fractions; an empty
        /// property name (or null values) is skipped. "(RotateTransform.Angle)" animates the angle of
        /// the target's RotateTransform.
        /// </summary>
        public static void ApplyPropertyAnimation(DependencyObject target, string property1, string property2, string property3, FrameworkElement parent, Storyboard storyboard, double beginTime, double endTime, DoubleCollection timeFractions, DoubleCollection values1, DoubleCollection values2, DoubleCollection values3)
        {
            string[] properties = { property1, property2, property3 };
            DoubleCollection[] valueLists = { values1, values2, values3 };

            for (int i = 0; i < properties.Length; i++)
            {
                if (String.IsNullOrEmpty(properties[i]) || valueLists[i] == null)
                    continue;

                double[] fractions = new double[timeFractions.Count];
                double[] values = new double[timeFractions.Count];

                for (int j = 0; j < timeFractions.Count; j++)
                {
                    fractions[j] = timeFractions[j];
                    values[j] = valueLists[i][j];
                }

                DependencyObject animationTarget = target;

                if (properties[i] == "(RotateTransform.Angle)")
                    animationTarget = (target as UIElement).RenderTransform;

                storyboard.Children.Add(CreateDoubleAnimation(animationTarget, properties[i], beginTime, endTime, fractions, values));
            }
        }

        /// <summary>
        /// Animates a Point property ("StartPoint" of a PathFigure, "Point" of a segment) through
        /// values at the time fractions. Callers pass no splines (null): the frames are linear.
        /// </summary>
        public static void ApplyPointAnimation(DependencyObject target, string property, FrameworkElement parent, Storyboard storyboard, double beginTime, double endTime, double[] timeFractions, Point[] values, double[] splines, double speedRatio)
        {
            PointAnimationUsingKeyFrames animation = CreatePointAnimation(target, property, beginTime, endTime, timeFractions, values);
            animation.SpeedRatio = speedRatio;
            storyboard.Children.Add(animation);
        }

        /// <summary>
        /// Moves the end point of a path segment along the circle of radius around center, from
        /// fromAngle to toAngle (radians, clockwise on screen), one key frame per degree.
        /// </summary>
        public static void CreatePathSegmentAnimation(FrameworkElement parent, Storyboard storyboard, PathSegment segment, double beginTime, double endTime, Point center, double radius, double fromAngle, double toAngle)
        {
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(toAngle - fromAngle) * 180 / Math.PI));

            double[] timeFractions = new double[steps + 1];
            Point[] points = new Point[steps + 1];

            for (int i = 0; i <= steps; i++)
            {
                double angle = fromAngle + (toAngle - fromAngle) * i / steps;

                timeFractions[i] = (double)i / steps;
                points[i] = new Point(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
            }

            storyboard.Children.Add(CreatePointAnimation(segment, "Point", beginTime, endTime, timeFractions, points));
        }

        /// <summary>
        /// Turns the needle's RotateTransform (shared with the cap) from fromAngle to toAngle
        /// (degrees) over duration seconds; a zero duration sets the angle at once.
        /// </summary>
        public static void ApplyAnimation4Needle(FrameworkElement parent, FrameworkElement needle, Storyboard storyboard, double fromAngle, double toAngle, double duration, double speedRatio)
        {
            DoubleAnimationUsingKeyFrames animation = CreateDoubleAnimation(needle.RenderTransform, "(RotateTransform.Angle)", 0, duration, new double[] { 0, 1 }, new double[] { fromAngle, toAngle });
            animation.SpeedRatio = speedRatio;
            storyboard.Children.Add(animation);
        }

        #endregion

        #region Private Methods

        private static DoubleAnimationUsingKeyFrames CreateDoubleAnimation(DependencyObject target, string property, double beginTime, double endTime, double[] timeFractions, double[] values)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            animation.BeginTime = TimeSpan.FromSeconds(beginTime);
            animation.EnableDependentAnimation = true;

            for (int i = 0; i < timeFractions.Length; i++)
            {
                LinearDoubleKeyFrame frame = new LinearDoubleKeyFrame();
                frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(timeFractions[i] * (endTime - beginTime)));
                frame.Value = values[i];
                animation.KeyFrames.Add(frame);
            }

            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, property);

            return animation;
        }

        private static PointAnimationUsingKeyFrames CreatePointAnimation(DependencyObject target, string property, double beginTime, double endTime, double[] timeFractions, Point[] values)
        {
            PointAnimationUsingKeyFrames animation = new PointAnimationUsingKeyFrames();
            animation.BeginTime = TimeSpan.FromSeconds(beginTime);
            animation.EnableDependentAnimation = true;

            for (int i = 0; i < timeFractions.Length; i++)
            {
                LinearPointKeyFrame frame = new LinearPointKeyFrame();
                frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(timeFractions[i] * (endTime - beginTime)));
                frame.Value = values[i];
                animation.KeyFrames.Add(frame);
            }

            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, property);

            return animation;
        }

        #endregion
    }
}
