/*
 * Runs a keyword search for audio tracks and lists the matches. InitUi builds a page of three
 * rows: an edit with a search button, a separator, and a scrollable results area that fills the
 * rest of the height. The separator and results start hidden. Search splits the edit text on
 * spaces and posts the keywords on a background thread. Search_Result rebuilds the result grid
 * with a number, a details button and a plus button per track, storing the track id on each plus
 * button so ClickOperation can pass it on.
 */
using System;
using System.Net.Http;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace TorsaTra
{
    class PageSearch
    {
        public static mCArea oPage = new mCArea();

        public static mCArea oAreaOperations = new mCArea();
        public static mCEdit oEditSearch = new mCEdit();
        public static mCButton oButtonSearch = new mCButton();

        public static mCButton oButtonSeparator = new mCButton();

        public static mCAreaScroll oAreaResults = new mCAreaScroll();

        public static void InitUi()
        {
            // The early return once initialized keeps repeated calls from rebuilding the grid.
            if (oPage.bInitialized == true) return;

            oPage.AddCell(3, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            // Row 2 alone takes star height, so the results area grows to whatever height the
            // first two auto rows leave.
            oPage.SetRowHeight(2, 1, GridUnitType.Star);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);
            Pages.AddPage("PageSearch", oPage);

            // In the operations row, the edit takes the star column and the search button the auto
            // column beside it.
            oAreaOperations.AddCell(1, 2);
            oAreaOperations.SetRowHeight(0, 0, GridUnitType.Auto);
            oAreaOperations.SetColumnWidth(0, 1, GridUnitType.Star);
            oAreaOperations.SetColumnWidth(1, 0, GridUnitType.Auto);
            oAreaOperations.Init(0, 0, oPage);

            var jUi = (Newtonsoft.Json.Linq.JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageSearch"];
            var jOperations = (Newtonsoft.Json.Linq.JObject)jUi["jAreaOperations"];
            var jButtonSearch = (Newtonsoft.Json.Linq.JObject)jOperations["jButtonSearch"];
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jOperations["jEditSearch"], "Border", "Border");
            Sizes.ZoomUi(jButtonSearch, "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonSeparator"], "Border", "Border");
            // The search button's text width and height are measured once, and the edit gets the
            // same height so both sit at one height.
            var nButtonSearchWidth = mCBaseForPlatform.GetTextWidth(jButtonSearch, "Margin");
            var nButtonSearchHeight = mCBaseForPlatform.GetTextHeight(jButtonSearch, "Margin");
            oEditSearch.Init(-1, nButtonSearchHeight, 0, 0, oAreaOperations, (Newtonsoft.Json.Linq.JObject)jOperations["jEditSearch"]);
            oButtonSearch.Init(nButtonSearchWidth, nButtonSearchHeight, -1, -1, 0, 1, oAreaOperations, jButtonSearch, ClickSearch);
            oButtonSeparator.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jButtonSeparator"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 1, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonSeparator"]);
            oButtonSeparator.Hide();

            oAreaResults.Init(2, 0, oPage);
            oAreaResults.Hide();

            // Only the result-row styles are zoomed here; Search_Result reads these same objects
            // when it creates each row.
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jAreaResults"]["jButtonNumber"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jAreaResults"]["jButtonDetail"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jAreaResults"]["jButtonOperation"], "Border", "Border");
        }

        public static void TranslateUi()
        {
            oButtonSearch.SetText(Languages.Translate("Search"));
        }

        public static void Show()
        {
            Pages.SwitchPage("PageSearch");
            TranslateUi();
        }

        public static void ClickSearch(object sender, RoutedEventArgs e)
        {
            Search();
        }

        public static void Search()
        {
            This.HandleClick();
            LandTip.ShowTranslatedTip("DownloadingData");

            // The separator and results are hidden before each request, so they stay hidden if the
            // reply is an error or empty.
            oButtonSeparator.Hide();
            oAreaResults.Hide();

            var jHttpOption = new Newtonsoft.Json.Linq.JObject();
            // Searches go to the sTorsaTra server, not the sBase server that registration uses.
            jHttpOption["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/audios/search";
            jHttpOption["sCallback"] = "PageSearch.Search";
            var jOption = new Newtonsoft.Json.Linq.JObject();
            var jaKeywords = new Newtonsoft.Json.Linq.JArray();
            var saKeywords = oEditSearch.GetText().Split(' ');
            // Splitting an empty edit returns one empty string, which is skipped, so an empty
            // search sends aKeywords as []. The text a b sends [a, b].
            if (!(saKeywords.Length == 1 && saKeywords[0] == ""))
            {
                for (var i = 0; i < saKeywords.Length; i++)
                    jaKeywords.Add(saKeywords[i]);
            }
            jOption["aKeywords"] = jaKeywords;
            jHttpOption["jOption"] = jOption;
            Threads.StartThread("Post", jHttpOption);
        }

        public static void Search_Result(Newtonsoft.Json.Linq.JObject jResult)
        {
            // Any status other than Yes is handed to PageTip.ShowAbnormalResult, and nothing else
            // changes.
            if (jResult["sStatus"].ToString() != "Yes") { PageTip.ShowAbnormalResult(jResult); return; }

            var jaAudios = (Newtonsoft.Json.Linq.JArray)jResult["aAudios"];
            var iCount = jaAudios.Count;
            if (iCount == 0) { LandTip.ShowTranslatedTip("NoData"); return; }
            LandTip.ShowTranslatedTip("DownloadCompleted");
            oButtonSeparator.Show();
            oAreaResults.Show();

            // A new grid of iCount rows and three columns is built for every result and passed to
            // oAreaResults.ResetData after the loop.
            var oResults = new mCArea();
            oResults.AddCell(iCount, 3);
            oResults.SetColumnWidth(0, 0, GridUnitType.Auto);
            oResults.SetColumnWidth(1, 1, GridUnitType.Star);
            oResults.SetColumnWidth(2, 0, GridUnitType.Auto);
            var jUi = (Newtonsoft.Json.Linq.JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageSearch"]["jAreaResults"];
            var sNumber = "";
            var sDetail = "";
            for (var i = 0; i < iCount; i++)
            {
                oResults.SetRowHeight(i, 0, GridUnitType.Auto);

                var oNumber = new mCButton();
                oNumber.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, i, 0, oResults, (Newtonsoft.Json.Linq.JObject)jUi["jButtonNumber"]);
                // Numbers count down from iCount to 1, with iCount's digit count as the padding
                // length. With 12 results, the first row gets 12 and the last gets 1, both with
                // length 2.
                sNumber = mCBase.FillZero(iCount - i, iCount.ToString().Length);
                oNumber.SetText(sNumber);

                var oDetail = new mCButton();
                oDetail.Init(-1, -1, -1, -1, i, 1, oResults, (Newtonsoft.Json.Linq.JObject)jUi["jButtonDetail"]);
                // Details are four lines: title, singer, year and note. Only the note is passed
                // through Languages.Translate.
                sDetail = jaAudios[i]["sTitle"].ToString();
                sDetail += mCBase.s1LineFeed + jaAudios[i]["sSinger"].ToString();
                sDetail += mCBase.s1LineFeed + jaAudios[i]["iYear"].ToString();
                sDetail += mCBase.s1LineFeed + Languages.Translate(jaAudios[i]["sNote"].ToString());
                oDetail.SetText(sDetail);

                var oOperation = new mCButton();
                oOperation.Init(-1, -1, -1, (int)VerticalAlignment.Stretch, i, 2, oResults, (Newtonsoft.Json.Linq.JObject)jUi["jButtonOperation"], ClickOperation);
                oOperation.SetText(Languages.Translate("+"));
                // The track's sAudioId is kept on its plus button, and ClickOperation reads it
                // back with GetAttribute.
                oOperation.SetAttribute(jaAudios[i]["sAudioId"].ToString());
            }
            oAreaResults.ResetData(oResults);
        }

        public static void Search_Timeout()
        {
            LandTip.ShowTranslatedTip("FailedToConnectToServer");
        }

        /// <summary>
        /// Each "+" button in a result row adds its track through
        /// PageGalvetroPlaylist.AddToMyPlaylist.
        /// </summary>
        public static void ClickOperation(object sender, RoutedEventArgs e)
        {
            var oButton = e.OriginalSource as mCButton;
            PageGalvetroPlaylist.AddToMyPlaylist(oButton.GetAttribute());
        }
    }
}
