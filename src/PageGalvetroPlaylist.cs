/*
 * Builds a page listing the tracks of a shared server playlist, and lets the user play a track or
 * add it to their own playlist. DownloadCloudPlaylist posts a request on another thread, carrying
 * a callback name and a jCallback object whose bRefreshUi flag DownloadCloudPlaylist_Result and
 * DownloadCloudPlaylist_Timeout read back. A successful result is saved to a local file, and the
 * rows are rebuilt from that file rather than from the reply. Each row stores a track index or an
 * audio id as an attribute, which the click handlers read back to play the track or to post an add
 * request. The static page objects are shared state, and InitUi must run before the other methods
 * use them.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    internal class PageGalvetroPlaylist
    {
        /// <summary>
        /// Root area with two rows: the title button on top and the scrolling results below.
        /// </summary>
        public static mCArea oPage = new mCArea();
        public static mCButton oButtonName = new mCButton();
        public static mCAreaScroll oAreaResults = new mCAreaScroll();

        public static void InitUi()
        {
            // Returns early once the page reports itself initialized, so repeated calls do not add
            // cells or register the page a second time.
            if (oPage.bInitialized) return;

            //---------- Page
            oPage.AddCell(2, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            // Row 0 sizes to the title button, and row 1 takes all remaining height for the
            // results.
            oPage.SetRowHeight(1, 1, GridUnitType.Star);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);
            // Show switches pages by this same key, so the two strings must match.
            Pages.AddPage("PageGalvetroPlaylist", oPage);

            //---------- Sizes
            var jPageGalvetroPlaylist = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageGalvetroPlaylist"];
            // Zooms the settings objects that the later Init calls receive.
            Sizes.ZoomUi((JObject)jPageGalvetroPlaylist["jButtonName"], "Border", "Border");

            //---------- Results
            var jAreaResults = (JObject)jPageGalvetroPlaylist["jAreaResults"];
            Sizes.ZoomUi((JObject)jAreaResults["jButtonNumber"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaResults["jButtonDetail"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaResults["jButtonOperation"], "Border", "Border");

            //---------- Appoint elements
            oButtonName.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (JObject)jPageGalvetroPlaylist["jButtonName"]);
            oAreaResults.Init(1, 0, oPage);
        }

        public static void TranslateUi()
        {
            oButtonName.SetText(Languages.Translate("GalvetroPlaylist"));
        }

        public static void Show()
        {
            Pages.SwitchPage("PageGalvetroPlaylist");
            // Translating after each switch keeps the title in the current language whenever the
            // page is shown.
            TranslateUi();
        }

        /// <summary>
        /// When bRefreshUi is false the download runs quietly: no tips are shown and the rows are
        /// not rebuilt, but the local file and the play queue can still be updated.
        /// </summary>
        public static void DownloadCloudPlaylist(bool bRefreshUi)
        {
            if (bRefreshUi) LandTip.ShowTranslatedTip("DownloadingData");
            var jHttpOption = new JObject();

            //---------- Common
            jHttpOption["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/playlists/galvetro";
            jHttpOption["sCallback"] = "PageGalvetroPlaylist.DownloadCloudPlaylist";

            //---------- Fields
            var jOption = new JObject();
            var jOptionRecordset = new JObject();
            This.FillRecordset(jOptionRecordset);
            jOption["rs"] = jOptionRecordset;
            jHttpOption["jOption"] = jOption;

            var jCallback = new JObject();
            // The flag travels in jCallback so the result and timeout handlers know whether to
            // touch the UI.
            jCallback["bRefreshUi"] = bRefreshUi;
            jHttpOption["jCallback"] = jCallback;

            // Returns at once, because the post runs on another thread.
            Threads.StartThread("Post", jHttpOption);
        }

        public static async Task DownloadCloudPlaylist_Result(JObject jResult)
        {
            // Any status other than "Yes" counts as failure, and the error is shown only for
            // UI-driven downloads. The local file is left unchanged.
            if (jResult["sStatus"].ToString() != "Yes")
            {
                if ((bool)jResult["jCallback"]["bRefreshUi"]) PageTip.ShowAbnormalResult(jResult);
                return;
            }

            //---------- Background
            await CloudPlaylistToLocalPlaylist((JObject)jResult["jCloudPlaylist"]);

            //---------- Front result
            if ((bool)jResult["jCallback"]["bRefreshUi"])
            {
                // Rows come from the saved file. A reply with an empty sId is never saved, so the
                // page then shows whatever file was stored earlier.
                await LocalPlaylistToUi();
                LandTip.ShowTranslatedTip(((JArray)jResult["jCloudPlaylist"]["aAudios"]).Count == 0 ? "PlaylistIsEmpty" : "DownloadCompleted");
            }

            //---------- Refresh my or galvetro playlist
            if (PageBase.bMyPlaylist == false)
            {
                // When the play queue is not the user's own playlist, it is replaced by the
                // downloaded one, whether or not the UI was refreshed.
                await PagePlay.CloudPlaylistToCurrentPlaylist((JObject)jResult["jCloudPlaylist"]);
            }
        }

        public static async Task DownloadCloudPlaylist_Timeout(JObject jResult)
        {
            if ((bool)jResult["jCallback"]["bRefreshUi"])
            {
                // On timeout the cached file is still displayed, so the page works offline.
                await LocalPlaylistToUi();
                LandTip.ShowTranslatedTip("FailedToConnectToServer");
            }
        }

        public static async Task CloudPlaylistToLocalPlaylist(JObject jCloudPlaylist)
        {
            // A playlist with an empty sId is not written, which keeps the earlier file.
            if (jCloudPlaylist["sId"].ToString() != "")
            {
                await mCJson.JsonToFile(jCloudPlaylist, "/UserData/Playlists/galvetro.playlist");
            }
        }

        public static async Task LocalPlaylistToUi()
        {
            //---------- Initialize local playlist
            var sFilePath = "/UserData/Playlists/galvetro.playlist";
            if (await mCJson.IsJsonFile(sFilePath))
            {
                var jPlaylist = await mCJson.FileToJson(sFilePath);
                var aAudios = (JArray)jPlaylist["aAudios"];
                var iAudios = aAudios.Count;
                // With an empty list the results area is hidden, so no rows from an earlier load
                // stay; with no file it is left as it is.
                if (iAudios > 0)
                {
                    oAreaResults.Show();

                    //---------- Add all cells
                    var oArea = new mCArea();
                    // Builds one grid row per track, with three columns: number, details and the
                    // add button.
                    oArea.AddCell(iAudios, 3);
                    oArea.SetColumnWidth(0, 0, GridUnitType.Auto);
                    oArea.SetColumnWidth(1, 1, GridUnitType.Star);
                    oArea.SetColumnWidth(2, 0, GridUnitType.Auto);

                    //---------- Rows
                    var jUi = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageGalvetroPlaylist"]["jAreaResults"];
                    // Rows run from the last track to the first, so grid row j = iAudios - i - 1
                    // shows track i. For 3 tracks, track 2 lands in row 0 and track 0 in row 2, so
                    // the newest entry is on top.
                    for (var i = iAudios - 1; i >= 0; i--)
                    {
                        var j = iAudios - i - 1;
                        // Every row is given Auto height. Using i instead of j still covers each
                        // row exactly once, because the loop visits every index.
                        oArea.SetRowHeight(i, 0, GridUnitType.Auto);

                        //---------- Count
                        var oButtonNumber = new mCButton();
                        oButtonNumber.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, j, 0, oArea, (JObject)jUi["jButtonNumber"]);
                        // Pads to the digit count of the total. With 12 tracks, track 0 shows "01"
                        // and track 11 shows "12".
                        oButtonNumber.SetText(mCBase.FillZero(i + 1, iAudios.ToString().Length));

                        //=================== Detail ===================
                        //---------- Title
                        var sTitle = aAudios[i]["sTitle"].ToString();
                        //+++++ Singer
                        sTitle += mCBase.s1LineFeed + aAudios[i]["sSinger"];
                        //+++++ Tags
                        sTitle += mCBase.s1LineFeed + aAudios[i]["iYear"];
                        // The note is passed through Translate as a language key.
                        sTitle += mCBase.s1LineFeed + Languages.Translate(aAudios[i]["sNote"].ToString());

                        //---------- Cell
                        var oButtonDetail = new mCButton();
                        oButtonDetail.Init(-1, -1, -1, -1, j, 1, oArea, (JObject)jUi["jButtonDetail"], ClickDetail);
                        oButtonDetail.SetText(sTitle);
                        // Stores the track index i, not the grid row j, because ClickDetail passes
                        // it straight to PlayByIndex.
                        oButtonDetail.SetAttribute(i.ToString());

                        //=================== Cell: Add to my playlist ===================
                        var oButtonOperation = new mCButton();
                        oButtonOperation.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, j, 2, oArea, (JObject)jUi["jButtonOperation"], ClickOperation);
                        oButtonOperation.SetText(Languages.Translate("+"));
                        // Stores the audio id that ClickOperation sends to AddToMyPlaylist.
                        oButtonOperation.SetAttribute(aAudios[i]["sAudioId"].ToString());
                    }
                    // The freshly built area replaces the previous results as a whole.
                    oAreaResults.ResetData(oArea);
                }
                else
                {
                    oAreaResults.Hide();
                }
            }
        }

        public static async void ClickDetail(object sender, RoutedEventArgs e)
        {
            // Switches playback to the shared playlist and saves that choice in a cookie before
            // playing. Later downloads test this flag before replacing the play queue.
            PageBase.bMyPlaylist = false;
            await mCCookie.AddCookieBool("Playlists", "bMyPlaylist", PageBase.bMyPlaylist);
            await PagePlay.PlayByIndex(Convert.ToInt32((e.OriginalSource as mCButton).GetAttribute()));
        }

        public static void ClickOperation(object sender, RoutedEventArgs e)
        {
            // Reads back the audio id that LocalPlaylistToUi stored on the button.
            AddToMyPlaylist((e.OriginalSource as mCButton).GetAttribute());
        }

        public static async void AddToMyPlaylist(string sAudioId)
        {
            This.HandleClick();
            LandTip.ShowTranslatedTip("UploadingData");
            var jHttpOption = new JObject();

            //---------- Common
            jHttpOption["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/playlists/add-to";
            jHttpOption["sCallback"] = "PageGalvetroPlaylist.AddToMyPlaylist";

            //---------- Recordset
            var bIsResident = Resident.IsResident();
            var jOption = new JObject();
            var rs = new JObject();
            This.FillRecordset(rs);
            jOption["rs"] = rs;
            jOption["bIsResident"] = bIsResident;
            // Only non-resident users send the stored trace id. AddToMyPlaylist_Result saves
            // whatever id the server returns.
            if (bIsResident == false) jOption["sPlaylistTraceId"] = await PageBase.GetPlaylistTraceId();

            //---------- More fields
            jOption["sAudioId"] = sAudioId;

            jHttpOption["jOption"] = jOption;

            Threads.StartThread("Post", jHttpOption);
        }

        public static async Task AddToMyPlaylist_Result(JObject jResult)
        {
            if (jResult["sStatus"].ToString() != "Yes")
            {
                PageTip.ShowAbnormalResult(jResult);
                return;
            }

            var sPlaylistTraceId = jResult["sPlaylistTraceId"].ToString();
            // The returned id is stored and also passed on, so the local copy of the user's
            // playlist is tied to it.
            await PageBase.SetPlaylistTraceId(sPlaylistTraceId);

            //---------- Add cloud playlist to my playlist
            await PageMyPlaylist.CloudPlaylistToLocalPlaylist((JObject)jResult["jCloudPlaylist"], sPlaylistTraceId);
            LandTip.ShowTranslatedTip("AddToMyPlaylistSuccessfully");

            //=================== Set current playlist as my playlist ===================
            if (PageBase.bMyPlaylist)
            {
                await PagePlay.CloudPlaylistToCurrentPlaylist((JObject)jResult["jCloudPlaylist"]);
            }
        }

        public static void AddToMyPlaylist_Timeout()
        {
            // On a timeout nothing is changed locally; only a tip is shown.
            LandTip.ShowTranslatedTip("FailedToConnectToServer");
        }
    }
}
