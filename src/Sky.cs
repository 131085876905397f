/*
 * Builds the bar across the top of the main grid. It is a one-row, two-column area in cell 0,0 of
 * Tao.oTao, with a name button filling the star-sized left column and a square menus button on the
 * right. The bar height is the text height of the jButtonMenus settings, computed once and cached
 * in iButtonMenusHeight. That lets GetSkyHeight run before InitUi to size Tao's top row, while
 * InitUi must run after Tao.InitUi creates oTao. Each click handler opens its page, then passes a
 * code to NumberCodes.
 */
using Newtonsoft.Json.Linq;

using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls;

namespace TorsaTra {
    class Sky {
        //---------------

        public static mCArea oSky = new mCArea();
        public static mCButton oButtonName = new mCButton();
        public static mCButton oButtonMenus = new mCButton();

        //---------------

        public static int iButtonMenusHeight = 0;

        //---------------

        public static void InitUi() {
            JObject jUi = (JObject)Settings.jSettings["jUi"]["jTao"]["jSky"];

            Sizes.ZoomUi((JObject)jUi["jButtonName"], "Border", "Border");

            // Returns the value cached by the earlier GetSkyHeight call; the row height, column
            // width and button size all share it, so a text height of 40 gives a 40 by 40 pixel
            // menus button.
            iButtonMenusHeight = Sky.GetButtonMenusHeight();

            oSky.AddCell(1, 2);

            oSky.SetRowHeight(0, iButtonMenusHeight, GridUnitType.Pixel);

            oSky.SetColumnWidth(0, 1, GridUnitType.Star);
            oSky.SetColumnWidth(1, iButtonMenusHeight, GridUnitType.Pixel);

            oSky.Init(0, 0, Tao.oTao);

            oButtonName.Init(-1, iButtonMenusHeight, (int)HorizontalAlignment.Stretch, -1, 0, 0, oSky, (JObject)jUi["jButtonName"], ClickName);
            oButtonMenus.Init(iButtonMenusHeight, iButtonMenusHeight, -1, -1, 0, 1, oSky, (JObject)jUi["jButtonMenus"], ClickMenus);
        }

        public static void TranslateUi() {
            oButtonName.SetText(Languages.Translate(Settings.jSettings["sName"].ToString()));
            oButtonMenus.SetText(Resident.GetShortName());
        }

        public static async void ClickName(object sender, RoutedEventArgs e) {
            PageAbout.InitUi();
            This.HandleClick();
            LandTip.ShowTranslatedTip("About");
            PageAbout.Show();

            NumberCodes.bViewLogFiles = false;
            await NumberCodes.CheckNumberCode("0");
        }

        public static async void ClickMenus(object sender, RoutedEventArgs e) {
            PageMenus.InitUi();
            This.HandleClick();
            LandTip.ShowTranslatedTip("Menus");
            PageMenus.Show();

            NumberCodes.bViewLogFiles = false;
            await NumberCodes.CheckNumberCode("1");
        }

        //---------------

        public static int GetSkyHeight() {
            return Sky.GetButtonMenusHeight();
        }

        public static int GetButtonMenusHeight() {
            // Zero means not yet computed; if the measured text height is itself 0, the settings
            // are zoomed and measured again on every call.
            if (iButtonMenusHeight != 0) {
                return iButtonMenusHeight;
            }

            JObject jUi = (JObject)Settings.jSettings["jUi"]["jTao"]["jSky"];
            Sizes.ZoomUi((JObject)jUi["jButtonMenus"], "Border", "Border");

            iButtonMenusHeight = mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonMenus"], "");

            return iButtonMenusHeight;
        }
        //===============
    }
}
