/*
 * Builds an icon button inside one cell of a parent Grid from a JSON style object. Init places
 * three siblings in the same cell. The first is this HyperlinkButton, which carries the
 * background, border and padding. The second is an inner Grid holding the vector icon picked by
 * jFore.sType. The third is a transparent HyperlinkButton on top that receives the click handler.
 * Icon shapes are sized from the cell size minus margin, border and padding, and are centred on
 * the middle of that area. Show and Hide switch all three siblings together.
 */
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI;
using Newtonsoft.Json.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Shapes;

namespace TorsaTra
{
    /// <summary>
    /// Holds only the framed background itself; the icon and the click target are separate elements
    /// in the parent, not children of this control.
    /// </summary>
    public class mCButtonShape : Windows.UI.Xaml.Controls.HyperlinkButton
    {
        /// <summary>
        /// jUI must contain jBack with jMargin, jBorder.jSize and jPadding, each having iLeft,
        /// iTop, iRight and iBottom, plus jFore with jColor (iA, iR, iG, iB), iPenSize and sType; a
        /// missing object makes the casts below throw. Passing -1 for width or height leaves that
        /// dimension unset on the framed button.
        /// </summary>
        public void Init(int width, int height, int iRowIndex, int iColumnIndex, Windows.UI.Xaml.Controls.Grid parent, Newtonsoft.Json.Linq.JObject jUI)
        {
            JObject jBack = (JObject)jUI["jBack"];
            JObject jMargin = (JObject)jBack["jMargin"];
            JObject jBorderSize = (JObject)jBack["jBorder"]["jSize"];
            JObject jPadding = (JObject)jBack["jPadding"];
            // Total inset on each side is margin plus border plus padding. For example, margin 5,
            // border 1 and padding 4 give iLeft 10.
            int iLeft = (int)jMargin["iLeft"] + (int)jBorderSize["iLeft"] + (int)jPadding["iLeft"];
            int iRight = (int)jMargin["iRight"] + (int)jBorderSize["iRight"] + (int)jPadding["iRight"];
            int iTop = (int)jMargin["iTop"] + (int)jBorderSize["iTop"] + (int)jPadding["iTop"];
            int iBottom = (int)jMargin["iBottom"] + (int)jBorderSize["iBottom"] + (int)jPadding["iBottom"];
            // Margin lies outside Width, so it is subtracted to keep the outer footprint equal to
            // the given size. For example, width 100 with margins 5 and 5 gives Width 90.
            if (width != -1) { base.Width = width - ((int)jMargin["iLeft"] + (int)jMargin["iRight"]); }
            if (height != -1) { base.Height = height - ((int)jMargin["iTop"] + (int)jMargin["iBottom"]); }
            base.HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch;
            base.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch;
            mCUi.InitBack(this, jUI);
            parent.Children.Add(this);
            Grid.SetRow(this, iRowIndex);
            Grid.SetColumn(this, iColumnIndex);
            // The icon grid shares the cell, and its margin is the full inset, so its top-left
            // corner sits just inside the border and padding. Every drawing coordinate below is
            // measured from that corner.
            parent.Children.Add(m_Grid);
            Grid.SetRow(m_Grid, iRowIndex);
            Grid.SetColumn(m_Grid, iColumnIndex);
            m_Grid.Margin = new Thickness(iLeft, iTop, iRight, iBottom);
            // Added last, so it renders above the frame and the icon. With the same size and
            // margin as the framed button and a transparent background, it covers the frame
            // exactly and takes the clicks.
            parent.Children.Add(m_Button);
            Grid.SetRow(m_Button, iRowIndex);
            Grid.SetColumn(m_Button, iColumnIndex);
            m_Button.Width = base.Width;
            m_Button.Height = base.Height;
            m_Button.Margin = new Thickness((int)jMargin["iLeft"], (int)jMargin["iTop"], (int)jMargin["iRight"], (int)jMargin["iBottom"]);
            m_Button.Background = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.Transparent);
            int iBeginWidth = 0;
            int iBeginHeight = 0;
            // Drawing area inside all insets, with x1 and y1 at its centre. The math is integer
            // and evaluated left to right: width 100 with insets of 10 on each side gives
            // iDrawWidth 80 and x1 = 80*16/32 = 40, and an odd 81 also gives 40 because the
            // division truncates.
            int iDrawWidth = width - iLeft - iRight;
            int iDrawHeight = height - iTop - iBottom;
            int x1 = iDrawWidth * 16 / 32;
            int y1 = iDrawHeight * 16 / 32;
            JObject jFore = (JObject)jUI["jFore"];
            JObject jColor = (JObject)jFore["jColor"];
            Windows.UI.Xaml.Media.SolidColorBrush brush = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Color.FromArgb((byte)jColor["iA"], (byte)jColor["iR"], (byte)jColor["iG"], (byte)jColor["iB"]));
            int iPenSize = (int)jFore["iPenSize"];
            // Each branch below is a separate exact, case-sensitive comparison. An unrecognised
            // sType draws nothing, leaving only the frame and the click target. Every branch
            // except Menu first draws a circle outline of the drawing area.
            string sType = jFore["sType"].ToString();

