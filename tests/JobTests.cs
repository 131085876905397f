using Newtonsoft.Json.Linq;
using Windows.Media;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using WindowsHost;
using Xunit;
using static TorsaTra.Tests.AppHost;

namespace TorsaTra.Tests;

/// <summary>One test for each job of shared/JOBS.md, driven through the app as a user drives it.</summary>
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. The app starts
    /// only on the first call; later calls only pause a song an earlier test left playing.
    /// </summary>
    public JobTests()
    {
        EnsureStarted();
    }

    [Fact]
    public void J01_Start_BuildsTheScreenAndPostsTheLogs()
    {
        // Uses the screen captured by the Idle handler at start, because the live screen has since
        // been covered by notifications and other tests.
        var aScreen = aStartScreen;
        Assert.Equal(new[] { T("AppName"), T("ResidentShortName"), T("GalvetroPlaylist") }, aScreen.Take(3));
        // Skips the first eight texts; the four play controls follow them, shown by their
        // bracketed names.
        Assert.Equal(new[] { "[ClickPlay]", "[ClickPrev]", "[ClickNext]", "[ClickLoopState]" }, aScreen.Skip(8).Take(4));
        Assert.Equal(new[] { T("AppStatus"), T("Music.Play"), T("Playlists"), T("Search") }, aScreen.TakeLast(4));
        foreach (string sFolder in new[] { "/AppData/BigFiles", "/AppData/UpdatedFiles", "/UserData/BigFiles", "/UserData/Cookies", "/UserData/Playlists" })
            Assert.True(Directory.Exists(Local(sFolder)), sFolder);
        Assert.Contains(aStartLogs, o => o.Kind == "client" && (string)o.Rs["sProject"] == "TorsaTra");
        Assert.Contains(aStartLogs, o => o.Kind == "page" && (string)o.Rs["sPageId"] == "PagePlay-Init");
    }

    [Fact]
    public void J02_UpdatesAtStart_AreSavedAndUsedFromTheNextStart()
    {
        // The update files are written after start without being awaited, so the test waits for
        // both .time files before reading them.
        Until(() => File.Exists(Local("/AppData/UpdatedFiles/Settings.time")) && File.Exists(Local("/AppData/UpdatedFiles/Languages.time")), "the updates");
        Assert.Equal("1767225600000", (string)JObject.Parse(File.ReadAllText(Local("/AppData/UpdatedFiles/Settings.time")))["sServerTime"]);
        // Running both Inits again stands in for the next start, which must read the saved updates
        // from disk.
        Run(async () => { await Settings.Init(); await Languages.Init(); });
        Assert.Equal("ServerStatus", OnUi(() => (string)Settings.jSettings["sStatus"]));
        Assert.Equal("Settings from the server", OnUi(() => (string)Languages.jLanguages["jTranslations"]["ServerStatus"][0]));

        // The settings' reply queued the server's click sound.
        Until(() => File.Exists(Local("/AppData/BigFiles/ServerClick.mp3")) && new FileInfo(Local("/AppData/BigFiles/ServerClick.mp3")).Length == 1334, "the click sound");

        // Update is called directly because an earlier test may already have closed the start's
        // notifications page.
        OnUi(() => Notifications.Update());
        Until(() => TipPage() == T("Notifications") + "\n* " + T("NotificationWelcome") + "\n* " + T("NotificationNewSongs") + "\n\n", "the notifications");
    }

    [Fact]
    public void J03_CleanUpAtStart_DeletesDamagedJsonFilesWithTheirCompanions()
    {
        // Every entry is a damaged JSON file or the companion of one. Stale.json is valid, but its
        // .time partner is not, so both are expected to go. The cookie holds text that is not
        // JSON.
        var aBroken = new Dictionary<string, string>
        {
            ["/AppData/BigFiles/broken.json"] = "{ \"sServerPath\": ",
            ["/AppData/BigFiles/broken.mp3"] = "partial song",
            ["/AppData/UpdatedFiles/Broken.json"] = "[1]",
            ["/AppData/UpdatedFiles/Broken.time"] = "{ \"sServerTime\": \"1\" }",
            ["/AppData/UpdatedFiles/Stale.time"] = "not json",
            ["/AppData/UpdatedFiles/Stale.json"] = "{}",
            ["/UserData/BigFiles/broken.json"] = "",
            ["/UserData/BigFiles/broken.mp3"] = "partial song",
            ["/UserData/Cookies/Broken-Key.cookie"] = "value",
            ["/UserData/Playlists/broken.playlist"] = "{",
        };
        foreach (var o in aBroken) File.WriteAllText(Local(o.Key), o.Value);
        // A well-formed cookie written next to the damaged ones must survive the clean-up.
        File.WriteAllText(Local("/UserData/Cookies/Kept-Key.cookie"), "{ \"value\": 1 }");

        // Files.Init is passed as the Func<Task>, so Run awaits it on the UI thread.
        Run(Files.Init);

        foreach (string sFile in aBroken.Keys) Assert.False(File.Exists(Local(sFile)), sFile);
        Assert.True(File.Exists(Local("/UserData/Cookies/Kept-Key.cookie")));
    }

    [Fact]
    public void J04_About_ShowsTheAppAndItsVersionInformationAndOpensTheWebsite()
    {
        Tap(Sky.oButtonName);
        string sColon = T(":");
        Assert.Equal(T("About"), Tip());
        // Compared as sets, so the order and any extra texts on the page do not matter. The last
        // item is the translated status from the settings.
        Assert.Subset(Texts().ToHashSet(), new HashSet<string> { T("Version") + sColon + "1.0.0", T("Author") + sColon + "TorsaTra team",
            T("Email") + sColon + "team@torsatra.example", T("Website") + sColon + "torsatra.example", T(OnUi(() => (string)Settings.jSettings["sStatus"])) });

        Tap(PageAbout.oButtonVersion);
        // Tip pages put each item on its own line, starting with "\n* ", and end with a newline.
        Assert.Equal(T("VersionInformation") + "\n* " + T("Version") + sColon + "1.0.0\n* " + T("Api") + sColon + "v1\n* " + T("Framework") + sColon + "net10.0\n", TipPage());

        // The name button is tapped again to reopen About, because the version tip page covers it.
        Tap(Sky.oButtonName);
        Tap(PageAbout.oButtonWebsite);
        // Screen.aOpened records every URI the app asked to open; the newest entry is the website.
        Assert.Equal(new Uri("https://torsatra.example/"), OnUi(() => Screen.aOpened.Last()));
        // The Visit log is posted without being awaited, so its arrival is waited for.
        Until(() => ServerLogs().Any(o => o.Kind == "operation" && (string)o.Rs["sOperation"] == "Visit" && (string)o.Rs["sOperationNote"] == "https://torsatra.example/"), "the Visit log");
    }

    [Fact]
    public void J05_Menus_OffersLogOnRegisterLanguagesAndQuit()
    {
        Tap(Sky.oButtonMenus);
        Assert.Equal(T("Menus"), Tip());
        // Skips the first two texts; the four menu entries follow in this order.
        Assert.Equal(new[] { T("LogOn"), T("Register"), T("Languages"), T("Quit") }, Texts().Skip(2).Take(4));
    }

    [Fact]
    public void J06_LogOn_StoresTheMemberAndShowsIt()
    {
        var oMember = LogOnNewMember();
        Assert.Contains(oMember.sNickname + "\nMember", Texts());
        // Every NewMember nickname ends in "Z", and the menu button is expected to show just that
        // "Z" once the member is logged on.
        Assert.Equal("Z", OnUi(() => (string)Sky.oButtonMenus.Content));
        Assert.Equal(oMember.sEmail, (string)Cookie("Resident", "sEmail"));
        Assert.Equal(oMember.sNickname, (string)Cookie("Resident", "sNickname"));
        Assert.False(string.IsNullOrEmpty((string)Cookie("Resident", "sTraceId")));
        // The password must be kept out of the cookies and only in the password vault file.
        Assert.Null(Cookie("Resident", "sPassword"));
        Assert.Contains(oMember.sPassword, File.ReadAllText(Local("/PasswordVault.json")));
    }

    [Fact]
    public void J07_Register_RegistersOnceAndShowsTheTerms()
    {
        var oMember = NewMember();
        Assert.Equal(T("Successfully"), Register(oMember.sEmail, oMember.sPassword, oMember.sNickname));
        lock (ServerStandIn.Store.Lock) Assert.Contains(ServerStandIn.Store.Members, o => o.sEmail == oMember.sEmail && o.sNickname == oMember.sNickname);
        // A second tap with the same fields must be refused as already registered.
        Assert.Equal(T("HaveBeenRegistered"), TapAndWaitForTip(PageRegister.oButtonRegister));

        Tap(PageRegister.oButtonTermsOfService);
        Assert.Equal(T("TermsOfService") + "\n* " + T("TermsOfService1") + "\n* " + T("TermsOfService2") + "\n", TipPage());
        // The terms tip page covers the register page, so the menu is opened again to reach the
        // privacy button.
        OpenMenu("Register");
        Tap(PageRegister.oButtonPrivacyPolicies);
        Assert.Equal(T("PrivacyPolicies") + "\n* " + T("PrivacyPolicies1") + "\n* " + T("PrivacyPolicies2") + "\n", TipPage());
    }

    [Fact]
    public void J08_Languages_SwitchesRetranslatesAndIsKeptForTheNextStart()
    {
        OpenMenu("Languages");
        // The current language is marked with a trailing "*".
        Assert.Contains("English*", Texts());
        // The finally block switches back to English whatever happens, because later tests compare
        // English literals such as "English*" and "TorsaTra".
        try
        {
            Tap("中文");
            Until(() => Tip() == "中文", "the switch");
            Assert.Equal("TorsaTra 音乐", Texts()[0]);
            Assert.Contains("中文*", Texts());
            // Entry 1 of each translation array is the Chinese text, matching iCurrentLanguage 1
            // in the cookie.
            string sPlaylists = OnUi(() => (string)Languages.jLanguages["jTranslations"]["Playlists"][1]);
            Assert.Equal(sPlaylists, OnUi(() => (string)Land.oButtonPlaylists.Content));
            Assert.Equal(1, (int)Cookie("App", "iCurrentLanguage"));
            // Init again stands in for the next start, which must take the language from the
            // cookie.
            Run(Languages.Init);
            Assert.Equal(1, OnUi(() => Languages.iCurrentLanguage));
        }
        finally
        {
            OpenMenu("Languages");
            Tap("English");
            // Waits on the name button, whose English text is the plain app name.
            Until(() => (string)Sky.oButtonName.Content == "TorsaTra", "English");
        }
    }

    [Fact]
    public void J09_Quit_EndsTheApp()
    {
        // Starts a separate app process driven through its terminal; disposing it ends the process
        // if the test fails.
        using var oApp = new AppProcess();
        // The start's notifications come in on their own page; the menu comes after them.
        oApp.WaitForLine(T("Notifications"));
        oApp.Send("2");
        // Sends back, as text, whatever WaitForLine returned for the Quit line.
        oApp.Send(oApp.WaitForLine(T("Quit")).ToString());
        Assert.True(oApp.WaitForExit(), "The app did not end:\n" + oApp.Output);
    }

    [Fact]
    public void J10_PlayPage_ShowsPlaysStepsLoopsAndKeepsItsPlace()
    {
        PlayGalvetroSong("Rain Song");
        Assert.Subset(Texts().ToHashSet(), new HashSet<string> { T("GalvetroPlaylist"), T("Lyricist") + T(":") + "Tom Ashby",
            T("Composer") + T(":") + "Lena Hart", T("Singer") + T(":") + "Mira Vale", "2019" });
        // Only the end of the progress text is checked, because its leading part changes as the
        // song plays.
        Until(() => PagePlay.oPlayer.bPlaying && ((string)PagePlay.oProgressBar.m_Button.Content).EndsWith(" / 00:03 / 1 / 4"), "the song to play");

        Tap(PagePlay.oButtonPause.m_Button);
        Assert.False(OnUi(() => PagePlay.oPlayer.bPlaying));
        Tap(PagePlay.oButtonPlay.m_Button);
        Until(() => PagePlay.oPlayer.bPlaying, "the play");

        // Brings the loop mode to Az from wherever an earlier test left it, so the cycle below
        // starts from a known state.
        SetLoopState("Az");
        // Each tap moves one step through Az, Za, Random, One, Off and back to Az, and each step
        // shows its own tip.
        foreach (string sState in new[] { "Za", "Random", "One", "Off", "Az" })
        {
            Tap(VisibleLoopButton());
            Assert.Equal(sState, OnUi(() => PagePlay.sLoopState));
            Until(() => Tip() == T("Music." + sState), "the loop mode's tip");
        }
        // After the full cycle, the saved loop mode is Az again.
        Assert.Equal("Az", (string)Cookie("Player", "sLoopState"));

        Tap(PagePlay.oButtonNext.m_Button);
        Until(() => (string)PagePlay.oButtonTitle.Content == "Blue Harbour", "the next song");
        Tap(PagePlay.oButtonPrev.m_Button);
        Until(() => (string)PagePlay.oButtonTitle.Content == "Rain Song", "the previous song");

        // At the song's end, Az moves on; while it plays, the position is kept.
        Until(() => (string)PagePlay.oButtonTitle.Content == "Blue Harbour" && PagePlay.oPlayer.bPlaying, "the song after the end", 15);
        // Blue Harbour sits at index 1 in playing order, after Rain Song at index 0.
        Assert.Equal(1, (int)Cookie("Player", "iCurrentAudioIndex"));
        // The cast to int? makes a missing cookie compare as false, so the loop keeps waiting
        // instead of throwing.
        Until(() => (int?)Cookie("Player", "iLastPosition") >= 2, "the kept position");
        Tap(PagePlay.oButtonPause.m_Button);
        // A short wait lets the pause take effect before the saved position is read back.
        Thread.Sleep(300);

        // The next start reads both back.
        Run(PagePlay.Init);
        // Init hooks Timer to the tick again; removing one copy keeps the tick from running it
        // twice.
        OnUi(() => PagePlay.oTimer.Tick -= PagePlay.Timer);
        Assert.Equal(1, OnUi(() => PagePlay.iCurrentAudioIndex));
        // The restored position must equal the one the cookie kept.
        Assert.Equal((int)Cookie("Player", "iLastPosition"), OnUi(() => PagePlay.oPlayer.iPosition));
    }

    [Fact]
    public void J11_Seek_PlaysFromWhereTheBarIsPressed()
    {
        PlayGalvetroSong("Night Drive");
        // Waits for a position below two seconds, so that a jump to 3.4 seconds or more can only
        // come from the seek.
        Until(() => PagePlay.oPlayer.oPlayer.Position.TotalSeconds < 2, "the song's start");
        // Screen.Tap presses the bar at its own point; the assertions expect playback to resume
        // between 3.4 and 4.4 seconds.
        Tap(PagePlay.oProgressBar.m_Button);
        Until(() => PagePlay.oPlayer.bPlaying && PagePlay.oPlayer.oPlayer.Position.TotalSeconds >= 3.4, "the seek");
        Assert.InRange(OnUi(() => PagePlay.oPlayer.oPlayer.Position.TotalSeconds), 3.4, 4.4);
    }

    [Fact]
    public void J12_MediaKeys_ToggleAndStep()
    {
        PlayGalvetroSong("Night Drive");
        Until(() => PagePlay.oPlayer.bPlaying, "the song to play");
        // Press stands in for a hardware media key, which the app handles like its own buttons.
        var oKeys = SystemMediaTransportControls.GetForCurrentView();
        oKeys.Press(SystemMediaTransportControlsButton.Pause);
        Until(() => !PagePlay.oPlayer.bPlaying, "the pause");
        oKeys.Press(SystemMediaTransportControlsButton.Play);
        Until(() => PagePlay.oPlayer.bPlaying, "the play");
        // Az makes Next follow list order, so Night Drive is followed by Golden Fields.
        SetLoopState("Az");
        oKeys.Press(SystemMediaTransportControlsButton.Next);
        Until(() => (string)PagePlay.oButtonTitle.Content == "Golden Fields", "the next song");
        oKeys.Press(SystemMediaTransportControlsButton.Previous);
        Until(() => (string)PagePlay.oButtonTitle.Content == "Night Drive", "the previous song");
    }

    [Fact]
    public void J13_PlaylistsPage_MarksTheCurrentPlaylist()
    {
        Tap(Land.oButtonPlaylists);
        // Earlier tests may have left either playlist current, so the flag decides which row
        // should carry the "*".
        bool bMyPlaylist = OnUi(() => PageBase.bMyPlaylist);
        Assert.Equal(new[]
        {
            T("GalvetroPlaylist") + (bMyPlaylist ? "" : "*"),
            T("MyPlaylist") + (bMyPlaylist ? "*" : ""),
            T("MyHistoricalPlaylist"),
        }, Texts().Skip(2).Take(3));
    }

    [Fact]
    public void J14_GalvetroPlaylist_ListsNewestFirstPlaysAndAdds()
    {
        // Signing out makes my playlist go by the tourist's trace id, which survives a server
        // restart in other tests.
        SignOut();
        WaitForSongs();
        OpenGalvetroPlaylist();
        // Only song rows contain a newline; their first line is the title.
        var aTitles = Texts().Where(s => s.Contains('\n')).Select(s => s.Split('\n')[0]).ToList();
        Assert.Equal(new[] { "Golden Fields", "Night Drive", "Blue Harbour", "Rain Song" }, aTitles);
        // Single-digit texts are the row numbers, counting down from the newest song.
        Assert.Equal(new[] { "4", "3", "2", "1" }, Texts().Where(s => s.Length == 1 && char.IsDigit(s[0])));

        Tap(Texts().First(s => s.StartsWith("Blue Harbour\n")));
        Until(() => (string)PagePlay.oButtonTitle.Content == "Blue Harbour", "the song");
        Assert.False((bool)Cookie("Playlists", "bMyPlaylist"));
        Assert.Equal(T("GalvetroPlaylist"), OnUi(() => (string)PagePlay.oButtonPlaylist.Content));

        OpenGalvetroPlaylist();
        // Earlier tests may already have added this song, and duplicates are allowed, so only the
        // increase is checked.
        int iBefore = MyPlaylistOnServer().Count(o => (string)o["sAudioId"] == "a004");
        // Finds the row that starts with Night Drive and taps the first "+" after it.
        TapInRow("Night Drive\n", T("+"));
        Until(() => Tip() == T("AddToMyPlaylistSuccessfully"), "the addition");
        Assert.Equal(iBefore + 1, MyPlaylistOnServer().Count(o => (string)o["sAudioId"] == "a004"));
    }

    [Fact]
    public void J15_MyPlaylist_ListsPlaysAndRemoves()
    {
        SignOut();
        // Adding two songs first makes sure my playlist has rows to play and to remove.
        AddFromGalvetro("Rain Song");
        AddFromGalvetro("Golden Fields");
        OpenMyPlaylist();
        Assert.Contains(Texts(), s => s.StartsWith("Rain Song\n"));

        Tap(Texts().First(s => s.StartsWith("Golden Fields\n")));
        Until(() => (string)PagePlay.oButtonTitle.Content == "Golden Fields" && PageBase.bMyPlaylist, "the song from my playlist");
        Assert.True((bool)Cookie("Playlists", "bMyPlaylist"));
        Assert.Equal(T("MyPlaylist"), OnUi(() => (string)PagePlay.oButtonPlaylist.Content));

        OpenMyPlaylist();
        // The row count is taken before removing, because duplicates from other tests may exist;
        // the server's count is expected to match it.
        int iBefore = Texts().Count(s => s.StartsWith("Rain Song\n"));
        TapInRow("Rain Song\n", T("-"));
        Until(() => Tip() == T("DeleteFromMyPlaylistSuccessfully"), "the removal");
        Assert.Equal(iBefore - 1, MyPlaylistOnServer().Count(o => (string)o["sAudioId"] == "a001"));
        Assert.Equal(iBefore - 1, Texts().Count(s => s.StartsWith("Rain Song\n")));

        // Removing every song leaves no row behind.
        for (int i = Texts().Count(s => s == T("-")); i > 0; i--)
        {
            Tap(T("-"));
            Until(() => Texts().Count(s => s == T("-")) == i - 1, "the removal");
        }
    }

    [Fact]
    public void J16_MyHistoricalPlaylists_ListVersionsAndRestoreOne()
    {
        SignOut();
        AddFromGalvetro("Blue Harbour");
        AddFromGalvetro("Night Drive");
        List<ServerStandIn.Playlist> aVersions;
        // Each addition stores a new version of my playlist, so the list is copied under the lock
        // before the app adds more.
        lock (ServerStandIn.Store.Lock) aVersions = ServerStandIn.Store.Playlists[PlaylistTraceId()].ToList();

        Tap(Land.oButtonPlaylists);
        Assert.Equal(T("DownloadCompleted"), TapAndWaitForTip(PagePlaylists.oButtonMyHistoricalPlaylist));
        // Version rows are found by the translated phone name they contain.
        var aRows = Texts().Where(s => s.Contains(T("Phone.Windows"))).ToList();
        Assert.Equal(aVersions.Count, aRows.Count);
        // The first row is the newest version, so it shows the song count of the last stored
        // version.
        Assert.EndsWith(T("AudioCount") + T(":") + aVersions[^1].aAudios.Count, aRows[0]);

        var oOldest = aVersions[0];
        // Because the newest version comes first, the last "=" belongs to the oldest version.
        OnUi(() => Screen.Tap(Screen.Elements().Last(o => Screen.Text(o) == T("="))));
        Until(() => Tip() == T("ReplaceMyPlaylistSuccessfully"), "the replacement");
        // Restoring stores a new version carrying the oldest version's songs, instead of rewinding
        // the list.
        var oNewest = MyPlaylistVersions().Last();
        Assert.Equal(oOldest.aAudios.Select(o => (string)o["sId"]), oNewest.aAudios.Select(o => (string)o["sId"]));
        // The local playlist file must carry the new version's id.
        Assert.Equal(oNewest.sId, (string)JObject.Parse(File.ReadAllText(Local("/UserData/Playlists/" + PlaylistTraceId() + ".playlist")))["sId"]);
    }

    [Fact]
    public void J17_Search_ListsMatchesAddsAndSaysWhenNothingMatches()
    {
        SignOut();
        Tap(Land.oButtonSearch);
        TypeIntoSearch("rain");
        Assert.Equal(T("DownloadCompleted"), TapAndWaitForTip(PageSearch.oButtonSearch));
        // Results follow the Search text as number, song text and "+" per row, numbered downward.
        Assert.Equal(new[] { "2", "Rain Song\nMira Vale\n2019\n" + T("Acoustic"), T("+"), "1", "After the Rain\nJon Reed\n2021\n" + T("Live"), T("+") },
            Texts().SkipWhile(s => s != T("Search")).Skip(1).Take(6));

        int iBefore = MyPlaylistOnServer().Count(o => (string)o["sAudioId"] == "a002");
        TapInRow("After the Rain\n", T("+"));
        Until(() => Tip() == T("AddToMyPlaylistSuccessfully"), "the addition");
        Assert.Equal(iBefore + 1, MyPlaylistOnServer().Count(o => (string)o["sAudioId"] == "a002"));

        Tap(Land.oButtonSearch);
        TypeIntoSearch("rain zzz");
        // A query with an unmatched word finds nothing and shows NoData instead of a list.
        Assert.Equal(T("NoData"), TapAndWaitForTip(PageSearch.oButtonSearch));
    }

    [Fact]
    public void J18_SongDownloads_ComeInRangedChunksAndResume()
    {
        WaitForSongs();
        string sSong = Local("/UserData/BigFiles/night-drive.mp3");
        byte[] aServerFile = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Seed", "Files", "audios", "night-drive.mp3"));
        Assert.Equal(aServerFile, File.ReadAllBytes(sSong));

        // A download cut short at 10000 bytes goes on from there at the next start.
        using (var oFile = File.OpenWrite(sSong)) oFile.SetLength(10000);
        int iSeen;
        lock (ServerStandIn.Store.Lock) iSeen = ServerStandIn.Store.FileRequests.Count;
        // BigFiles.Init again stands in for the next start, which sees the shortened file and
        // resumes from its length.
        Run(BigFiles.Init);
        OnUi(() => BigFiles.DownloadAll());
        Until(() => new FileInfo(sSong).Length == aServerFile.Length, "the rest of the song");
        Assert.Equal(aServerFile, File.ReadAllBytes(sSong));
        // Skip(iSeen) ignores requests made before the cut. The first range spans 8192 bytes and
        // the second the remaining 6328, so the file is 24520 bytes long.
        lock (ServerStandIn.Store.Lock)
            Assert.Equal(new[] { "bytes=10000-18191", "bytes=18192-24519" },
                ServerStandIn.Store.FileRequests.Skip(iSeen).Where(o => o.Path == "/audios/night-drive.mp3").Select(o => o.Range));

        // A server that ignores Range sends the whole file, which replaces the partial one; a
        // file that is not there is asked for again only after a pause.
        string sWhole = Local("/UserData/BigFiles/whole.mp3");
        // Writes a 5000-byte partial file plus its companion JSON giving the full size, so that a
        // resumed, ranged request is needed.
        File.WriteAllBytes(sWhole, aServerFile[..5000]);
        File.WriteAllText(Local("/UserData/BigFiles/whole.json"), "{ \"sServerPath\": \"/audios/whole.mp3\", \"sClientPath\": \"/UserData/BigFiles/whole.mp3\", \"iFileSize\": " + aServerFile.Length + " }");
        int iMissing = 0;
        // whole.mp3 is always answered in full with 200, whatever the Range header says.
        // missing.mp3 gets 404 on its first request and the file after that. Handlers run on their
        // own tasks, so the counter is raised with Interlocked.
        WithServer(o =>
        {
            bool bMissing = o.Request.Url.AbsolutePath == "/files/audios/missing.mp3";
            bool bThere = o.Request.Url.AbsolutePath == "/files/audios/whole.mp3" || bMissing && Interlocked.Increment(ref iMissing) > 1;
            FakeServer.Reply(o, bThere ? 200 : 404, bThere ? aServerFile : Array.Empty<byte>());
        }, () =>
        {
            Run(async () =>
            {
                await BigFiles.Init();
                await BigFiles.AddToBigFiles(new JObject { ["sServerPath"] = "/audios/missing.mp3", ["iFileSize"] = aServerFile.Length }, "/UserData/BigFiles");
                BigFiles.DownloadAll();
            });
            Until(() => iMissing == 1, "the missing file's request");
            // One quiet second with no second request shows that the retry after a 404 waits at
            // least that long.
            Thread.Sleep(1000);
            Assert.Equal(1, iMissing);
            // Both files must still finish within Until's default 20 seconds.
            Until(() => BigFiles.aBigFiles.All(o => (string)o["sDownloadStatus"] == "Done"), "the two files");
            Assert.Equal(aServerFile, File.ReadAllBytes(sWhole));
            Assert.Equal(aServerFile, File.ReadAllBytes(Local("/UserData/BigFiles/missing.mp3")));
        });
    }

    [Fact]
    public void J19_ClickSound_PlaysOnEveryTapWhileEnabled()
    {
        var oClick = OnUi(() => ClickAudio.oPlayer.oPlayer);
        // Seven taps on the menu button and one on the name turn the click sound on.
        EnterCode("11111110");
        Until(() => Tip() == T("EnableClickAudio"), "the click sound on");
        // Waits for the click of the code's own taps to end, so that the next check sees only the
        // next tap's click.
        Until(() => oClick.CurrentState != MediaElementState.Playing, "the click to end");
        Tap(Land.oButtonPlaylists);
        Assert.Equal(MediaElementState.Playing, OnUi(() => oClick.CurrentState));

        EnterCode("11111111");
        Until(() => Tip() == T("DisableClickAudio"), "the click sound off");
        // Turning the click sound off must be saved for the next start.
        Assert.False((bool)Cookie("App", "bClickAudioEnabled"));
        Until(() => oClick.CurrentState != MediaElementState.Playing, "the click to end");
        Tap(Land.oButtonPlaylists);
        Assert.NotEqual(MediaElementState.Playing, OnUi(() => oClick.CurrentState));
        // Turns the click sound back on, so the test ends with the sound enabled as it began.
        EnterCode("11111110");
        Until(() => Tip() == T("EnableClickAudio"), "the click sound on");

        // The next start plays the downloaded click sound once it is complete.
        Until(() => File.Exists(Local("/AppData/BigFiles/ServerClick.mp3")) && new FileInfo(Local("/AppData/BigFiles/ServerClick.mp3")).Length == 1334, "the click sound");
        // The current player is closed before Init sets it up again from the downloaded file.
        OnUi(() => ClickAudio.oPlayer.Close());
        Run(ClickAudio.Init);
        Assert.Equal("ms-appdata:///local/AppData/BigFiles/ServerClick.mp3", OnUi(() => oClick.Source.ToString()));
    }

    [Fact]
    public void J20_NumberCodes_ShowHelpTimeFilesAndLogs()
    {
        // Eight taps on the name enter the help code.
        EnterCode("00000000");
        Until(() => TipPage().StartsWith("00000000"), "the help");
        Assert.StartsWith("00000000" + T(":") + T("ViewNumberCodeHelp") + "\n00000001" + T(":") + T("ViewTime"), TipPage());

        EnterCode("00000001");
        Until(() => TipPage().StartsWith(T("ViewTime")), "the time");
        Assert.Contains(T("Birthday") + "\n2014-03-05 09:07:02.045", TipPage());

        EnterCode("00000010");
        Until(() => TipPage().StartsWith(T("ViewFiles")), "the files");
        Assert.Contains("/UserData/Cookies\n  /UserData/Cookies/", TipPage());

        // A new user's local folder has no Logs folder yet.
        if (Directory.Exists(Local("/UserData/Logs"))) Directory.Delete(Local("/UserData/Logs"), true);
        EnterCode("00000011");
        Until(() => TipPage() == T("NoLogFile") && Tip() == T("ViewLogFiles"), "no log file");

        // Two dated folders at the far ends of the order make the newest and oldest files certain,
        // whatever logs the app wrote in between.
        Directory.CreateDirectory(Local("/UserData/Logs/2000-01-01"));
        Directory.CreateDirectory(Local("/UserData/Logs/2999-12-31"));
        File.WriteAllText(Local("/UserData/Logs/2000-01-01/Old-1.log"), "the oldest log");
        File.WriteAllText(Local("/UserData/Logs/2999-12-31/New-1.log"), "the newest log");
        EnterCode("00000011");
        Until(() => TipPage() == T("ViewLogFiles") + "\n/UserData/Logs/2999-12-31/New-1.log\n\nthe newest log", "the newest log");
        // Search while the newest file is shown leaves it shown; the loop then taps Play, allowing
        // up to 20 taps for any files that lie between.
        Tap(Land.oButtonSearch);
        Until(() => TipPage().EndsWith("New-1.log\n\nthe newest log"), "the newest log again");
        for (int i = 0; i < 20 && !TipPage().EndsWith("the oldest log"); i++)
        {
            Tap(Land.oButtonPlay);
            Thread.Sleep(100);
        }
        Assert.EndsWith("/UserData/Logs/2000-01-01/Old-1.log\n\nthe oldest log", TipPage());
    }

    /// <summary>
    /// Waits for the downloads first, so the playlist page can list every song.
    /// </summary>
    private static void AddFromGalvetro(string sTitle)
    {
        WaitForSongs();
        OpenGalvetroPlaylist();
        TapInRow(sTitle + "\n", T("+"));
        Until(() => Tip() == T("AddToMyPlaylistSuccessfully"), "the addition");
    }

    private static void OpenMyPlaylist()
    {
        Tap(Land.oButtonPlaylists);
        // The page's list is fetched from the server; the tip announces when it has arrived.
        Assert.Equal(T("DownloadCompleted"), TapAndWaitForTip(PagePlaylists.oButtonMyPlaylist));
    }

    /// <summary>
    /// The trace id comes from the Resident cookie group when someone is logged on, and from the
    /// Tourist group otherwise.
    /// </summary>
    internal static string PlaylistTraceId() => (string)Cookie(OnUi(() => Resident.IsResident()) ? "Resident" : "Tourist", "sPlaylistTraceId");

    internal static List<ServerStandIn.Playlist> MyPlaylistVersions()
    {
        // A missing trace id is looked up as "", so an unknown playlist yields an empty list
        // instead of an exception.
        lock (ServerStandIn.Store.Lock)
            return ServerStandIn.Store.Playlists.TryGetValue(PlaylistTraceId() ?? "", out var a) ? a.ToList() : new List<ServerStandIn.Playlist>();
    }

    /// <summary>
    /// The last stored version is the current playlist; when there is none, an empty array is
    /// returned.
    /// </summary>
    internal static JArray MyPlaylistOnServer() => MyPlaylistVersions().LastOrDefault()?.aAudios ?? new JArray();
}
