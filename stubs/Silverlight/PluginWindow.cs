// Stand-in for Silverlight: the browser plug-in's window around the root visual. The host (and a
// test) starts the application here, and reads what is on screen: the child windows opened and the
// visible buttons with their centres.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace System.Windows
{
    public static class PluginWindow
    {
        internal static readonly List<UIElement> s_resized = new List<UIElement>();
        internal static readonly List<ChildWindow> s_opened = new List<ChildWindow>();
        private static Size s_size = new Size(900, 600);

        private static UIElement Root { get; set; }

        /// <summary>
        /// The window's size; the root is laid out at it after each batch of UI work.
        /// </summary>
        public static Size Size
        {
            get { return s_size; }
            set { s_size = value; }
        }

        /// <summary>
        /// Raises Startup, as the plug-in does once the application is created.
        /// </summary>
        public static void Start(Application a_application)
        {
            a_application.RaiseStartup();
        }

        public static void Exit(Application a_application)
        {
            a_application.RaiseExit();
        }

        /// <summary>
        /// Shows a_root in the window: the old root leaves the tree, the new one joins it.
        /// </summary>
        public static void Show(UIElement a_root)
        {
            if (Root != null)
                Root.SetLoaded(false);
            Root = a_root;
            if (Root != null)
                Root.SetLoaded(true);
        }

        /// <summary>
        /// The child windows opened since the last call.
        /// </summary>
        public static ChildWindow[] TakeOpenedWindows()
        {
            var opened = s_opened.ToArray();
            s_opened.Clear();
            return opened;
        }

        /// <summary>
        /// Buttons of the shown tree in tree order, none under a collapsed or hit-test-invisible
        /// element.
        /// </summary>
        public static IEnumerable<Button> VisibleButtons()
        {
            return Root == null ? Enumerable.Empty<Button>() : Visible(Root).OfType<Button>();
        }

        /// <summary>
        /// The centre of where the element was arranged, in window pixels.
        /// </summary>
        public static Point CentreOf(UIElement a_element)
        {
            var centre = new Point(a_element.RenderSize.Width / 2, a_element.RenderSize.Height / 2);
            for (var element = a_element; element != null; element = element.VisualParent)
            {
                centre.X += element.LayoutSlot.X;
                centre.Y += element.LayoutSlot.Y;
            }
            return centre;
        }

        /// <summary>
        /// The texts of the element's text blocks, in tree order.
        /// </summary>
        public static string TextOf(UIElement a_element)
        {
            return string.Join(" ", Descendants(a_element).OfType<TextBlock>().Select(text => text.Text));
        }

        /// <summary>
        /// The nearest user control holding a_element, such as the control a button belongs to.
        /// </summary>
        public static UserControl HolderOf(UIElement a_element)
        {
            var element = a_element.VisualParent;
            while (element != null && !(element is UserControl))
                element = element.VisualParent;
            return element as UserControl;
        }

        internal static void UpdateLayout()
        {
            if (Root == null)
                return;
            // Size handlers may move elements, so the pass runs again until no size changes.
            for (var pass = 0; pass < 10; pass++)
            {
                s_resized.Clear();
                Root.Measure(Size);
                Root.Arrange(new Rect(new Point(), Size));
                if (s_resized.Count == 0)
                    return;
                foreach (var element in s_resized.ToArray())
                    element.RaiseSizeChanged();
            }
        }

        private static IEnumerable<UIElement> Visible(UIElement a_element)
        {
            if (a_element.Visibility == Visibility.Collapsed || !a_element.IsHitTestVisible)
                return Enumerable.Empty<UIElement>();
            return new[] { a_element }.Concat(a_element.VisualChildren.SelectMany(Visible));
        }

        private static IEnumerable<UIElement> Descendants(UIElement a_element)
        {
            return new[] { a_element }.Concat(a_element.VisualChildren.SelectMany(Descendants));
        }
    }
}
