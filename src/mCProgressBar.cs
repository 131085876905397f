/*
 * Draws a clickable bar: a HyperlinkButton whose content is a Grid holding an inner text button
 * and a vertical Line that marks progress. Init styles everything from the jUI JSON through mCUi,
 * places the bar in the parent Grid and stores the border and padding insets. SetPercent moves the
 * line to a fraction of the inner width. A press on the inner button is routed through
 * OnPointerPressed, which records its x and calls m_Press, after which GetPercent turns that x
 * back into a fraction.
 */
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    public class mCProgressBar : HyperlinkButton
    {
        /// <summary>
        /// Left and top insets (border plus padding) used to make press positions relative to the
        /// inner area.
        /// </summary>
        public int m_iX;
        public int m_iY;
        /// <summary>
        /// Holds minus the horizontal border and padding, so ActualWidth + m_iWidth is the inner
        /// width; e.g. borders of 1 and 1 with padding of 4 and 4 give -10.
        /// </summary>
        public int m_iWidth;
        public int m_iHeight;
        /// <summary>
        /// Inner-area x of the last press, in pixels.
        /// </summary>
        public int m_iProgressLineX;
        /// <summary>
        /// Called on every press, and set only by the longer Init overload.
        /// </summary>
        public PointerEventHandler m_Press;
        public RoutedEventHandler m_Click;
        public Grid m_Grid = new Grid();
        public HyperlinkButton m_Button = new HyperlinkButton();
        public Line m_ProgressLine = new Line();
        public void Init(int width, int height, int iHorizontalAlignment, int iVerticalAlignment,
                             int iRowIndex, int iColumnIndex, Grid parent, JObject jUI)
        {
            // A value of -1 leaves the dimension to layout.
            if (width != -1)
            {
                Width = width;
            }
            if (height != -1)
            {
                Height = height;
            }
            HorizontalAlignment = HorizontalAlignment.Stretch;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            mCUi.InitBack(this, jUI);
            parent.Children.Add(this);
            Grid.SetRow(this, iRowIndex);
            Grid.SetColumn(this, iColumnIndex);
            Content = m_Grid;
            mCUi.InitFore(m_Button, jUI);
            m_Button.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Passes true for handledEventsToo, so OnButtonPressed still runs after the button has
            // marked the press handled.
            m_Button.AddHandler(PointerPressedEvent, new PointerEventHandler(OnButtonPressed), true);
            m_Grid.Children.Add(m_Button);
            Grid.SetRow(m_Button, iRowIndex);
            Grid.SetColumn(m_Button, iColumnIndex);
            // The casts and indexers assume jBack holds jMargin, jBorder.jSize and jPadding, each
            // with integer side entries.
            JObject jBack = (JObject)jUI["jBack"];
            JObject jMargin = (JObject)jBack["jMargin"];
            JObject jBorderSize = (JObject)jBack["jBorder"]["jSize"];
            JObject jPadding = (JObject)jBack["jPadding"];
            m_iX = (int)jBorderSize["iLeft"] + (int)jPadding["iLeft"];
            m_iY = (int)jBorderSize["iTop"] + (int)jPadding["iTop"];
            m_iWidth = 0;
            m_iWidth -= (int)jBorderSize["iLeft"] + (int)jBorderSize["iRight"];
            m_iWidth -= (int)jPadding["iLeft"] + (int)jPadding["iRight"];
            m_iHeight = 0;
            m_iHeight -= (int)jBorderSize["iTop"] + (int)jBorderSize["iBottom"];
            m_iHeight -= (int)jPadding["iTop"] + (int)jPadding["iBottom"];
            JObject jFore = (JObject)jUI["jFore"];
            JObject jForeColor = (JObject)jFore["jColor"];
            // The line takes its ARGB color and thickness from jFore.
            m_ProgressLine.Stroke = new SolidColorBrush(Color.FromArgb((byte)jForeColor["iA"],
                                                                       (byte)jForeColor["iR"],
                                                                       (byte)jForeColor["iG"],
                                                                       (byte)jForeColor["iB"]));
            m_ProgressLine.StrokeThickness = (int)jFore["iPenSize"];
            m_ProgressLine.X1 = 0;
            m_ProgressLine.Y1 = 0;
            m_ProgressLine.X2 = 0;
            // The line spans the bar's set height at x 0 until SetPercent moves it.
            m_ProgressLine.Y2 = Height;
            m_Grid.Children.Add(m_ProgressLine);
        }
        public void Init(int width, int height, int iHorizontalAlignment, int iVerticalAlignment,
                             int iRowIndex, int iColumnIndex, Grid parent, JObject jUI,
                             PointerEventHandler press, RoutedEventHandler click)
        {
            Init(width, height, iHorizontalAlignment, iVerticalAlignment,
                                iRowIndex, iColumnIndex, parent, jUI);
            // OnPointerPressed invokes m_Press, so this overload is the one to use when the bar
            // takes presses.
            m_Press = press;
            m_Click = click;
        }
        public void SetText(string sText)
        {
            m_Button.Content = sText;
        }
        public void SetPercent(double dPercent)
        {
            // With ActualWidth 210, m_iWidth -10 and dPercent 0.5, the line moves to x 100.
            m_ProgressLine.X1 = (ActualWidth + m_iWidth) * dPercent;
            m_ProgressLine.X2 = (ActualWidth + m_iWidth) * dPercent;
        }
        public double GetPercent()
        {
            // Guards against division by zero before layout; reads m_iProgressLineX, which
            // OnPointerPressed sets from the last press on the bar.
            if (ActualWidth + m_iWidth != 0)
            {
                return 1.0 * m_iProgressLineX / (ActualWidth + m_iWidth);
            }
            return 0;
        }
        public void OnButtonPressed(object sender, PointerRoutedEventArgs e)
        {
            // Forwards presses on the inner button to the overridden handler, since the button
            // would otherwise keep them.
            OnPointerPressed(e);
        }
        /// <summary>
        /// Keeps the press's x within the inner area as the progress line's x, then hands the
        /// press on to m_Press.
        /// </summary>
        protected override void OnPointerPressed(PointerRoutedEventArgs e)
        {
            // E.g. a press at x 54 with m_iX 5 stores 49, which GetPercent turns into 49 / 200 =
            // 0.245 for a 200 px inner width.
            m_iProgressLineX = (int)e.GetCurrentPoint(this).Position.X - m_iX;
            m_Press(this, e);
        }
    }
}
