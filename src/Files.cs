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
            List<string> lstFiles = await mCFile.GetFiles("/AppData/BigFiles", true);
            foreach (string lstFile in lstFiles)
            {
                if (mCFile.GetFileType(lstFile) == "json")
                {
                    String strDataFilePath = "/AppData/BigFiles/" + lstFile;

                    if (await mCJson.IsJsonFile(strDataFilePath) == false)
                    {
                        // if the json file is corupted delete it and its song from big files folders
                        await mCFile.DeleteFile(strDataFilePath);
                        // Replace changes every ".json" in the path, so "a.json" becomes "a.mp3",
                        // the song stored under the same name.
                        strDataFilePath = strDataFilePath.Replace(".json", ".mp3");
                        await mCFile.DeleteFile(strDataFilePath);
                    }
                }
            }

            // Unlike the BigFiles folders, every file here is checked with no type filter,
            // whatever its extension.
            lstFiles = await mCFile.GetFiles("/AppData/UpdatedFiles", true);
            foreach (string lstFile in lstFiles)
            {
                String strDataFilePath = "/AppData/UpdatedFiles/" + lstFile;

                if (await mCJson.IsJsonFile(strDataFilePath) == false)
                {
                    // if the json file is corupted delete it and its time file from updated files folder
                    await mCFile.DeleteFile(strDataFilePath);
                    // The time file shares the json file's name, so "a.json" becomes "a.time".
                    strDataFilePath = strDataFilePath.Replace(".json", ".time");
                    await mCFile.DeleteFile(strDataFilePath);
                    strDataFilePath = strDataFilePath.Replace(".time", ".json");
                    await mCFile.DeleteFile(strDataFilePath);
                }
            }

            // Same rule as /AppData/BigFiles: only json files are checked, and each bad one takes
            // its mp3 with it.
            lstFiles = await mCFile.GetFiles("/UserData/BigFiles", true);
            foreach (string lstFile in lstFiles)
            {
                if (mCFile.GetFileType(lstFile) == "json")
                {
                    String strDataFilePath = "/UserData/BigFiles/" + lstFile;

                    if (await mCJson.IsJsonFile(strDataFilePath) == false)
                    {
                        // if the json file is corupted delete it and its song from big files folders
                        await mCFile.DeleteFile(strDataFilePath);
                        strDataFilePath = strDataFilePath.Replace(".json", ".mp3");
                        await mCFile.DeleteFile(strDataFilePath);
                    }
                }
            }

            // Cookies and playlists have no companion files, so only the bad file itself is
            // deleted.
            lstFiles = await mCFile.GetFiles("/UserData/Cookies", true);
            foreach (string lstFile in lstFiles)
            {
                String strDataFilePath = "/UserData/Cookies/" + lstFile;

                if (await mCJson.IsJsonFile(strDataFilePath) == false)
                {
                    // if the json file is corupted delete it
                    await mCFile.DeleteFile(strDataFilePath);
                }
            }

            lstFiles = await mCFile.GetFiles("/UserData/Playlists", true);
            foreach (string lstFile in lstFiles)
            {
                String strDataFilePath = "/UserData/Playlists/" + lstFile;

                if (await mCJson.IsJsonFile(strDataFilePath) == false)
                {
                    // if the json file is corupted delete it
                    await mCFile.DeleteFile(strDataFilePath);
                }
            }
        }
        //end Init
    }
    //end Files
}
//end namestpace
