/*
 * Runs UI-level tests of the app's rules: length checks, log-on and check answers, server
 * failures, loop modes, number codes, translation fallback, size sums and zooming, and big-file
 * downloads. Helpers come from the static AppHost import. WithServer swaps in a request handler
 * for the duration of a callback, and WithoutServer runs a callback with no server. The member
 * list in ServerStandIn.Store is shared with the server thread, so each test reads or edits it
 * only under Store.Lock.
 */
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using WindowsHost;
using Xunit;
using static TorsaTra.Tests.AppHost;

namespace TorsaTra.Tests;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so this runs before every test.
    /// </summary>
    public RuleTests()
    {
        EnsureStarted();
    }

    [Fact]
    public void LengthChecks_OnLogOnAndRegister_StopTheRequest()
    {
        // Each length tip is the translated key, then the translated colon, then the allowed
        // range, for example T("EmailLength") + T(":") + "6-30".
        string sRange = T(":") + "6-30";
        OpenMenu("LogOn");
        // Each row falls one step outside a limit: an empty or 5-character email (below 6), or an
        // empty or 31-character password (above 30).
        foreach (var (sEmail, sPassword, sTip) in new[]
        {
            ("", "secret", "EmailLength"),
            ("a@b.c", "secret", "EmailLength"),
            ("someone@test.example", "", "PasswordLength"),
            ("someone@test.example", new string('p', 31), "PasswordLength"),
        })
        {
            TypeAfter(T("Email"), sEmail);
            TypeAfter(T("Password"), sPassword);
            Tap(PageLogOn.oButtonLogOn);
            Assert.Equal(T(sTip) + sRange, Tip());
        }
        // Both limits are inclusive.
        TypeAfter(T("Email"), new string('e', 17) + "@test.example");
        // 17 + 13 characters gives a 30-character email, and "secret" has 6 characters, so both
        // sit exactly on a limit.
        TypeAfter(T("Password"), "secret");
        // Passing both checks lets the request reach the server, which does not know this email,
        // so the tip is the server's refusal rather than a length tip.
        Assert.Equal(T("EmailOrPasswordError"), TapAndWaitForTip(PageLogOn.oButtonLogOn));

        int iMembers;
        lock (ServerStandIn.Store.Lock) iMembers = ServerStandIn.Store.Members.Count;
        OpenMenu("Register");
        TypeAfter(T("Email"), "someone@test.example");
        TypeAfter(T("Password"), "secret");
        TypeAfter(T("Nickname"), "");
        Tap(PageRegister.oButtonRegister);
        Assert.Equal(T("NicknameLength") + sRange, Tip());
        TypeAfter(T("Email"), new string('e', 31));
        Tap(PageRegister.oButtonRegister);
        Assert.Equal(T("EmailLength") + sRange, Tip());
        lock (ServerStandIn.Store.Lock) Assert.Equal(iMembers, ServerStandIn.Store.Members.Count);
    }

    [Fact]
    public void LogOnAndCheck_FollowTheServersAnswer()
    {
        // A refused log-on signs the member out.
        var oMember = LogOnNewMember();
        // A wrong password makes the server refuse.
        Assert.Equal(T("EmailOrPasswordError"), LogOn(oMember.sEmail, "wrong-password"));
        // After the refusal the resident state, the stored trace id and the member's label on the
        // menu button are all cleared.
        Assert.False(OnUi(() => Resident.IsResident()));
        Assert.Null(Cookie("Resident", "sTraceId"));
        Assert.Equal(T("ResidentShortName"), OnUi(() => (string)Sky.oButtonMenus.Content));

        // At start the stored member is checked: it takes what the server holds now, and is
        // signed out once the server refuses it.
        Assert.Equal(T("Successfully"), LogOn(oMember.sEmail, oMember.sPassword));
        // The nickname is changed on the server side only, and Init then Check must pick it up.
        lock (ServerStandIn.Store.Lock) ServerStandIn.Store.Members.Find(o => o.sEmail == oMember.sEmail).sNickname = "Renamed";
        Run(Resident.Init);
        OnUi(() => PageLogOn.Check());
        Until(() => (string)Sky.oButtonMenus.Content == "d", "the new nickname");
        // The new nickname is also written into the stored cookie.
        Assert.Equal("Renamed", (string)Cookie("Resident", "sNickname"));

        // With the stored password no longer matching, the next check is refused.
        lock (ServerStandIn.Store.Lock) ServerStandIn.Store.Members.Find(o => o.sEmail == oMember.sEmail).sPassword = "changed-elsewhere";
        OnUi(() => PageLogOn.Check());
        Until(() => !Resident.IsResident(), "the sign-out");
        Assert.Null(Cookie("Resident", "sEmail"));
    }

    [Fact]
    public void OtherStatuses_ShowTheServersDescriptionOrTheAbnormalResult()
    {
        var oMember = LogOnNewMember();
        int iAnswered = 0;
        // The handler answers every request with the same Maintenance status and counts each
        // answer. It uses Interlocked because it runs on the server's threads.
        WithServer(o =>
        {
            FakeServer.Json("{ \"sStatus\": \"Maintenance\", \"sStatusDescription\": \"Back soon\" }")(o);
            Interlocked.Increment(ref iAnswered);
        }, () =>
        {
            // The check keeps the member on any answer but a refusal.
            Run(Resident.Init);
            // The test waits for one more answer than before the check, then gives the UI half a
            // second to react before it asserts that the member stayed signed in.
            int iBefore = iAnswered;
            OnUi(() => PageLogOn.Check());
            SpinWait.SpinUntil(() => iAnswered > iBefore, 10000);
            Thread.Sleep(500);
            Assert.True(OnUi(() => Resident.IsResident()));

            // A log-on that gets a status other than success shows the server's description, and
            // the member ends up signed out.
            Assert.Equal("Back soon", LogOn(oMember.sEmail, oMember.sPassword));
            Assert.Equal("Back soon", TipPage());
            Assert.False(OnUi(() => Resident.IsResident()));

            var oOther = NewMember();
            Assert.Equal("Back soon", Register(oOther.sEmail, oOther.sPassword, oOther.sNickname));
            Assert.Equal("Back soon", TipPage());

            Tap(Land.oButtonSearch);
            TypeIntoSearch("rain");
            Tap(PageSearch.oButtonSearch);
            // Search shows the AbnormalResult text, a newline and then the raw answer, so the JSON
            // after the first brace is parsed back to read its status.
            Until(() => TipPage().StartsWith(T("AbnormalResult") + "\n{"), "the abnormal result");
            Assert.Equal("Maintenance", (string)JObject.Parse(TipPage().Substring(TipPage().IndexOf('{')))["sStatus"]);
        });
    }

    [Fact]
    public void NoServer_TipsFailedToConnectListsTheStoredCopyAndSignsOut()
    {
        // The Galvetro playlist is opened while the server is up, so that a stored copy exists to
        // list when the server is gone.
        WaitForSongs();
        OpenGalvetroPlaylist();
        var oMember = LogOnNewMember();
        WithoutServer(() =>
        {
            string sFailed = T("FailedToConnectToServer");
            Tap(Land.oButtonPlaylists);
            Assert.Equal(sFailed, TapAndWaitForTip(PagePlaylists.oButtonGalvetroPlaylist));
            // The stored copy is still listed after the failed request.
            Assert.Contains(Texts(), s => s.StartsWith("Rain Song\n"));
            TapInRow("Rain Song\n", T("+"));
            Until(() => Tip() == sFailed, "the failed addition");

            Tap(Land.oButtonSearch);
            TypeIntoSearch("rain");
            Assert.Equal(sFailed, TapAndWaitForTip(PageSearch.oButtonSearch));

            var oOther = NewMember();
            Assert.Equal(sFailed, Register(oOther.sEmail, oOther.sPassword, oOther.sNickname));

            // Unlike the Maintenance answer, a failed connection during the check signs the member
            // out.
            Run(Resident.Init);
            OnUi(() => PageLogOn.Check());
            Until(() => (string)Sky.oButtonMenus.Content == Languages.Translate("ResidentShortName"), "the check's sign-out");
            Assert.False(OnUi(() => Resident.IsResident()));

            Assert.Equal(sFailed, LogOn(oMember.sEmail, oMember.sPassword));
        });
    }

    [Fact]
    public void NextAndPrev_FollowTheLoopModeAndWrap()
    {
        // Each row below starts from the title reached by the row before it, so the rows depend on
        // their order.
        PlayGalvetroSong("Golden Fields");
        try
        {
            // Buttons are given as lambdas and read through OnUi, so the UI elements are looked up
            // on the UI thread.
            foreach (var (sState, oButton, sTitle) in new (string, Func<Windows.UI.Xaml.FrameworkElement>, string)[]
            {
                ("Az", () => PagePlay.oButtonNext.m_Button, "Rain Song"),
                ("Az", () => PagePlay.oButtonPrev.m_Button, "Golden Fields"),
                ("Za", () => PagePlay.oButtonNext.m_Button, "Night Drive"),
                ("Za", () => PagePlay.oButtonPrev.m_Button, "Golden Fields"),
                ("Za", () => PagePlay.oButtonPrev.m_Button, "Rain Song"),
                ("One", () => PagePlay.oButtonNext.m_Button, "Blue Harbour"),
            })
            {
                SetLoopState(sState);
                Tap(OnUi(oButton));
                Until(() => (string)PagePlay.oButtonTitle.Content == sTitle, sState + " to " + sTitle);
            }

            // Off stops at the song's end.
            SetLoopState("Off");
            Until(() => PagePlay.oPlayer.bPlaying, "the song to play");
            Until(() => !PagePlay.oPlayer.bPlaying, "the song's end", 10);
            // The extra wait shows that no next song is started after the end and the title stays
            // the same.
            Thread.Sleep(1500);
            Assert.Equal("Blue Harbour", OnUi(() => (string)PagePlay.oButtonTitle.Content));
        }
        finally
        {
            // Az is restored even if an assertion fails, so later tests start from the same loop
            // state.
            SetLoopState("Az");
        }
    }

    [Fact]
    public void NumberCodes_RunOnTheLastEightDigitsAndStartAfresh()
    {
        // Taps on the name button enter 0 and taps on the menu button enter 1. "1101" comes first,
        // so the twelve digits only match if the last eight are read alone.
        foreach (char c in "1101" + "00000001") Tap(c == '0' ? (Windows.UI.Xaml.FrameworkElement)Sky.oButtonName : Sky.oButtonMenus);
        Until(() => TipPage().StartsWith(T("ViewTime")), "the time");

        // The matched digits are gone, so one more 1 does not make 00000011.
        Tap(Sky.oButtonMenus);
        // The wait gives any match time to appear before the test asserts that no tip page and no
        // log-file view was triggered.
        Thread.Sleep(300);
        Assert.Equal("", TipPage());
        Assert.False(OnUi(() => NumberCodes.bViewLogFiles));
    }

    [Fact]
    public void Translate_FallsBackToTheKey()
    {
        // A key with no entry at all comes back unchanged.
        Assert.Equal("NoSuchKey", T("NoSuchKey"));
        var jTranslations = OnUi(() => (JObject)Languages.jLanguages["jTranslations"]);
        // The array has only one entry, at index 0, so any other language index has no text for
        // the key.
        OnUi(() => jTranslations["OnlyEnglish"] = new JArray("Only English"));
        int iLanguage = OnUi(() => Languages.iCurrentLanguage);
        try
        {
            OnUi(() => Languages.iCurrentLanguage = 1);
            Assert.Equal("OnlyEnglish", T("OnlyEnglish"));
            OnUi(() => Languages.iCurrentLanguage = 0);
            Assert.Equal("Only English", T("OnlyEnglish"));
        }
        finally
        {
            // The language is restored and the added key removed, even if an assertion fails.
            OnUi(() => { Languages.iCurrentLanguage = iLanguage; jTranslations.Remove("OnlyEnglish"); });
        }
    }

    [Fact]
    public void ZoomUiAndTextSizes_SumAndScaleTheEdges()
    {
        var jUi = JObject.Parse(@"{ ""jBack"": {
            ""jMargin"": { ""iLeft"": 4, ""iTop"": 3, ""iRight"": 4, ""iBottom"": 3 },
            ""jBorder"": { ""jSize"": { ""iLeft"": 1, ""iTop"": 1, ""iRight"": 1, ""iBottom"": 1 } },
            ""jPadding"": { ""iLeft"": 2, ""iTop"": 5, ""iRight"": 2, ""iBottom"": 5 },
            ""iWidth"": 100, ""iHeight"": 30 }, ""jFore"": { ""iFontSize"": 15 } }");
        // With nothing excluded, height sums both margins, borders and paddings plus iHeight: 6 +
        // 2 + 10 + 30 = 48.
        Assert.Equal(3 + 3 + 1 + 1 + 5 + 5 + 30, mCBaseForPlatform.GetTextHeight(jUi, ""));
        Assert.Equal(1 + 1 + 5 + 5 + 30, mCBaseForPlatform.GetTextHeight(jUi, "Margin"));
        // Excluding Border and Width leaves only margins and paddings: 8 + 4 = 12.
        Assert.Equal(4 + 4 + 2 + 2, mCBaseForPlatform.GetTextWidth(jUi, "Border|Width"));
        var jNoHeight = (JObject)jUi.DeepClone();
        ((JObject)jNoHeight["jBack"]).Remove("iHeight");
        // A missing iHeight counts as nothing, so excluding Padding and Border leaves only the two
        // top and bottom margins.
        Assert.Equal(3 + 3, mCBaseForPlatform.GetTextHeight(jNoHeight, "Padding|Border"));

        double dRatio = Sizes.dZoomRatio;
        try
        {
            // Zooming in by 1.5 truncates: 3 becomes 4 (from 4.5), 5 becomes 7 (from 7.5) and font
            // size 15 becomes 22 (from 22.5). The Border sizes stay at 1.
            Sizes.dZoomRatio = 1.5;
            Sizes.ZoomUi(jUi, "Border", "Border");
            Assert.Equal(new[] { 6, 4, 6, 4 }, Edges(jUi["jBack"]["jMargin"]));
            Assert.Equal(new[] { 1, 1, 1, 1 }, Edges(jUi["jBack"]["jBorder"]["jSize"]));
            Assert.Equal(new[] { 3, 7, 3, 7 }, Edges(jUi["jBack"]["jPadding"]));
            Assert.Equal(new[] { 150, 45, 22 }, new[] { (int)jUi["jBack"]["iWidth"], (int)jUi["jBack"]["iHeight"], (int)jUi["jFore"]["iFontSize"] });

            // Zooming out reads the other list of exclusions.
            Sizes.dZoomRatio = 0.5;
            // At 0.5 only the second list is applied, so Border now scales (1 becomes 0), while
            // Padding and iHeight stay. Width 150 becomes 75, and font size 22 becomes 11.
            Sizes.ZoomUi(jUi, "Border|Padding", "Padding|Height");
            Assert.Equal(new[] { 3, 2, 3, 2 }, Edges(jUi["jBack"]["jMargin"]));
            Assert.Equal(new[] { 0, 0, 0, 0 }, Edges(jUi["jBack"]["jBorder"]["jSize"]));
            Assert.Equal(new[] { 3, 7, 3, 7 }, Edges(jUi["jBack"]["jPadding"]));
            Assert.Equal(new[] { 75, 45, 11 }, new[] { (int)jUi["jBack"]["iWidth"], (int)jUi["jBack"]["iHeight"], (int)jUi["jFore"]["iFontSize"] });
        }
        finally
        {
            Sizes.dZoomRatio = dRatio;
        }
    }

    [Fact]
    public void BigFiles_AskForStepSizedRangesAtMostTwoAtOnce()
    {
        WaitForSongs();
        var aData = new byte[20000];
        // The fixed seed gives the same 20000 bytes on every run.
        new Random(7).NextBytes(aData);
        var aRanges = new ConcurrentQueue<string>();
        int iHeld = 0, iMostHeld = 0;
        var oGate = new SemaphoreSlim(0);
        WithServer(o =>
        {
            // Requests outside the file path get a plain success answer and are not counted.
            if (!o.Request.Url.AbsolutePath.StartsWith("/files/rules/"))
            {
                FakeServer.Json("{ \"sStatus\": \"Yes\" }")(o);
                return;
            }
            // iHeld counts requests waiting at the gate, and iMostHeld records the highest count
            // seen.
            int iNow = Interlocked.Increment(ref iHeld);
            lock (aRanges) iMostHeld = Math.Max(iMostHeld, iNow);
            string sRange = o.Request.Headers["Range"];
            aRanges.Enqueue(o.Request.Url.AbsolutePath + " " + sRange);
            oGate.Wait(20000);
            // "bytes=a-b" is inclusive at both ends, hence the slice up to b + 1.
            var aBounds = sRange.Substring("bytes=".Length).Split('-').Select(int.Parse).ToArray();
            Interlocked.Decrement(ref iHeld);
            o.Response.Headers["Content-Range"] = "bytes " + aBounds[0] + "-" + aBounds[1] + "/" + aData.Length;
            FakeServer.Reply(o, 206, aData[aBounds[0]..(aBounds[1] + 1)]);
        }, () =>
        {
            Run(async () =>
            {
                for (int i = 1; i <= 3; i++)
                    await BigFiles.AddToBigFiles(new JObject { ["sServerPath"] = "/rules/part" + i + ".bin", ["iFileSize"] = aData.Length }, "/UserData/BigFiles");
                BigFiles.DownloadAll();
            });
            // Once two requests are waiting, half a second more gives a third request the chance
            // to arrive, and the count must still be 2.
            SpinWait.SpinUntil(() => iHeld == 2, 10000);
            Thread.Sleep(500);
            Assert.Equal(2, iHeld);
            // Enough permits are released for every remaining range request to pass without
            // waiting.
            oGate.Release(1000);
            Until(() => Enumerable.Range(1, 3).All(i => File.Exists(Local("/UserData/BigFiles/part" + i + ".bin")) && new FileInfo(Local("/UserData/BigFiles/part" + i + ".bin")).Length == aData.Length), "the three files");
        });
        Assert.Equal(2, iMostHeld);
        // The ranges move in 8192-byte steps, and the last one is cut to the file end: 16384 to
        // 19999 for 20000 bytes.
        Assert.Equal(new[] { "bytes=0-8191", "bytes=8192-16383", "bytes=16384-19999" },
            aRanges.Where(s => s.StartsWith("/files/rules/part1.bin ")).Select(s => s.Split(' ')[1]));
        Assert.Equal(aData, File.ReadAllBytes(Local("/UserData/BigFiles/part1.bin")));
    }

    [Fact]
    public void BigFiles_WithTooLittleStorage_ShowsATip()
    {
        // The setup writes a record for a 1,000,000,000-byte file before the app starts, so the
        // storage check runs on start-up.
        using var oApp = new AppProcess(sFolder =>
        {
            Directory.CreateDirectory(sFolder + "/UserData/BigFiles");
            File.WriteAllText(sFolder + "/UserData/BigFiles/huge.json",
                "{ \"sServerPath\": \"/audios/huge.mp3\", \"sClientPath\": \"/UserData/BigFiles/huge.mp3\", \"iFileSize\": \"1000000000\" }");
        }, ("DOTNET_GCHeapHardLimit", "0x10000000"));
        oApp.WaitForLine(T("StorageSpaceIsNotEnough"));
        // 1,000,000,000 / 1,048,576 = 953.674..., shown with two decimals and an M.
        Assert.Contains(T("RequiredStorageSpace") + T(":") + "953.67M\n", oApp.Output);
    }

    /// <summary>
    /// Edges are returned in the order left, top, right, bottom to match the expected arrays.
    /// </summary>
    private static int[] Edges(JToken jEdges) => new[] { (int)jEdges["iLeft"], (int)jEdges["iTop"], (int)jEdges["iRight"], (int)jEdges["iBottom"] };
}
