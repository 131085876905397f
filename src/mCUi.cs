/*
 * Static helpers that turn JSON style objects into XAML control properties and add simple vector
 * shapes to a panel's children. InitBack and InitFore read margin, border, padding, colours, font
 * and alignment from jBack and jFore. DrawLine, DrawCircle, DrawPath and FillPath each create one
 * Shape, set its stroke or fill, and append it to the given collection, so in a Grid later shapes
 * draw on top of earlier ones.
 */
using System.Linq;
using Windows.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using Windows.UI.Xaml.Media;
using Windows.UI;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Shapes;
using Windows.Foundation;

namespace TorsaTra
{
    class mCUi
    {
        /// <summary>
        /// Requires jBack with jMargin, jBorder (jColor and jSize) and jPadding, all with four
        /// sides, plus jBack.jColor; a missing object makes the casts throw. Every listed property
        /// on the control is overwritten.
        /// </summary>
        public static void InitBack(Windows.UI.Xaml.Controls.Control me, Newtonsoft.Json.Linq.JObject jUI)
        {
            JObject jBack = (JObject)jUI["jBack"];
            JObject jMargin = (JObject)jBack["jMargin"];
            JObject jBorder = (JObject)jBack["jBorder"];
            JObject jPadding = (JObject)jBack["jPadding"];
            me.Margin = new Thickness((int)jMargin["iLeft"], (int)jMargin["iTop"], (int)jMargin["iRight"], (int)jMargin["iBottom"]);
            JObject jColor = (JObject)jBorder["jColor"];
            JObject jSize = (JObject)jBorder["jSize"];
            me.BorderBrush = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb((byte)jColor["iA"], (byte)jColor["iR"], (byte)jColor["iG"], (byte)jColor["iB"]));
            me.BorderThickness = new Thickness((int)jSize["iLeft"], (int)jSize["iTop"], (int)jSize["iRight"], (int)jSize["iBottom"]);
            me.Padding = new Thickness((int)jPadding["iLeft"], (int)jPadding["iTop"], (int)jPadding["iRight"], (int)jPadding["iBottom"]);
            //color
            JObject jBackColor = (JObject)jBack["jColor"];
            me.Background = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb((byte)jBackColor["iA"], (byte)jBackColor["iR"], (byte)jBackColor["iG"], (byte)jBackColor["iB"]));
        }
        public static void InitFore(Windows.UI.Xaml.Controls.Control me, Newtonsoft.Json.Linq.JObject jUI)
        {
            // Without a jFore object, foreground, font and alignment keep their current values.
            if (!jUI.ContainsKey("jFore")) return;
            JObject jFore = (JObject)jUI["jFore"];
            //字体颜色
            JObject jColor = (JObject)jFore["jColor"];
            me.Foreground = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb((byte)jColor["iA"], (byte)jColor["iR"], (byte)jColor["iG"], (byte)jColor["iB"]));
            //字体大小
            me.FontSize = (int)jFore["iFontSize"];
            //是否加粗
            if ((bool)jFore["bBold"])
            {
                // Only ever sets Bold; a false bBold leaves the control's existing weight
                // unchanged.
                me.FontWeight = Windows.UI.Text.FontWeights.Bold;
            }
            //左右对齐方向
            string sAlign = jFore["sAlign"].ToString();
            // Alignment matches substrings, so one value can set both axes: "TopCenter" gives Top
            // and Center. Later checks win within an axis, so "LeftRight" ends as Right. Vertical
            // centring uses "Middle", not "Center". If nothing matches, alignment is left as it
            // was.
            if (sAlign.Contains("Left")) { me.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Left; }
            if (sAlign.Contains("Center")) { me.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Center; }
            if (sAlign.Contains("Right")) { me.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Right; }
            if (sAlign.Contains("Top")) { me.VerticalContentAlignment = Windows.UI.Xaml.VerticalAlignment.Top; }
            if (sAlign.Contains("Middle")) { me.VerticalContentAlignment = Windows.UI.Xaml.VerticalAlignment.Center; }
            if (sAlign.Contains("Bottom")) { me.VerticalContentAlignment = Windows.UI.Xaml.VerticalAlignment.Bottom; }
        }
        /// <summary>
        /// Endpoints are in the coordinate space of the panel that owns the collection, measured
        /// from its top-left corner.
        /// </summary>
        public static void DrawLine(double dX1, double dY1, double dX2, double dY2, Windows.UI.Xaml.Controls.UIElementCollection parent, Windows.UI.Xaml.Media.Brush Stroke, double StrokeThickness)
        {
            Windows.UI.Xaml.Shapes.Line line = new Windows.UI.Xaml.Shapes.Line();
            line.X1 = dX1;
            line.Y1 = dY1;
            line.X2 = dX2;
            line.Y2 = dY2;
            line.Stroke = Stroke;
            line.StrokeThickness = StrokeThickness;
            parent.Add(line);
        }
        /// <summary>
        /// No position is set, so placement follows the Ellipse's default alignment within its
        /// container; in a Grid cell the fixed-size ellipse is centred. It is one unit smaller than
        /// the given width and height.
        /// </summary>
        public static void DrawCircle(double width, double height, Windows.UI.Xaml.Controls.UIElementCollection parent, Windows.UI.Xaml.Media.Brush Stroke, double StrokeThickness)
        {
            Windows.UI.Xaml.Shapes.Ellipse circle = new Windows.UI.Xaml.Shapes.Ellipse();
            circle.Stroke = Stroke;
            circle.StrokeThickness = StrokeThickness;
            circle.Width = width - 1;
            circle.Height = height - 1;
            parent.Add(circle);
        }
        /// <summary>
        /// Chain: segment, then segment collection, figure, figure collection, geometry and group,
        /// with the group becoming Path.Data. The figure starts at the segment's first point, so
        /// the segment needs at least one point, or Points[0] throws. IsClosed false leaves an open
        /// polyline that is stroked only.
        /// </summary>
        public static void DrawPath(Windows.UI.Xaml.Controls.UIElementCollection parent, Windows.UI.Xaml.Media.PolyLineSegment segment, Windows.UI.Xaml.Media.Brush Stroke, double StrokeThickness)
        {
            PathSegmentCollection pm_PathSegment = new PathSegmentCollection();
            pm_PathSegment.Add(segment);
            PathFigure pg_Figure = new PathFigure();
            pg_Figure.StartPoint = segment.Points[0];
            pg_Figure.IsClosed = false;
            pg_Figure.Segments = pm_PathSegment;
            PathFigureCollection pf_FigureCollection = new PathFigureCollection();
            pf_FigureCollection.Add(pg_Figure);
            PathGeometry pg_PathGeometry = new PathGeometry();
            pg_PathGeometry.Figures = pf_FigureCollection;
            GeometryGroup gg_GeometryGroup = new GeometryGroup();
            gg_GeometryGroup.Children.Add(pg_PathGeometry);
            Path path_Path = new Path();
            path_Path.Stroke = Stroke;
            path_Path.StrokeThickness = StrokeThickness;
            path_Path.Data = gg_GeometryGroup;
            parent.Add(path_Path);
        }
        /// <summary>
        /// Same chain as DrawPath, but the figure is closed and the Path gets only a Fill with no
        /// stroke, giving a solid polygon.
        /// </summary>
        public static void FillPath(Windows.UI.Xaml.Controls.UIElementCollection parent, Windows.UI.Xaml.Media.PolyLineSegment segment, Windows.UI.Xaml.Media.Brush Fill)
        {
            PathSegmentCollection pm_PathSegment = new PathSegmentCollection();
            pm_PathSegment.Add(segment);
            PathFigure pg_Figure = new PathFigure();
            pg_Figure.StartPoint = segment.Points[0];
            pg_Figure.IsClosed = true;
            pg_Figure.Segments = pm_PathSegment;
            PathFigureCollection pf_FigureCollection = new PathFigureCollection();
            pf_FigureCollection.Add(pg_Figure);
            PathGeometry pg_PathGeometry = new PathGeometry();
            pg_PathGeometry.Figures = pf_FigureCollection;
            GeometryGroup gg_GeometryGroup = new GeometryGroup();
            gg_GeometryGroup.Children.Add(pg_PathGeometry);
            Path path_Path = new Path();
            path_Path.Fill = Fill;
            path_Path.Data = gg_GeometryGroup;
            parent.Add(path_Path);
        }
    }
}
