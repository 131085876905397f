using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace TorsaTra
{
    /// <summary>
    /// Holds the loaded settings and the session id as static state; Init must run before any other
    /// member reads jSettings.
    /// </summary>
    class Settings
    {
        public static JObject jSettings; // Used frequently
        public static String sSessionId; // Used frequently

        // Called at the very first
        public static async Task Init()
        {
            // Load updated json from /AppData/UpdatedFiles.
            // If no such json, load default json from /AppData/InbuiltFiles.
            String sFile = @"/AppData/UpdatedFiles/Settings.json";
            // A saved server copy takes priority, so a downloaded update replaces the built-in
            // file on the next start without touching it.
            if (await mCJson.IsJsonFile(sFile))
            {
                jSettings = await mCJson.FileToJson(sFile);
            }
            else
            {
                sFile = @"/AppData/InbuiltFiles/Settings.json";
                jSettings = await mCJson.FileToJson(sFile);
            }

            // Give a session id.
            sSessionId = mCBase.GenerateGuid();
        }

        // Request all settings from server
        public static async void Update()
        {
            // Get url of all settings
            JObject jInfo = new JObject();
            // Every path segment comes from jSettings, so Init must have run and these keys must
            // exist or the indexers fail. The last segment is the server time saved by the
            // previous update, or the default when none is saved yet.
            jInfo["sUrl"] = jSettings["jServers"]["sBase"]
                            + "/" + jSettings["jVersions"]["sApi"]
                            + "/settings"
                            + "/" + jSettings["sProject"]
                            + "/" + jSettings["sDevice"]
                            + "/" + jSettings["sPlatform"]
                            + "/" + await GetUpdatedFileTime(
                                          @"/AppData/UpdatedFiles/Settings.time",
                                          "1234567890000");

            // Get server time and other settings
            jInfo["sCallback"] = "Settings.Update";
            // The request runs on another thread and this method returns before any reply; the
            // result comes back through the callback named in sCallback.
            Threads.StartThread("Post", jInfo);
        }

        // Callback of Update
        public static async Task Update_Result(JObject jResult)
        {
            // If status is "Yes", write json string to files
            if (jResult["sStatus"].ToString() == "Yes")
            {
                // Time info for the updated file
                JObject jWrite = new JObject();
                // The server time is stored in a separate file so the next Update can send it as
                // the last update time.
                jWrite["sServerTime"] = jResult["sServerTime"].ToString();

                // Write json string to updated file
                await mCJson.JsonToFile(
                    (JObject)jResult["jSettings"],
                    @"/AppData/UpdatedFiles/Settings.json");

                // Write time info to updated file
                await mCJson.JsonToFile(
                    jWrite,
                    @"/AppData/UpdatedFiles/Settings.time");
            }
        }

        // Callback if timeout
        public static void Update_Timeout()
        {
        }

        // Get latest update time of some file pairs
        public static async Task<String> GetUpdatedFileTime(String sFile,
                                                            String sDefaultTime)
        {
            // A missing time file yields sDefaultTime; an existing file is expected to hold
            // sServerTime.
            if (await mCJson.IsJsonFile(sFile))
            {
                JObject jResult = await mCJson.FileToJson(sFile);
                return jResult["sServerTime"].ToString();
            }
            return sDefaultTime;
        }
    }
}
