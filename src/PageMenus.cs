/*
 * Builds and runs the app's main menu. The menu is a page of four stacked, full-width buttons: log
 * on, register, choose a language and quit. InitUi lays out a four-row grid, registers the page
 * with Pages under the name PageMenus, passes each button's entry in the shared jSettings tree
 * through Sizes.ZoomUi and wires each button's click handler. Show switches to the page by that
 * same name and then sets the button texts through TranslateUi. The page area and the four buttons
 * are static fields that these methods share. Three click handlers prepare and open another page,
 * and the fourth quits the app.
 */
using Windows.UI.Xaml;

using Newtonsoft.Json.Linq;


namespace TorsaTra
{
    using static Settings;


    internal class PageMenus
    {
        public static void InitUi()
        {
            // Returns early once bInitialized is set, so later calls do not rebuild the grid rows,
            // the page registration or the button wiring.
            if (oPage.bInitialized)
            {
                return;
            }
            // Four rows in one column. The Init calls below place the buttons at rows 0 to 3 of
            // column 0, one button to each Auto-height row.
            oPage.AddCell(4, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            oPage.SetRowHeight(2, 0, GridUnitType.Auto);
            oPage.SetRowHeight(3, 0, GridUnitType.Auto);
            // The single column takes all the width as one star, and each button is given
            // HorizontalAlignment.Stretch so it fills that width.
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);          
            oPage.Init(0, 0, Human.oHuman);
            // This key must match the name Show passes to Pages.SwitchPage, so renaming one means
            // renaming the other.
            Pages.AddPage("PageMenus", oPage);

            // 从默认配置取人类界面设置选项。
            var joPageMenus = (JObject)jSettings["jUi"]["jTao"]["jHuman"]["jPageMenus"];           

            // Each button's settings entry goes through Sizes.ZoomUi before the Init calls below
            // read that same entry and its Margin.
            Sizes.ZoomUi((JObject)joPageMenus["jButtonLogOn"], "Border", "Border");
            Sizes.ZoomUi((JObject)joPageMenus["jButtonRegister"], "Border", "Border");
            Sizes.ZoomUi((JObject)joPageMenus["jButtonLanguages"], "Border", "Border");
            Sizes.ZoomUi((JObject)joPageMenus["jButtonQuit"], "Border", "Border");
       
            // 初始化区域成员。                               
            oButtonLogOn.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)joPageMenus["jButtonLogOn"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (JObject)joPageMenus["jButtonLogOn"], ClickLogOn);
            oButtonRegister.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)joPageMenus["jButtonRegister"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 1, 0, oPage, (JObject)joPageMenus["jButtonRegister"], ClickRegister);
            oButtonLanguages.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)joPageMenus["jButtonLanguages"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 2, 0, oPage, (JObject)joPageMenus["jButtonLanguages"], ClickLanguages);
            oButtonQuit.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)joPageMenus["jButtonQuit"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 3, 0, oPage, (JObject)joPageMenus["jButtonQuit"], ClickQuit);
            
        }       

        public static void TranslateUi()
        {
            oButtonLogOn.SetText(Languages.Translate("LogOn"));
            oButtonRegister.SetText(Languages.Translate("Register"));
            oButtonLanguages.SetText(Languages.Translate("Languages"));
            oButtonQuit.SetText(Languages.Translate("Quit"));           
        }

        public static mCArea oPage = new mCArea();
       
        public static mCButton oButtonLogOn = new mCButton();

        public static mCButton oButtonRegister = new mCButton();

        public static mCButton oButtonLanguages = new mCButton();

        public static mCButton oButtonQuit = new mCButton();             

        /// <summary>
        /// The texts are set after the switch each time the menu is shown, so they follow whatever
        /// language is current at that moment, for example after a visit to the language page.
        /// </summary>
        public static void Show()
        {
            Pages.SwitchPage("PageMenus");
            TranslateUi();
        }       

        /// <summary>
        /// The three navigation handlers share one order: build the target page, call
        /// This.HandleClick, show a tip keyed by the same word the button's text is translated
        /// from, then switch to the page.
        /// </summary>
        public static void ClickLogOn(object sender, RoutedEventArgs e)
        {
            PageLogOn.InitUi(); 
            This.HandleClick();
            LandTip.ShowTranslatedTip("LogOn");
            PageLogOn.Show();
        }

        public static void ClickRegister(object sender, RoutedEventArgs e)
        {
            PageRegister.InitUi();
            This.HandleClick();
            LandTip.ShowTranslatedTip("Register");
            PageRegister.Show();
        }

        public static void ClickLanguages(object sender, RoutedEventArgs e)
        {
            PageLanguages.InitUi();
            This.HandleClick();
            LandTip.ShowTranslatedTip("Languages");
            PageLanguages.Show();
        }

        /// <summary>
        /// Unlike the other handlers, this one builds no page and shows no tip.
        /// </summary>
        public static void ClickQuit(object sender, RoutedEventArgs e)
        {
            This.QuitApp();
        }      

    }
}
