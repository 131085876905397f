/*
 * A hyperlink-styled button that styles itself from a JSON settings object, places itself in a
 * grid cell and wires an optional click handler. It also exposes its text, a string kept in Name,
 * and its visibility.
 */
using Newtonsoft.Json.Linq;

using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls;

namespace TorsaTra {
    public class mCButton : HyperlinkButton {
        public void Init(int width, int height, int iHorizontalAlignment, int iVerticalAlignment, int iRowIndex, int iColumnIndex, Grid parent, JObject jUI, RoutedEventHandler click = null) {
            // -1 for width or height leaves the size to layout, and -1 for either alignment keeps
            // the Stretch set just below.
            if (width != -1) this.Width = width;
            if (height != -1) this.Height = height;

            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;

            mCUi.InitBack(this, jUI);
            mCUi.InitFore(this, jUI);

            parent.Children.Add(this);

            Grid.SetRow(this, iRowIndex);
            Grid.SetColumn(this, iColumnIndex);

            if (iHorizontalAlignment != -1) this.HorizontalAlignment = (HorizontalAlignment)iHorizontalAlignment;
            if (iVerticalAlignment != -1) this.VerticalAlignment = (VerticalAlignment)iVerticalAlignment;

            // A null handler adds nothing, and each Init call adds the handler again.
            this.Click += click;
        }

        public void SetText(string sText) {
            this.Content = sText;
        }

        public void SetAttribute(string sAttribute) {
            // Name serves as a free-form tag that GetAttribute reads back.
            this.Name = sAttribute;
        }

        public string GetAttribute() {
            return this.Name;
        }

        public void Show() {
            this.Visibility = Visibility.Visible;
        }

        public void Hide() {
            this.Visibility = Visibility.Collapsed;
        }
        //===============
    }
}
