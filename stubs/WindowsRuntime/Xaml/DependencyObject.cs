// Stand-in for the Windows Runtime, written for this project: the dependency-property system
// (DependencyObject, DependencyProperty, metadata, change notification) and data binding.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property; OldValue = oldValue; NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public sealed class DependencyProperty
    {
        static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> _registry = new Dictionary<Type, Dictionary<string, DependencyProperty>>();

        DependencyProperty() { }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal bool IsAttached { get; private set; }
        /// <summary>Stand-in: a change of this property on an element in the window re-lays the window out.</summary>
        internal bool AffectsLayout { get; set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Add(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(name, propertyType, ownerType, defaultMetadata, true);
        }

        static DependencyProperty Add(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = metadata, IsAttached = attached };
            lock (_registry)
            {
                Dictionary<string, DependencyProperty> byName;
                if (!_registry.TryGetValue(ownerType, out byName))
                    _registry[ownerType] = byName = new Dictionary<string, DependencyProperty>();
                byName[name] = dp;
            }
            return dp;
        }

        object _default;
        bool _defaultKnown;

        /// <summary>The metadata's default (a number converted to the property's number type), else default(T) / null.</summary>
        internal object GetDefaultValue()
        {
            if (!_defaultKnown)
            {
                object d = Metadata != null ? Metadata.DefaultValue : null;
                _default = d != null ? DependencyObject.CoerceNumber(d, PropertyType) : (PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null);
                _defaultKnown = true;
            }
            return _default;
        }

        /// <summary>Stand-in lookup: the property of that name on the type or its nearest base type.</summary>
        internal static DependencyProperty FromName(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (_registry)
                {
                    Dictionary<string, DependencyProperty> byName;
                    DependencyProperty dp;
                    if (_registry.TryGetValue(t, out byName) && byName.TryGetValue(name, out dp)) return dp;
                }
            }
            return null;
        }

        public override string ToString() { return OwnerType.Name + "." + Name; }
    }

    public class DependencyObject
    {
        static Windows.UI.Core.CoreDispatcher _dispatcher;

        readonly Dictionary<DependencyProperty, object> _local = new Dictionary<DependencyProperty, object>();
        Dictionary<DependencyProperty, object> _styleValues;
        Dictionary<DependencyProperty, List<Action>> _listeners;
        /// <summary>Stand-in: the binding now set on each property (a later SetBinding replaces the earlier one).</summary>
        internal Dictionary<DependencyProperty, object> Bindings;

        /// <summary>
        /// Every object in this stub shares one dispatcher, created on first use, unlike the
        /// Windows Runtime, where it is the dispatcher of the thread that created the object.
        /// </summary>
        public Windows.UI.Core.CoreDispatcher Dispatcher
        {
            get { return _dispatcher ?? (_dispatcher = new Windows.UI.Core.CoreDispatcher()); }
        }

        /// <summary>
        /// This stub checks only a local value, then a style value, then the default, unlike the
        /// Windows Runtime, which also weighs animated, templated and inherited values.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object v;
            if (_local.TryGetValue(dp, out v)) return v;
            if (_styleValues != null && _styleValues.TryGetValue(dp, out v)) return v;
            return dp.GetDefaultValue();
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            _local[dp] = CoerceNumber(value, dp.PropertyType);
            Changed(dp, old);
        }

        /// <summary>Stand-in: a boxed number of another numeric type (e.g. an int for a double property) is converted.</summary>
        internal static object CoerceNumber(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsPrimitive && t != typeof(bool) && value.GetType().IsPrimitive && !(value is bool))
                return Convert.ChangeType(value, t, global::System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>Stand-in: replaces the values that come from a style (a local value still wins).</summary>
        internal void SetStyleValues(Dictionary<DependencyProperty, object> values)
        {
            var all = new HashSet<DependencyProperty>();
            if (_styleValues != null) all.UnionWith(_styleValues.Keys);
            if (values != null) all.UnionWith(values.Keys);
            var olds = new Dictionary<DependencyProperty, object>();
            foreach (var dp in all) olds[dp] = GetValue(dp);
            _styleValues = values;
            foreach (var dp in all) Changed(dp, olds[dp]);
        }

        void Changed(DependencyProperty dp, object old)
        {
            object now = GetValue(dp);
            if (Equals(old, now)) return;
            var cb = dp.Metadata != null ? dp.Metadata.PropertyChangedCallback : null;
            if (cb != null) cb(this, new DependencyPropertyChangedEventArgs(dp, old, now));
            OnPropertyChangedInternal(dp, old, now);
            List<Action> list;
            if (_listeners != null && _listeners.TryGetValue(dp, out list))
                foreach (var a in list.ToArray()) a();
        }

        /// <summary>Stand-in hook: framework types react to their own property changes (layout, tree).</summary>
        internal virtual void OnPropertyChangedInternal(DependencyProperty dp, object oldValue, object newValue) { }

        /// <summary>Stand-in: runs the action after each change of the property (bindings, template bindings).</summary>
        internal void AddListener(DependencyProperty dp, Action action)
        {
            if (_listeners == null) _listeners = new Dictionary<DependencyProperty, List<Action>>();
            List<Action> list;
            if (!_listeners.TryGetValue(dp, out list)) _listeners[dp] = list = new List<Action>();
            list.Add(action);
        }

        /// <summary>Stand-in: converts a value to a property type where a plain conversion exists.</summary>
        internal static object Coerce(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value)) return value;
            if (value is string) return Windows.UI.Xaml.Markup.XamlReader.ConvertString((string)value, type);
            if (value is Thickness && type == typeof(double)) return ((Thickness)value).Left;
            if (value is double && type == typeof(Thickness)) return new Thickness((double)value);
            if (type.IsEnum && (value is Enum || value.GetType().IsPrimitive)) return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, global::System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(string)) return value.ToString();
            return value;
        }
    }
}

