/*
 * Keeps a shared list of resumable download records and drives chunked HTTP downloads for them.
 * Init reloads unfinished records from JSON files on disk, and AddToBigFiles queues new ones.
 * DownloadAll starts Download threads up to a configured limit. Each Download fetches one byte
 * range, appends it, updates its record under oLock, and calls DownloadAll again, so the chain
 * continues until every record is Done. Nothing here removes entries, so the index carried in each
 * thread's options keeps pointing at the same record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Windows.Storage;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using static TorsaTra.Settings;

namespace TorsaTra
{
  class BigFiles
  {
    /// <summary>
    /// Each entry holds sServerPath, sClientPath, iFileSize, iDoneSize and sDownloadStatus
    /// ("Waiting", "Downloading" or "Done"). It is read and changed under oLock, because Download
    /// threads update it concurrently.
    /// </summary>
    public static List<JObject> aBigFiles = new List<JObject>();
    public static mCLock oLock = new mCLock();
    // A failed request keeps its slot for this many milliseconds before it is tried again.
    public static int iRetryDelay = 5000;

    /// <summary>
    /// Scans AppData first, then UserData, so records from AppData come earlier in the list and are
    /// picked first by DownloadAll.
    /// </summary>
    public static async Task Init()
    {
      await InitWaiting("/AppData/BigFiles");
      await InitWaiting("/UserData/BigFiles");
    }

    /// <summary>
    /// Only .json sidecar files count as records. Progress is taken from the data file's real
    /// length on disk rather than from the JSON. For example, iFileSize 10,000,000 with 4,000,000
    /// bytes on disk requeues the record with iDoneSize 4,000,000, while a full-length file is
    /// skipped.
    /// </summary>
    public static async Task InitWaiting(string sFolder)
    {
      List<string> aFiles = await mCFile.GetFiles(sFolder,true);
      for (int iIndexFile = 0; iIndexFile < aFiles.Count; iIndexFile++)
      {
        string sFile = aFiles[iIndexFile];

        if (mCFile.GetFileType(sFile) == "json")
        {
          JObject jFile = await mCJson.FileToJson(sFolder + "/" + sFile);
          int iFileSize = (int)jFile["iFileSize"];
          int iDoneSize = await mCFile.GetFileSize(jFile["sClientPath"].ToString());
          if (iFileSize > iDoneSize)
          {
            jFile["iDoneSize"] = iDoneSize;
            jFile["sDownloadStatus"] = "Waiting";
            oLock.Lock();
            aBigFiles.Add(jFile);
            oLock.Unlock();
          }
        }
      }
    }

    /// <summary>
    /// The whole pass holds oLock, so the counts and status changes cannot interleave with Download
    /// threads updating records.
    /// </summary>
    public static void DownloadAll()
    {
      oLock.Lock();
      int iConcurrentNumber = (int)jSettings["jBigFiles"]["iConcurrentNumber"];

      int iWaiting = 0;
      int iDownloading = 0;
      JArray aNext = new JArray();
      for (int iBigFileIndex = 0; iBigFileIndex < aBigFiles.Count; iBigFileIndex++)
      {
        if (aBigFiles[iBigFileIndex]["sDownloadStatus"].ToString() == "Waiting")
        {
          iWaiting++;
          aNext.Add(iBigFileIndex);
        }
        if (aBigFiles[iBigFileIndex]["sDownloadStatus"].ToString() == "Downloading")
        {
          iDownloading++;
        }
      }

      // With iConcurrentNumber 3, one Downloading and five Waiting, Min(2, 5) = 2 starts the first
      // two Waiting records in list order. If Downloading already meets the limit, the result is
      // zero or less and nothing starts.
      int iMinNext = Math.Min(iConcurrentNumber - iDownloading,iWaiting);
      for (int iIndexNext = 0; iIndexNext < iMinNext; iIndexNext++)
      {
        JObject jHttpOption = new JObject();
        int iBigFileIndex = (int)aNext[iIndexNext];
        // Marking the record before its thread starts stops a later pass from starting it a second
        // time.
        aBigFiles[iBigFileIndex]["sDownloadStatus"] = "Downloading";
        JObject jBigFile = aBigFiles[iBigFileIndex];
        jHttpOption["sUrl"] = jSettings["jServers"]["sFile"].ToString() + jBigFile["sServerPath"].ToString();
        jHttpOption["sClientPath"] = jBigFile["sClientPath"];
        jHttpOption["iFileSize"] = jBigFile["iFileSize"];
        jHttpOption["iDoneSize"] = jBigFile["iDoneSize"];
        jHttpOption["iBigFileIndex"] = iBigFileIndex;

        // The check compares the full file size with free space. On a shortage it shows a tip,
        // returns the record to Waiting and ends this pass, so no further records are started.
        Int64 iAvailableSpace = mCStorage.GetAvailableSpace();
        if ((int)jHttpOption["iFileSize"] > iAvailableSpace)
        {
          string sMessage = Languages.Translate("StorageSpaceIsNotEnough");
          sMessage = sMessage + mCBase.s1LineFeed + Languages.Translate("RequiredStorageSpace") + Languages.Translate(":") + mCBase.SizeToString((int)jHttpOption["iFileSize"]);
          sMessage = sMessage + mCBase.s1LineFeed + Languages.Translate("AvailableStorageSpace") + Languages.Translate(":") + mCBase.SizeToString(iAvailableSpace);
          PageTip.ShowTip(sMessage);
          aBigFiles[iBigFileIndex]["sDownloadStatus"] = "Waiting";
          break;
        }

        // The options carry iBigFileIndex so the thread can update the right record when the chunk
        // ends.
        Threads.StartThread("Download",jHttpOption);
      }
      oLock.Unlock();
    }

    /// <summary>
    /// Rerun after a finished chunk, to request the next chunk or start another waiting file.
    /// </summary>
    public static void DownloadAll_Result()
    {
      DownloadAll();
    }

    /// <summary>
    /// Rerun after a failed attempt's delay has passed.
    /// </summary>
    public static void DownloadAll_Timeout()
    {
      DownloadAll();
    }

    /// <summary>
    /// Handles one chunk per call; further chunks come from the DownloadAll pass it triggers at the
    /// end.
    /// </summary>
    public async static void Download(JObject jHttpOption)
    {
      int iBigFileIndex = (int)jHttpOption["iBigFileIndex"];
      string sUrl = jHttpOption["sUrl"].ToString();
      string sClientPath;
      StorageFile sfFile;
      Stream oInputStream;
      Stream oOutputStream;
      int iFileSize;
      int iDoneSize;
      int iAppendSize;
      int iOffFrom;
      int iOffTo;
      string sRange;

      try
      {
        sClientPath = jHttpOption["sClientPath"].ToString();
        // Creating an empty file first lets GetFileAsync find it and the first chunk be written
        // from offset 0.
        if (await mCFile.IsFile(sClientPath) == false)
        {
          await mCFile.AddFile(sClientPath);
        }
        // The app-relative path loses its leading "/" and uses backslashes, so
        // "/UserData/BigFiles/a.bin" becomes "UserData\BigFiles\a.bin" under the app folder.
        sfFile = await mCBase.GetAppFolder().GetFileAsync(sClientPath.Substring(1).Replace("/","\\"));

        iFileSize = (int)jHttpOption["iFileSize"];
        iDoneSize = (int)jHttpOption["iDoneSize"];
        iAppendSize = iFileSize - iDoneSize;
        // The chunk is the smaller of the remaining bytes and iStepSize.
        iAppendSize = iAppendSize < (int)jSettings["jBigFiles"]["iStepSize"] ? iAppendSize : (int)jSettings["jBigFiles"]["iStepSize"];
        iOffFrom = iDoneSize;
        iOffTo = iOffFrom + iAppendSize;
        // The Range end is inclusive, hence the -1. With iDoneSize 4,000,000 and iStepSize
        // 1,048,576 this gives "bytes=4000000-5048575".
        sRange = "bytes=" + iOffFrom + "-" + (iOffTo - 1);

        using HttpClient hClient = new HttpClient();
        using HttpRequestMessage hRequest = new HttpRequestMessage();
        hRequest.RequestUri = new Uri(sUrl);
        hRequest.Headers.Add("Range",sRange);
        using HttpResponseMessage hResponse = await hClient.SendAsync(hRequest);
        Int32 iStatus = (int)hResponse.StatusCode;

        // Only a full (200) or partial (206) reply is written; any other status takes the retry
        // path below.
        if (iStatus == 200 || iStatus == 206)
        {
          oInputStream = await hResponse.Content.ReadAsStreamAsync();
          oOutputStream = await sfFile.OpenStreamForWriteAsync();
          using (oOutputStream)
          {
            // A 206 chunk is written from iOffFrom, over any bytes that a broken earlier copy
            // left behind; a 200 reply holds the whole file, so it replaces what is on disk.
            oOutputStream.SetLength(iStatus == 206 ? iOffFrom : 0);
            // After the truncation, seeking to the end makes the write start exactly at iOffFrom,
            // or at 0 for a 200 reply.
            oOutputStream.Seek(0, SeekOrigin.End);
            await oInputStream.CopyToAsync(oOutputStream);
            iDoneSize = (int)oOutputStream.Length;
          }
          
          oOutputStream = null;

          oLock.Lock();
          // The count is the file's length on disk, so a short or whole-file reply keeps it true.
          aBigFiles[iBigFileIndex]["iDoneSize"] = iDoneSize;
          // Setting a partial file back to Waiting lets the next DownloadAll pass request its
          // following chunk. A 200 reply was the whole file, so that file is done.
          aBigFiles[iBigFileIndex]["sDownloadStatus"] = iStatus == 206 && (int)aBigFiles[iBigFileIndex]["iFileSize"] > (int)aBigFiles[iBigFileIndex]["iDoneSize"] ? "Waiting" : "Done";
          oLock.Unlock();

          // Called after Unlock, since DownloadAll takes oLock itself.
          DownloadAll_Result();
          oInputStream = null;
        }
        else
        {
          await Task.Delay(iRetryDelay);
          oLock.Lock();
          // After iRetryDelay, a non-success status puts the file back in the queue and triggers
          // another pass.
          aBigFiles[iBigFileIndex]["sDownloadStatus"] = "Waiting";
          oLock.Unlock();

          DownloadAll_Timeout();
        }

        sClientPath = null;
        sfFile = null;
      }
      catch (Exception)
      {
        await Task.Delay(iRetryDelay);
        oLock.Lock();
        // Any exception is handled the same way as a bad status: after iRetryDelay the file is
        // requeued and a new pass runs.
        aBigFiles[iBigFileIndex]["sDownloadStatus"] = "Waiting";
        oLock.Unlock();

        DownloadAll_Timeout();
      }
    }

    /// <summary>
    /// A record is added only when its sidecar JSON does not exist yet. A second call for the same
    /// file name, or a file already recorded on disk, adds nothing here; recorded files are picked
    /// up by InitWaiting instead.
    /// </summary>
    public async static Task AddToBigFiles(JObject jFile,string sFolder)
    {
      string sServerPath = jFile["sServerPath"].ToString();
      string sFileName = mCFile.GetFileName(sServerPath);
      string sFileType = mCFile.GetFileType(sServerPath);
      string sBigFilePath = sFolder + "/" + sFileName + ".json";
      if (await mCJson.IsJsonFile(sBigFilePath) == false)
      {
        JObject jBigFile = new JObject();
        jBigFile["sServerPath"] = sServerPath;
        jBigFile["sClientPath"] = sFolder + "/" + sFileName + "." + sFileType;
        jBigFile["iFileSize"] = jFile["iFileSize"].ToString();
        // The sidecar is saved before iDoneSize and sDownloadStatus are set, so those fields live
        // only in memory and are rebuilt from the file's length on disk at the next Init.
        await mCJson.JsonToFile(jBigFile,sBigFilePath);
        jBigFile["iDoneSize"] = 0;
        jBigFile["sDownloadStatus"] = "Waiting";
        oLock.Lock();
        aBigFiles.Add(jBigFile);
        oLock.Unlock();
      }
    }
  }
}
