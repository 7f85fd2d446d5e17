// Stand-in for Silverlight: the runtime's brushes, colours, geometry, images, shapes and
// animation (System.Windows.Media, .Media.Imaging, .Media.Animation, .Shapes). They hold values;
// nothing is drawn, and a storyboard sets its end values at once.
using System;
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a_alpha, byte a_red, byte a_green, byte a_blue)
        {
            return new Color { A = a_alpha, R = a_red, G = a_green, B = a_blue };
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color a_color)
        {
            Color = a_color;
        }

        public Color Color { get; set; }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class Geometry : DependencyObject
    {
    }

    public class LineGeometry : Geometry
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri a_uriSource)
        {
            UriSource = a_uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        /// <summary>
        /// Only To is kept; From, By and an easing function do not exist in this stub, unlike
        /// Silverlight's DoubleAnimation.
        /// </summary>
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        private static readonly DependencyProperty s_targetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), new PropertyMetadata(null));
        private static readonly DependencyProperty s_targetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(string), typeof(Storyboard), new PropertyMetadata(null));

        public Collection<Timeline> Children { get; } = new Collection<Timeline>();

        /// <summary>
        /// The element whose names the targets are looked up among.
        /// </summary>
        internal FrameworkElement NameScope { get; set; }

        public static void SetTargetName(Timeline a_timeline, string a_name)
        {
            a_timeline.SetValue(s_targetNameProperty, a_name);
        }

        public static void SetTargetProperty(Timeline a_timeline, string a_path)
        {
            a_timeline.SetValue(s_targetPropertyProperty, a_path);
        }

        /// <summary>
        /// Sets each animation's target property to its end value at once: no timing.
        /// </summary>
        public void Begin()
        {
            foreach (var animation in Children)
            {
                var doubleAnimation = animation as DoubleAnimation;
                // Other timelines and double animations without To are passed over here;
                // Silverlight runs them all.
                if (doubleAnimation == null || doubleAnimation.To == null)
                    continue;
                var target = NameScope.FindName((string)animation.GetValue(s_targetNameProperty));
                // The path must name a plain CLR property of the found element here; Silverlight
                // resolves paths such as (UIElement.Opacity) through the property system.
                target.GetType().GetProperty((string)animation.GetValue(s_targetPropertyProperty)).SetValue(target, doubleAnimation.To.Value);
            }
        }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }

    public class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public class Ellipse : Shape
    {
    }
}
