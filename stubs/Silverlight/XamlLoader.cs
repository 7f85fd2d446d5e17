// Stand-in for Silverlight: the runtime's XAML reader behind Application.LoadComponent. It reads a
// view embedded in the component's assembly and applies it to the component.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// XamlLoader resolves types only from this fixed list of namespaces in its own assembly.
    /// Silverlight instead reads the default XAML namespace as a mapping onto its control
    /// assemblies.
    /// </summary>
    internal static class XamlLoader
    {
        private const string c_xamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string c_clrPrefix = "clr-namespace:";
        private static readonly string[] s_namespaces =
        {
            "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media.Animation",
            "System.Windows.Media", "System.Windows",
        };

        /// <summary>
        /// a_locator is "/Assembly;component/path": the resource named by its path in that
        /// assembly.
        /// </summary>
        public static void Load(object a_component, Uri a_locator)
        {
            var parts = a_locator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            var assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]);
            using (var stream = assembly.GetManifestResourceStream(parts[1]))
            {
                if (stream == null)
                    throw new InvalidOperationException("No XAML resource " + a_locator);
                Apply(a_component, XElement.Load(stream), a_component, null);
            }
        }

        /// <summary>
        /// Makes the element and its content; {Binding} resolves against a_item.
        /// </summary>
        public static object Create(XElement a_element, object a_component, object a_item)
        {
            var type = ResolveType(a_element.Name, a_component);
            if (type == typeof(DataTemplate))
                return new DataTemplate { Content = a_element.Elements().Single(), Component = a_component };
            var created = Activator.CreateInstance(type);
            var storyboard = created as Storyboard;
            if (storyboard != null)
                storyboard.NameScope = a_component as FrameworkElement;
            Apply(created, a_element, a_component, a_item);
            return created;
        }

        private static void Apply(object a_target, XElement a_element, object a_component, object a_item)
        {
            var type = a_target.GetType();
            foreach (var attribute in a_element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == c_xamlNamespace)
                {
                    if (name == "Name")
                        Register(a_target, attribute.Value, a_component);
                    continue;
                }
                if (name.Contains("."))
                {
                    var owner = ResolveType(XName.Get(name.Split('.')[0], a_element.GetDefaultNamespace().NamespaceName), a_component);
                    var setter = Require(owner.GetMethod("Set" + name.Split('.')[1], BindingFlags.Public | BindingFlags.Static), name);
                    setter.Invoke(null, new[] { a_target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
                    continue;
                }
                var handledEvent = type.GetEvent(name);
                if (handledEvent != null)
                {
                    var handler = Require(a_component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), attribute.Value);
                    handledEvent.AddEventHandler(a_target, Delegate.CreateDelegate(handledEvent.EventHandlerType, a_component, handler));
                    continue;
                }
                var property = Require(type.GetProperty(name), name);
                // A {Binding} is read once, at creation time, from a_item. Unlike Silverlight, it
                // neither follows the DataContext nor updates when the source property changes
                // later.
                property.SetValue(a_target, attribute.Value.StartsWith("{Binding")
                    ? Bind(a_item, attribute.Value)
                    : Convert(attribute.Value, property.PropertyType));
            }

            foreach (var child in a_element.Elements())
            {
                if (child.Name.LocalName.Contains("."))
                {
                    var property = Require(type.GetProperty(child.Name.LocalName.Split('.')[1]), child.Name.LocalName);
                    var resources = property.GetValue(a_target) as ResourceDictionary;
                    foreach (var value in child.Elements())
                    {
                        var created = Create(value, a_component, a_item);
                        if (resources == null)
                            property.SetValue(a_target, created);
                        else
                            resources.Add((string)value.Attribute(XName.Get("Key", c_xamlNamespace)) ?? (string)value.Attribute(XName.Get("Name", c_xamlNamespace)), created);
                    }
                    continue;
                }
                AddChild(a_target, Create(child, a_component, a_item));
            }
        }

        private static void Register(object a_target, string a_name, object a_component)
        {
            var scope = a_component as FrameworkElement;
            if (scope != null)
                scope.RegisterName(a_name, a_target);
        }

        private static void AddChild(object a_parent, object a_child)
        {
            var type = a_parent.GetType();
            var children = type.GetProperty("Children");
            if (children != null)
            {
                ((IList)children.GetValue(a_parent)).Add(a_child);
                return;
            }
            Require(type.GetProperty("Content") ?? type.GetProperty("Child"), type.Name + " content").SetValue(a_parent, a_child);
        }

        private static Type ResolveType(XName a_name, object a_component)
        {
            var space = a_name.NamespaceName;
            Type type;
            // The assembly= part of a clr-namespace mapping is dropped here, so the type is always
            // looked up in the component's own assembly. Silverlight loads the assembly that the
            // mapping names.
            if (space.StartsWith(c_clrPrefix))
                type = a_component.GetType().Assembly.GetType(space.Substring(c_clrPrefix.Length).Split(';')[0] + "." + a_name.LocalName);
            else
                type = s_namespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + a_name.LocalName)).FirstOrDefault(t => t != null);
            return Require(type, a_name.LocalName);
        }

        /// <summary>
        /// "{Binding}" is the item itself, "{Binding Path}" the item's property of that name.
        /// </summary>
        private static object Bind(object a_item, string a_binding)
        {
            var path = a_binding.Substring("{Binding".Length).TrimEnd('}').Trim();
            return path.Length == 0 ? a_item : a_item.GetType().GetProperty(path).GetValue(a_item);
        }

        private static object Convert(string a_text, Type a_type)
        {
            var invariant = CultureInfo.InvariantCulture;
            a_type = Nullable.GetUnderlyingType(a_type) ?? a_type;
            if (a_type == typeof(string) || a_type == typeof(object))
                return a_text;
            if (a_type.IsEnum)
                return Enum.Parse(a_type, a_text);
            if (a_type == typeof(Thickness))
            {
                var sides = a_text.Split(',').Select(s => double.Parse(s, invariant)).ToArray();
                return sides.Length == 1 ? new Thickness(sides[0], sides[0], sides[0], sides[0]) : new Thickness(sides[0], sides[1], sides[2], sides[3]);
            }
            if (a_type == typeof(Brush))
                return new SolidColorBrush(ParseColor(a_text));
            if (a_type == typeof(Duration))
                return new Duration(TimeSpan.Parse(a_text, invariant));
            if (a_type == typeof(double) || a_type == typeof(int) || a_type == typeof(bool))
                return System.Convert.ChangeType(a_text, a_type, invariant);
            // Attribute text is converted only for the types listed above, and anything else
            // throws. Silverlight converts through type converters.
            throw new NotSupportedException("XAML value '" + a_text + "' for " + a_type.Name);
        }

        /// <summary>
        /// A colour by its name in Colors, or #AARRGGBB.
        /// </summary>
        private static Color ParseColor(string a_text)
        {
            if (!a_text.StartsWith("#"))
                return (Color)Require(typeof(Colors).GetProperty(a_text), a_text).GetValue(null);
            // A six-digit #RRGGBB value parses here with alpha 0, whereas Silverlight reads that
            // form as an opaque colour.
            var argb = uint.Parse(a_text.Substring(1), NumberStyles.HexNumber);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        private static T Require<T>(T a_found, string a_name) where T : class
        {
            if (a_found == null)
                throw new InvalidOperationException("XAML: unknown element, property or handler '" + a_name + "'");
            return a_found;
        }
    }
}
