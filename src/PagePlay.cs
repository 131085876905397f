/*
 * Builds and runs a static music-playback page. InitUi lays out rows of text buttons, a progress
 * bar and a strip of shape buttons. Init loads the playlist and restores the index, loop mode and
 * position from cookies, then starts a one-second timer. Each tick reads the current audio's
 * download record, opens the player once the file is complete, auto-plays when allowed, saves the
 * position and, at the end of an audio, moves on according to the loop mode. jCurrentPlaylist,
 * iCurrentAudioIndex, sLoopState and oPlayer are shared by every method, so Init must run before
 * Show or any tick, since those read jCurrentPlaylist.
 */
using System;
using System.Threading.Tasks;

using Windows.UI.Xaml;
using Windows.UI;
using Windows.UI.Xaml.Controls;

using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    class PagePlay
    {
        /* UI */
        public static mCArea oPage = new mCArea();

        /// <summary>
        /// The five text buttons fill rows 0 to 4 of oPage, in the order they are declared here.
        /// </summary>
        public static mCButton oButtonPlaylist = new mCButton();
        public static mCButton oButtonTitle = new mCButton();
        public static mCButton oButtonLyricist = new mCButton();
        public static mCButton oButtonComposer = new mCButton();
        public static mCButton oButtonSinger = new mCButton();
        /// <summary>
        /// Sits in row 5; its two click handlers both go to ClickProgressBar, which seeks to the
        /// percent the bar reports.
        /// </summary>
        public static mCProgressBar oProgressBar = new mCProgressBar();

        /// <summary>
        /// Placed in row 6 of oPage, holding the play, pause, previous, next and loop-mode buttons.
        /// </summary>
        public static mCArea oAreaOperations = new mCArea();
        public static mCButtonShape oButtonPlay = new mCButtonShape();
        public static mCButtonShape oButtonPause = new mCButtonShape();
        public static mCButtonShape oButtonPrev = new mCButtonShape();
        public static mCButtonShape oButtonNext = new mCButtonShape();
        /// <summary>
        /// The five loop-mode buttons share one cell, and only the one matching sLoopState is kept
        /// visible, so the shown icon is the current mode.
        /// </summary>
        public static mCButtonShape oButtonAz = new mCButtonShape();
        public static mCButtonShape oButtonZa = new mCButtonShape();
        public static mCButtonShape oButtonRandom = new mCButtonShape();
        public static mCButtonShape oButtonOne = new mCButtonShape();
        public static mCButtonShape oButtonOff = new mCButtonShape();
        /// <summary>
        /// Sits in row 7; the timer reuses it for download progress while the current file is
        /// incomplete, and for the year once it is complete.
        /// </summary>
        public static mCButton oButtonYear = new mCButton();

        /* Data */
        public static JObject jCurrentPlaylist;
        /// <summary>
        /// Index into jCurrentPlaylist["aAudios"], saved to the "Player" cookie on every change; it
        /// can briefly fall outside the list, which is why Timer and GetCurrentAudio range-check
        /// it.
        /// </summary>
        public static int iCurrentAudioIndex;
        /// <summary>
        /// Holds one of "Az", "Za", "Random", "One" or "Off"; each branch on it compares exact
        /// strings, so any other value matches no branch.
        /// </summary>
        public static string sLoopState;

        /* Player */
        public static mCPlayer oPlayer = new mCPlayer();
        /// <summary>
        /// Drives all playback progress, at one tick per second once StartTimer runs.
        /// </summary>
        public static DispatcherTimer oTimer = new DispatcherTimer();

        /* UI */

        public async static Task InitUi()
        {
            // Eight rows by one column, with every row sized to its content and a single star
            // column taking the full width.
            oPage.AddCell(8, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            oPage.SetRowHeight(2, 0, GridUnitType.Auto);
            oPage.SetRowHeight(3, 0, GridUnitType.Auto);
            oPage.SetRowHeight(4, 0, GridUnitType.Auto);
            oPage.SetRowHeight(5, 0, GridUnitType.Auto);
            oPage.SetRowHeight(6, 0, GridUnitType.Auto);
            oPage.SetRowHeight(7, 0, GridUnitType.Auto);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);

            Pages.AddPage("PagePlay", oPage);

            /* UI Data */
            JObject jUi = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPagePlay"];
            // Each style object is passed through Sizes.ZoomUi before the GetTextHeight calls
            // below read the same objects, so heights are measured on the processed values.
            Sizes.ZoomUi((JObject)jUi["jButtonPlaylist"], "Border|Padding", "Border");
            Sizes.ZoomUi((JObject)jUi["jButtonTitle"], "Border|Padding", "Border");
            Sizes.ZoomUi((JObject)jUi["jButtonLyricist"], "Border|Padding", "Border");
            Sizes.ZoomUi((JObject)jUi["jButtonComposer"], "Border|Padding", "Border");
            Sizes.ZoomUi((JObject)jUi["jButtonSinger"], "Border|Padding", "Border");
            Sizes.ZoomUi((JObject)jUi["jProgressBar"], "Border", "Border");
            Sizes.ZoomUi((JObject)jUi["jButtonYear"], "Border|Padding", "Border");

            /* UI Init */
            oButtonPlaylist.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonPlaylist"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (JObject)jUi["jButtonPlaylist"]);
            oButtonTitle.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonTitle"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 1, 0, oPage, (JObject)jUi["jButtonTitle"]);
            oButtonLyricist.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonLyricist"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 2, 0, oPage, (JObject)jUi["jButtonLyricist"]);
            oButtonComposer.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonComposer"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 3, 0, oPage, (JObject)jUi["jButtonComposer"]);
            oButtonSinger.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonSinger"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 4, 0, oPage, (JObject)jUi["jButtonSinger"]);
            oProgressBar.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jProgressBar"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 5, 0, oPage, (JObject)jUi["jProgressBar"], ClickProgressBar, ClickProgressBar);

            JObject jAreaUi = (JObject)jUi["jAreaOperations"];
            Sizes.ZoomUi((JObject)jAreaUi["jButtonPlay"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonPause"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonPrev"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonNext"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonAz"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonZa"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonRandom"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonOne"], "Border", "Border");
            Sizes.ZoomUi((JObject)jAreaUi["jButtonOff"], "Border", "Border");

            // A single length, taken from the play button's style, sizes every shape button and
            // the four fixed columns, keeping them square and equal.
            int iLength = mCBaseForPlatform.GetTextHeight((JObject)jAreaUi["jButtonPlay"], "Margin");

            // One row of six columns: the star columns 0 and 5 share the leftover width and center
            // the four fixed columns between them. With iLength 40, the buttons form a 160-pixel
            // block in the middle.
            oAreaOperations.AddCell(1, 6);
            oAreaOperations.SetRowHeight(0, 0, GridUnitType.Auto);
            oAreaOperations.SetColumnWidth(0, 1, GridUnitType.Star);
            oAreaOperations.SetColumnWidth(1, iLength, GridUnitType.Pixel);
            oAreaOperations.SetColumnWidth(2, iLength, GridUnitType.Pixel);
            oAreaOperations.SetColumnWidth(3, iLength, GridUnitType.Pixel);
            oAreaOperations.SetColumnWidth(4, iLength, GridUnitType.Pixel);
            oAreaOperations.SetColumnWidth(5, 1, GridUnitType.Star);
            // Places the strip in row 6 of the page grid.
            oAreaOperations.Init(6, 0, oPage);

            // Play and pause both occupy column 1, and only one is visible at a time;
            // ShowPlayButton and ShowPauseButton swap them.
            oButtonPlay.Init(iLength, iLength, 0, 1, oAreaOperations, (JObject)jAreaUi["jButtonPlay"], ClickPlay);
            oButtonPause.Init(iLength, iLength, 0, 1, oAreaOperations, (JObject)jAreaUi["jButtonPause"], ClickPause);
            oButtonPrev.Init(iLength, iLength, 0, 2, oAreaOperations, (JObject)jAreaUi["jButtonPrev"], ClickPrev);
            oButtonNext.Init(iLength, iLength, 0, 3, oAreaOperations, (JObject)jAreaUi["jButtonNext"], ClickNext);
            // All five loop buttons take column 4 and the same handler, which cycles the mode
            // whatever icon was clicked.
            oButtonAz.Init(iLength, iLength, 0, 4, oAreaOperations, (JObject)jAreaUi["jButtonAz"], ClickLoopState);
            oButtonZa.Init(iLength, iLength, 0, 4, oAreaOperations, (JObject)jAreaUi["jButtonZa"], ClickLoopState);
            oButtonRandom.Init(iLength, iLength, 0, 4, oAreaOperations, (JObject)jAreaUi["jButtonRandom"], ClickLoopState);
            oButtonOne.Init(iLength, iLength, 0, 4, oAreaOperations, (JObject)jAreaUi["jButtonOne"], ClickLoopState);
            oButtonOff.Init(iLength, iLength, 0, 4, oAreaOperations, (JObject)jAreaUi["jButtonOff"], ClickLoopState);

            // Starts in the stopped look, with play visible and every loop icon hidden until the
            // restored mode picks one.
            oButtonPlay.Show();
            oButtonPause.Hide();
            oButtonAz.Hide();
            oButtonZa.Hide();
            oButtonRandom.Hide();
            oButtonOne.Hide();
            oButtonOff.Hide();

            // Restores the last loop mode, falling back to "Az" when no cookie exists.
            if (await mCCookie.IsCookie("Player", "sLoopState"))
            {
                sLoopState = await mCCookie.GetCookieString("Player", "sLoopState");
            }
            else
            {
                sLoopState = "Az";                
            }

            // A cookie value outside the five known modes leaves every loop icon hidden.
            if (sLoopState == "Az")
            {
                oButtonAz.Show();
            }
            if (sLoopState == "Za")
            {
                oButtonZa.Show();
            }
            if (sLoopState == "Random")
            {
                oButtonRandom.Show();
            }
            if (sLoopState == "One")
            {
                oButtonOne.Show();
            }
            if (sLoopState == "Off")
            {
                oButtonOff.Show();
            }

            oButtonYear.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jUi["jButtonYear"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 7, 0, oPage, (JObject)jUi["jButtonYear"]);
        }

        public static void TranslateUi()
        {
            // The label names which playlist is active, chosen by PageBase.bMyPlaylist, and the
            // audio texts are refreshed in the current language.
            oButtonPlaylist.SetText(Languages.Translate(PageBase.bMyPlaylist ? "MyPlaylist" : "GalvetroPlaylist"));
            UpdateAudioInformation();
        }

        /* Logic */

        public async static Task Init()
        {
            // Seeds an empty playlist whose sId is the empty string, so the id check in
            // LocalPlaylistToCurrentPlaylist has a value to compare, and the count helpers work
            // even when no file exists.
            jCurrentPlaylist = mCJson.StringToJson("{\"sId\":\"\",\"aAudios\":[]}");
            await LocalPlaylistToCurrentPlaylist();

            if (await mCCookie.IsCookie("Player", "iCurrentAudioIndex"))
            {
                iCurrentAudioIndex = await mCCookie.GetCookieInt("Player", "iCurrentAudioIndex");
            }
            else
            {
                iCurrentAudioIndex = 0;
            }
            // Clamps an index restored from an older, longer playlist. With a stored 7 and 5
            // audios it becomes 0, and an empty playlist also gives 0.
            if (iCurrentAudioIndex >= GetCurrentPlaylistAudioNumber())
            {
                iCurrentAudioIndex = 0;
            }

            // Resumes from the saved position cookie, or from 0 when there is none.
            oPlayer.Init((await mCCookie.IsCookie("Player", "iLastPosition")) ? (await mCCookie.GetCookieInt("Player", "iLastPosition")) : 0);
            StartTimer();
        }

        public static void Show()
        {
            // Switches to the page first, then refreshes its texts so they match the language and
            // the current audio.
            Pages.SwitchPage("PagePlay");
            TranslateUi();
        }

        /// <summary>
        /// Picks the file for the user's own playlist or the shared one, and swaps it in only when
        /// its sId differs; iCurrentAudioIndex is left as it is.
        /// </summary>
        public async static Task LocalPlaylistToCurrentPlaylist()
        {
            string sFile;
            if (PageBase.bMyPlaylist)
            {
                sFile = "/UserData/Playlists/" + await PageBase.GetPlaylistTraceId() + ".playlist";
            }
            else
            {
                sFile = "/UserData/Playlists/galvetro.playlist";
            }
            // A missing or unreadable file leaves the current playlist unchanged.
            if (await mCJson.IsJsonFile(sFile))
            {
                JObject jCloudPlaylist = await mCJson.FileToJson(sFile);
                // A matching sId skips the swap, which also avoids registering the same files with
                // BigFiles again.
                if (((string)jCurrentPlaylist["sId"]) != ((string)jCloudPlaylist["sId"]))
                {
                    jCurrentPlaylist = jCloudPlaylist;

                    /* Add to big files dictionary */
                    await AddToBigFiles();
                }
            }
        }

        /// <summary>
        /// Unlike the local load, this path also resets the index to 0 and closes the player,
        /// because the old index means nothing in a new list.
        /// </summary>
        public async static Task CloudPlaylistToCurrentPlaylist(JObject jCloudPlaylist)
        {
            if (((string)jCurrentPlaylist["sId"]) != ((string)jCloudPlaylist["sId"]))
            {
                // Carries the playing state over, so the first audio of the new list auto-plays on
                // the next tick only if something was playing.
                oPlayer.bUserAllowed = oPlayer.bPlaying;

                jCurrentPlaylist = jCloudPlaylist;
                iCurrentAudioIndex = 0;
                await mCCookie.AddCookieInt("Player", "iCurrentAudioIndex", iCurrentAudioIndex);

                ResetAudio();

                /* Add to big files dictionary */
                await AddToBigFiles();
            }
        }

        public async static Task AddToBigFiles()
        {
            // Registers each audio with BigFiles under "/UserData/BigFiles", then starts all
            // downloads; GetCurrentAudio later reads the records this creates.
            JArray jAudios = (JArray)jCurrentPlaylist["aAudios"];
            for (int index = 0; index < jAudios.Count; index++)
            {
                await BigFiles.AddToBigFiles((JObject)jAudios[index], "/UserData/BigFiles");
            }
            BigFiles.DownloadAll();
        }

        /* Timer */

        public static void StartTimer()
        {
            // One-second period; positions are saved and the progress text refreshed at this rate.
            oTimer.Interval = new TimeSpan(0, 0, 1);
            oTimer.Tick += Timer;
            oTimer.Start();
        }
        public static void StopTimer()
        {
            oTimer.Stop();
        }


        /// <summary>
        /// Runs on every tick as an async void handler. It shows download progress until the file
        /// is complete, then opens the file if needed, auto-plays, saves the position and detects
        /// the end of the audio.
        /// </summary>
        public async static void Timer(object sender, object e)
        {
            /* Title, Language, Singer, FileSize / DoneSize */
            if (IsCurrentPlaylistEmpty())
            {
                // With nothing to play, only the year button is reset; the other texts are set by
                // UpdateAudioInformation.
                oButtonYear.SetText(((string)Settings.jSettings["sDefaultValue"]));
            }
            else
            {
                // Returns a placeholder with size 0 when no record exists, and that size counts as
                // still downloading.
                JObject jAudio = await GetCurrentAudio();
                if (IsAudioDownloading(jAudio))
                {
                    if (iCurrentAudioIndex < 0 || iCurrentAudioIndex > GetCurrentPlaylistAudioNumber() - 1)
                    {
                        oButtonYear.SetText(((string)Settings.jSettings["sDefaultValue"]));
                        return;
                    }

                    // Percent of bytes done, shown to two decimals. For example, 512 of 2048 gives
                    // 25.00%; a total of 0 shows 0 instead of dividing by zero.
                    oButtonYear.SetText(string.Format
                    ("{0}{1}{2:F2}%",
                    Languages.Translate("DownloadProgress"),
                    Languages.Translate(":"),
                    (((int)jAudio["iFileSize"]) == 0 ? 0 : (1.0 * ((int)jAudio["iDoneSize"]) / ((int)jAudio["iFileSize"]) * 100))));
                }
                else
                {
                    if (iCurrentAudioIndex < 0 || iCurrentAudioIndex > GetCurrentPlaylistAudioNumber() - 1)
                    {
                        return;
                    }

                    // Reaching here means the file is complete, so the year replaces the download
                    // text.
                    oButtonYear.SetText(((string)jCurrentPlaylist["aAudios"][iCurrentAudioIndex]["iYear"]));
                    // Opens the file once per audio; ResetAudio closes the player, so the first
                    // tick after a track change reopens it and logs the new audio id.
                    if (!oPlayer.IsOpened())
                    {
                        oPlayer.Open(((string)jAudio["sClientPath"]));
                        Logs.LogAudio((string)jCurrentPlaylist["aAudios"][iCurrentAudioIndex]["sAudioId"]);
                    }

                    // Auto-play needs all three flags: the user allowed playback, the file
                    // finished loading, and it has not played since opening. This stops a paused
                    // audio from restarting on later ticks.
                    if (oPlayer.bUserAllowed == true)
                    {
                        if (oPlayer.bAudioLoaded == true)
                        {
                            if (oPlayer.bNeverPlayed == true)
                            {
                                oPlayer.Play();
                                ShowPauseButton();
                            }
                        }
                    }

                    // The duration is refreshed every tick, while the position is only read during
                    // playback, so the paused position stays as last read.
                    oPlayer.GetDuration();
                    if (oPlayer.bPlaying)
                    {
                        oPlayer.GetPosition();
                        // When the audio has ended, HandlePlayed updates the progress itself and
                        // may change track, so this tick returns without updating again.
                        if (oPlayer.IsPlayed())
                        {
                            await HandlePlayed();
                            return;
                        }
                        else
                        {
                            // Saves the position every second while playing, which Init reads back
                            // to resume after a restart.
                            await mCCookie.AddCookieInt("Player", "iLastPosition", oPlayer.iPosition);
                        }
                    }

                    UpdatePlayProgress();
                }
            }
        }

        /// <summary>
        /// Counts aAudios in the current playlist; jCurrentPlaylist must already be set by Init.
        /// </summary>
        public static int GetCurrentPlaylistAudioNumber()
        {
            return ((JArray)jCurrentPlaylist["aAudios"]).Count;
        }
        public static bool IsCurrentPlaylistEmpty()
        {
            return GetCurrentPlaylistAudioNumber() == 0;
        }
        /// <summary>
        /// Builds a small status object for the current audio from its BigFiles record, found by
        /// the file name of sServerPath plus ".json". If the index is out of range or no record
        /// exists, it returns an empty path with both sizes 0.
        /// </summary>
        public async static Task<JObject> GetCurrentAudio()
        {
            JObject jAudio = new JObject();
            jAudio["sClientPath"] = "";
            jAudio["iFileSize"] = 0;
            jAudio["iDoneSize"] = 0;
            if (GetCurrentPlaylistAudioNumber() > 0 && iCurrentAudioIndex >= 0 && iCurrentAudioIndex <= GetCurrentPlaylistAudioNumber() - 1)
            {
                string sFileName = mCFile.GetFileName(((string)jCurrentPlaylist["aAudios"][iCurrentAudioIndex]["sServerPath"]));
                string sFile = "/UserData/BigFiles/" + sFileName + ".json";
                if (await mCJson.IsJsonFile(sFile))
                {
                    JObject jFile = await mCJson.FileToJson(sFile);
                    jAudio["sClientPath"] = ((string)jFile["sClientPath"]);
                    jAudio["iFileSize"] = ((int)jFile["iFileSize"]);
                    // The done size is the actual size of the local file on disk, not a stored
                    // value, so it grows as the download proceeds.
                    jAudio["iDoneSize"] = (await mCFile.GetFileSize((string)jFile["sClientPath"]));
                }
            }
            return jAudio;
        }
        public static bool IsAudioDownloading(JObject jAudio)
        {
            // Counts as downloading when the total is unknown (0) or not yet reached. For example,
            // 2048 of 2048 is complete, and 1000 of 2048 is not.
            return ((int)jAudio["iFileSize"]) == 0 || ((int)jAudio["iFileSize"]) > ((int)jAudio["iDoneSize"]);
        }
        /// <summary>
        /// Closing the player is what makes the next tick open the current audio; the button and
        /// the texts are reset to match.
        /// </summary>
        public static void ResetAudio()
        {
            oPlayer.Close();
            ShowPlayButton();
            UpdateAudioInformation();
        }

        /// <summary>
        /// Stops playback, saves the final position and redraws, then acts on the loop mode. Every
        /// mode except "Off" calls Next(false); in "One", that call adds 0, so the same audio
        /// reopens and plays again. "Off" pauses instead.
        /// </summary>
        public async static Task HandlePlayed()
        {
            oPlayer.Stop();
            ShowPlayButton();
            await mCCookie.AddCookieInt("Player", "iLastPosition", oPlayer.iPosition);
            UpdatePlayProgress();

            if (sLoopState == "Az")
            {
                await Next(false);
            }
            if (sLoopState == "Za")
            {
                await Next(false);
            }
            if (sLoopState == "Random")
            {
                await Next(false);
            }
            if (sLoopState == "One")
            {
                await Next(false);
            }
            if (sLoopState == "Off")
            {
                Pause();
            }
        }

        public static void UpdateAudioInformation()
        {
            if (IsCurrentPlaylistEmpty())
            {
                // An empty playlist shows a placeholder title, default values and a zeroed
                // progress text; otherwise the texts come from the current audio entry.
                string sDefault = Settings.jSettings["sDefaultValue"].ToString();

                oButtonTitle.SetText(Languages.Translate("PlaylistIsEmpty"));
                oButtonLyricist.SetText(sDefault);
                oButtonComposer.SetText(sDefault);
                oButtonSinger.SetText(sDefault);

                oProgressBar.SetPercent(0);
                oProgressBar.SetText("00:00 / 00:00 / 0 / 0");

                oButtonYear.SetText(sDefault);
            }
            else
            {
                /* Title, Language, Singer */
                JObject jAudio = (JObject)jCurrentPlaylist["aAudios"][iCurrentAudioIndex];
                oButtonTitle.SetText(((string)jAudio["sTitle"]));
                oButtonLyricist.SetText(Languages.Translate("Lyricist") + Languages.Translate(":") + ((string)jAudio["sLyricist"]));
                oButtonComposer.SetText(Languages.Translate("Composer") + Languages.Translate(":") + ((string)jAudio["sComposer"]));
                oButtonSinger.SetText(Languages.Translate("Singer") + Languages.Translate(":") + ((string)jAudio["sSinger"]));

                /* Progress */
                UpdatePlayProgress();
            }
        }
        /// <summary>
        /// Builds the text "position / duration / current / total". The index width is the digit
        /// count of the total: 12 audios gives 2, and the same width is passed to mCBase.FillZero
        /// for both numbers, so they line up as the index changes.
        /// </summary>
        public static void UpdatePlayProgress()
        {
            string sProgressText = "";
            sProgressText += oPlayer.GetPositionMinute() + ":" + oPlayer.GetPositionSecond() +
                " / " + oPlayer.GetDurationMinute() + ":" + oPlayer.GetDurationSecond();
            sProgressText += " / ";
            if (IsCurrentPlaylistEmpty())
            {
                sProgressText += "0" + " / " + "0";
            }
            else
            {
                int iIndexCharNumber = Convert.ToString(GetCurrentPlaylistAudioNumber()).Length;
                sProgressText += mCBase.FillZero(iCurrentAudioIndex + 1, iIndexCharNumber);
                sProgressText += " / ";
                sProgressText += mCBase.FillZero(GetCurrentPlaylistAudioNumber(), iIndexCharNumber);
            }

            oProgressBar.SetPercent(oPlayer.GetPercent());
            oProgressBar.SetText(sProgressText);
        }

        /* UI Callback */

        public async static Task PlayByIndex(int iIndex)
        {
            // Sets and saves the chosen index, reloads the local playlist (which keeps the index),
            // then resets the player and shows the page; the index is not range-checked here, and
            // the timer guards against a bad one.
            This.HandleClick();

            LandTip.ShowTranslatedTip("Music.Play");
            oPlayer.bUserAllowed = true;
            iCurrentAudioIndex = iIndex;
            await mCCookie.AddCookieInt("Player", "iCurrentAudioIndex", iCurrentAudioIndex);
            await LocalPlaylistToCurrentPlaylist();

            ResetAudio();
            Show();
        }

        /// <summary>
        /// Seeks only when the playlist is non-empty, the file is fully downloaded and the player
        /// has loaded it. It still sets bUserAllowed first, so a later tick can auto-play even when
        /// the seek is skipped.
        /// </summary>
        public async static void ClickProgressBar(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            LandTip.ShowTranslatedTip("Music.Play");
            oPlayer.bUserAllowed = true;
            if (IsCurrentPlaylistEmpty())
            {
                LandTip.ShowTranslatedTip("PlaylistIsEmpty");
                return;
            }

            JObject jAudio = await GetCurrentAudio();
            if (IsAudioDownloading(jAudio))
            {
                return;
            }
            if (!oPlayer.bAudioLoaded)
            {
                return;
            }

            oPlayer.PlayAtPercent(oProgressBar.GetPercent());
            ShowPauseButton();
        }

        public static void ClickPlay(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            Play();
        }

        /// <summary>
        /// Returns without playing while the file is still downloading or loading. Because
        /// bUserAllowed is already set, the timer starts playback by itself once both are done.
        /// </summary>
        public async static void Play()
        {
            LandTip.ShowTranslatedTip("Music.Play");
            oPlayer.bUserAllowed = true;
            if (IsCurrentPlaylistEmpty())
            {
                LandTip.ShowTranslatedTip("PlaylistIsEmpty");
                return;
            }

            JObject jAudio = await GetCurrentAudio();
            if (IsAudioDownloading(jAudio))
            {
                return;
            }
            if (!oPlayer.bAudioLoaded)
            {
                return;
            }

            oPlayer.Play();
            ShowPauseButton();
        }

        public static void ShowPauseButton()
        {
            oButtonPlay.Hide();
            oButtonPause.Show();
        }

        public static void ClickPause(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            Pause();
        }
        public static void Pause()
        {
            LandTip.ShowTranslatedTip("Music.Pause");
            oPlayer.Pause();
            ShowPlayButton();
        }

        public static void ShowPlayButton()
        {
            oButtonPause.Hide();
            oButtonPlay.Show();
        }

        /// <summary>
        /// Chooses by the player's own playing flag, not by which button is visible, and passes
        /// null for the event arguments, which the click handlers do not read.
        /// </summary>
        public static void SwitchPlayPause()
        {
            if (oPlayer.bPlaying)
            {
                ClickPause(null, null);
            }
            else
            {
                ClickPlay(null, null);
            }
        }

        /// <summary>
        /// Steps back in list order, which for "Za" means +1 since that mode plays in reverse.
        /// "One" and "Off" also step back, and "Random" picks a new random index. Ends wrap around:
        /// at index 0 of 5 in "Az", -1 becomes 4.
        /// </summary>
        public async static void ClickPrev(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            LandTip.ShowTranslatedTip("Music.Prev");
            oPlayer.bUserAllowed = true;
            if (IsCurrentPlaylistEmpty())
            {
                LandTip.ShowTranslatedTip("PlaylistIsEmpty");
                return;
            }

            if (sLoopState == "Az")
            {
                iCurrentAudioIndex--;
            }
            if (sLoopState == "Za")
            {
                iCurrentAudioIndex++;
            }
            if (sLoopState == "Random")
            {
                iCurrentAudioIndex = mCBase.GenerateRandomInt(GetCurrentPlaylistAudioNumber());
            }
            if (sLoopState == "One")
            {
                iCurrentAudioIndex--;
            }
            if (sLoopState == "Off")
            {
                iCurrentAudioIndex--;
            }
            if (iCurrentAudioIndex < 0)
            {
                iCurrentAudioIndex = GetCurrentPlaylistAudioNumber() - 1;
            }
            if (iCurrentAudioIndex > GetCurrentPlaylistAudioNumber() - 1)
            {
                iCurrentAudioIndex = 0;
            }
            // The new index is saved before the reset, so a restart resumes on it.
            await mCCookie.AddCookieInt("Player", "iCurrentAudioIndex", iCurrentAudioIndex);

            ResetAudio();
        }

        public async static void ClickNext(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            await Next(true);
        }

        /// <summary>
        /// Moves forward by the loop mode: +1 for "Az" and "Off", -1 for "Za", random for "Random",
        /// and for "One" +1 only when the user pressed next. Ends wrap: index 4 of 5 becomes 5 and
        /// then 0.
        /// </summary>
        public async static Task Next(bool bManually)
        {
            LandTip.ShowTranslatedTip("Music.Next");
            oPlayer.bUserAllowed = true;
            if (IsCurrentPlaylistEmpty())
            {
                LandTip.ShowTranslatedTip("PlaylistIsEmpty");
                return;
            }

            if (sLoopState == "Az")
            {
                iCurrentAudioIndex++;
            }
            if (sLoopState == "Za")
            {
                iCurrentAudioIndex--;
            }
            if (sLoopState == "Random")
            {
                iCurrentAudioIndex = mCBase.GenerateRandomInt(GetCurrentPlaylistAudioNumber());
            }
            if (sLoopState == "One")
            {
                iCurrentAudioIndex += bManually ? 1 : 0;
            }
            if (sLoopState == "Off")
            {
                iCurrentAudioIndex++;
            }
            if (iCurrentAudioIndex < 0)
            {
                iCurrentAudioIndex = GetCurrentPlaylistAudioNumber() - 1;
            }
            if (iCurrentAudioIndex > GetCurrentPlaylistAudioNumber() - 1)
            {
                iCurrentAudioIndex = 0;
            }
            await mCCookie.AddCookieInt("Player", "iCurrentAudioIndex", iCurrentAudioIndex);

            ResetAudio();
        }

        /// <summary>
        /// Cycles Az, Za, Random, One, Off and back to Az. Each test reads the unchanged static
        /// field while the result goes into the local copy, so exactly one branch fires. Assigning
        /// the field directly would cascade Az through every later branch.
        /// </summary>
        public async static void ClickLoopState(object sender, RoutedEventArgs e)
        {
            This.HandleClick();

            oButtonAz.Hide();
            oButtonZa.Hide();
            oButtonRandom.Hide();
            oButtonOne.Hide();
            oButtonOff.Hide();
            string sLoopState = PagePlay.sLoopState;
            if (PagePlay.sLoopState == "Az")
            {
                sLoopState = "Za";
                oButtonZa.Show();
            }
            if (PagePlay.sLoopState == "Za")
            {
                sLoopState = "Random";
                oButtonRandom.Show();
            }
            if (PagePlay.sLoopState == "Random")
            {
                sLoopState = "One";
                oButtonOne.Show();
            }
            if (PagePlay.sLoopState == "One")
            {
                sLoopState = "Off";
                oButtonOff.Show();
            }
            if (PagePlay.sLoopState == "Off")
            {
                sLoopState = "Az";
                oButtonAz.Show();
            }
            // An unknown stored value matches no branch, so the mode stays as it was, with every
            // icon now hidden.
            PagePlay.sLoopState = sLoopState;

            await mCCookie.AddCookieString("Player", "sLoopState", PagePlay.sLoopState);

            // The tip key is the new mode name appended to "Music.".
            LandTip.ShowTranslatedTip("Music." + PagePlay.sLoopState);
        }
    }
}
