using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaTra
{
    internal class Files
    {
        /// <summary>
        /// Init function checks the stored json files and deletes the corrupted ones
        /// </summary>
        public static async Task Init()
        {
            // Only files with the json type are checked here, so the mp3 songs beside them are
            // never parsed; a song is removed only through its json companion.
            List<string> aFiles = await mCFile.GetFiles("/AppData/BigFiles", true);
            foreach (string sFile in aFiles)
            {
                if (mCFile.GetFileType(sFile) == "json")
                {
                    String sFilePath = "/AppData/BigFiles/" + sFile;

                    if (await mCJson.IsJsonFile(sFilePath) == false)
                    {
                        // if the json file is corupted delete it and its song from big files folders
                        await mCFile.DeleteFile(sFilePath);
                        // Replace changes every ".json" in the path, so "a.json" becomes "a.mp3",
                        // the song stored under the same name.
                        sFilePath = sFilePath.Replace(".json", ".mp3");
                        await mCFile.DeleteFile(sFilePath);
                    }
                }
            }

            // Unlike the BigFiles folders, every file here is checked with no type filter,
            // whatever its extension.
            aFiles = await mCFile.GetFiles("/AppData/UpdatedFiles", true);
            foreach (string sFile in aFiles)
            {
                String sFilePath = "/AppData/UpdatedFiles/" + sFile;

                if (await mCJson.IsJsonFile(sFilePath) == false)
                {
                    // if the json file is corupted delete it and its time file from updated files folder
                    await mCFile.DeleteFile(sFilePath);
                    // The time file shares the json file's name, so "a.json" becomes "a.time".
                    sFilePath = sFilePath.Replace(".json", ".time");
                    await mCFile.DeleteFile(sFilePath);
                    sFilePath = sFilePath.Replace(".time", ".json");
                    await mCFile.DeleteFile(sFilePath);
                }
            }

            // Same rule as /AppData/BigFiles: only json files are checked, and each bad one takes
            // its mp3 with it.
            aFiles = await mCFile.GetFiles("/UserData/BigFiles", true);
            foreach (string sFile in aFiles)
            {
                if (mCFile.GetFileType(sFile) == "json")
                {
                    String sFilePath = "/UserData/BigFiles/" + sFile;

                    if (await mCJson.IsJsonFile(sFilePath) == false)
                    {
                        // if the json file is corupted delete it and its song from big files folders
                        await mCFile.DeleteFile(sFilePath);
                        sFilePath = sFilePath.Replace(".json", ".mp3");
                        await mCFile.DeleteFile(sFilePath);
                    }
                }
            }

            // Cookies and playlists have no companion files, so only the bad file itself is
            // deleted.
            aFiles = await mCFile.GetFiles("/UserData/Cookies", true);
            foreach (string sFile in aFiles)
            {
                String sFilePath = "/UserData/Cookies/" + sFile;

                if (await mCJson.IsJsonFile(sFilePath) == false)
                {
                    // if the json file is corupted delete it
                    await mCFile.DeleteFile(sFilePath);
                }
            }

            aFiles = await mCFile.GetFiles("/UserData/Playlists", true);
            foreach (string sFile in aFiles)
            {
                String sFilePath = "/UserData/Playlists/" + sFile;

                if (await mCJson.IsJsonFile(sFilePath) == false)
                {
                    // if the json file is corupted delete it
                    await mCFile.DeleteFile(sFilePath);
                }
            }
        }
        //end Init
    }
    //end Files
}
//end namestpace
