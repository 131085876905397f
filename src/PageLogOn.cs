/*
 * Builds and drives a six-row log-on page: email label and edit, password label and edit, a log-on
 * button, and a button that shows the resident's nickname and status. LogOn checks the two edits
 * and then posts the entered credentials to the residents/log-on endpoint on a worker thread.
 * Check posts the stored credentials to residents/check, but only when a resident exists. The
 * callback names "PageLogOn.LogOn" and "PageLogOn.Check" match the _Result and _Timeout handlers
 * below. Those handlers store or delete the resident, then call RefreshUi_AfterHttp. The static
 * controls and the oPage.bInitialized flag are shared by every method, so the handlers also work
 * when InitUi has never run.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace TorsaTra
{
    class PageLogOn
    {
        /// <summary>
        /// Static and shared; its bInitialized flag decides whether the handlers may touch the
        /// controls.
        /// </summary>
        public static mCArea oPage = new mCArea();

        public static mCButton oButtonEmail = new mCButton();
        public static mCEdit oEditEmail = new mCEdit();
        public static mCButton oButtonPassword = new mCButton();
        public static mCEdit oEditPassword = new mCEdit();
        public static mCButton oButtonLogOn = new mCButton();
        public static mCButton oButtonNickname = new mCButton();

        public static void InitUi()
        {
            // Makes repeated calls harmless; the layout and controls are built once.
            if (oPage.bInitialized) { return; }

            // Six rows in one column. Rows 0-4 size to their content, and row 5 takes the
            // remaining height, which the vertically stretched nickname button fills.
            oPage.AddCell(6, 1);
            oPage.SetRowHeight(0, 0, GridUnitType.Auto);
            oPage.SetRowHeight(1, 0, GridUnitType.Auto);
            oPage.SetRowHeight(2, 0, GridUnitType.Auto);
            oPage.SetRowHeight(3, 0, GridUnitType.Auto);
            oPage.SetRowHeight(4, 0, GridUnitType.Auto);
            oPage.SetRowHeight(5, 1, GridUnitType.Star);
            oPage.SetColumnWidth(0, 1, GridUnitType.Star);
            oPage.Init(0, 0, Human.oHuman);

            Pages.AddPage("PageLogOn", oPage);

            // Every key on this path must exist in the settings. Each control's settings object is
            // passed to ZoomUi before the same object is given to that control's Init.
            JObject jPageLogOn = (JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageLogOn"];
            Sizes.ZoomUi((JObject)jPageLogOn["jButtonEmail"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageLogOn["jEditEmail"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageLogOn["jButtonPassword"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageLogOn["jEditPassword"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageLogOn["jButtonLogOn"], "Border", "Border");
            Sizes.ZoomUi((JObject)jPageLogOn["jButtonNickname"], "Border", "Border");

            oButtonEmail.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (JObject)jPageLogOn["jButtonEmail"]);
            // The edit's height comes from its own settings via GetTextHeight with "Margin"; it
            // goes in row 1.
            oEditEmail.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jPageLogOn["jEditEmail"], "Margin"), 1, 0, oPage, (JObject)jPageLogOn["jEditEmail"]);
            oButtonPassword.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 2, 0, oPage, (JObject)jPageLogOn["jButtonPassword"]);
            oEditPassword.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jPageLogOn["jEditPassword"], "Margin"), 3, 0, oPage, (JObject)jPageLogOn["jEditPassword"]);
            // Masks the password input.
            oEditPassword.EnablePassword(true);
            oButtonLogOn.Init(-1, mCBaseForPlatform.GetTextHeight((JObject)jPageLogOn["jButtonLogOn"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 4, 0, oPage, (JObject)jPageLogOn["jButtonLogOn"], ClickLogOn);
            oButtonNickname.Init(-1, -1, (int)HorizontalAlignment.Stretch, (int)VerticalAlignment.Stretch, 5, 0, oPage, (JObject)jPageLogOn["jButtonNickname"]);

            // Prefills the fields from the stored resident so a returning user need not retype
            // them.
            oEditEmail.SetText(Resident.sEmail);
            oEditPassword.SetText(Resident.sPassword);
            oButtonNickname.SetText(Resident.sNickname + mCBase.s1LineFeed + Resident.sStatus);
        }

        /// <summary>
        /// Translates only the three label buttons; the nickname button shows resident data
        /// instead.
        /// </summary>
        public static void TranslateUi()
        {
            oButtonEmail.SetText(Languages.Translate("Email"));
            oButtonPassword.SetText(Languages.Translate("Password"));
            oButtonLogOn.SetText(Languages.Translate("LogOn"));
        }

        public static void Show()
        {
            // Switching first, then translating, makes the labels follow the current language each
            // time the page is shown.
            Pages.SwitchPage("PageLogOn");
            TranslateUi();
        }

        public static void ClickLogOn(object sender, RoutedEventArgs e)
        {
            LogOn();
        }

        public static void LogOn()
        {
            This.HandleClick();
            // Email is checked before password, and the first failure stops the log-on with its
            // own tip, so no request is sent.
            if (IsSingleLineEditError(oEditEmail, "EmailLength")) { return; }
            if (IsSingleLineEditError(oEditPassword, "PasswordLength")) { return; }

            // Clears the old nickname and status until RefreshUi_AfterHttp writes the new ones.
            oButtonNickname.SetText("");
            LandTip.ShowTranslatedTip("LoggingOn");

            JObject jSend = new JObject();
            // With sBase "S" and sApi "v" the URL becomes "S/v/residents/log-on".
            jSend["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/residents/log-on";
            jSend["sCallback"] = "PageLogOn.LogOn";
            JObject jOption = new JObject();
            JObject jData = new JObject();
            // FillRecordset runs first, so the email and password set below replace any keys of
            // the same name.
            This.FillRecordset(jData);
            jData["sEmail"] = oEditEmail.GetText();
            jData["sPassword"] = oEditPassword.GetText();
            jOption["rs"] = jData;
            jSend["jOption"] = jOption;
            // Returns at once; the outcome arrives later in LogOn_Result or LogOn_Timeout.
            Threads.StartThread("Post", jSend);
        }

        public static async Task LogOn_Result(JObject jResult)
        {
            // sStatus must be present in the result. "Yes" stores the resident,
            // "EmailOrPasswordError" deletes it, and any other status also deletes it and shows
            // the server's sStatusDescription in both tip areas.
            if (jResult["sStatus"].ToString() == "Yes")
            {
                await AddResident(jResult);
                LandTip.ShowTranslatedTip("Successfully");
            }
            else if (jResult["sStatus"].ToString() == "EmailOrPasswordError")
            {
                await DeleteResident();
                LandTip.ShowTranslatedTip("EmailOrPasswordError");
            }
            else
            {
                await DeleteResident();
                LandTip.ShowTip((string)jResult["sStatusDescription"]);
                PageTip.ShowTip((string)jResult["sStatusDescription"]);
            }

            RefreshUi_AfterHttp();
        }

        /// <summary>
        /// A timeout is handled like a failed log-on: the stored resident is deleted.
        /// </summary>
        public static async Task LogOn_Timeout()
        {
            await DeleteResident();
            LandTip.ShowTranslatedTip("FailedToConnectToServer");
            RefreshUi_AfterHttp();
        }

        public static void Check()
        {
            // Without a stored resident nothing is posted, so neither Check handler runs.
            if (Resident.IsResident())
            {
                JObject jSend = new JObject();
                jSend["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/residents/check";
                jSend["sCallback"] = "PageLogOn.Check";
                JObject jOption = new JObject();
                JObject jData = new JObject();
                This.FillRecordset(jData);
                jData["sEmail"] = Resident.sEmail;
                jData["sPassword"] = Resident.sPassword;
                jOption["rs"] = jData;
                jSend["jOption"] = jOption;
                Threads.StartThread("Post", jSend);
            }
        }

        public static async Task Check_Result(JObject jResult)
        {
            // Unlike LogOn_Result, a status other than the two known ones leaves the resident
            // unchanged, and no tip is shown.
            if (jResult["sStatus"].ToString() == "Yes")
            {
                await AddResident(jResult);
            }
            else if (jResult["sStatus"].ToString() == "EmailOrPasswordError")
            {
                await DeleteResident();
            }

            RefreshUi_AfterHttp();

            // The edits are refilled only when the page has been built, so they match the resident
            // after it was kept or deleted.
            if (oPage.bInitialized)
            {
                oEditEmail.SetText(Resident.sEmail);
                oEditPassword.SetText(Resident.sPassword);
            }
        }

        public static async Task Check_Timeout()
        {
            await DeleteResident();
            RefreshUi_AfterHttp();
        }

        public static void RefreshUi_AfterHttp()
        {
            // Skipped before InitUi, when the button does not exist yet; Sky.TranslateUi runs
            // either way.
            if (oPage.bInitialized)
            {
                oButtonNickname.SetText(Resident.sNickname + mCBase.s1LineFeed + Resident.sStatus);
            }

            Sky.TranslateUi();
        }

        public static async Task AddResident(JObject jResult)
        {
            // The callback runs only after Resident.AddResident has finished.
            await Resident.AddResident(jResult);
            await AddResident_Callback();
        }
        public static async Task DeleteResident()
        {
            await Resident.DeleteResident();
            await DeleteResident_Callback();
        }
        public static async Task AddResident_Callback()
        {
            // The cloud playlist is downloaded again only when PageBase.bMyPlaylist is set.
            if (PageBase.bMyPlaylist)
            {
                await PageMyPlaylist.DownloadCloudPlaylist(false);
            }
        }
        public static async Task DeleteResident_Callback()
        {
            // Removes the stored sPlaylistTraceId before the playlist is downloaded again.
            await mCCookie.DeleteCookie("Resident", "sPlaylistTraceId");
            if (PageBase.bMyPlaylist)
            {
                await PageMyPlaylist.DownloadCloudPlaylist(false);
            }
        }

        public static bool IsSingleLineEditError(mCEdit oEdit, string sTip)
        {
            int iMin = (int)Settings.jSettings["jEdit"]["jSingleLine"]["iMin"];
            int iMax = (int)Settings.jSettings["jEdit"]["jSingleLine"]["iMax"];
            string sText = oEdit.GetText();
            // Both limits are inclusive. With iMin 1 and iMax 3, "" and "abcd" fail but "ab"
            // passes. The tip joins the translated sTip, a translated ":" and the range, as in
            // "…:1-3".
            if (sText.Length < iMin || sText.Length > iMax)
            {
                LandTip.ShowTip(Languages.Translate(sTip) + Languages.Translate(":") + Convert.ToString(iMin) + "-" + Convert.ToString(iMax));
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
