/*
 * Creates the root grid as the content of This.oUi: a top row Sizes.iSkyHeight pixels tall, a
 * middle row taking the leftover space, a bottom row sized to its content, and one full-width
 * column.
 */
using Newtonsoft.Json.Linq;

using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace TorsaTra {
    class Tao {
        //---------------

        public static mCArea oTao = new mCArea();

        //---------------

        public static void InitUi() {
            oTao.AddCell(3, 1);

            oTao.SetRowHeight(0, Sizes.iSkyHeight, GridUnitType.Pixel);
            oTao.SetRowHeight(1, 1, GridUnitType.Star);
            oTao.SetRowHeight(2, 0, GridUnitType.Auto);

            oTao.SetColumnWidth(0, 1, GridUnitType.Star);

            oTao.Init(This.oUi);

            JObject jColor = (JObject)Settings.jSettings["jUi"]["jTao"]["jBack"]["jColor"];

            // Each channel is read as a byte, so the settings values must lie in 0 to 255.
            oTao.Background = new SolidColorBrush(Color.FromArgb((byte)jColor["iA"], (byte)jColor["iR"], (byte)jColor["iG"], (byte)jColor["iB"]));
        }
        //===============
    }
}
