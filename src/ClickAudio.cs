/*
 * Loads a click sound into one shared player and keeps an on/off flag for it, which is read from a
 * stored cookie and defaults to on. Init prefers a downloaded clip when its JSON record points to
 * a file whose size matches the recorded size, and otherwise uses the built-in clip. Init must run
 * before Play so the player has a clip open. Enable and Disable change the flag and save it, and
 * Download queues the clip from a server result.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;


namespace TorsaTra
{
    class ClickAudio
    {
        public static mCPlayer oPlayer = new mCPlayer();
        public static bool bEnabled;
        public static async Task Init()
        {
            // With no saved cookie, the sound is on by default.
            if (await mCCookie.IsCookie("App", "bClickAudioEnabled"))
            {
                bEnabled = await mCCookie.GetCookieBool("App", "bClickAudioEnabled");
            }
            else
            {
                bEnabled = true;
            }

            string sClip = "/AppData/InbuiltFiles/ClickAudio.mp3";
            // The record's name is the server path's file name with ".json" added, inside the
            // BigFiles folder.
            string sFileJson = "/AppData/BigFiles/" + mCFile.GetFileName(Settings.jSettings["jClickAudio"]["sServerPath"].ToString()) + ".json";
            if (await mCJson.IsJsonFile(sFileJson))
            {
                JObject jFile = await mCJson.FileToJson(sFileJson);
                string sPath = jFile["sClientPath"].ToString();
                if (await mCFile.IsFile(sPath))
                {
                    int iFileSize = (int)jFile["iFileSize"];
                    int iSize = await mCFile.GetFileSize(sPath);
                    // A size mismatch, such as a partial download, keeps the built-in clip.
                    if (iFileSize == iSize)
                    {
                        sClip = sPath;
                    }
                }
                jFile = null;
                sPath = null;
            }

            oPlayer.Open(sClip);
        }

        public async static Task Enable()
        {
            bEnabled = true;
            await mCCookie.AddCookieBool("App", "bClickAudioEnabled", bEnabled);
        }

        public async static Task Disable()
        {
            bEnabled = false;
            await mCCookie.AddCookieBool("App", "bClickAudioEnabled", bEnabled);
        }

        public static void Play()
        {
            // When the sound is off, this does nothing and the player is left alone.
            if (ClickAudio.bEnabled)
            {
                oPlayer.bUserAllowed = true;
                oPlayer.Play();
            }
        }

        public async static Task Download(JObject jResult)
        {
            // Any status other than "Yes" skips both queuing and downloading.
            if (jResult["sStatus"].ToString() == "Yes")
            {
                await BigFiles.AddToBigFiles((JObject)jResult["jSettings"]["jClickAudio"], "/AppData/BigFiles");
                BigFiles.DownloadAll();
            }
        }
    }
}
