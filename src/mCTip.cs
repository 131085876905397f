/*
 * A multi-line, wrapping TextBox used as a text panel. Init sets the size (-1 leaves a dimension
 * unset), stretches the box, styles its background and text from jUI through mCUi and places it in
 * the parent Grid cell. SetText and GetText write and read Text.
 */
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    public class mCTip : TextBox
    {
        public void Init(int width, int height, int iRowIndex, int iColumnIndex, Grid parent, JObject jUI)
        {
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
            VerticalAlignment = VerticalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
            // Together with Wrap, this lets the box hold several lines and break long ones.
            AcceptsReturn = true;
            TextWrapping = TextWrapping.Wrap;
            mCUi.InitBack(this, jUI);
            mCUi.InitFore(this, jUI);
            parent.Children.Add(this);
            Grid.SetRow(this, iRowIndex);
            Grid.SetColumn(this, iColumnIndex);
        }
        public void SetText(string sText)
        {
            Text = sText;
        }
        public string GetText()
        {
            return Text;
        }
    }
}
