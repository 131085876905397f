/*
 * Maps slash-separated paths that begin with a separator, such as "/Data/a.txt", onto files under
 * mCBase.GetAppFolder(). Relative lookups drop that first character and turn '/' into '\'.
 * Absolute lookups append the whole converted path to the folder's Path. Paths containing
 * "InbuiltFiles" are read from the package's Assets folder with ".txt" added. The size, time,
 * delete and read methods check IsFile first and return a default when the file is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;

namespace TorsaTra
{
    class mCFile
    {
        public static async Task AddFile(string sFile)
        {
            // If the file already exists it is left untouched. Because the first character is
            // dropped, an empty path throws.
            await mCBase.GetAppFolder().CreateFileAsync(sFile.Substring(1).Replace("/", "\\"), CreationCollisionOption.OpenIfExists);
        }

        public static async Task DeleteFile(string sFile)
        {
            if (await IsFile(sFile))
            {
                try
                {
                    // The absolute form keeps the leading '/', which becomes the separator after
                    // the folder Path: "/Data/a.txt" gives Path + "\Data\a.txt".
                    StorageFile file = await StorageFile.GetFileFromPathAsync(mCBase.GetAppFolder().Path + sFile.Replace("/", "\\"));
                    await file.DeleteAsync();
                }
                catch (Exception ex)
                {
                    // The failure is only logged, so the caller sees the task complete normally.
                    mCLog.AddLog(ex.ToString(), "mCFile.DeleteFile");
                }
            }
        }

        public static async Task<Boolean> IsFile(string sFile)
        {
            Boolean bExists = true;
            // Built-in files are read-only package assets: "/InbuiltFiles/help" is looked up as
            // "Assets\InbuiltFiles\help.txt".
            if (sFile.Contains("InbuiltFiles"))
            {
                try
                {
                    await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("Assets" + sFile.Replace('/', '\\') + ".txt");
                }
                catch (FileNotFoundException)
                {
                    // Only a missing file counts as absent here; any other exception from the
                    // lookup reaches the caller.
                    bExists = false;
                }
            }
            else
            {
                try
                {
                    await mCBase.GetAppFolder().GetFileAsync(sFile.Substring(1).Replace("/", "\\"));
                }
                catch (FileNotFoundException)
                {
                    bExists = false;
                }
            }

            return (bExists);
        }

        public static async Task<int> GetFileSize(string sFile)
        {
            // A missing file and a failed read both return 0, so a caller cannot tell them apart
            // from an empty file.
            int iSize = 0;
            if (await IsFile(sFile))
            {
                try
                {
                    StorageFile file = await StorageFile.GetFileFromPathAsync(mCBase.GetAppFolder().Path + sFile.Replace("/", "\\"));
                    BasicProperties basicProperties = await file.GetBasicPropertiesAsync();
                    iSize = (int)(basicProperties.Size);
                }
                catch (Exception ex)
                {
                    mCLog.AddLog(ex.ToString(), "mCFile.GetFileSize");
                }
            }
            return (iSize);
        }

        public static async Task<string> GetFileTime(string sFile)
        {
            // This placeholder is returned for a missing file or a failed read. The fixed-width
            // format makes real times sort chronologically as plain text.
            string sTime = "0000-00-00 00:00:00";
            if (await IsFile(sFile))
            {
                try
                {
                    StorageFile file = await StorageFile.GetFileFromPathAsync(mCBase.GetAppFolder().Path + sFile.Replace("/", "\\"));
                    BasicProperties basicProperties = await file.GetBasicPropertiesAsync();
                    sTime = basicProperties.DateModified.ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception ex)
                {
                    mCLog.AddLog(ex.ToString(), "mCFile.GetFileTime");
                }
            }
            return (sTime);
        }

        public static string GetFileName(string sFile)
        {
            // For "/a/b.txt", i1=2 and i2=4, so Substring(3, 1) gives "b". With no dot, i2 is -1,
            // the length comes out negative and Substring throws.
            int i1 = sFile.LastIndexOf('/');
            int i2 = sFile.LastIndexOf('.');
            return (sFile.Substring(i1 + 1, i2 - i1 - 1));
        }

        public static string GetFileType(string sFile)
        {
            // For "/a/b.txt" this gives "txt". With no dot, LastIndexOf returns -1 and the whole
            // string comes back.
            return (sFile.Substring(sFile.LastIndexOf('.') + 1));
        }

        public static async Task<List<string>> GetFiles(string sFolder, bool bAsc)
        {
            List<string> aNames = new List<string>();

            // A missing folder makes GetFolderAsync throw, and nothing here catches it.
            StorageFolder folder = await mCBase.GetAppFolder().GetFolderAsync(sFolder.Substring(1).Replace("/", "\\"));

            IReadOnlyList<StorageFile> aFiles = await folder.GetFilesAsync();

            for (Int32 i = 0; i < aFiles.Count; i++)
            {
                // Only bare file names are collected, without the folder path, and subfolders are
                // not listed.
                aNames.Add(aFiles[i].Name);
            }

            if (bAsc)
            {
                aNames.Sort((string x, string y) =>
                {
                    // string.CompareTo compares using the current culture, so the order can differ
                    // from a simple ordinal sort.
                    return x.CompareTo(y);
                });
            }
            else
            {
                aNames.Sort((string x, string y) =>
                {
                    // Negating the comparison reverses the order, giving descending names.
                    return -(x.CompareTo(y));
                });
            }

            return (aNames);
        }

        public static async Task StringToFile(string str, string sFile)
        {
            StorageFile file;
            try
            {
                // OpenIfExists together with WriteTextAsync replaces any existing content rather
                // than appending to it.
                file = await mCBase.GetAppFolder().CreateFileAsync(sFile.Substring(1).Replace("/", "\\"), CreationCollisionOption.OpenIfExists);
                await FileIO.WriteTextAsync(file, str);
            }
            catch (Exception ex)
            {
                mCLog.AddLog(ex.ToString(), "mCFile.StringToFile");
            }
        }

        public static async Task<string> FileToString(string sFile)
        {
            string str = "";
            Boolean bExists = await IsFile(sFile);
            if (!bExists)
            {
                // A missing file returns the same "" as an existing empty file.
                return ("");
            }

            if (sFile.Contains("InbuiltFiles"))
            {
                Windows.Storage.Streams.IRandomAccessStream iras;
                StreamReader sr;
                // Unlike the other branch, this one is not inside a try, so read errors reach the
                // caller.
                iras = await (await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("Assets" + sFile.Replace('/', '\\') + ".txt")).OpenReadAsync();
                // The buffer is sized to the whole file. Disposing the reader at the end of the
                // using block also disposes the wrapped stream.
                sr = new StreamReader(iras.AsStreamForRead((int)iras.Size));
                using (sr)
                {
                    str = sr.ReadToEnd();
                }
            }
            else
            {
                try
                {
                    StorageFile file = await mCBase.GetAppFolder().GetFileAsync(sFile.Substring(1).Replace("/", "\\"));
                    str = await FileIO.ReadTextAsync(file);
                }
                catch (Exception ex)
                {
                    mCLog.AddLog(ex.ToString(), "mCFile.FileToString");
                }
            }
            return (str);
        }

        public static async Task StringAppendToFile(string str, string sFile)
        {
            StorageFile file;
            // The file is created if it is missing. There is no try here, so any failure reaches
            // the caller.
            file = await mCBase.GetAppFolder().CreateFileAsync(sFile.Substring(1).Replace("/", "\\"), CreationCollisionOption.OpenIfExists);
            await FileIO.AppendTextAsync(file, str);
        }
    }
}
