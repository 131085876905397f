/*
 * Holds app-wide helpers: the root Ui reference, app exit, the About page's website link, the
 * click sound, and stamping an outgoing JObject with session, clock, identity and project fields.
 */
using Windows.UI.Xaml.Controls;

using Windows.Media.SpeechSynthesis;
using Windows.Storage;
using System;
using Newtonsoft.Json.Linq;

namespace TorsaTra {
    class This {
        //---------------

        public static Ui oUi;

        //---------------

        public static void QuitApp() {
            Windows.UI.Xaml.Application.Current.Exit();
        }

        public static void OpenUrl(string sUrl) {
            PageAbout.oButtonWebsite.NavigateUri = new Uri(sUrl);
        }

        public static void HandleClick() {
            ClickAudio.Play();
        }

        public static void FillRecordset(JObject rs) {
            rs["sSessionId"] = Settings.sSessionId;

            DateTime oDateTime = DateTime.Now;
            TimeSpan oReferDateTime = oDateTime - new DateTime(1970, 1, 1);
            // Milliseconds between local DateTime.Now and 1970-01-01, both of unspecified kind, so
            // no time zone conversion is applied to this count.
            rs["iClientTime"] = (long)oReferDateTime.TotalMilliseconds;
            rs["tClientTime"] = mCDateTime.GetDateTime((long)oReferDateTime.TotalMilliseconds, true);
            rs["tClientUtcTime"] = mCDateTime.GetUtcDateTime((long)oReferDateTime.TotalMilliseconds, true);
            // The %z format gives the hour offset without a leading zero, e.g. "+8" for UTC+08:00,
            // which parses to 8; minutes of the offset are not included.
            rs["iClientTimeZone"] = System.Convert.ToInt32(oDateTime.ToString("%z"));
            rs["iClientWeek"] = (int)oDateTime.DayOfWeek;
            rs["iClientUtcWeek"] = (int)oDateTime.ToUniversalTime().DayOfWeek;

            rs["cookie_sTraceId"] = Resident.sTraceId;
            rs["cookie_sEmail"] = Resident.sEmail;
            rs["cookie_iCurrentLanguage"] = Languages.iCurrentLanguage;

            rs["sProject"] = Settings.jSettings["sProject"];
            rs["sDevice"] = Settings.jSettings["sDevice"];
            rs["sPlatform"] = Settings.jSettings["sPlatform"];
        }
        //===============
    }
}
