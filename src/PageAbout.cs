/*
 * Builds a five-row page of buttons that shows the app's version, author, email, website and a
 * status line, all taken from settings. InitUi must run first: it lays out the grid, registers the
 * page under "PageAbout" and creates every button, and it returns early once the area reports it
 * is initialized. Show switches to that page and then rebuilds every label through TranslateUi, so
 * the labels follow the current language each time the page opens. Clicking the version button
 * shows a multi-line tip built from the version list, and clicking the website button opens the
 * configured URL and logs the visit.
 */
using System;


using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

using Newtonsoft.Json.Linq;


namespace TorsaTra
{
    class PageAbout
    { 
        /// <summary>
        /// The shared page area; its bInitialized flag is what stops InitUi from building the grid
        /// and buttons a second time.
        /// </summary>
        public static mCArea oPage = new mCArea();
        public static mCButton oButtonVersion = new mCButton();
        public static mCButton oButtonAuthor = new mCButton();
        public static mCButton oButtonEmail = new mCButton();
        public static mCButton oButtonWebsite = new mCButton();
        public static mCButton oButtonStatus = new mCButton();


        public static void InitUi()
        {
            if (oPage.bInitialized)
            {
                return;
            }


            // Five rows by one column: rows 0 to 3 size to their button, and row 4 takes all
            // remaining height, so the status button fills the bottom of the page.
            oPage.AddCell(5, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            oPage.SetRowHeight(2, 0, GridUnitType.Auto);
            oPage.SetRowHeight(3, 0, GridUnitType.Auto);
            oPage.SetRowHeight(4, 1, GridUnitType.Star);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            // The area is set up inside Human.oHuman and then registered under the same name that
            // Show later passes to Pages.SwitchPage.
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageAbout", oPage);


            // Every key along this settings path must be present, or the chained indexing fails
            // before any button is created.
            JObject jPageAbout = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageAbout"];
            // These are the same JObjects the buttons receive in Init below, so zooming them here
            // comes before they are used.
            Sizes.ZoomUi((JObject)jPageAbout["jButtonVersion"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageAbout["jButtonAuthor"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageAbout["jButtonEmail"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageAbout["jButtonWebsite"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageAbout["jButtonStatus"], "Border", "Border");


            // Each button goes in its own row (0 to 4) of column 0, with its height taken from the
            // text height including margin. Only the version and website buttons get click
            // handlers, so author, email and status react to nothing.
            oButtonVersion.Init(-1, 
                mCBaseForPlatform.GetTextHeight((JObject)jPageAbout["jButtonVersion"], "Margin"), 
                (int)HorizontalAlignment.Stretch, -1, 
                0, 0, 
                oPage, 
                (JObject)jPageAbout["jButtonVersion"], 
                new RoutedEventHandler(ClickVersion));
            oButtonAuthor.Init(-1,
                mCBaseForPlatform.GetTextHeight((JObject)jPageAbout["jButtonAuthor"], "Margin"),
                (int)HorizontalAlignment.Stretch, -1,
                1, 0,
                oPage,
                (JObject)jPageAbout["jButtonAuthor"]);
            oButtonEmail.Init(-1,
                mCBaseForPlatform.GetTextHeight((JObject)jPageAbout["jButtonEmail"], "Margin"),
                (int)HorizontalAlignment.Stretch, -1,
                2, 0,
                oPage,
                (JObject)jPageAbout["jButtonEmail"]);
            oButtonWebsite.Init(-1,
                mCBaseForPlatform.GetTextHeight((JObject)jPageAbout["jButtonWebsite"], "Margin"),
                (int)HorizontalAlignment.Stretch, -1,
                3, 0,
                oPage,
                (JObject)jPageAbout["jButtonWebsite"],
                new RoutedEventHandler(ClickWebsite));
            // The status button passes -1 for its height instead of a text height, and stretches
            // vertically where the other buttons pass -1.
            oButtonStatus.Init(-1, -1,
                (int)HorizontalAlignment.Stretch, (int)VerticalAlignment.Stretch,
                4, 0,
                oPage,
                (JObject)jPageAbout["jButtonStatus"]);
        }


        /// <summary>
        /// Each label is built from three separately translated pieces, for example
        /// Translate("Version") + Translate(":") + Translate(sApp). The status button shows only
        /// its translated text, with no label.
        /// </summary>
        public static void TranslateUi()
        {
            oButtonVersion.SetText(Languages.Translate("Version") + Languages.Translate(":") + Languages.Translate(Settings.jSettings["jVersions"]["sApp"].ToString()));
            oButtonAuthor.SetText(Languages.Translate("Author") + Languages.Translate(":") + Languages.Translate(Settings.jSettings["sAuthor"].ToString()));
            oButtonEmail.SetText(Languages.Translate("Email") + Languages.Translate(":") + Languages.Translate(Settings.jSettings["sEmail"].ToString()));
            oButtonWebsite.SetText(Languages.Translate("Website") + Languages.Translate(":") + Languages.Translate(Settings.jSettings["jWebsite"]["sText"].ToString()));
            oButtonStatus.SetText(Languages.Translate(Settings.jSettings["sStatus"].ToString()));
        }


        public static void Show()
        {
            // The page is switched to before its text is rebuilt.
            Pages.SwitchPage("PageAbout");
            TranslateUi();
        }


        /// <summary>
        /// Two tips are shown: a short translated title, then the full text. For an entry ["A","B"]
        /// in aVersionInformation, the full text gains the line sCurrentOption + " " + T("A") +
        /// T(":") + T("B"), followed by a line feed.
        /// </summary>
        public static void ClickVersion(object sender, RoutedEventArgs e)
        {
            This.HandleClick();


            LandTip.ShowTranslatedTip("VersionInformation");


            string sTip = Languages.Translate("VersionInformation") + mCBase.s1LineFeed;
            JArray aInfoVersions = (JArray)Settings.jSettings["aVersionInformation"];
            for (int i = 0; i < aInfoVersions.Count; i++)
            {
                sTip += Settings.jSettings["sCurrentOption"].ToString();
                sTip += " ";
                sTip += Languages.Translate(aInfoVersions[i][0].ToString());
                sTip += Languages.Translate(":");
                sTip += Languages.Translate(aInfoVersions[i][1].ToString());
                sTip += mCBase.s1LineFeed;
            }


            PageTip.ShowTip(sTip);
        }


        /// <summary>
        /// The same settings value is read twice, once to open the URL and once for the log entry.
        /// </summary>
        public static void ClickWebsite(object sender, RoutedEventArgs e)
        {
            This.HandleClick();


            This.OpenUrl(Settings.jSettings["jWebsite"]["sUrl"].ToString());
            Logs.LogOperation("Visit", Settings.jSettings["jWebsite"]["sUrl"].ToString());
        }
    }
}
