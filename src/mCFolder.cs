/*
 * Manages subfolders beneath mCBase.GetAppFolder(), taking paths such as "/a/b": the first
 * character is dropped and slashes become backslashes before each lookup. AddFolder creates a path
 * only when IsFolder reports it missing, and GetFolders returns child folder names sorted either
 * way.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Windows.Storage;

namespace TorsaTra
{
    class mCFolder
    {
		#region <<< Folder_Make >>>

		public static async Task AddFolder(string sFolder)
		{
			if (false == await IsFolder(sFolder)) {
				await mCBase.GetAppFolder().CreateFolderAsync(sFolder.Substring(1).Replace("/", "\\"), CreationCollisionOption.OpenIfExists);
			}
		}

		public static async Task<bool> IsFolder(string sFolder)
		{
			try {
				await mCBase.GetAppFolder().GetFolderAsync(sFolder.Substring(1).Replace("/", "\\"));
				return true;
			} catch (System.IO.FileNotFoundException) {
				return false;
			}
		}

		public static async Task<List<string>> GetFolders(string sFolder, bool bAsc)
		{
			List<string> aNames = new List<string>();
			IReadOnlyList<StorageFolder> aFolders;
			if ("/" == sFolder) {
				aFolders = await mCBase.GetAppFolder().GetFoldersAsync();
			} else {
				aFolders = await (await mCBase.GetAppFolder().GetFolderAsync(sFolder.Substring(1).Replace("/", "\\"))).GetFoldersAsync();
			}
			for (int i=0; i<aFolders.Count; i++) {
				aNames.Add(aFolders[i].Name);
			}
			if (bAsc) {
				aNames.Sort((p, q) => p.CompareTo(q));
			} else {
				// Negating the comparison reverses the order, so "a","b" becomes "b","a".
				aNames.Sort((p, q) => -p.CompareTo(q));
			}
			return aNames;
		}

		#endregion
	}
}
