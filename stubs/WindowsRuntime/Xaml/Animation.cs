// Stand-in for the Windows Runtime, written for this project: storyboards and animations. No time
// passes: Begin() sets every animated property to its end value and raises Completed at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Windows.Foundation;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Media.Animation
{
    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) { return new KeyTime { TimeSpan = timeSpan }; }
    }

    public class Timeline : DependencyObject
    {
        /// <summary>
        /// BeginTime and SpeedRatio are stored but never read by Begin, unlike UWP, where BeginTime
        /// delays the start and SpeedRatio scales how fast the timeline plays.
        /// </summary>
        public static readonly DependencyProperty BeginTimeProperty = DependencyProperty.Register("BeginTime", typeof(TimeSpan?), typeof(Timeline), new PropertyMetadata(TimeSpan.Zero));
        public static readonly DependencyProperty SpeedRatioProperty = DependencyProperty.Register("SpeedRatio", typeof(double), typeof(Timeline), new PropertyMetadata(1.0));

        protected Timeline() { }

        public TimeSpan? BeginTime { get { return (TimeSpan?)GetValue(BeginTimeProperty); } set { SetValue(BeginTimeProperty, value); } }
        public double SpeedRatio { get { return (double)GetValue(SpeedRatioProperty); } set { SetValue(SpeedRatioProperty, value); } }

        public event EventHandler<object> Completed;

        internal DependencyObject Target;

        /// <summary>Sets the target property to the end value (target and path from this timeline or its storyboard).</summary>
        internal virtual void ApplyEnd(DependencyObject inheritedTarget, string inheritedPath) { }

        internal void RaiseCompleted()
        {
            EventHandler<object> h = Completed;
            if (h != null) h(this, null);
        }

        internal void SetEnd(DependencyObject inheritedTarget, string inheritedPath, object value)
        {
            DependencyObject target = Target ?? inheritedTarget;
            string path = Storyboard.GetTargetProperty(this) ?? inheritedPath;
            if (target == null || string.IsNullOrEmpty(path)) return;
            PropertyPathResolver.Set(target, path, value);
        }
    }

    public sealed class TimelineCollection : Collection<Timeline> { }

    public sealed class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(string), typeof(Storyboard), null);

        public Storyboard() { Children = new TimelineCollection(); }

        public TimelineCollection Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.Target = target; }
        public static void SetTargetProperty(Timeline element, string path) { element.SetValue(TargetPropertyProperty, path); }
        public static string GetTargetProperty(Timeline element) { return (string)element.GetValue(TargetPropertyProperty); }

        /// <summary>Sets each child's target property to its end value, then raises the children's and this Completed.</summary>
        public void Begin()
        {
            // End values are written with SetValue as local values and stay after Stop, whereas in
            // UWP an animated value sits over the local value, which shows again once the
            // storyboard is stopped.
            ApplyEnd(null, null);
            RaiseAllCompleted();
        }

        /// <summary>Nothing runs, so nothing stops; no event is raised.</summary>
        public void Stop() { }

        internal override void ApplyEnd(DependencyObject inheritedTarget, string inheritedPath)
        {
            DependencyObject target = Target ?? inheritedTarget;
            string path = GetTargetProperty(this) ?? inheritedPath;
            foreach (Timeline t in new List<Timeline>(Children)) t.ApplyEnd(target, path);
        }

        void RaiseAllCompleted()
        {
            foreach (Timeline t in new List<Timeline>(Children)) t.RaiseCompleted();
            RaiseCompleted();
        }
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DoubleKeyFrame), null);
        public static readonly DependencyProperty KeyTimeProperty = DependencyProperty.Register("KeyTime", typeof(KeyTime), typeof(DoubleKeyFrame), null);
        protected DoubleKeyFrame() { }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public KeyTime KeyTime { get { return (KeyTime)GetValue(KeyTimeProperty); } set { SetValue(KeyTimeProperty, value); } }
    }

    public sealed class LinearDoubleKeyFrame : DoubleKeyFrame { public LinearDoubleKeyFrame() { } }

    public sealed class DoubleKeyFrameCollection : Collection<DoubleKeyFrame> { }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        /// <summary>
        /// Not read here: the end value is applied either way, whereas UWP does not run a dependent
        /// animation unless this is true.
        /// </summary>
        public static readonly DependencyProperty EnableDependentAnimationProperty = DependencyProperty.Register("EnableDependentAnimation", typeof(bool), typeof(DoubleAnimationUsingKeyFrames), null);

        public DoubleAnimationUsingKeyFrames() { KeyFrames = new DoubleKeyFrameCollection(); }

        public DoubleKeyFrameCollection KeyFrames { get; private set; }
        public bool EnableDependentAnimation { get { return (bool)GetValue(EnableDependentAnimationProperty); } set { SetValue(EnableDependentAnimationProperty, value); } }

        /// <summary>The end value is the key frame with the latest KeyTime (the later one on a tie).</summary>
        internal override void ApplyEnd(DependencyObject inheritedTarget, string inheritedPath)
        {
            DoubleKeyFrame last = null;
            foreach (DoubleKeyFrame f in KeyFrames)
                if (f != null && (last == null || f.KeyTime.TimeSpan >= last.KeyTime.TimeSpan)) last = f;
            if (last != null) SetEnd(inheritedTarget, inheritedPath, last.Value);
        }
    }

    public abstract class PointKeyFrame : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(Point), typeof(PointKeyFrame), null);
        public static readonly DependencyProperty KeyTimeProperty = DependencyProperty.Register("KeyTime", typeof(KeyTime), typeof(PointKeyFrame), null);
        protected PointKeyFrame() { }
        public Point Value { get { return (Point)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public KeyTime KeyTime { get { return (KeyTime)GetValue(KeyTimeProperty); } set { SetValue(KeyTimeProperty, value); } }
    }

    public sealed class LinearPointKeyFrame : PointKeyFrame { public LinearPointKeyFrame() { } }

    public sealed class PointKeyFrameCollection : Collection<PointKeyFrame> { }

    public sealed class PointAnimationUsingKeyFrames : Timeline
    {
        public static readonly DependencyProperty EnableDependentAnimationProperty = DependencyProperty.Register("EnableDependentAnimation", typeof(bool), typeof(PointAnimationUsingKeyFrames), null);

        public PointAnimationUsingKeyFrames() { KeyFrames = new PointKeyFrameCollection(); }

        public PointKeyFrameCollection KeyFrames { get; private set; }
        public bool EnableDependentAnimation { get { return (bool)GetValue(EnableDependentAnimationProperty); } set { SetValue(EnableDependentAnimationProperty, value); } }

        internal override void ApplyEnd(DependencyObject inheritedTarget, string inheritedPath)
        {
            PointKeyFrame last = null;
            foreach (PointKeyFrame f in KeyFrames)
                if (f != null && (last == null || f.KeyTime.TimeSpan >= last.KeyTime.TimeSpan)) last = f;
            if (last != null) SetEnd(inheritedTarget, inheritedPath, last.Value);
        }
    }

    /// <summary>
    /// Stand-in: resolves an animation's property path on its target. The path is "Name" (a dependency
    /// property of that name, else a CLR property) or "(Owner.Name)".
    /// </summary>
    internal static class PropertyPathResolver
    {
        internal static void Set(DependencyObject target, string path, object value)
        {
            object holder;
            DependencyProperty dp;
            PropertyInfo pi;
            if (!Resolve(target, path, out holder, out dp, out pi))
                throw new InvalidOperationException("Cannot resolve property path '" + path + "' on " + target.GetType().Name);
            if (dp != null) ((DependencyObject)holder).SetValue(dp, DependencyObject.Coerce(value, dp.PropertyType));
            else pi.SetValue(holder, DependencyObject.Coerce(value, pi.PropertyType));
        }

        static bool Resolve(object target, string path, out object holder, out DependencyProperty dp, out PropertyInfo pi)
        {
            holder = target;
            // The whole path is resolved as one step on the target, whereas UWP also follows
            // chained steps such as (UIElement.RenderTransform).(CompositeTransform.TranslateX).
            return ResolveStep(holder, path.Trim(), out dp, out pi);
        }

        static bool ResolveStep(object holder, string step, out DependencyProperty dp, out PropertyInfo pi)
        {
            dp = null; pi = null;
            string name = step;
            Type owner = null;
            if (step.StartsWith("(") && step.EndsWith(")"))
            {
                string inner = step.Substring(1, step.Length - 2).Trim();
                int dot = inner.LastIndexOf('.');
                if (dot > 0)
                {
                    owner = XamlReader.FindTypeByName(inner.Substring(0, dot).Trim());
                    name = inner.Substring(dot + 1).Trim();
                }
                else name = inner;
            }
            if (holder is DependencyObject)
                dp = DependencyProperty.FromName(owner != null && !owner.IsInstanceOfType(holder) ? owner : holder.GetType(), name);
            if (dp == null) pi = holder.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return dp != null || pi != null;
        }
    }
}
