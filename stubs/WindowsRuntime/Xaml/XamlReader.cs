// Stand-in for the Windows Runtime, written for this project: a small XAML reader (XamlReader.Load
// and the control templates of Themes/Generic.xaml). It knows only what the library's XAML uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml.Markup
{
    public static class XamlReader
    {
        internal const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        static readonly string[] StandInNamespaces =
        {
            "Windows.UI.Xaml", "Windows.UI.Xaml.Controls", "Windows.UI.Xaml.Shapes", "Windows.UI.Xaml.Media",
            "Windows.UI.Xaml.Media.Animation", "Windows.UI.Xaml.Media.Imaging",
        };

        static readonly Dictionary<string, Type> _typeCache = new Dictionary<string, Type>();

        /// <summary>What the reader carries while it builds: the templated control (for TemplateBinding), the names, the style's target type.</summary>
        internal sealed class Context
        {
            public Control TemplatedParent;
            public Dictionary<string, object> Names = new Dictionary<string, object>();
            public Type StyleTargetType;
        }

        /// <summary>Builds the object tree of one XAML element (in the default presentation namespace or a "using:" namespace).</summary>
        public static object Load(string xaml)
        {
            // Unlike the Windows Runtime reader, which requires the root element to declare the
            // default presentation namespace, this stub also accepts an element with no namespace
            // and reads it as presentation XAML.
            return Build(XElement.Parse(xaml), new Context());
        }

        #region Types

        /// <summary>A stand-in type by its simple name (Canvas, RotateTransform, ...), else any loaded type of that name.</summary>
        internal static Type FindTypeByName(string name)
        {
            lock (_typeCache)
            {
                Type t;
                if (_typeCache.TryGetValue(name, out t)) return t;
                Assembly own = typeof(XamlReader).Assembly;
                foreach (string ns in StandInNamespaces)
                    if ((t = own.GetType(ns + "." + name)) != null) break;
                if (t == null)
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && x.IsPublic); } catch (ReflectionTypeLoadException) { }
                        if (t != null) break;
                    }
                _typeCache[name] = t;
                return t;
            }
        }

        static Type FindTypeInNamespace(string xmlNamespace, string name)
        {
            if (string.IsNullOrEmpty(xmlNamespace) || xmlNamespace == Presentation) return FindTypeByName(name);
            string clrNs = xmlNamespace;
            if (clrNs.StartsWith("using:")) clrNs = clrNs.Substring(6);
            else if (clrNs.StartsWith("clr-namespace:")) clrNs = clrNs.Substring(14).Split(';')[0];
            else return null;
            string full = clrNs + "." + name;
            lock (_typeCache)
            {
                Type t;
                if (_typeCache.TryGetValue(full, out t)) return t;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if ((t = a.GetType(full)) != null) break;
                _typeCache[full] = t;
                return t;
            }
        }

        /// <summary>A type named in an attribute value such as "local:Gauge" or "Grid".</summary>
        internal static Type ResolveTypeName(string value, XElement scope)
        {
            value = value.Trim();
            int colon = value.IndexOf(':');
            if (colon < 0) return FindTypeInNamespace(scope != null ? scope.GetDefaultNamespace().NamespaceName : Presentation, value);
            XNamespace ns = scope != null ? scope.GetNamespaceOfPrefix(value.Substring(0, colon)) : null;
            return FindTypeInNamespace(ns != null ? ns.NamespaceName : null, value.Substring(colon + 1));
        }

        #endregion

        #region Building

        internal static object Build(XElement el, Context ctx)
        {
            Type type = FindTypeInNamespace(el.Name.NamespaceName, el.Name.LocalName);
            if (type == null) throw new InvalidOperationException("XAML: unknown element <" + el.Name.LocalName + "> (" + el.Name.NamespaceName + ")");

            if (type == typeof(ControlTemplate))
            {
                return new ControlTemplate { Content = el.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains(".")) };
            }

            object obj = Activator.CreateInstance(type, true);
            Type savedStyleType = ctx.StyleTargetType;
            try
            {
                if (obj is Style)
                {
                    var tt = el.Attribute("TargetType");
                    if (tt != null) ctx.StyleTargetType = ResolveTypeName(tt.Value, el);
                }
                if (obj is Setter)
                {
                    BuildSetter((Setter)obj, el, ctx);
                    return obj;
                }

                foreach (XAttribute a in el.Attributes())
                {
                    if (a.IsNamespaceDeclaration) continue;
                    string ns = a.Name.NamespaceName;
                    string local = a.Name.LocalName;
                    if (ns == XamlNamespace)
                    {
                        if (local == "Name") SetName(obj, a.Value, ctx);
                        continue;
                    }
                    if (obj is Style && local == "TargetType") continue;
                    if (ns != "" && ns != Presentation && !ns.StartsWith("using:") && !ns.StartsWith("clr-namespace:")) continue;
                    if (local == "Name" && obj is FrameworkElement) SetName(obj, a.Value, ctx);
                    int dot = local.IndexOf('.');
                    if (dot > 0)
                    {
                        Type owner = FindTypeInNamespace(ns == "" ? el.GetDefaultNamespace().NamespaceName : ns, local.Substring(0, dot));
                        DependencyProperty adp = owner != null ? DependencyProperty.FromName(owner, local.Substring(dot + 1)) : null;
                        if (adp == null) throw new InvalidOperationException("XAML: unknown attached property " + local);
                        SetDp((DependencyObject)obj, adp, a.Value, el, ctx);
                    }
                    else if (local != "Name" || !(obj is FrameworkElement))
                        SetMember(obj, local, a.Value, el, ctx);
                }

                foreach (XNode node in el.Nodes())
                {
                    var child = node as XElement;
                    if (child == null)
                    {
                        var text = node as XText;
                        if (text != null && text.Value.Trim().Length > 0) AddText(obj, text.Value.Trim());
                        continue;
                    }
                    string cl = child.Name.LocalName;
                    int dot = cl.IndexOf('.');
                    if (dot > 0) SetPropertyElement(obj, cl.Substring(0, dot), cl.Substring(dot + 1), child, ctx);
                    else AddContent(obj, Build(child, ctx));
                }
                return obj;
            }
            finally { ctx.StyleTargetType = savedStyleType; }
        }

        static void SetName(object obj, string name, Context ctx)
        {
            var fe = obj as FrameworkElement;
            if (fe != null) fe.Name = name;
            ctx.Names[name] = obj;
        }

        static void BuildSetter(Setter setter, XElement el, Context ctx)
        {
            var pa = el.Attribute("Property");
            if (pa != null)
            {
                string p = pa.Value.Trim();
                int dot = p.LastIndexOf('.');
                setter.Property = dot > 0
                    ? DependencyProperty.FromName(ResolveTypeName(p.Substring(0, dot), el), p.Substring(dot + 1))
                    : (ctx.StyleTargetType != null ? DependencyProperty.FromName(ctx.StyleTargetType, p) : null);
                if (setter.Property == null) throw new InvalidOperationException("XAML: Setter property '" + p + "' not found on " + ctx.StyleTargetType);
            }
            var va = el.Attribute("Value");
            if (va != null) setter.Value = setter.Property != null ? ConvertString(va.Value, setter.Property.PropertyType, el) : va.Value;
            foreach (XElement child in el.Elements())
            {
                if (child.Name.LocalName != "Setter.Value") continue;
                XElement content = child.Elements().FirstOrDefault();
                setter.Value = content != null ? Build(content, ctx) : (object)child.Value.Trim();
                if (content == null && setter.Property != null) setter.Value = ConvertString((string)setter.Value, setter.Property.PropertyType, child);
            }
        }

        static void SetMember(object obj, string name, string value, XElement el, Context ctx)
        {
            var d = obj as DependencyObject;
            DependencyProperty dp = d != null ? DependencyProperty.FromName(obj.GetType(), name) : null;
            if (dp != null) { SetDp(d, dp, value, el, ctx); return; }
            PropertyInfo pi = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (pi == null || !pi.CanWrite) throw new InvalidOperationException("XAML: unknown property " + obj.GetType().Name + "." + name);
            if (IsMarkup(value, "TemplateBinding"))
            {
                Control tp = ctx.TemplatedParent;
                DependencyProperty sdp = tp != null ? DependencyProperty.FromName(tp.GetType(), MarkupArgument(value)) : null;
                if (sdp != null) pi.SetValue(obj, DependencyObject.Coerce(tp.GetValue(sdp), pi.PropertyType));
                return;
            }
            pi.SetValue(obj, IsMarkup(value, "x:Null") ? null : ConvertString(value, pi.PropertyType, el));
        }

        static void SetDp(DependencyObject target, DependencyProperty dp, string value, XElement el, Context ctx)
        {
            if (IsMarkup(value, "TemplateBinding"))
            {
                Control tp = ctx.TemplatedParent;
                if (tp == null) return;
                string sourceName = MarkupArgument(value);
                DependencyProperty sdp = DependencyProperty.FromName(tp.GetType(), sourceName);
                if (sdp == null) throw new InvalidOperationException("XAML: TemplateBinding " + sourceName + " not found on " + tp.GetType().Name);
                Action push = () => target.SetValue(dp, DependencyObject.Coerce(tp.GetValue(sdp), dp.PropertyType));
                push();
                tp.AddListener(sdp, push);
                return;
            }
            if (IsMarkup(value, "x:Null")) { target.SetValue(dp, null); return; }
            // Any markup extension other than TemplateBinding and x:Null, such as Binding or
            // StaticResource, throws here, unlike the Windows Runtime reader, which resolves them.
            if (value.StartsWith("{") && !value.StartsWith("{}"))
                throw new NotSupportedException("XAML: markup extension not supported by the stand-in: " + value);
            target.SetValue(dp, ConvertString(value, dp.PropertyType, el));
        }

        static bool IsMarkup(string value, string name)
        {
            string v = value.Trim();
            return v.StartsWith("{") && v.EndsWith("}") && v.Substring(1).TrimStart().StartsWith(name);
        }

        static string MarkupArgument(string value)
        {
            string inner = value.Trim().Trim('{', '}').Trim();
            int sp = inner.IndexOf(' ');
            return sp < 0 ? "" : inner.Substring(sp + 1).Trim();
        }

        /// <summary>&lt;Owner.Property&gt;: the property's own object, or items added to its collection.</summary>
        static void SetPropertyElement(object obj, string owner, string name, XElement el, Context ctx)
        {
            var items = el.Elements().Select(e => Build(e, ctx)).ToList();
            Type ownerType = owner == obj.GetType().Name ? obj.GetType() : FindTypeInNamespace(el.Name.NamespaceName, owner);
            var d = obj as DependencyObject;
            DependencyProperty dp = d != null ? DependencyProperty.FromName(ownerType != null && !ownerType.IsInstanceOfType(obj) ? ownerType : obj.GetType(), name) : null;
            PropertyInfo pi = dp == null ? obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
            if (dp == null && pi == null) throw new InvalidOperationException("XAML: unknown property element " + owner + "." + name);
            Type ptype = dp != null ? dp.PropertyType : pi.PropertyType;
            if (items.Count == 0)
            {
                object v = ConvertString(el.Value.Trim(), ptype, el);
                if (dp != null) d.SetValue(dp, v); else pi.SetValue(obj, v);
                return;
            }
            if (items.Count == 1 && ptype.IsInstanceOfType(items[0]))
            {
                if (dp != null) d.SetValue(dp, items[0]); else pi.SetValue(obj, items[0]);
                return;
            }
            var list = (dp != null ? d.GetValue(dp) : pi.GetValue(obj)) as IList;
            if (list == null) throw new InvalidOperationException("XAML: property " + owner + "." + name + " takes one value");
            foreach (object item in items) list.Add(item);
        }

        /// <summary>Content children: panel children, border child, content, style setters, and the items of geometry/animation collections.</summary>
        static void AddContent(object parent, object child)
        {
            if (parent is Panel) ((Panel)parent).Children.Add((UIElement)child);
            else if (parent is Border) ((Border)parent).Child = (UIElement)child;
            else if (parent is ContentControl) ((ContentControl)parent).Content = child;
            else if (parent is Style) ((Style)parent).Setters.Add((SetterBase)child);
            else if (parent is PathGeometry) ((PathGeometry)parent).Figures.Add((PathFigure)child);
            else if (parent is PathFigure) ((PathFigure)parent).Segments.Add((PathSegment)child);
            else if (parent is GradientBrush) ((GradientBrush)parent).GradientStops.Add((GradientStop)child);
            else if (parent is Storyboard) ((Storyboard)parent).Children.Add((Timeline)child);
            else if (parent is DoubleAnimationUsingKeyFrames) ((DoubleAnimationUsingKeyFrames)parent).KeyFrames.Add((DoubleKeyFrame)child);
            else if (parent is PointAnimationUsingKeyFrames) ((PointAnimationUsingKeyFrames)parent).KeyFrames.Add((PointKeyFrame)child);
            else if (parent is IList) ((IList)parent).Add(child);
            else throw new InvalidOperationException("XAML: <" + parent.GetType().Name + "> takes no content");
        }

        static void AddText(object parent, string text)
        {
            if (parent is TextBlock) ((TextBlock)parent).Text = text;
            else if (parent is ContentControl) ((ContentControl)parent).Content = text;
            else throw new InvalidOperationException("XAML: <" + parent.GetType().Name + "> takes no text");
        }

        #endregion

        #region Value conversion

        internal static object ConvertString(string s, Type type) { return ConvertString(s, type, null); }

        /// <summary>Converts an attribute's text to the property's type.</summary>
        internal static object ConvertString(string s, Type type, XElement scope)
        {
            Type u = Nullable.GetUnderlyingType(type);
            if (u != null) { if (s.Trim().Length == 0 || s.Trim() == "{x:Null}") return null; type = u; }
            if (type == typeof(string) || type == typeof(object)) return s;
            string t = s.Trim();
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(double))
            {
                if (t.Equals("Auto", StringComparison.OrdinalIgnoreCase) || t == "NaN") return double.NaN;
                if (t == "Infinity") return double.PositiveInfinity;
                return double.Parse(t, NumberStyles.Float, inv);
            }
            if (type.IsEnum) return Enum.Parse(type, t, true);
            if (type == typeof(bool)) return bool.Parse(t);
            if (type.IsPrimitive) return Convert.ChangeType(t, type, inv);
            if (type == typeof(Thickness))
            {
                double[] n = Numbers(t);
                if (n.Length == 1) return new Thickness(n[0]);
                if (n.Length == 2) return new Thickness(n[0], n[1], n[0], n[1]);
                return new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(CornerRadius))
            {
                double[] n = Numbers(t);
                return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(Point)) { double[] n = Numbers(t); return new Point(n[0], n[1]); }
            if (type == typeof(Size)) { double[] n = Numbers(t); return new Size(n[0], n[1]); }
            if (type == typeof(Rect)) { double[] n = Numbers(t); return new Rect(n[0], n[1], n[2], n[3]); }
            if (type == typeof(Color)) return ParseColor(t);
            if (type == typeof(Brush) || type == typeof(SolidColorBrush)) return new SolidColorBrush(ParseColor(t));
            if (type == typeof(FontFamily)) return new FontFamily(t);
            if (type == typeof(FontWeight)) return FontWeights.Parse(t);
            if (type == typeof(Geometry) || type == typeof(PathGeometry)) return PathMarkup.Parse(t);
            if (type == typeof(DoubleCollection)) { var c = new DoubleCollection(); foreach (double d in Numbers(t)) c.Add(d); return c; }
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(t, inv);
            if (type == typeof(KeyTime)) return KeyTime.FromTimeSpan(TimeSpan.Parse(t, inv));
            if (type == typeof(Type)) return ResolveTypeName(t, scope);
            throw new NotSupportedException("XAML: cannot convert '" + s + "' to " + type.Name);
        }

        static double[] Numbers(string s)
        {
            return s.Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => double.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>"#AARRGGBB", "#RRGGBB", "#ARGB", "#RGB" or a colour name.</summary>
        internal static Color ParseColor(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#"))
            {
                string h = s.Substring(1);
                if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
                if (h.Length == 6) h = "FF" + h;
                uint v = uint.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return Color.FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            Color named;
            if (Colors.TryGetNamed(s, out named)) return named;
            throw new FormatException("XAML: unknown colour '" + s + "'");
        }

        #endregion
    }

    /// <summary>The path mini-language of Path.Data: M, L, H, V, A, Z (and lower-case relative forms, F0/F1).</summary>
    internal static class PathMarkup
    {
        internal static PathGeometry Parse(string s)
        {
            var g = new PathGeometry();
            PathFigure fig = null;
            Point cur = new Point(0, 0), start = cur;
            char cmd = ' ';
            int i = 0;
            while (true)
            {
                SkipSeparators(s, ref i);
                if (i >= s.Length) break;
                char c = s[i];
                if (char.IsLetter(c) && c != 'e' && c != 'E')
                {
                    cmd = c; i++;
                    // F0 and F1 are read and dropped, so the geometry keeps its default fill rule,
                    // unlike the Windows Runtime path markup, where F0 selects EvenOdd and F1
                    // selects Nonzero.
                    if (cmd == 'F' || cmd == 'f') { Number(s, ref i); continue; }
                    if (cmd == 'Z' || cmd == 'z')
                    {
                        if (fig != null) fig.IsClosed = true;
                        cur = start;
                        fig = null;
                        continue;
                    }
                }
                bool rel = char.IsLower(cmd);
                Func<Point> point = () =>
                {
                    double x = Number(s, ref i), y = Number(s, ref i);
                    return rel ? new Point(cur.X + x, cur.Y + y) : new Point(x, y);
                };
                switch (char.ToUpperInvariant(cmd))
                {
                    case 'M':
                        cur = start = point();
                        fig = new PathFigure { StartPoint = cur };
                        g.Figures.Add(fig);
                        cmd = rel ? 'l' : 'L';
                        break;
                    case 'L':
                        { Point p = point(); Figure(g, ref fig, start).Segments.Add(new LineSegment { Point = p }); cur = p; }
                        break;
                    case 'H':
                        { double x = Number(s, ref i); Point p = new Point(rel ? cur.X + x : x, cur.Y); Figure(g, ref fig, start).Segments.Add(new LineSegment { Point = p }); cur = p; }
                        break;
                    case 'V':
                        { double y = Number(s, ref i); Point p = new Point(cur.X, rel ? cur.Y + y : y); Figure(g, ref fig, start).Segments.Add(new LineSegment { Point = p }); cur = p; }
                        break;
                    case 'A':
                        {
                            double rx = Number(s, ref i), ry = Number(s, ref i);
                            // The arc's rotation angle is parsed only to move past it and is not
                            // put on the ArcSegment, unlike the Windows Runtime path markup, which
                            // sets it as the segment's RotationAngle.
                            Number(s, ref i); // the rotation, which the stand-in ignores
                            bool large = Number(s, ref i) != 0, sweep = Number(s, ref i) != 0;
                            Point p = point();
                            Figure(g, ref fig, start).Segments.Add(new ArcSegment
                            {
                                Size = new Size(rx, ry), IsLargeArc = large,
                                SweepDirection = sweep ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, Point = p,
                            });
                            cur = p;
                        }
                        break;
                    default:
                        // Commands the switch does not handle, among them the curve commands C, S,
                        // Q and T, throw in this stub, unlike the Windows Runtime path markup,
                        // which draws them.
                        throw new NotSupportedException("XAML: path command '" + cmd + "' not supported by the stand-in");
                }
            }
            return g;
        }

        static PathFigure Figure(PathGeometry g, ref PathFigure fig, Point start)
        {
            if (fig == null) { fig = new PathFigure { StartPoint = start }; g.Figures.Add(fig); }
            return fig;
        }

        static void SkipSeparators(string s, ref int i)
        {
            while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ',')) i++;
        }

        static double Number(string s, ref int i)
        {
            SkipSeparators(s, ref i);
            int b = i;
            if (i < s.Length && (s[i] == '-' || s[i] == '+')) i++;
            while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
            if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
            {
                i++;
                if (i < s.Length && (s[i] == '-' || s[i] == '+')) i++;
                while (i < s.Length && char.IsDigit(s[i])) i++;
            }
            if (i == b) throw new FormatException("XAML: number expected in path data at " + b + ": " + s);
            return double.Parse(s.Substring(b, i - b), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Default styles: the Style whose TargetType names the type, in its assembly's embedded "Themes.Generic.xaml".</summary>
    internal static class Themes
    {
        static readonly Dictionary<Assembly, XElement> _docs = new Dictionary<Assembly, XElement>();
        static readonly Dictionary<Type, Style> _styles = new Dictionary<Type, Style>();

        internal static Style FindStyle(Type type)
        {
            if (type == null) return null;
            lock (_styles)
            {
                Style style;
                if (_styles.TryGetValue(type, out style)) return style;
                XElement root = Document(type.Assembly);
                XElement match = null;
                if (root != null)
                    foreach (XElement st in root.Elements(XName.Get("Style", XamlReader.Presentation)))
                    {
                        XAttribute tt = st.Attribute("TargetType");
                        if (tt == null) continue;
                        string v = tt.Value.Trim();
                        int colon = v.IndexOf(':');
                        string local = colon >= 0 ? v.Substring(colon + 1) : v;
                        Type resolved = null;
                        try { resolved = XamlReader.ResolveTypeName(v, st); } catch (Exception) { }
                        if (resolved == type) { match = st; break; }
                        if (match == null && local == type.Name) match = st;
                    }
                _styles[type] = style = match != null ? (Style)XamlReader.Build(match, new XamlReader.Context()) : null;
                return style;
            }
        }

        static XElement Document(Assembly assembly)
        {
            XElement doc;
            if (_docs.TryGetValue(assembly, out doc)) return doc;
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("Themes.Generic.xaml", StringComparison.OrdinalIgnoreCase));
            if (name != null)
                using (Stream s = assembly.GetManifestResourceStream(name))
                    doc = XElement.Load(s);
            _docs[assembly] = doc;
            return doc;
        }
    }
}
