using System.Diagnostics;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using WindowsHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorsaTra.Tests;

/// <summary>
/// One start of the app, the way its host starts it, serves the whole run: the local folder is
/// an empty temporary one and the server stand-in listens where Settings.json.txt points.
/// </summary>
static class AppHost
{
    public const string sServerUrl = "http://127.0.0.1:38017";
    public static readonly string sLocalFolder = Path.Combine(Path.GetTempPath(), "torsatra-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The screen and the logs the server had when start-up had set its texts.</summary>
    public static List<string> aStartScreen;
    public static List<ServerStandIn.LogRecord> aStartLogs;

    private static WebApplication m_oServer;
    private static readonly Lazy<bool> m_oStart = new Lazy<bool>(Start);
    private static int m_iMembers;

    /// <summary>
    /// Starts the app once; for each test, a song that an earlier test left playing is paused,
    /// so that its end brings no tip in the middle of another test.
    /// </summary>
    public static void EnsureStarted()
    {
        _ = m_oStart.Value;
        OnUi(() =>
        {
            PagePlay.oPlayer.bUserAllowed = false;
            PagePlay.oPlayer.Pause();
            PagePlay.ShowPlayButton();
        });
    }

    private static bool Start()
    {
        Directory.CreateDirectory(sLocalFolder);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(sLocalFolder, true);
        Environment.SetEnvironmentVariable(ApplicationData.sFolderVariable, sLocalFolder);
        StartServer();
        // The start screen is the one that the UI thread settles on first once Land shows the
        // status, before any reply, such as the notifications, can cover it.
        CoreDispatcher.Idle += () =>
        {
            if (aStartScreen == null && Land.oLand.bInitialized && (string)Land.oButtonTip.Content == Languages.Translate((string)Settings.jSettings["sStatus"]))
                aStartScreen = Screen.Elements().Select(Screen.Text).ToList();
        };
        new Thread(() => Application.Start(p => new App())) { IsBackground = true }.Start();
        var oClock = Stopwatch.StartNew();
        while (CoreDispatcher.oCurrent == null && oClock.Elapsed.TotalSeconds < 10) Thread.Sleep(20);
        Until(() => aStartScreen != null, "the start");
        Until(() => ServerLogs().Any(o => o.Kind == "client") && ServerLogs().Any(o => o.Kind == "page"), "the start's logs");
        aStartLogs = ServerLogs();
        Until(() => TipPage().StartsWith(Languages.Translate("Notifications")), "the start's notifications");
        return true;
    }

    public static void StartServer()
    {
        m_oServer = ServerStandIn.Program.Build(new[] { "--urls", sServerUrl });
        m_oServer.StartAsync().Wait();
    }

    public static void StopServer()
    {
        m_oServer.StopAsync().Wait();
        m_oServer.DisposeAsync().AsTask().Wait();
    }

    /// <summary>Runs with the server away; it comes back with an empty memory, as after a restart.</summary>
    public static void WithoutServer(Action a)
    {
        StopServer();
        try { a(); }
        finally { StartServer(); }
    }

    /// <summary>Runs with another server, whose answers handle writes, in the stand-in's place.</summary>
    public static void WithServer(Action<HttpListenerContext> handle, Action a)
    {
        StopServer();
        try
        {
            using (new FakeServer(handle)) a();
        }
        finally { StartServer(); }
    }

    public static List<ServerStandIn.LogRecord> ServerLogs()
    {
        lock (ServerStandIn.Store.Lock) return ServerStandIn.Store.Logs.ToList();
    }

    public static T OnUi<T>(Func<T> f)
    {
        if (Environment.CurrentManagedThreadId == CoreDispatcher.oCurrent.iThreadId) return f();
        var oDone = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        CoreDispatcher.oCurrent.Post(() =>
        {
            try { oDone.SetResult(f()); }
            catch (Exception e) { oDone.SetException(e); }
        });
        if (!oDone.Task.Wait(20000)) throw new TimeoutException("The UI thread did not answer.");
        return oDone.Task.Result;
    }

    public static void OnUi(Action a) => OnUi(() => { a(); return true; });

    /// <summary>Runs the app's own async code on the UI thread and waits for it.</summary>
    public static void Run(Func<Task> f)
    {
        if (!OnUi(f).Wait(20000)) throw new TimeoutException("The app's code did not finish.");
    }

    public static void Until(Func<bool> bCondition, string sWhat, int iSeconds = 20)
    {
        var oClock = Stopwatch.StartNew();
        while (true)
        {
            try
            {
                if (OnUi(bCondition)) return;
            }
            catch (Exception) when (oClock.Elapsed.TotalSeconds < iSeconds)
            {
            }
            if (oClock.Elapsed.TotalSeconds > iSeconds)
                throw new Xunit.Sdk.XunitException("Timed out waiting for " + sWhat + ". The tip: " + Tip() + "\nThe screen:\n" + string.Join("\n", Texts()));
            Thread.Sleep(50);
        }
    }

    public static List<string> Texts() => OnUi(() => Screen.Elements().Select(Screen.Text).ToList());

    public static string Tip() => OnUi(() => (string)Land.oButtonTip.Content);

    public static string TipPage() => OnUi(() => PageTip.oPage.Visibility == Visibility.Visible ? PageTip.oTip.Text : "");

    public static string T(string sKey) => OnUi(() => Languages.Translate(sKey));

    /// <summary>Taps one of the app's own elements; it must be on the screen.</summary>
    public static void Tap(FrameworkElement oElement)
    {
        OnUi(() =>
        {
            Assert.Contains(oElement, Screen.Elements());
            Screen.Tap(oElement);
        });
    }

    /// <summary>Taps the first element on the screen whose text is sText.</summary>
    public static void Tap(string sText) => TapNear(sText, 0, s => true);

    /// <summary>Taps the first element after the one whose text starts with sRow whose text is sThen.</summary>
    public static void TapInRow(string sRow, string sThen) => TapNear(sRow, 1, s => s == sThen);

    private static void TapNear(string sText, int iSkip, Func<string, bool> bWanted)
    {
        OnUi(() =>
        {
            var aElements = Screen.Elements();
            int i = aElements.FindIndex(o => iSkip == 0 ? Screen.Text(o) == sText : Screen.Text(o).StartsWith(sText));
            Assert.True(i >= 0, "No \"" + sText + "\" on the screen:\n" + string.Join("\n", aElements.Select(Screen.Text)));
            Screen.Tap(aElements.Skip(i + iSkip).First(o => bWanted(Screen.Text(o))));
        });
    }

    /// <summary>Types into the edit box that stands right after the label sLabel.</summary>
    public static void TypeAfter(string sLabel, string sText)
    {
        OnUi(() =>
        {
            var aElements = Screen.Elements();
            int i = aElements.FindIndex(o => Screen.Text(o) == sLabel);
            Assert.True(i >= 0 && (aElements[i + 1] is TextBox || aElements[i + 1] is PasswordBox), "No edit box after \"" + sLabel + "\"");
            Screen.Type(aElements[i + 1], sText);
        });
    }

    /// <summary>
    /// Taps the menu button, then the menu's entry for sKey. The digits of earlier taps are
    /// dropped first, so that taps made to get somewhere never add up to a number code.
    /// </summary>
    public static void OpenMenu(string sKey)
    {
        OnUi(() => NumberCodes.sNumberCode = "");
        Tap(Sky.oButtonMenus);
        Tap(T(sKey));
    }

    /// <summary>Taps a button whose handler answers through the server, and waits for its tip.</summary>
    public static string TapAndWaitForTip(FrameworkElement oButton)
    {
        string sBefore = OnUi(() =>
        {
            Assert.Contains(oButton, Screen.Elements());
            Screen.Tap(oButton);
            return (string)Land.oButtonTip.Content;
        });
        Until(() => (string)Land.oButtonTip.Content != sBefore, "the tip after \"" + sBefore + "\"");
        return Tip();
    }

    public static (string sEmail, string sPassword, string sNickname) NewMember()
    {
        int i = Interlocked.Increment(ref m_iMembers);
        return ("member" + i + "@test.example", "secret" + i, "Nick" + i + "Z");
    }

    public static string Register(string sEmail, string sPassword, string sNickname)
    {
        OpenMenu("Register");
        TypeAfter(T("Email"), sEmail);
        TypeAfter(T("Password"), sPassword);
        TypeAfter(T("Nickname"), sNickname);
        return TapAndWaitForTip(PageRegister.oButtonRegister);
    }

    public static string LogOn(string sEmail, string sPassword)
    {
        OpenMenu("LogOn");
        TypeAfter(T("Email"), sEmail);
        TypeAfter(T("Password"), sPassword);
        return TapAndWaitForTip(PageLogOn.oButtonLogOn);
    }

    /// <summary>A new member, registered and logged on through the app.</summary>
    public static (string sEmail, string sPassword, string sNickname) LogOnNewMember()
    {
        var oMember = NewMember();
        Assert.Equal(T("Successfully"), Register(oMember.sEmail, oMember.sPassword, oMember.sNickname));
        Assert.Equal(T("Successfully"), LogOn(oMember.sEmail, oMember.sPassword));
        return oMember;
    }

    /// <summary>
    /// Signs the member out the way the app does, with a log-on the server refuses, so that my
    /// playlist goes by the tourist's trace id, which a restarted server takes too.
    /// </summary>
    public static void SignOut()
    {
        if (OnUi(() => Resident.IsResident()))
            Assert.Equal(T("EmailOrPasswordError"), LogOn("nobody@test.example", "wrong-password"));
    }

    /// <summary>Taps the digits of a number code on the name (0) and the menu button (1), afresh.</summary>
    public static void EnterCode(string sCode)
    {
        OnUi(() => NumberCodes.sNumberCode = "");
        foreach (char c in sCode) Tap(c == '0' ? (FrameworkElement)Sky.oButtonName : Sky.oButtonMenus);
    }

    /// <summary>Opens the publisher's playlist page and waits for its list.</summary>
    public static void OpenGalvetroPlaylist()
    {
        Tap(Land.oButtonPlaylists);
        Assert.Equal(T("DownloadCompleted"), TapAndWaitForTip(PagePlaylists.oButtonGalvetroPlaylist));
    }

    /// <summary>Plays the publisher's song whose title starts with sTitle once its file is complete.</summary>
    public static void PlayGalvetroSong(string sTitle)
    {
        WaitForSongs();
        OpenGalvetroPlaylist();
        Tap(Texts().First(s => s.StartsWith(sTitle + "\n")));
        Until(() => PagePlay.oPage.Visibility == Visibility.Visible && (string)PagePlay.oButtonTitle.Content == sTitle && PagePlay.oPlayer.bAudioLoaded, "the song " + sTitle);
    }

    /// <summary>Waits until the publisher's songs, and every other file the app queued, are on disk.</summary>
    public static void WaitForSongs()
    {
        string sPlaylist = Local("/UserData/Playlists/galvetro.playlist");
        Func<JToken, FileInfo> oSong = o => new FileInfo(Local("/UserData/BigFiles/" + Path.GetFileName((string)o["sServerPath"])));
        Until(() => File.Exists(sPlaylist)
            && JObject.Parse(File.ReadAllText(sPlaylist))["aAudios"].All(o => oSong(o).Exists && oSong(o).Length == (int)o["iFileSize"])
            && BigFiles.aBigFiles.All(o => (string)o["sDownloadStatus"] == "Done"), "the downloads", 30);
    }

    public static void SetLoopState(string sState)
    {
        for (int i = 0; i < 5 && OnUi(() => PagePlay.sLoopState) != sState; i++)
        {
            Tap(VisibleLoopButton());
            string sNow = OnUi(() => PagePlay.sLoopState);
            Until(() => Tip() == T("Music." + sNow), "the loop mode's tip");
        }
        Assert.Equal(sState, OnUi(() => PagePlay.sLoopState));
    }

    public static FrameworkElement VisibleLoopButton() => OnUi(() =>
        new[] { PagePlay.oButtonAz, PagePlay.oButtonZa, PagePlay.oButtonRandom, PagePlay.oButtonOne, PagePlay.oButtonOff }
            .Single(o => o.Visibility == Visibility.Visible).m_Button);

    public static void TypeIntoSearch(string sText)
    {
        OnUi(() => Screen.Type(Screen.Elements().OfType<Windows.UI.Xaml.Controls.TextBox>().First(), sText));
    }

    public static string Local(string sPath) => sLocalFolder + sPath;

    public static JToken Cookie(string sGroup, string sKey)
    {
        string sFile = Local("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        return File.Exists(sFile) ? JObject.Parse(File.ReadAllText(sFile))["value"] : null;
    }
}
