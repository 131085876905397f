/*
 * Loads the translation table and the active language index, asks the server for a newer table in
 * the background, and looks up translated strings. Settings.jSettings must be loaded before Init
 * or Update runs, and Init must run before Translate. Update_Result only writes files and leaves
 * jLanguages unchanged, so a downloaded table is used the next time Init runs.
 */
namespace TorsaTra {
  using Newtonsoft.Json.Linq;
  using System;
  using System.Threading.Tasks;
  using Windows.UI.Xaml.Media.Imaging;

  class Languages {
    public static JObject jLanguages;
    public static int iCurrentLanguage;

    public async static Task Init() {
      if (await mCJson.IsJsonFile("/AppData/UpdatedFiles/Languages.json")) {
        jLanguages = await mCJson.FileToJson("/AppData/UpdatedFiles/Languages.json");
      } else {
        jLanguages = await mCJson.FileToJson("/AppData/InbuiltFiles/Languages.json");
      }
      if (await mCCookie.IsCookie("App", "iCurrentLanguage")) {
        iCurrentLanguage = await mCCookie.GetCookieInt("App", "iCurrentLanguage");
      } else {
        iCurrentLanguage = (int)Settings.jSettings["iDefaultLanguage"];
      }
      // An index at or beyond the count of aTypes resets to 0: a stored 3 with three languages
      // becomes 0.
      if (iCurrentLanguage >= ((JArray)jLanguages["aTypes"]).Count) {
        iCurrentLanguage = 0;
      }
    }

    public async static void Update() {
      JObject jParams = new JObject();
      // The last path segment is the stored time of the previous download, with "1234567890000"
      // passed as the fallback value.
      jParams["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/languages/" + Settings.jSettings["sProject"] + "/" + await Settings.GetUpdatedFileTime("/AppData/UpdatedFiles/Languages.time", "1234567890000");
      jParams["sCallback"] = "Languages.Update";
      Threads.StartThread("Post", jParams);
    }

    public async static Task Update_Result(JObject jResult) {
      if (jResult["sStatus"].ToString() == "Yes") {
        JObject jData = new JObject();
        jData["sServerTime"] = jResult["sServerTime"].ToString();
        // The table and its server time are saved together, so the time sent by the next Update
        // matches the file on disk.
        await mCJson.JsonToFile((JObject)jResult["jLanguages"], "/AppData/UpdatedFiles/Languages.json");
        await mCJson.JsonToFile(jData, "/AppData/UpdatedFiles/Languages.time");
      }
    }

    public static void Update_Timeout() {
    }

    public static string Translate(string sKey) {
      string sReturn = sKey;
      JObject jTranslations = (JObject)jLanguages["jTranslations"];
      // A missing key or a too-short array returns the key itself: a key with two translations and
      // iCurrentLanguage 2 comes back unchanged.
      if (jTranslations.ContainsKey(sKey) && iCurrentLanguage < ((JArray)jTranslations[sKey]).Count) {
        sReturn = jTranslations[sKey][iCurrentLanguage].ToString();
      }
      return sReturn;
    }
  }
}
