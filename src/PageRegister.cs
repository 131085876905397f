/*
 * Builds the registration page and sends a new-account request. InitUi lays out eight rows: label
 * buttons above edit boxes for email, password and nickname, then the register button, then a
 * two-column area holding the terms of service and privacy policy buttons. Register validates the
 * three edits, then posts them with the shared recordset fields on a background thread.
 * Register_Result and Register_Timeout carry the request's sCallback name plus a suffix and turn
 * the reply into tips. The terms and policy handlers assemble a multi-line text from arrays in the
 * settings.
 */
using System.Net.Http;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace TorsaTra
{
    class PageRegister
    {
        public static mCArea oPage = new mCArea();

        public static mCButton oButtonEmail = new mCButton();
        public static mCEdit oEditEmail = new mCEdit();

        public static mCButton oButtonPassword = new mCButton();
        public static mCEdit oEditPassword = new mCEdit();

        public static mCButton oButtonNickname = new mCButton();
        public static mCEdit oEditNickname = new mCEdit();

        public static mCButton oButtonRegister = new mCButton();

        public static mCArea oAreaTermsPolicies = new mCArea();
        public static mCButton oButtonTermsOfService = new mCButton();
        public static mCButton oButtonPrivacyPolicies = new mCButton();

        public static void InitUi()
        {
            // Returns early once the page is initialized, so a second call does not add its cells
            // and controls again.
            if (oPage.bInitialized == true) return;

            // Eight auto rows: label and edit pairs in rows 0 to 5, register in row 6, the terms
            // area in row 7.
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
            Pages.AddPage("PageRegister", oPage);

            var jUi = (Newtonsoft.Json.Linq.JObject)Settings.jSettings["jUi"]["jTao"]["jHuman"]["jPageRegister"];
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonEmail"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jEditEmail"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonPassword"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jEditPassword"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonNickname"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jEditNickname"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jButtonRegister"], "Border", "Border");
            // Label buttons get -1 for height and no click handler. Only the edits and the
            // register button get a height measured from their settings with GetTextHeight.
            oButtonEmail.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonEmail"]);
            oEditEmail.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jEditEmail"], "Margin"), 1, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jEditEmail"]);
            oButtonPassword.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 2, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonPassword"]);
            oEditPassword.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jEditPassword"], "Margin"), 3, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jEditPassword"]);
            oButtonNickname.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 4, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonNickname"]);
            oEditNickname.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jEditNickname"], "Margin"), 5, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jEditNickname"]);
            oButtonRegister.Init(-1, mCBaseForPlatform.GetTextHeight((Newtonsoft.Json.Linq.JObject)jUi["jButtonRegister"], "Margin"), (int)HorizontalAlignment.Stretch, -1, 6, 0, oPage, (Newtonsoft.Json.Linq.JObject)jUi["jButtonRegister"], ClickRegister);

            // A nested one-row area with two equal star columns sits in row 7 of the page, so the
            // two buttons split the width evenly.
            oAreaTermsPolicies.AddCell(1, 2);
            oAreaTermsPolicies.SetRowHeight(0, 0, GridUnitType.Auto);
            oAreaTermsPolicies.SetColumnWidth(0, 1, GridUnitType.Star);
            oAreaTermsPolicies.SetColumnWidth(1, 1, GridUnitType.Star);
            oAreaTermsPolicies.Init(7, 0, oPage);
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jAreaTermsPolicies"]["jButtonTermsOfService"], "Border", "Border");
            Sizes.ZoomUi((Newtonsoft.Json.Linq.JObject)jUi["jAreaTermsPolicies"]["jButtonPrivacyPolicies"], "Border", "Border");
            oButtonTermsOfService.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 0, oAreaTermsPolicies, (Newtonsoft.Json.Linq.JObject)jUi["jAreaTermsPolicies"]["jButtonTermsOfService"], ClickTermsOfService);
            oButtonPrivacyPolicies.Init(-1, -1, (int)HorizontalAlignment.Stretch, -1, 0, 1, oAreaTermsPolicies, (Newtonsoft.Json.Linq.JObject)jUi["jAreaTermsPolicies"]["jButtonPrivacyPolicies"], ClickPrivacyPolicies);
        }

        public static void TranslateUi()
        {
            oButtonEmail.SetText(Languages.Translate("Email"));
            oButtonPassword.SetText(Languages.Translate("Password"));
            oButtonNickname.SetText(Languages.Translate("Nickname"));
            oButtonRegister.SetText(Languages.Translate("Register"));
            oButtonTermsOfService.SetText(Languages.Translate("TermsOfService"));
            oButtonPrivacyPolicies.SetText(Languages.Translate("PrivacyPolicies"));
        }

        public static void Show()
        {
            Pages.SwitchPage("PageRegister");
            TranslateUi();
        }

        public static void ClickRegister(object sender, RoutedEventArgs e)
        {
            Register();
        }

        public static void Register()
        {
            This.HandleClick();

            // The checks run in the order email, password, nickname, and the method returns at the
            // first one that reports an error. No request goes out unless all three pass.
            if (PageLogOn.IsSingleLineEditError(oEditEmail, "EmailLength") == true) return;
            if (PageLogOn.IsSingleLineEditError(oEditPassword, "PasswordLength") == true) return;
            if (PageLogOn.IsSingleLineEditError(oEditNickname, "NicknameLength") == true) return;

            LandTip.ShowTranslatedTip("Registering");

            var jHttpOption = new Newtonsoft.Json.Linq.JObject();
            // The endpoint is {sBase}/{sApi}/residents/register, built from the server base and
            // API version in the settings.
            jHttpOption["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/residents/register";
            // Names this method as the callback; the handlers Register_Result and Register_Timeout
            // below use the same name with a suffix.
            jHttpOption["sCallback"] = "PageRegister.Register";
            var jOption = new Newtonsoft.Json.Linq.JObject();
            var jRecordset = new Newtonsoft.Json.Linq.JObject();
            // FillRecordset runs before the three user fields are written, so sEmail, sPassword
            // and sNickname hold the edit texts even if it had set those keys.
            This.FillRecordset(jRecordset);
            jRecordset["sEmail"] = oEditEmail.GetText();
            jRecordset["sPassword"] = oEditPassword.GetText();
            jRecordset["sNickname"] = oEditNickname.GetText();
            // The request body is jOption.rs holding the recordset, passed with the URL to the
            // Post thread.
            jOption["rs"] = jRecordset;
            jHttpOption["jOption"] = jOption;
            Threads.StartThread("Post", jHttpOption);
        }

        public static void Register_Result(Newtonsoft.Json.Linq.JObject jResult)
        {
            // Status Yes shows the success tip and stops.
            if (jResult["sStatus"].ToString() == "Yes")
            {
                LandTip.ShowTranslatedTip("Successfully");
                return;
            }
            // Registered gets its own translated tip and stops there.
            if (jResult["sStatus"].ToString() == "Registered")
            {
                LandTip.ShowTranslatedTip("HaveBeenRegistered");
                return;
            }

            // Any other status shows the server's sStatusDescription untranslated, both as a short
            // tip and on the tip page.
            LandTip.ShowTip(jResult["sStatusDescription"].ToString());
            PageTip.ShowTip(jResult["sStatusDescription"].ToString());
        }

        public static void Register_Timeout()
        {
            LandTip.ShowTranslatedTip("FailedToConnectToServer");
        }

        public static void ClickTermsOfService(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            This.HandleClick();
            LandTip.ShowTranslatedTip("TermsOfService");

            // The text is a header line plus one line per entry of aTermsOfService, each prefixed
            // with sCurrentOption and a space. With two entries A and B it is the translated
            // title, then sCurrentOption and translated A, then sCurrentOption and translated B,
            // each ending in s1LineFeed. An empty array leaves only the header.
            var sTipTranslated = Languages.Translate("TermsOfService") + mCBase.s1LineFeed;
            var aTermsOfService = (Newtonsoft.Json.Linq.JArray)Settings.jSettings["aTermsOfService"];
            for (var i = 0; i < aTermsOfService.Count; i++)
            {
                sTipTranslated += Settings.jSettings["sCurrentOption"] + " " + Languages.Translate(aTermsOfService[i].ToString()) + mCBase.s1LineFeed;
            }

            PageTip.ShowTip(sTipTranslated);
        }

        public static void ClickPrivacyPolicies(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            This.HandleClick();
            LandTip.ShowTranslatedTip("PrivacyPolicies");

            // Assembled the same way as in the terms handler, but from aPrivacyPolicies; each
            // entry is a translation key, not literal text.
            var sTipTranslated = Languages.Translate("PrivacyPolicies") + mCBase.s1LineFeed;
            var aPrivacyPolicies = (Newtonsoft.Json.Linq.JArray)Settings.jSettings["aPrivacyPolicies"];
            for (var i = 0; i < aPrivacyPolicies.Count; i++)
            {
                sTipTranslated += Settings.jSettings["sCurrentOption"] + " " + Languages.Translate(aPrivacyPolicies[i].ToString()) + mCBase.s1LineFeed;
            }

            PageTip.ShowTip(sTipTranslated);
        }
    }
}
