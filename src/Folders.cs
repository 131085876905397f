using System;
using System.Threading.Tasks;

namespace TorsaTra
{
    /// <summary>
    /// Creates the folder tree that Files.Init lists and cleans.
    /// </summary>
    internal class Folders
    {
        /// <summary>
        /// Add first folders that are needed to the app like /AppData/BigFiles
        /// </summary>
        public static async Task Init()
        {
            // main AppData fil+folders
            await mCFolder.AddFolder("/AppData");
            // Each parent folder is added before its subfolders, so every path is created under a
            // folder that was added just before.
            await mCFolder.AddFolder("/AppData/BigFiles");
            await mCFolder.AddFolder("/AppData/UpdatedFiles");

            //main UserData files
            await mCFolder.AddFolder("/UserData");
            // The UserData subfolders match the three UserData folders that Files.Init scans.
            await mCFolder.AddFolder("/UserData/BigFiles");
            await mCFolder.AddFolder("/UserData/Cookies");
            await mCFolder.AddFolder("/UserData/Playlists");
        }
    } //end class Folders
} //end namespace