namespace Windows.UI.Xaml.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);
        object ConvertBack(object value, Type targetType, object parameter, string language);
    }

    public sealed class PropertyPath : DependencyObject
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; private set; }
    }

    public class BindingBase : DependencyObject { }

    public class Binding : BindingBase
    {
        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        /// <summary>
        /// Left unset, Mode is 0 here rather than OneWay as in the Windows Runtime; Attach checks
        /// only for TwoWay, so an unset mode acts one-way.
        /// </summary>
        public BindingMode Mode { get; set; }

        /// <summary>Stand-in: pushes the source's value to the target now and after each source change (TwoWay: target changes go back through ConvertBack).</summary>
        internal void Attach(DependencyObject target, DependencyProperty targetDp)
        {
            string name = Path != null ? Path.Path : null;
            object source = Source;
            (target.Bindings ?? (target.Bindings = new Dictionary<DependencyProperty, object>()))[targetDp] = this;
            Func<bool> active = () => { object b; return target.Bindings.TryGetValue(targetDp, out b) && b == this; };
            // With no Source nothing is pushed, unlike the Windows Runtime, which then binds to
            // the target's DataContext.
            if (source == null) return;
            var sdo = source as DependencyObject;
            // The path is taken as the name of a single dependency property on the source, unlike
            // the Windows Runtime, which also resolves dotted paths and plain properties.
            DependencyProperty sdp = sdo != null ? DependencyProperty.FromName(source.GetType(), name) : null;
            if (sdp != null)
            {
                bool pushing = false;
                Action push = () =>
                {
                    pushing = true;
                    try { if (active()) Push(target, targetDp, sdo.GetValue(sdp)); }
                    finally { pushing = false; }
                };
                push();
                // The listener stays for every mode, so OneTime still follows each source change
                // in this stub, unlike the Windows Runtime, which reads the source once.
                sdo.AddListener(sdp, push);
                if (Mode == BindingMode.TwoWay)
                    target.AddListener(targetDp, () =>
                    {
                        if (pushing || !active()) return;
                        object v = target.GetValue(targetDp);
                        if (Converter != null) v = Converter.ConvertBack(v, sdp.PropertyType, null, "");
                        sdo.SetValue(sdp, DependencyObject.Coerce(v, sdp.PropertyType));
                    });
            }
        }

        void Push(DependencyObject target, DependencyProperty targetDp, object value)
        {
            // The converter gets a null parameter and an empty language, unlike the Windows
            // Runtime, which passes the binding's ConverterParameter and ConverterLanguage.
            if (Converter != null) value = Converter.Convert(value, targetDp.PropertyType, null, "");
            target.SetValue(targetDp, DependencyObject.Coerce(value, targetDp.PropertyType));
        }
    }
}
