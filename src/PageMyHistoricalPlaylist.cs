/*
 * Shows the signed-in user's past playlists and lets the user make one of them the current
 * playlist. InitUi builds the page once; Show switches to it and refreshes its title.
 * DownloadMyHistoricalPlaylist and ReplaceMyPlaylist build JSON requests and hand them to
 * Threads.StartThread. The methods with the same names plus _Result or _Timeout handle the
 * replies. Both replies redraw the list through MyHistoricalPlaylistToUi, which stores each
 * playlist's sId on its operation button so that ClickOperation can start a replace.
 */
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Core;
using Windows.UI.Xaml.Media;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using System.Net.NetworkInformation;

using Windows.Media.Playback;
using Windows.Media.Core;
using System;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Storage.Pickers;
using Windows.Storage.Provider;
using Windows.Storage.AccessCache;
using Windows.UI;
using Windows.Web.Http;
using Windows.Graphics.Display;

using Windows.ApplicationModel.Resources;

using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace TorsaTra
{
    using static mCBase;

    using static This;

    using static Settings;


    internal class PageMyHistoricalPlaylist
    {
        public static void InitUi()
        {
            // Return early once oPage is initialized, so repeated calls do not add cells or
            // register the page twice.
            if (oPage.bInitialized)
            {
                return;
            }
            // The page is a two-row, one-column grid: row 0 sizes to the title button and row 1
            // gives all remaining height to the scrolling results.
            oPage.AddCell(2, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 1, GridUnitType.Star);           
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);         
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageMyHistoricalPlaylist", oPage);

            // 从配置取人类界面设置选项。
            var joPage = (JObject)jSettings["jUi"]["jTao"]["jHuman"]["jPageMyHistoricalPlaylist"];

            // Scale the configured sizes of the title button and the three result-row button
            // styles before any button is built from them.
            Sizes.ZoomUi((JObject)joPage["jButtonName"], "Border", "Border");
            var joAreaResults = (JObject)joPage["jAreaResults"];
            Sizes.ZoomUi((JObject)joAreaResults["jButtonNumber"], "Border", "Border");
            Sizes.ZoomUi((JObject)joAreaResults["jButtonDetail"], "Border", "Border");
            Sizes.ZoomUi((JObject)joAreaResults["jButtonOperation"], "Border", "Border");

            // 初始化区域成员。                               
            oButtonName.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (JObject)joPage["jButtonName"]);
            // The results area fills row 1, under the title button in row 0.
            oAreaResults.Init(1, 0, oPage);
           
        }



        public static void TranslateUi()
        {
            // Called from Show, so the title follows the current language each time the page
            // appears.
            oButtonName.SetText(Languages.Translate("MyHistoricalPlaylist"));
        }

        public static mCArea oPage = new mCArea();

        public static mCButton oButtonName = new mCButton();

        public static mCAreaScroll oAreaResults = new mCAreaScroll();

        public static void Show()
        {
            // Switch first, then translate, so the page being shown carries current text.
            Pages.SwitchPage("PageMyHistoricalPlaylist");
            TranslateUi();          
        }       

        public static async void DownloadMyHistoricalPlaylist()
        {
            // Show the tip before the request is queued, because the trace id lookup below may
            // take time.
            LandTip.ShowTranslatedTip("DownloadingData");

            var jOption = new JObject();

            jOption["sUrl"] = jSettings["jServers"]["sTorsaTra"] + "/" + jSettings["jVersions"]["sApi"] + "/playlists/my-historical";

            // The callback string is this method's qualified name, which is also the prefix of
            // DownloadMyHistoricalPlaylist_Result and DownloadMyHistoricalPlaylist_Timeout.
            jOption["sCallback"] = "PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist";

            var bIsResident = Resident.IsResident(); 

            JObject joData = new JObject();

            var rs = new JObject();

            This.FillRecordset(rs);
            
            joData["rs"] = rs;

            joData["bIsResident"] = bIsResident;

            // Only non-residents send a playlist trace id. The await finishes before the post is
            // started, so the id is always in the payload.
            if (!bIsResident)
            {
                joData["sPlaylistTraceId"] = await PageBase.GetPlaylistTraceId();
            }           

            jOption["jOption"] = joData;

            Threads.StartThread("Post", jOption);
        }

        public static void DownloadMyHistoricalPlaylist_Result(JObject jResult)
        {
            // Any status other than "Yes" leaves the current list unchanged and shows the server's
            // abnormal result.
            if (jResult["sStatus"].ToString() != "Yes")
            {
                PageTip.ShowAbnormalResult(jResult);
                return;
            }

            MyHistoricalPlaylistToUi((JArray)jResult["aPlaylists"]);
            
            // An empty aPlaylists selects the PlaylistIsEmpty tip, and any other count selects
            // DownloadCompleted.
            LandTip.ShowTranslatedTip(((JArray)jResult["aPlaylists"]).Count ==0? "PlaylistIsEmpty" : "DownloadCompleted");
        }

      
        public static void DownloadMyHistoricalPlaylist_Timeout()
        {
            LandTip.ShowTranslatedTip("FailedToConnectToServer"); 
        }

        // 我的历史播放列表转换界面。
        public static void MyHistoricalPlaylistToUi(JArray aPlaylists)
        {                                
            int nPlaylistsCount = aPlaylists.Count;

            // An empty list hides oAreaResults and returns, so no rows from an earlier result stay
            // on screen. The caller still shows the PlaylistIsEmpty tip.
            if (nPlaylistsCount == 0)
            {
                oAreaResults.Hide();
                return;
            }

            oAreaResults.Show();

            var oArea = new mCArea();

            // Build one row per playlist and three columns: number, detail and operation. The
            // middle column takes the spare width.
            oArea.AddCell(nPlaylistsCount, 3);
          
            oArea.SetColumnWidth(0, 0, GridUnitType.Auto);

            oArea.SetColumnWidth(1, 1, GridUnitType.Star);

            oArea.SetColumnWidth(2, 0, GridUnitType.Auto);
          
            // 从默认配置取人类界面显示设置选项。
            var joAreaResults = (JObject)jSettings["jUi"]["jTao"]["jHuman"]["jPageMyHistoricalPlaylist"]["jAreaResults"];

            for (var i = 0; i < nPlaylistsCount; i++)
            {
                oArea.SetRowHeight(i, 0, GridUnitType.Auto);

                var oButtonNumber = new mCButton();

                oButtonNumber.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, i, 0, oArea, (JObject)joAreaResults["jButtonNumber"]);

                // Numbers count down, with a width equal to the digit count of the total. With 12
                // playlists, row 0 passes 12 and row 11 passes 1, both with width 2.
                oButtonNumber.SetText(FillZero(nPlaylistsCount - i, nPlaylistsCount.ToString().Length));

                var sText = aPlaylists[i]["tClientTime"].ToString();

                // The device and platform are joined into one translation key, "device.platform",
                // and are not translated separately.
                sText = sText + s1LineFeed + Languages.Translate(aPlaylists[i]["sDevice"].ToString() + "." + aPlaylists[i]["sPlatform"]);

                sText = sText + s1LineFeed + Languages.Translate("AudioCount") + Languages.Translate(":") + aPlaylists[i]["iAudioCount"];

                var oButtonDetail = new mCButton();
                oButtonDetail.Init(-1, -1, -1, -1, i, 1, oArea, (JObject)joAreaResults["jButtonDetail"]);
                oButtonDetail.SetText(sText);               

                var oButtonOperation = new mCButton();
                oButtonOperation.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, i, 2, oArea, (JObject)joAreaResults["jButtonOperation"], ClickOperation);
                oButtonOperation.SetText(Languages.Translate("="));
                // Store the playlist id on the button so ClickOperation can get it back without an
                // index lookup.
                oButtonOperation.SetAttribute(aPlaylists[i]["sId"].ToString());
            }            

             // Hand the freshly built grid to the scroll area, so the new rows take the place of
             // those from any earlier result.
             oAreaResults.ResetData(oArea);           

        }      

        public static void ClickOperation(object sender, RoutedEventArgs e)
        {
            // OriginalSource is cast to mCButton, so the id stored by SetAttribute in
            // MyHistoricalPlaylistToUi comes back here.
            var oButton = e.OriginalSource as mCButton;
            var sId = oButton.GetAttribute(); 
            ReplaceMyPlaylist(sId);
        }

        // 用我的历史播放列表替换我的播放列表。
        public static async void ReplaceMyPlaylist(string sId)
        {
            This.HandleClick();

            LandTip.ShowTranslatedTip("UploadingData");

            var jOption = new JObject();

            // Uses the same payload as the download plus sId, but posts to the replace endpoint.
            jOption["sUrl"] = jSettings["jServers"]["sTorsaTra"] + "/" + jSettings["jVersions"]["sApi"] + "/playlists/replace";

            jOption["sCallback"] = "PageMyHistoricalPlaylist.ReplaceMyPlaylist";

            var bIsResident = Resident.IsResident(); 

            JObject joData = new JObject();

            var rs = new JObject();

            This.FillRecordset(rs);
            
            joData["rs"] = rs;

            joData["bIsResident"] = bIsResident;

            if (!bIsResident)
            {
                joData["sPlaylistTraceId"] = await PageBase.GetPlaylistTraceId();
            }                      
           
            // sId selects which historical playlist becomes the user's playlist.
            joData["sId"] = sId;

            jOption["jOption"] = joData;

            Threads.StartThread("Post", jOption);
        }



        public static async System.Threading.Tasks.Task ReplaceMyPlaylist_Result(JObject jResult)
        {
            if (jResult["sStatus"].ToString() != "Yes")
            {
                PageTip.ShowAbnormalResult(jResult);
                return;
            }

            // The trace id comes from the response, not from the request, and is passed with the
            // cloud playlist to the local copy.
            var sPlaylistTraceId = jResult["sPlaylistTraceId"].ToString();

            // Await the local save before redrawing, so the list and tip appear only after the
            // local playlist is replaced.
            await PageMyPlaylist.CloudPlaylistToLocalPlaylist((JObject)jResult["jCloudPlaylist"], sPlaylistTraceId);

            // The reply carries a fresh aPlaylists, so the list is redrawn from it rather than
            // downloaded again.
            MyHistoricalPlaylistToUi((JArray)jResult["aPlaylists"]);

            LandTip.ShowTranslatedTip("ReplaceMyPlaylistSuccessfully");                      

            // Load the new playlist into the current playback list only while PageBase.bMyPlaylist
            // is set.
            if (PageBase.bMyPlaylist)
            {
                await PagePlay.CloudPlaylistToCurrentPlaylist((JObject)jResult["jCloudPlaylist"]);
            }
                              

        }

        public static void ReplaceMyPlaylist_Timeout()
        {
            LandTip.ShowTranslatedTip("FailedToConnectToServer"); 
        }


    }
}
