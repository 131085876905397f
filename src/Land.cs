/*
 * Builds the landing area as a three-row grid inside Tao. The tip button sits in its row 1, and
 * row 2 holds a one-row, three-column strip with the Play, Playlists and Search buttons. Sizes
 * come from the "jLand" settings. InitUi must run before TranslateUi or ShowTip, because those set
 * text on buttons that InitUi initializes. When NumberCodes.bViewLogFiles is set, Play and Search
 * step backward and forward through log files instead of opening their pages, and Playlists turns
 * that mode off.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
	class Land
	{
		public static mCArea oLand=new mCArea();
		public static mCButton oButtonTip=new mCButton();
		public static mCArea oAreaOperations=new mCArea();
		public static mCButton oButtonPlay=new mCButton();
		public static mCButton oButtonPlaylists=new mCButton();
		public static mCButton oButtonSearch=new mCButton();
		public static void InitUi()
		{
			var jLand=(JObject)Settings.jSettings["jUi"]["jTao"]["jLand"];
			var jAreaOperations=(JObject)jLand["jAreaOperations"];
			// These setting objects are scaled before GetTextHeight reads them below.
			Sizes.ZoomUi((JObject)jLand["jButtonTip"], "Border|Padding", "Border");
			Sizes.ZoomUi((JObject)jAreaOperations["jButtonPlay"], "Border", "Border");
			Sizes.ZoomUi((JObject)jAreaOperations["jButtonPlaylists"], "Border", "Border");
			Sizes.ZoomUi((JObject)jAreaOperations["jButtonSearch"], "Border", "Border");
			// The Play button's text height becomes the operations row height and the height of
			// all three buttons, so the buttons line up.
			var iButtonHeight = mCBaseForPlatform.GetTextHeight((JObject)jAreaOperations["jButtonPlay"], "Margin");
			Land.oLand.AddCell(3, 1);
			// Every row sizes to its content, and the single star column takes the full width.
			Land.oLand.SetRowHeight(0, 0, GridUnitType.Auto);
			Land.oLand.SetRowHeight(1, 0, GridUnitType.Auto);
			Land.oLand.SetRowHeight(2, 0, GridUnitType.Auto);
			Land.oLand.SetColumnWidth(0, 1, GridUnitType.Star);
			Land.oLand.Init(2, 0, Tao.oTao);
			Land.oButtonTip.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jLand["jButtonTip"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 1, 0, Land.oLand, (JObject)jLand["jButtonTip"]);
			Land.oAreaOperations.AddCell(1, 3);
			// Three equal star columns split the width evenly; 300 px, for example, gives 100 px
			// to each button.
			Land.oAreaOperations.SetRowHeight(0, iButtonHeight, GridUnitType.Pixel);
			Land.oAreaOperations.SetColumnWidth(0, 1, GridUnitType.Star);
			Land.oAreaOperations.SetColumnWidth(1, 1, GridUnitType.Star);
			Land.oAreaOperations.SetColumnWidth(2, 1, GridUnitType.Star);
			Land.oAreaOperations.Init(2, 0, Land.oLand);
			Land.oButtonPlay.Init(-1, iButtonHeight, (int)HorizontalAlignment.Stretch, -1, 0, 0, Land.oAreaOperations, (JObject)jAreaOperations["jButtonPlay"], ClickPlay);
			Land.oButtonPlaylists.Init(-1, iButtonHeight, (int)HorizontalAlignment.Stretch, -1, 0, 1, Land.oAreaOperations, (JObject)jAreaOperations["jButtonPlaylists"], ClickPlaylists);
			Land.oButtonSearch.Init(-1, iButtonHeight, (int)HorizontalAlignment.Stretch, -1, 0, 2, Land.oAreaOperations, (JObject)jAreaOperations["jButtonSearch"], ClickSearch);
		}

		public static void TranslateUi()
		{
			Land.oButtonPlay.SetText(Languages.Translate("Music.Play"));
			Land.oButtonPlaylists.SetText(Languages.Translate("Playlists"));
			Land.oButtonSearch.SetText(Languages.Translate("Search"));
		}

		public static void ShowTip(string sTip)
		{
			Land.oButtonTip.SetText(sTip);
		}

		public static void ShowTranslatedTip(string sTip)
		{
			Land.ShowTip(Languages.Translate(sTip));
		}

		public static void ClickPlay(object sender, RoutedEventArgs e)
		{
			This.HandleClick();
			Land.ShowTranslatedTip("Music.Play");
			if(NumberCodes.bViewLogFiles)
			{
				// Steps back to the previous log file, clamped at 0: clicking at index 0 leaves it
				// at 0.
				NumberCodes.iLogFilesIndex--;
				if(NumberCodes.iLogFilesIndex<0){ NumberCodes.iLogFilesIndex=0; }
				NumberCodes.ViewLogFile();
			}
			else
			{
				PagePlay.Show();
			}
		}

		public static void ClickPlaylists(object sender, RoutedEventArgs e)
		{
			// The page's InitUi runs on every click, before the page is shown.
			PagePlaylists.InitUi();
			This.HandleClick();
			Land.ShowTranslatedTip("Playlists");
			// Leaving log-file mode here makes later Play and Search clicks open their pages
			// again.
			NumberCodes.bViewLogFiles = false;
			PagePlaylists.Show();
		}

		public static void ClickSearch(object sender, RoutedEventArgs e)
		{
			PageSearch.InitUi();
			This.HandleClick();
			Land.ShowTranslatedTip("Search"); 
			if(NumberCodes.bViewLogFiles)
			{
				NumberCodes.iLogFilesIndex++;
				// Clamped to the last index: with 5 files, clicking at index 4 keeps it at 4.
				if(NumberCodes.iLogFilesIndex>=NumberCodes.aLogFiles.Count){ NumberCodes.iLogFilesIndex=NumberCodes.aLogFiles.Count-1; }
				NumberCodes.ViewLogFile();
			}
			else
			{
				PageSearch.Show();
			}
		}
	}
}
