/*
 * Builds a page with one button per language listed in Languages.jLanguages["aTypes"], and marks
 * the current language by appending sCurrentOption to its button's text. Each button stores its
 * language index as a string attribute. A click parses that index back and passes it to
 * SwitchLanguage, which sets the current language, saves it as a cookie, relabels every button,
 * and retranslates Sky and Land.
 */
using System;
using System.Collections.Generic;
using System.Linq;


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
    class PageLanguages
    {
        public static mCArea oPage = new mCArea();
        /// <summary>
        /// Position i holds the button for language i, because SwitchLanguage uses the loop index
        /// from aTypes to reach aButtons.
        /// </summary>
        public static List<mCButton> aButtons = new List<mCButton>();


        public static void InitUi()
        {
            if (oPage.bInitialized)
            {
                return;
            }


            JArray aTypes = (JArray)Languages.jLanguages["aTypes"];
            // One auto-height row per language, with no star row.
            oPage.AddCell(aTypes.Count, 1);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageLanguages", oPage);


            JObject jButton = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageLanguages"]["jButtonLanguage"];
            Sizes.ZoomUi(jButton, "Border", "Border");
            for (int i = 0; i < aTypes.Count; i++)
            {
                oPage.SetRowHeight(i, 0, GridUnitType.Auto);


                mCButton oButtonLanguage = new mCButton();
                oButtonLanguage.Init(-1,
                    mCBaseForPlatform.GetTextHeight(jButton, "Margin"),
                    (int)HorizontalAlignment.Stretch, -1,
                    i, 0,
                    oPage,
                    jButton,
                    new RoutedEventHandler(ClickLanguage));
                // For example, when iCurrentLanguage is 1, only button 1 reads aTypes[1] +
                // sCurrentOption.
                oButtonLanguage.SetText(i == Languages.iCurrentLanguage ? aTypes[i].ToString() + Settings.jSettings["sCurrentOption"].ToString() : aTypes[i].ToString());
                // The index is kept as a string here and turned back into an int by ClickLanguage.
                oButtonLanguage.SetAttribute(i.ToString());
                aButtons.Add(oButtonLanguage);
            }
        }


        public static void Show()
        {
            Pages.SwitchPage("PageLanguages");
        }


        public static void ClickLanguage(object sender, RoutedEventArgs e)
        {
            SwitchLanguage(Convert.ToInt32((e.OriginalSource as mCButton).GetAttribute()));
        }


        /// <summary>
        /// Every button is relabeled, but only the chosen index gets the marker, the tip and the
        /// saved cookie. An index outside aTypes changes no language and removes every marker.
        /// </summary>
        public static async void SwitchLanguage(int iCurrentLanguage)
        {
            This.HandleClick();


            JArray aTypes = (JArray)Languages.jLanguages["aTypes"];
            String sType;
            for (int i = 0; i < aTypes.Count; i++)
            {
                sType = aTypes[i].ToString();
                if (i == iCurrentLanguage)
                {
                    Languages.iCurrentLanguage = i;
                    // The cookie write is awaited before the marker is added and the remaining
                    // buttons are relabeled.
                    await mCCookie.AddCookieInt("App", "iCurrentLanguage", i);


                    LandTip.ShowTip(sType);
                    sType += Settings.jSettings["sCurrentOption"].ToString();
                }
                aButtons[i].SetText(sType);
            }


            // Sky and Land are retranslated only after the current language has been set in the
            // loop.
            Sky.TranslateUi();
            Land.TranslateUi();
        }
    }
}