            if (sType == "Menu")
            {
                // Sine and cosine of about 45 degrees (about 0.7071) scale a quarter of the area.
                // In an 80 by 80 area, a and b are about 14.14, so three horizontal bars run from
                // x 25.86 to 54.14 at y 25.86, 40 and 54.14.
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                mCUi.DrawLine(iBeginWidth + x1 - b, iBeginHeight + y1 - a,
                    iBeginWidth + x1 + b, iBeginHeight + y1 - a, m_Grid.Children, brush, iPenSize);
                mCUi.DrawLine(iBeginWidth + x1 - b, iBeginHeight + y1,
                    iBeginWidth + x1 + b, iBeginHeight + y1, m_Grid.Children, brush, iPenSize);
                mCUi.DrawLine(iBeginWidth + x1 - b, iBeginHeight + y1 + a,
                    iBeginWidth + x1 + b, iBeginHeight + y1 + a, m_Grid.Children, brush, iPenSize);
            }
            if (sType == "Play")
            {
                // With 30 degrees, in an 80 by 80 area, a = 0.5*80/4 = 10 and b is about 17.32.
                // The filled triangle has corners (30, 22.68), (60, 40) and (30, 57.32), an
                // equilateral triangle whose centroid x is (30+30+60)/3 = 40, the centre.
                double a = Math.Sin(0.5235987666666666) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.5235987666666666) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //播放符号
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a, iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 8 / 32, iBeginHeight + y1));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a, iBeginHeight + y1 + b));
                mCUi.FillPath(m_Grid.Children, polyLineSegment, brush);
            }
            if (sType == "Pause")
            {
                double a = Math.Sin(0.5235987666666666) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.5235987666666666) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //暂停符号
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // Two filled bars centred at x1-a and x1+a, each iDrawWidth*2/32 wide on either
                // side of its centre. In an 80 by 80 area this is 5, so the bars span x 25 to 35
                // and 45 to 55, from y 22.68 to 57.32.
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a - (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - a - (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                mCUi.FillPath(m_Grid.Children, polyLineSegment, brush);
                PolyLineSegment polyLineSegment2 = new PolyLineSegment();
                polyLineSegment2.Points.Add(new Point(iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment2.Points.Add(new Point(iBeginWidth + x1 + a + (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment2.Points.Add(new Point(iBeginWidth + x1 + a + (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                polyLineSegment2.Points.Add(new Point(iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                mCUi.FillPath(m_Grid.Children, polyLineSegment2, brush);
            }
            if (sType == "Prev")
            {
                double a = Math.Sin(0.5235987666666666) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.5235987666666666) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //上一首符号
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // One closed outline forms a bar plus a left-pointing triangle whose tip touches
                // the bar's middle. In an 80 by 80 area, -80/32 truncates to -2 and 80*3/32 to 7.
                // The bar spans x 23 to 33. The tip sits at (33, 40) and the triangle's base is at
                // x 57, from y 22.68 to 57.32.
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a - (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1));
                polyLineSegment.Points.Add(new Point((iDrawWidth * 3 / 32) + iBeginWidth + x1 + a, iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point((iDrawWidth * 3 / 32) + iBeginWidth + x1 + a, iBeginHeight + y1 + b));
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1));
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a + (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                polyLineSegment.Points.Add(new Point(-iDrawWidth / 32 + iBeginWidth + x1 - a - (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                mCUi.FillPath(m_Grid.Children, polyLineSegment, brush);
            }
            if (sType == "Next")
            {
                double a = Math.Sin(0.5235987666666666) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.5235987666666666) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //下一首符号
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // Mirror of Prev: a right-pointing triangle followed by a bar. In an 80 by 80
                // area, the triangle's base is at x 23 (-240/32 truncates to -7), its tip is at
                // (47, 40), and the bar spans x 47 to 57.
                polyLineSegment.Points.Add(new Point(-iDrawWidth * 3 / 32 + iBeginWidth + x1 - a, iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a + (iDrawWidth * 2 / 32), iBeginHeight + y1 - b));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a + (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1 + b));
                polyLineSegment.Points.Add(new Point(iDrawWidth / 32 + iBeginWidth + x1 + a - (iDrawWidth * 2 / 32), iBeginHeight + y1));
                polyLineSegment.Points.Add(new Point(-iDrawWidth * 3 / 32 + iBeginWidth + x1 - a, iBeginHeight + y1 + b));
                mCUi.FillPath(m_Grid.Children, polyLineSegment, brush);
            }
            if (sType == "Az")
            {
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //顺序播放
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // An open stroked polyline: right from the centre, down, then back left past the
                // centre. In an 80 by 80 area it runs (40,35) to (60,35) to (60,45) to (20,45).
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1, iBeginHeight + y1 - iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 8 / 32, iBeginHeight + y1 - iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 8 / 32, iBeginHeight + y1 + iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - iDrawWidth * 8 / 32, iBeginHeight + y1 + iDrawHeight * 2 / 32));
                mCUi.DrawPath(m_Grid.Children, polyLineSegment, brush, iPenSize);
            }
            if (sType == "Za")
            {
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //倒序播放
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // Horizontal mirror of Az: (40,35) to (20,35) to (20,45) to (60,45) in an 80 by 80
                // area.
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1, iBeginHeight + y1 - iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - iDrawWidth * 8 / 32, iBeginHeight + y1 - iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - iDrawWidth * 8 / 32, iBeginHeight + y1 + iDrawHeight * 2 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 8 / 32, iBeginHeight + y1 + iDrawHeight * 2 / 32));
                mCUi.DrawPath(m_Grid.Children, polyLineSegment, brush, iPenSize);
            }
            if (sType == "Random")
            {
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //随机播放
                PolyLineSegment polyLineSegment = new PolyLineSegment();
                // Zigzag polyline through the centre. In an 80 by 80 area it runs (20,40) to
                // (30,30) to (50,50) to (60,40).
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - iDrawWidth * 8 / 32, iBeginHeight + y1));

                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 - iDrawWidth * 4 / 32, iBeginHeight + y1 - iDrawHeight * 4 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 4 / 32, iBeginHeight + y1 + iDrawHeight * 4 / 32));
                polyLineSegment.Points.Add(new Point(iBeginWidth + x1 + iDrawWidth * 8 / 32, iBeginHeight + y1));
                mCUi.DrawPath(m_Grid.Children, polyLineSegment, brush, iPenSize);
            }
            if (sType == "One")
            {
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                // Inside the circle, one vertical stroke through the centre. In an 80 by 80 area
                // it runs from (40, 25.86) to (40, 54.14).
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //循环播放
                mCUi.DrawLine(iBeginWidth + x1, iBeginHeight + y1 - a,
                    iBeginWidth + x1, iBeginHeight + y1 + a,
                    m_Grid.Children, brush, iPenSize);
            }
            if (sType == "Off")
            {
                double a = Math.Sin(0.78539815) * iDrawHeight * 8 / 32;
                double b = Math.Cos(0.78539815) * iDrawWidth * 8 / 32;
                // Inside the circle, two diagonals cross at the centre to form an X, using the
                // same 45-degree a and b offsets as Menu.
                mCUi.DrawCircle(iDrawWidth, iDrawHeight, m_Grid.Children, brush, iPenSize);
                //结束播放
                mCUi.DrawLine(iBeginWidth + x1 - b, iBeginHeight + y1 - a,
                    iBeginWidth + x1 + b, iBeginHeight + y1 + a,
                    m_Grid.Children, brush, iPenSize);
                mCUi.DrawLine(iBeginWidth + x1 - b, iBeginHeight + y1 + a,
                    iBeginWidth + x1 + b, iBeginHeight + y1 - a,
                    m_Grid.Children, brush, iPenSize);
            }
        }
        public void Init(int width, int height, int iRowIndex, int iColumnIndex, Windows.UI.Xaml.Controls.Grid parent, Newtonsoft.Json.Linq.JObject jUI, Windows.UI.Xaml.RoutedEventHandler click)
        {
            // Builds everything through the first overload, then attaches the handler to m_Button,
            // the topmost transparent element in the cell.
            Init(width, height, iRowIndex, iColumnIndex, parent, jUI);

            m_Button.Click += click;
        }
        /// <summary>
        /// Each instance owns its own icon grid and click target; Init adds both to the caller's
        /// parent.
        /// </summary>
        public Windows.UI.Xaml.Controls.Grid m_Grid = new Windows.UI.Xaml.Controls.Grid();
        public Windows.UI.Xaml.Controls.HyperlinkButton m_Button = new Windows.UI.Xaml.Controls.HyperlinkButton();

        /// <summary>
        /// All three elements are separate children of the parent, so each one is switched. Hiding
        /// only this control would leave the icon and the click target in place. Collapsed also
        /// removes them from layout.
        /// </summary>
        public void Show()
        {
            this.Visibility = Visibility.Visible;
            m_Grid.Visibility = Visibility.Visible;
            m_Button.Visibility = Visibility.Visible;
        }
        public void Hide()
        {
            this.Visibility = Visibility.Collapsed;
            m_Grid.Visibility = Visibility.Collapsed;
            m_Button.Visibility = Visibility.Collapsed;
        }
    }
}
