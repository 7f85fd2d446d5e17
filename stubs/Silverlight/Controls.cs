// Stand-in for Silverlight: the runtime's controls and panels (System.Windows.Controls). They hold
// their values and children and take part in the stand-in's plain layout; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    #region Panels

    /// <summary>
    /// Children join and leave the owner's tree as they are added and removed.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;

        internal UIElementCollection(UIElement a_owner)
        {
            _owner = a_owner;
        }

        protected override void InsertItem(int a_index, UIElement a_item)
        {
            base.InsertItem(a_index, a_item);
            _owner.AddVisualChild(a_item);
        }

        protected override void RemoveItem(int a_index)
        {
            var item = this[a_index];
            base.RemoveItem(a_index);
            _owner.RemoveVisualChild(item);
        }

        protected override void SetItem(int a_index, UIElement a_item)
        {
            _owner.RemoveVisualChild(this[a_index]);
            base.SetItem(a_index, a_item);
            _owner.AddVisualChild(a_item);
        }

        protected override void ClearItems()
        {
            var items = this.ToArray();
            base.ClearItems();
            foreach (var item in items)
                _owner.RemoveVisualChild(item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
        private static readonly DependencyProperty s_leftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0d));
        private static readonly DependencyProperty s_topProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0d));
        /// <summary>
        /// Nothing reads ZIndex here; in Silverlight it sets the drawing and hit-test order of a
        /// canvas's children.
        /// </summary>
        private static readonly DependencyProperty s_zIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));

        public static void SetLeft(UIElement a_element, double a_value)
        {
            a_element.SetValue(s_leftProperty, a_value);
        }

        public static void SetTop(UIElement a_element, double a_value)
        {
            a_element.SetValue(s_topProperty, a_value);
        }

        public static void SetZIndex(UIElement a_element, int a_value)
        {
            a_element.SetValue(s_zIndexProperty, a_value);
        }

        /// <summary>
        /// Children take their own size; the canvas itself wants none.
        /// </summary>
        protected override Size MeasureOverride(Size a_availableSize)
        {
            foreach (var child in Children)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size();
        }

        protected override Size ArrangeOverride(Size a_finalSize)
        {
            foreach (var child in Children)
                child.Arrange(new Rect(new Point((double)child.GetValue(s_leftProperty), (double)child.GetValue(s_topProperty)), child.DesiredSize));
            return a_finalSize;
        }
    }

    /// <summary>
    /// Stacks its children from the top down.
    /// </summary>
    public class StackPanel : Panel
    {
        protected override Size MeasureOverride(Size a_availableSize)
        {
            var size = new Size();
            foreach (var child in Children)
            {
                child.Measure(new Size(a_availableSize.Width, double.PositiveInfinity));
                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height += child.DesiredSize.Height;
            }
            return size;
        }

        protected override Size ArrangeOverride(Size a_finalSize)
        {
            double top = 0;
            foreach (var child in Children)
            {
                child.Arrange(new Rect(0, top, a_finalSize.Width, child.DesiredSize.Height));
                top += child.DesiredSize.Height;
            }
            return a_finalSize;
        }
    }

    #endregion

    #region Single child holders

    public class Border : FrameworkElement
    {
        /// <summary>
        /// Padding is only stored: layout ignores it, where Silverlight's Border shrinks its
        /// child's space by it.
        /// </summary>
        public Thickness Padding { get; set; }

        public UIElement Child
        {
            get { return (UIElement)SingleChild; }
            set { SingleChild = value; }
        }
    }

    public class Viewbox : FrameworkElement
    {
        /// <summary>
        /// Stretch is only stored and the child is never scaled, unlike Silverlight's Viewbox,
        /// which scales its child to fit.
        /// </summary>
        public Stretch Stretch { get; set; }

        public UIElement Child
        {
            get { return (UIElement)SingleChild; }
            set { SingleChild = value; }
        }
    }

    public class Control : FrameworkElement
    {
    }

    /// <summary>
    /// Content that is an element joins the tree; any other content is shown as its text.
    /// </summary>
    public class ContentControl : Control
    {
        public object Content
        {
            get { return SingleChild; }
            set { SingleChild = value; }
        }

        protected override Size MeasureOverride(Size a_availableSize)
        {
            var text = SingleChild as string;
            return text == null ? base.MeasureOverride(a_availableSize) : TextBlock.TextSize(text, 11, 10);
        }
    }

    public class UserControl : Control
    {
        public UIElement Content
        {
            get { return (UIElement)SingleChild; }
            set { SingleChild = value; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// Raised by the host, or a test, standing in for a mouse click.
        /// </summary>
        public void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// Opens over the page; the host shows its title and text.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public object Title { get; set; }

        public void Show()
        {
            // The window is only recorded for the host: it never joins a tree, loads or is laid
            // out, while Silverlight shows it as a modal popup over the page.
            PluginWindow.s_opened.Add(this);
        }
    }

    #endregion

    #region Leaves

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";

        public Brush Foreground { get; set; }

        public double FontSize { get; set; } = 11;

        protected override Size MeasureOverride(Size a_availableSize)
        {
            return TextSize(Text, FontSize, 0);
        }

        /// <summary>
        /// A plain estimate of the space a line of text takes.
        /// </summary>
        internal static Size TextSize(string a_text, double a_fontSize, double a_padding)
        {
            return new Size(a_text.Length * a_fontSize * 0.6 + a_padding, a_fontSize * 1.5 + a_padding);
        }
    }

    public class Image : FrameworkElement
    {
        /// <summary>
        /// The source is never loaded, so an image measures as empty here; Silverlight measures it
        /// by the picture.
        /// </summary>
        public ImageSource Source { get; set; }

        public Stretch Stretch { get; set; }
    }

    #endregion

    #region Items

    public class DataTemplate : DependencyObject
    {
        internal XElement Content { get; set; }

        /// <summary>
        /// The element that loaded the template: its handlers serve every copy.
        /// </summary>
        internal object Component { get; set; }
    }

    /// <summary>
    /// Each item added gets a copy of the owner's template, bound to the item.
    /// </summary>
    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl _owner;

        internal ItemCollection(ItemsControl a_owner)
        {
            _owner = a_owner;
        }

        /// <summary>
        /// Only inserts reach the panel: removed, replaced or cleared items keep their elements,
        /// and a missing ItemTemplate throws, where Silverlight updates its panel and shows
        /// untemplated items as their text.
        /// </summary>
        protected override void InsertItem(int a_index, object a_item)
        {
            base.InsertItem(a_index, a_item);
            var template = _owner.ItemTemplate;
            _owner.ItemsPanel.Children.Insert(a_index, (UIElement)XamlLoader.Create(template.Content, template.Component, a_item));
        }
    }

    public class ItemsControl : Control
    {
        public ItemsControl()
        {
            ItemsPanel = new StackPanel();
            AddVisualChild(ItemsPanel);
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        public DataTemplate ItemTemplate { get; set; }

        internal StackPanel ItemsPanel { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return new[] { ItemsPanel }; }
        }
    }

    #endregion
}
