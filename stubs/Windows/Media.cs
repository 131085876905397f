// Stands in for Windows: brushes, colours, shapes, geometry, pointer input and the small
// Windows.Foundation types that src/ calls. Shapes keep their values; nothing is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.UI.Input;

namespace Windows.Foundation
{
    public struct Point
    {
        public double X, Y;
        public Point(double x, double y) { X = x; Y = y; }
    }

    public struct Rect
    {
        public double X, Y, Width, Height;
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }
}

namespace Windows.UI.Text
{
    public struct FontWeight
    {
        public ushort Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Bold => new FontWeight { Weight = 700 };
    }
}

namespace Windows.UI.Input
{
    public sealed class PointerPoint
    {
        public Point Position { get; internal set; }
    }
}

namespace Windows.UI.Xaml.Input
{
    /// <summary>A press at one point of the window.</summary>
    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
        internal Point oWindowPoint;

        public PointerPoint GetCurrentPoint(UIElement relativeTo)
        {
            var oElement = relativeTo as FrameworkElement;
            double dLeft = oElement?.Left ?? 0, dTop = oElement?.Top ?? 0;
            // The offset comes from Left and Top, which add up only the margins, borders and
            // paddings of the element and its parents. Windows measures from the element's
            // laid-out position.
            return new PointerPoint { Position = new Point(oWindowPoint.X - dLeft, oWindowPoint.Y - dTop) };
        }
    }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
}

namespace Windows.UI.Xaml.Media
{
    public enum AudioCategory { BackgroundCapableMedia = 2 }
    /// <summary>
    /// Windows also has Buffering, with the value 2, which is not declared here.
    /// </summary>
    public enum MediaElementState { Closed = 0, Opening = 1, Playing = 3, Paused = 4, Stopped = 5 }

    public class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
        public SolidColorBrush(Color color) { Color = color; }
    }

    public class PathSegment
    {
    }

    public sealed class PolyLineSegment : PathSegment
    {
        public List<Point> Points { get; } = new List<Point>();
    }

    public sealed class PathSegmentCollection : Collection<PathSegment>
    {
    }

    public sealed class PathFigure
    {
        public Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public PathSegmentCollection Segments { get; set; }
    }

    public sealed class PathFigureCollection : Collection<PathFigure>
    {
    }

    public class Geometry
    {
    }

    public sealed class PathGeometry : Geometry
    {
        public PathFigureCollection Figures { get; set; }
    }

    public sealed class GeometryGroup : Geometry
    {
        public List<Geometry> Children { get; } = new List<Geometry>();
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public class Transition
    {
    }

    public sealed class TransitionCollection : Collection<Transition>
    {
    }
}

namespace Windows.UI.Xaml.Shapes
{
    using Windows.UI.Xaml.Media;

    public class Shape : FrameworkElement
    {
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Fill { get; set; }
    }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public sealed class Ellipse : Shape
    {
    }

    public sealed class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}
