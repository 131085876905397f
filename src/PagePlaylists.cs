/*
 * Builds the playlists page, a column of three buttons that lead to the Galvetro, personal and
 * historical playlist pages. InitUi lays out the grid once and sizes each button from its jUi
 * settings. TranslateUi relabels the buttons and marks the active playlist with the sCurrentOption
 * setting. Init reads the saved choice into PageBase.bMyPlaylist and starts the matching cloud
 * download. Each click handler builds its target page, switches to it, hides its old results and
 * starts a fresh download.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace TorsaTra
{
    class PagePlaylists
    {
        public static mCArea oPage = new mCArea();

        public static mCButton oButtonGalvetroPlaylist = new mCButton();
        public static mCButton oButtonMyPlaylist = new mCButton();
        public static mCButton oButtonMyHistoricalPlaylist = new mCButton();

        public static void InitUi()
        {
            // Once oPage reports itself initialized, later calls return here, so the grid and
            // buttons are not built a second time.
            if (oPage.bInitialized == true) return;

            // Three auto-height rows in one star-width column; rows 0, 1 and 2 hold the three
            // buttons placed below.
            oPage.AddCell(3, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            oPage.SetRowHeight(2, 0, GridUnitType.Auto);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PagePlaylists", oPage);

            // ZoomUi is called on each button's settings object before those same objects are
            // passed to GetTextHeight and Init.
            var jUi = (Newtonsoft.Json.Linq.JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPagePlaylists"];
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonGalvetroPlaylist"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonMyPlaylist"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonMyHistoricalPlaylist"], "Border", "Border");
            oButtonGalvetroPlaylist.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jButtonGalvetroPlaylist"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonGalvetroPlaylist"], ClickGalvetroPlaylist);
            oButtonMyPlaylist.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jButtonMyPlaylist"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 1, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonMyPlaylist"], ClickMyPlaylist);
            oButtonMyHistoricalPlaylist.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jButtonMyHistoricalPlaylist"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 2, 0,
                oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonMyHistoricalPlaylist"], ClickMyHistoricalPlaylist);
        }

        public static void TranslateUi()
        {
            // Only the playlist currently chosen in PageBase.bMyPlaylist gets sCurrentOption
            // appended to its label; the historical button never does.
            if (PageBase.bMyPlaylist == true)
            {
                oButtonGalvetroPlaylist.SetText(Languages.Translate("GalvetroPlaylist"));
                oButtonMyPlaylist.SetText(Languages.Translate("MyPlaylist") + Settings.jSettings["sCurrentOption"]);
            }
            else
            {
                oButtonGalvetroPlaylist.SetText(Languages.Translate("GalvetroPlaylist") + Settings.jSettings["sCurrentOption"]);
                oButtonMyPlaylist.SetText(Languages.Translate("MyPlaylist"));
            }
            oButtonMyHistoricalPlaylist.SetText(Languages.Translate("MyHistoricalPlaylist"));
        }

        /// <summary>
        /// Restores the saved choice from the "Playlists"/"bMyPlaylist" cookie; with no cookie it
        /// falls back to the Galvetro playlist.
        /// </summary>
        public static async Task Init()
        {
            if (await mCCookie.IsCookie("Playlists", "bMyPlaylist") == true)
                PageBase.bMyPlaylist = await mCCookie.GetCookieBool("Playlists", "bMyPlaylist");
            else
                PageBase.bMyPlaylist = false;

            // The same flag picks which cloud list to download at startup, passing false where the
            // click handlers pass true.
            if (PageBase.bMyPlaylist == true)
                await PageMyPlaylist.DownloadCloudPlaylist(false);
            else
                PageGalvetroPlaylist.DownloadCloudPlaylist(false);
        }

        public static void Show()
        {
            Pages.SwitchPage("PagePlaylists");
            TranslateUi();
        }

        public static void ClickGalvetroPlaylist(object sender, RoutedEventArgs e)
        {
            PageGalvetroPlaylist.InitUi();
            This.HandleClick();
            PageGalvetroPlaylist.Show();

            // Results are hidden before the download starts, so the previously shown list does not
            // stay on the page.
            PageGalvetroPlaylist.oAreaResults.Hide();
            PageGalvetroPlaylist.DownloadCloudPlaylist(true);
        }

        public static async void ClickMyPlaylist(object sender, RoutedEventArgs e)
        {
            PageMyPlaylist.InitUi();
            This.HandleClick();
            PageMyPlaylist.Show();

            PageMyPlaylist.oAreaResults.Hide();
            await PageMyPlaylist.DownloadCloudPlaylist(true);
        }

        public static void ClickMyHistoricalPlaylist(object sender, RoutedEventArgs e)
        {
            PageMyHistoricalPlaylist.InitUi();
            This.HandleClick();
            PageMyHistoricalPlaylist.Show();

            PageMyHistoricalPlaylist.oAreaResults.Hide();
            PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist();
        }
    }
}
