/*
 * Shows the user's playlist as a page of song rows, fetches it from the server, keeps a copy as a
 * local JSON file and deletes songs on request. Server calls are packed into a job object and
 * handed to Threads.StartThread; the job's sCallback matches the prefix of the _Result and
 * _Timeout handlers below. A successful result goes through CloudPlaylistToLocalPlaylist, which
 * writes the file, and then LocalPlaylistToUi, which reads that file back and rebuilds the rows.
 * The static fields hold the page state, so InitUi must run before any rows are built into
 * oAreaResults.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    class PageMyPlaylist
    {
        /// <summary>
        /// Root grid of the page: row 0 holds the title button and row 1 holds the scrolling
        /// results.
        /// </summary>
        public static mCArea oPage = new mCArea();
        public static mCButton oButtonName = new mCButton();
        /// <summary>
        /// Scroll area whose content LocalPlaylistToUi replaces with a freshly built grid each time
        /// it runs.
        /// </summary>
        public static mCAreaScroll oAreaResults = new mCAreaScroll();
        public static void InitUi()
        {
            // Returns early once oPage is initialized, so the cells and the page registration are
            // not added twice.
            if (oPage.bInitialized == true) { return; }

            oPage.AddCell(2, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            // The results row takes the remaining height, while the title row keeps only the
            // height it needs.
            oPage.SetRowHeight(1, 1, GridUnitType.Star);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageMyPlaylist", oPage);

            JObject jPage = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageMyPlaylist"];
            // The style objects are zoomed here before any Init reads them; the row buttons built
            // later in LocalPlaylistToUi read the already zoomed jAreaResults entries from the
            // same settings.
            Sizes.ZoomUi((JObject)jPage["jButtonName"], "Border", "Border");
            JObject jAreaResults = (JObject)jPage["jAreaResults"];
            Sizes.ZoomUi((JObject)jAreaResults["jButtonNumber"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaResults["jButtonDetail"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaResults["jButtonOperation"], "Border", "Border");

            oButtonName.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage,
                (JObject)jPage["jButtonName"]);
            oAreaResults.Init(1, 0, oPage);
        }
        public static void TranslateUi()
        {
            oButtonName.SetText(Languages.Translate("MyPlaylist"));
        }

        public static void Show()
        {
            Pages.SwitchPage("PageMyPlaylist");
            // The text is translated again each time the page is shown, so it follows the current
            // language.
            TranslateUi();
        }

        #region DownloadCloudPlaylist

        /// <summary>
        /// Only queues the request and returns; the outcome reaches the _Result or _Timeout handler
        /// later. bRefreshUi travels in jCallback so those handlers know whether to touch tips and
        /// rows.
        /// </summary>
        public async static Task DownloadCloudPlaylist(bool bRefreshUi)
        {
            if (bRefreshUi == true) { LandTip.ShowTranslatedTip("DownloadingData"); }

            JObject jThread = new JObject();
            jThread["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" +
                Settings.jSettings["jVersions"]["sApi"] + "/playlists/my";
            jThread["sCallback"] = "PageMyPlaylist.DownloadCloudPlaylist";

            bool bIsResident = Resident.IsResident();
            JObject jOption = new JObject();
            JObject jRecordset = new JObject();
            This.FillRecordset(jRecordset);
            jOption["rs"] = jRecordset;
            jOption["bIsResident"] = bIsResident;
            // Only non-residents send the playlist trace id that is stored locally.
            if (bIsResident == false)
            {
                jOption["sPlaylistTraceId"] = await PageBase.GetPlaylistTraceId();
            }
            jThread["jOption"] = jOption;

            JObject jCallback = new JObject();
            jCallback["bRefreshUi"] = bRefreshUi;
            jThread["jCallback"] = jCallback;

            Threads.StartThread("Post", jThread);
        }
        public async static Task DownloadCloudPlaylist_Result(JObject jResult)
        {
            if (jResult["sStatus"].ToString() == "Yes")
            {
                string sPlaylistTraceId = jResult["sPlaylistTraceId"].ToString();
                // The trace id returned by the server is stored before the file is written, so
                // later reads and the timeout fallback use the same file name.
                await PageBase.SetPlaylistTraceId(sPlaylistTraceId);
                await CloudPlaylistToLocalPlaylist(
                    (JObject)jResult["jCloudPlaylist"], sPlaylistTraceId);
                if ((bool)jResult["jCallback"]["bRefreshUi"] == true)
                {
                    await LocalPlaylistToUi(sPlaylistTraceId);
                    // For example, a playlist whose aAudios array is empty shows "PlaylistIsEmpty"
                    // instead of "DownloadCompleted".
                    LandTip.ShowTranslatedTip((
                        (JArray)jResult["jCloudPlaylist"]["aAudios"]).Count == 0 ? "PlaylistIsEmpty" : "DownloadCompleted");
                }

                // When playback is running from this playlist, the current playlist is replaced as
                // well, so play indexes keep matching the listed rows.
                if (PageBase.bMyPlaylist == true)
                {
                    await PagePlay.CloudPlaylistToCurrentPlaylist(
                        (JObject)jResult["jCloudPlaylist"]);
                }
            }
            else
            {
                if ((bool)jResult["jCallback"]["bRefreshUi"] == true)
                {
                    PageTip.ShowAbnormalResult(jResult);
                }
            }
        }

        /// <summary>
        /// Without a server answer, the rows are rebuilt from the last cached file under the stored
        /// trace id.
        /// </summary>
        public async static Task DownloadCloudPlaylist_Timeout(JObject jResult)
        {
            if ((bool)jResult["jCallback"]["bRefreshUi"] == true)
            {
                string sPlaylistTraceId = await PageBase.GetPlaylistTraceId();
                await LocalPlaylistToUi(sPlaylistTraceId);
                LandTip.ShowTranslatedTip("FailedToConnectToServer");
            }
        }

        #endregion

        #region CloudPlaylistToLocalPlaylist

        public async static Task CloudPlaylistToLocalPlaylist(JObject jCloudPlaylist, string sPlaylistTraceId)
        {
            // An empty sId skips the write, so any earlier cached file for this trace id stays as
            // it is.
            if (jCloudPlaylist["sId"].ToString() != "")
            {
                await mCJson.JsonToFile(jCloudPlaylist,
                    "/UserData/Playlists/" + sPlaylistTraceId + ".playlist");
            }
        }

        #endregion

        #region LocalPlaylistToUi

        /// <summary>
        /// Does nothing if the file is missing or not valid JSON; the area is then neither shown
        /// nor hidden.
        /// </summary>
        public async static Task LocalPlaylistToUi(string sPlaylistTraceId)
        {
            string sFile = "/UserData/Playlists/" + sPlaylistTraceId + ".playlist";
            if (await mCJson.IsJsonFile(sFile) == true)
            {
                JObject jPlaylist = await mCJson.FileToJson(sFile);
                JArray jaAudios = (JArray)jPlaylist["aAudios"];
                int iAudios = jaAudios.Count;
                // With no songs the results area is hidden, so no deleted song stays listed.
                if (iAudios > 0)
                {
                    oAreaResults.Show();
                    mCArea oArea = new mCArea();
                    oArea.AddCell(iAudios, 3);
                    oArea.SetColumnWidth(0, 0, GridUnitType.Auto);
                    oArea.SetColumnWidth(1, 1, GridUnitType.Star);
                    oArea.SetColumnWidth(2, 0, GridUnitType.Auto);

                    JObject jAreaResults = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageMyPlaylist"]["jAreaResults"];
                    // Walks the songs from last to first and puts song i in row iAudios - i - 1,
                    // so the last song in the file comes first. With 3 songs, i = 2 goes to row 0
                    // labelled "3" and i = 0 goes to row 2 labelled "1".
                    for (int i = iAudios - 1; i >= 0; i--)
                    {
                        oArea.SetRowHeight(i, 0, GridUnitType.Auto);

                        mCButton oButtonNumber = new mCButton();
                        oButtonNumber.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, iAudios - i - 1, 0, oArea, (JObject)jAreaResults["jButtonNumber"]);
                        // The width passed is the digit count of the song total, for example 2
                        // when there are 12 songs.
                        oButtonNumber.SetText(mCBase.FillZero(i + 1, iAudios.ToString().Length));

                        string sAudio = jaAudios[i]["sTitle"].ToString();
                        sAudio += mCBase.s1LineFeed + jaAudios[i]["sSinger"].ToString();
                        sAudio += mCBase.s1LineFeed + jaAudios[i]["iYear"].ToString();
                        sAudio += mCBase.s1LineFeed + Languages.Translate(jaAudios[i]["sNote"].ToString());
                        mCButton oButtonDetail = new mCButton();
                        oButtonDetail.Init(-1, -1, -1, -1, iAudios - i - 1, 1, oArea, (JObject)jAreaResults["jButtonDetail"],
                            new RoutedEventHandler(ClickDetail));
                        oButtonDetail.SetText(sAudio);
                        // The attribute holds the array index i, which ClickDetail turns back into
                        // a play index.
                        oButtonDetail.SetAttribute(i.ToString());

                        mCButton oButtonOperation = new mCButton();
                        oButtonOperation.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, iAudios - i - 1, 2, oArea,
                            (JObject)jAreaResults["jButtonOperation"], new RoutedEventHandler(ClickOperation));
                        oButtonOperation.SetText(Languages.Translate("-"));
                        // The attribute holds the song's sId, which ClickOperation sends for
                        // deletion.
                        oButtonOperation.SetAttribute(jaAudios[i]["sId"].ToString());
                    }

                    // Installs the new grid in the scroll area in place of the earlier rows.
                    oAreaResults.ResetData(oArea);
                }
                else
                {
                    oAreaResults.Hide();
                }
            }
        }

        #endregion

        #region ClickDetail, ClickOperation & DeleteFromMyPlaylist

        /// <summary>
        /// Sets the flag and saves it as a cookie before playing, so later download and delete
        /// results also refresh the current playlist.
        /// </summary>
        public async static void ClickDetail(object sender, RoutedEventArgs e)
        {
            PageBase.bMyPlaylist = true;
            await mCCookie.AddCookieBool("Playlists", "bMyPlaylist", PageBase.bMyPlaylist);
            // The index parsed from the button attribute is the song's position in the cached
            // file, so the play order must match that file.
            await PagePlay.PlayByIndex(Convert.ToInt32((e.OriginalSource as mCButton).GetAttribute()));
        }

        public static void ClickOperation(object sender, RoutedEventArgs e)
        {
            DeleteFromMyPlaylist((e.OriginalSource as mCButton).GetAttribute());
        }

        /// <summary>
        /// Declared async void because it is reached from a click handler; its result comes back
        /// through the _Result or _Timeout handler.
        /// </summary>
        public async static void DeleteFromMyPlaylist(string sId)
        {
            This.HandleClick();
            LandTip.ShowTranslatedTip("UploadingData");
            JObject jThread = new JObject();
            jThread["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" +
                Settings.jSettings["jVersions"]["sApi"] + "/playlists/delete-from";
            jThread["sCallback"] = "PageMyPlaylist.DeleteFromMyPlaylist";

            bool bIsResident = Resident.IsResident();
            JObject jOption = new JObject();
            JObject jRecordset = new JObject();
            This.FillRecordset(jRecordset);
            jOption["rs"] = jRecordset;
            jOption["bIsResident"] = bIsResident;
            if (bIsResident == false)
            {
                jOption["sPlaylistTraceId"] = await PageBase.GetPlaylistTraceId();
            }
            // Identifies the single song that the server should remove from the playlist.
            jOption["sId"] = sId;
            jThread["jOption"] = jOption;

            Threads.StartThread("Post", jThread);
        }
        /// <summary>
        /// Unlike the download handler, there is no bRefreshUi flag here, so a successful reply
        /// always rewrites the file, rebuilds the rows and shows a tip.
        /// </summary>
        public async static Task DeleteFromMyPlaylist_Result(JObject jResult)
        {
            if (jResult["sStatus"].ToString() == "Yes")
            {
                string sPlaylistTraceId = jResult["sPlaylistTraceId"].ToString();
                await CloudPlaylistToLocalPlaylist(
                    (JObject)jResult["jCloudPlaylist"], sPlaylistTraceId);
                await LocalPlaylistToUi(sPlaylistTraceId);
                LandTip.ShowTranslatedTip("DeleteFromMyPlaylistSuccessfully");

                if (PageBase.bMyPlaylist == true)
                {
                    await PagePlay.CloudPlaylistToCurrentPlaylist(
                        (JObject)jResult["jCloudPlaylist"]);
                }
            }
            else
            {
                PageTip.ShowAbnormalResult(jResult);
            }
        }

        /// <summary>
        /// Shows only a tip; the listed rows and the cached file stay unchanged.
        /// </summary>
        public static void DeleteFromMyPlaylist_Timeout()
        {
            LandTip.ShowTranslatedTip("FailedToConnectToServer");
        }

        #endregion
    }
}
