// Stand-in for Silverlight: the runtime's core (System.Windows): property system, element tree,
// layout and application. It holds values and raises the events the runtime would raise; nothing
// is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace System.Windows
{
    #region Values

    public enum Visibility { Visible, Collapsed }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point
    {
        public Point(double a_x, double a_y) : this()
        {
            X = a_x;
            Y = a_y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static bool operator ==(Point a_first, Point a_second)
        {
            return a_first.X == a_second.X && a_first.Y == a_second.Y;
        }

        public static bool operator !=(Point a_first, Point a_second)
        {
            return !(a_first == a_second);
        }

        public override bool Equals(object a_other)
        {
            return a_other is Point && this == (Point)a_other;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

    }

    public struct Size
    {
        public Size(double a_width, double a_height) : this()
        {
            Width = a_width;
            Height = a_height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double a_x, double a_y, double a_width, double a_height) : this()
        {
            X = a_x;
            Y = a_y;
            Width = a_width;
            Height = a_height;
        }

        public Rect(Point a_location, Size a_size) : this(a_location.X, a_location.Y, a_size.Width, a_size.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
    }

    public struct Thickness
    {
        public Thickness(double a_left, double a_top, double a_right, double a_bottom) : this()
        {
            Left = a_left;
            Top = a_top;
            Right = a_right;
            Bottom = a_bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan a_timeSpan) : this()
        {
            TimeSpan = a_timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    #endregion

    #region Property system

    public delegate void PropertyChangedCallback(DependencyObject a_object, DependencyPropertyChangedEventArgs a_args);

    /// <summary>
    /// Empty here, while Silverlight's arguments carry the property and its old and new values, so
    /// callbacks cannot read them.
    /// </summary>
    public class DependencyPropertyChangedEventArgs : EventArgs
    {
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object a_defaultValue) : this(a_defaultValue, null)
        {
        }

        public PropertyMetadata(object a_defaultValue, PropertyChangedCallback a_callback)
        {
            DefaultValue = a_defaultValue;
            Callback = a_callback;
        }

        internal object DefaultValue { get; private set; }
        internal PropertyChangedCallback Callback { get; private set; }
    }

    public class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata a_metadata)
        {
            Metadata = a_metadata ?? new PropertyMetadata(null);
        }

        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string a_name, Type a_propertyType, Type a_ownerType, PropertyMetadata a_metadata)
        {
            return new DependencyProperty(a_metadata);
        }

        public static DependencyProperty RegisterAttached(string a_name, Type a_propertyType, Type a_ownerType, PropertyMetadata a_metadata)
        {
            return new DependencyProperty(a_metadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.s_current; }
        }

        public object GetValue(DependencyProperty a_property)
        {
            object value;
            return _values.TryGetValue(a_property, out value) ? value : a_property.Metadata.DefaultValue;
        }

        /// <summary>
        /// Stores the value and calls the property's callback when the value changes.
        /// </summary>
        public void SetValue(DependencyProperty a_property, object a_value)
        {
            var oldValue = GetValue(a_property);
            _values[a_property] = a_value;
            if (!Equals(oldValue, a_value) && a_property.Metadata.Callback != null)
                a_property.Metadata.Callback(this, new DependencyPropertyChangedEventArgs());
        }
    }

    #endregion

    #region Elements

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object a_sender, RoutedEventArgs a_args);

    /// <summary>
    /// Empty here; Silverlight's SizeChanged arguments carry the previous and new sizes.
    /// </summary>
    public class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SizeChangedEventHandler(object a_sender, SizeChangedEventArgs a_args);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public double Opacity { get; set; } = 1.0;

        public bool IsHitTestVisible { get; set; } = true;

        public Size DesiredSize { get; private set; }

        public Size RenderSize { get; private set; }

        internal UIElement VisualParent { get; private set; }

        /// <summary>
        /// Where the element was last arranged, relative to its parent.
        /// </summary>
        internal Rect LayoutSlot { get; private set; }

        internal bool IsLoaded { get; private set; }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        public void Measure(Size a_availableSize)
        {
            var desired = Visibility == Visibility.Collapsed ? new Size() : MeasureCore(a_availableSize);
            DesiredSize = new Size(Finite(desired.Width), Finite(desired.Height));
        }

        public void Arrange(Rect a_finalRect)
        {
            var oldSize = RenderSize;
            if (Visibility == Visibility.Collapsed)
            {
                LayoutSlot = new Rect(a_finalRect.X, a_finalRect.Y, 0, 0);
                RenderSize = new Size();
            }
            else
            {
                LayoutSlot = ArrangeCore(a_finalRect);
                RenderSize = new Size(LayoutSlot.Width, LayoutSlot.Height);
            }
            if (oldSize.Width != RenderSize.Width || oldSize.Height != RenderSize.Height)
                PluginWindow.s_resized.Add(this);
        }

        internal virtual Size MeasureCore(Size a_availableSize)
        {
            return new Size();
        }

        internal virtual Rect ArrangeCore(Rect a_finalRect)
        {
            return a_finalRect;
        }

        internal virtual void RaiseLoaded(bool a_loaded)
        {
        }

        internal virtual void RaiseSizeChanged()
        {
        }

        /// <summary>
        /// A child joining a shown tree is loaded with its subtree.
        /// </summary>
        internal void AddVisualChild(UIElement a_child)
        {
            if (a_child == null)
                return;
            a_child.VisualParent = this;
            if (IsLoaded)
                a_child.SetLoaded(true);
        }

        internal void RemoveVisualChild(UIElement a_child)
        {
            if (a_child == null)
                return;
            a_child.VisualParent = null;
            a_child.SetLoaded(false);
        }

        internal void SetLoaded(bool a_loaded)
        {
            if (IsLoaded == a_loaded)
                return;
            IsLoaded = a_loaded;
            RaiseLoaded(a_loaded);
            foreach (var child in VisualChildren.ToArray())
                child.SetLoaded(a_loaded);
        }

        private static double Finite(double a_value)
        {
            return double.IsInfinity(a_value) || double.IsNaN(a_value) ? 0 : a_value;
        }
    }

    public class FrameworkElement : UIElement
    {
        private readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        private object _singleChild;

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public double ActualWidth
        {
            get { return RenderSize.Width; }
        }

        /// <summary>
        /// Margin is only stored: measuring and arranging ignore it, where Silverlight adds it
        /// around the element's size and takes it from its slot.
        /// </summary>
        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        public object Tag { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// The one child or content of a border, view box or content holder; an element joins the
        /// tree.
        /// </summary>
        internal object SingleChild
        {
            get { return _singleChild; }
            set
            {
                RemoveVisualChild(_singleChild as UIElement);
                _singleChild = value;
                AddVisualChild(value as UIElement);
            }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _singleChild is UIElement ? new[] { (UIElement)_singleChild } : Enumerable.Empty<UIElement>(); }
        }

        /// <summary>
        /// Finds an element named in the XAML this element loaded, else in its parents' XAML.
        /// </summary>
        public object FindName(string a_name)
        {
            object found;
            if (_names.TryGetValue(a_name, out found))
                return found;
            var parent = VisualParent as FrameworkElement;
            return parent == null ? null : parent.FindName(a_name);
        }

        internal void RegisterName(string a_name, object a_element)
        {
            _names[a_name] = a_element;
        }

        /// <summary>
        /// Measures every child with the space given and wants the largest of them.
        /// </summary>
        protected virtual Size MeasureOverride(Size a_availableSize)
        {
            var size = new Size();
            foreach (var child in VisualChildren)
            {
                child.Measure(a_availableSize);
                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, child.DesiredSize.Height);
            }
            return size;
        }

        /// <summary>
        /// Gives every child the whole area.
        /// </summary>
        protected virtual Size ArrangeOverride(Size a_finalSize)
        {
            foreach (var child in VisualChildren)
                child.Arrange(new Rect(new Point(), a_finalSize));
            return a_finalSize;
        }

        internal override Size MeasureCore(Size a_availableSize)
        {
            var constraint = new Size(double.IsNaN(Width) ? a_availableSize.Width : Width,
                                      double.IsNaN(Height) ? a_availableSize.Height : Height);
            var desired = MeasureOverride(constraint);
            return new Size(double.IsNaN(Width) ? desired.Width : Width, double.IsNaN(Height) ? desired.Height : Height);
        }

        /// <summary>
        /// Takes Width and Height where set, else the whole slot when stretched or the desired
        /// size otherwise, placed in the slot by the alignments.
        /// </summary>
        internal override Rect ArrangeCore(Rect a_finalRect)
        {
            double width = !double.IsNaN(Width) ? Width
                : HorizontalAlignment == HorizontalAlignment.Stretch ? a_finalRect.Width
                : Math.Min(DesiredSize.Width, a_finalRect.Width);
            double height = !double.IsNaN(Height) ? Height
                : VerticalAlignment == VerticalAlignment.Stretch ? a_finalRect.Height
                : Math.Min(DesiredSize.Height, a_finalRect.Height);
            double x = a_finalRect.X + Offset(a_finalRect.Width - width, (int)HorizontalAlignment);
            double y = a_finalRect.Y + Offset(a_finalRect.Height - height, (int)VerticalAlignment);
            ArrangeOverride(new Size(width, height));
            return new Rect(x, y, width, height);
        }

        internal override void RaiseLoaded(bool a_loaded)
        {
            var handler = a_loaded ? Loaded : Unloaded;
            if (handler != null)
                handler(this, new RoutedEventArgs());
        }

        internal override void RaiseSizeChanged()
        {
            if (SizeChanged != null)
                SizeChanged(this, new SizeChangedEventArgs());
        }

        /// <summary>
        /// Start, centre, end and stretch alignments share their numbers in both enums.
        /// </summary>
        private static double Offset(double a_spare, int a_alignment)
        {
            switch (a_alignment)
            {
                case 0: return 0;
                case 2: return a_spare;
                default: return a_spare / 2;
            }
        }
    }

    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> _resources = new Dictionary<object, object>();

        /// <summary>
        /// Add is internal and nothing reads the entries back, so no resource can be looked up by
        /// key as in Silverlight.
        /// </summary>
        internal void Add(object a_key, object a_value)
        {
            _resources[a_key] = a_value;
        }
    }

    #endregion

    #region Application

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception a_exception)
        {
            ExceptionObject = a_exception;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment s_current = new Deployment();

        public static Deployment Current
        {
            get { return s_current; }
        }
    }

    public class Application
    {
        private UIElement _rootVisual;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Setting the root visual shows it in the plug-in's window.
        /// </summary>
        public UIElement RootVisual
        {
            get { return _rootVisual; }
            set
            {
                // Setting it again swaps the shown root, unloading the old tree; Silverlight lets
                // the root visual be set only once.
                _rootVisual = value;
                PluginWindow.Show(value);
            }
        }

        public static void LoadComponent(object a_component, Uri a_resourceLocator)
        {
            XamlLoader.Load(a_component, a_resourceLocator);
        }

        internal void RaiseStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        /// <summary>
        /// True when a handler marked the exception handled.
        /// </summary>
        internal static bool RaiseUnhandledException(Exception a_exception)
        {
            if (Current == null || Current.UnhandledException == null)
                return false;
            var args = new ApplicationUnhandledExceptionEventArgs(a_exception);
            Current.UnhandledException(Current, args);
            return args.Handled;
        }
    }

    #endregion
}
