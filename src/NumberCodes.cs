/*
 * Runs hidden commands typed as digit sequences. Each call to CheckNumberCode appends input to a
 * shared static buffer and matches the last eight characters against six codes. A matched command
 * builds a text tip, shows it through PageTip with a translated label through LandTip, and clears
 * the buffer. Log viewing takes two steps: ViewLogFiles fills the static path list and points
 * iLogFilesIndex at its last entry, then ViewLogFile renders whichever entry the index names, so
 * the index must be in range before that call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaTra
{
    partial class NumberCodes
    {
        /// <summary>
        /// Grows on every call and is cleared by each command, so input that matches no code keeps
        /// piling up, and only its tail is ever compared.
        /// </summary>
        public static string sNumberCode = ""; //数字码
        public static List<string> aLogFiles = new List<string>(); //日志文件列表
        public static int iLogFilesIndex = 0; //当前日志文件下标
        /// <summary>
        /// ViewLogFiles sets this to true when it finds at least one log file.
        /// </summary>
        public static bool bViewLogFiles = false; //是否已查看日志文件

        /// <summary>
        /// sCode may hold one or more characters. For example, a buffer of "3" plus input
        /// "00000001" gives nine characters, so the Substring from index 1 yields "00000001" and
        /// ViewTime runs. A buffer of eight characters or fewer is compared whole, so shorter input
        /// never matches.
        /// </summary>
        public static async Task CheckNumberCode( string sCode )
        {
            sNumberCode += sCode;
            int iCodeLength = 8;
            string sTrueCode = (sNumberCode.Length > iCodeLength ? sNumberCode.Substring(sNumberCode.Length - iCodeLength) : sNumberCode);
            // With no default case, unmatched input only extends the buffer.
            switch( sTrueCode )
            {
                case "00000000": ViewNumberCodeHelp(); break;
                case "00000001": await ViewTime(); break;
                case "00000010": await ViewFiles(); break;
                case "00000011": await ViewLogFiles(); break;
                case "11111110": await EnableClickAudio(); break;
                case "11111111": await DisableClickAudio(); break;
            }
        }

        /// <summary>
        /// These lines mirror the switch cases in CheckNumberCode, so a code added there also needs
        /// a line here.
        /// </summary>
        public static void ViewNumberCodeHelp()
        {
            string sTip = "";
            sTip += "00000000" + Languages.Translate(":") + Languages.Translate("ViewNumberCodeHelp") + mCBase.s1LineFeed;
            sTip += "00000001" + Languages.Translate(":") + Languages.Translate("ViewTime") + mCBase.s1LineFeed;
            sTip += "00000010" + Languages.Translate(":") + Languages.Translate("ViewFiles") + mCBase.s1LineFeed;
            sTip += "00000011" + Languages.Translate(":") + Languages.Translate("ViewLogFiles") + mCBase.s1LineFeed;
            sTip += "11111110" + Languages.Translate(":") + Languages.Translate("EnableClickAudio") + mCBase.s1LineFeed;
            sTip += "11111111" + Languages.Translate(":") + Languages.Translate("DisableClickAudio") + mCBase.s1LineFeed;
            PageTip.ShowTip(sTip);
            LandTip.ShowTranslatedTip( "ViewNumberCodeHelp" );
            // Without this reset, typing one more "1" after 00000000 would leave 00000001 as the
            // last eight characters and run ViewTime.
            sNumberCode = "";
        }

        public static async Task ViewTime( )
        {
            string sTip = "";
            sTip += Languages.Translate("ViewTime") + mCBase.s2LineFeed;
            sTip += GetVersion() + mCBase.s2LineFeed;
            sTip += Languages.Translate("Birthday") + mCBase.s1LineFeed + GetBirthTime() + mCBase.s2LineFeed;
            
            string sFileName = "/AppData/UpdatedFiles/Settings.time";
            string sTitle = Languages.Translate("Settings");
            string sLine = mCBase.s1LineFeed;
            // The returned string must parse as an Int64, or Convert.ToInt64 throws before any tip
            // is shown.
            string sTime = await Settings.GetUpdatedFileTime( sFileName , "1234567890000" );
            string sValue = mCDateTime.GetDateTime( System.Convert.ToInt64( sTime ) , true );
            sTip = sTip + sTitle + sLine + sValue + mCBase.s2LineFeed;

            sFileName = "/AppData/UpdatedFiles/Languages.time";
            sTitle = Languages.Translate("Languages");
            sLine = mCBase.s1LineFeed;
            sTime = await Settings.GetUpdatedFileTime( sFileName , "1234567890000" );
            sValue = mCDateTime.GetDateTime( System.Convert.ToInt64( sTime ) , true );
            sTip = sTip + sTitle + sLine + sValue + mCBase.s2LineFeed;

            PageTip.ShowTip(sTip);
            LandTip.ShowTranslatedTip( "ViewTime" );
            sNumberCode = "";
        }

        public static async Task ViewFiles( )
        {
            string sTip = "";
            sTip += Languages.Translate("ViewFiles") + mCBase.s2LineFeed;
            sTip += await GetFiles("/AppData/BigFiles");
            sTip += await GetFiles("/AppData/UpdatedFiles");
            sTip += await GetFiles("/UserData/BigFiles");
            sTip += await GetFiles("/UserData/Cookies");
            sTip += await GetFiles("/UserData/Playlists");
            PageTip.ShowTip(sTip);
            LandTip.ShowTranslatedTip( "ViewFiles" );
            sNumberCode = "";
        }

        /// <summary>
        /// Returns a block that starts with the folder path. Each file adds one indented line of
        /// path, size text and file time, separated by " | ". A trailing blank line separates one
        /// folder's block from the next. An empty folder yields only the header and the blank line.
        /// </summary>
        public static async Task<string> GetFiles( string sFolder )
        {
            string sData = sFolder + mCBase.s1LineFeed;
            List<string> aNames = await mCFile.GetFiles( sFolder , true );
            for ( int iIndex = 0 ; iIndex < aNames.Count ; iIndex++ )
            {
                string sFile = sFolder + "/" + aNames[iIndex];
                sData += "  " + sFile + " | " + mCBase.SizeToString( await mCFile.GetFileSize( sFile ) ) + " | " + await mCFile.GetFileTime( sFile ) + mCBase.s1LineFeed;
            }
            sData += mCBase.s1LineFeed;
            return sData;
        }

        public static async Task ViewLogFiles( )
        {
            string sFolder = "/UserData/Logs";
            // Clearing first keeps repeated calls from appending the same paths twice.
            aLogFiles.Clear();
            // mCLog.AddLog makes the folder only when it writes a log, so an app that has had no
            // error has none yet.
            await mCFolder.AddFolder( sFolder );
            // Collects files one level down, inside each subfolder, so files lying directly in
            // /UserData/Logs are not listed.
            List<string> aFolders = await mCFolder.GetFolders( sFolder , true );
            for( int iIndex1 = 0 ; iIndex1 < aFolders.Count ; iIndex1++ )
            {
                string sFolder2 = sFolder + "/" + aFolders[iIndex1];
                List<string> aNames = await mCFile.GetFiles( sFolder2 , true );
                for ( int iIndex2 = 0 ; iIndex2 < aNames.Count ; iIndex2++ )
                {
                    string sName = sFolder2 + "/" + aNames[iIndex2];
                    aLogFiles.Add( sName );
                }
            }
            // ViewLogFile must not run on an empty list, because aLogFiles[iLogFilesIndex] would
            // throw.
            if ( aLogFiles.Count == 0 )
            {
                PageTip.ShowTip( Languages.Translate( "NoLogFile" ) );
                LandTip.ShowTranslatedTip( "ViewLogFiles" );
            }
            else
            {
                bViewLogFiles = true;
                iLogFilesIndex = aLogFiles.Count - 1;
                ViewLogFile();
            }
            sNumberCode = "";
        }
        
        /// <summary>
        /// Being async void, this returns to its caller at the first await, so ViewLogFiles clears
        /// sNumberCode and finishes before the log text appears. This method does not reset the
        /// buffer itself.
        /// </summary>
        public static async void ViewLogFile( )
        {
            string sTip = "";
            sTip += Languages.Translate("ViewLogFiles") + mCBase.s1LineFeed;
            sTip += aLogFiles[iLogFilesIndex] + mCBase.s2LineFeed;
            sTip += await mCFile.FileToString( aLogFiles[iLogFilesIndex] );
            PageTip.ShowTip( sTip );
            LandTip.ShowTranslatedTip( "ViewLogFiles" );
        }

        public static async Task EnableClickAudio()
        {
            // Clears the buffer after toggling so that 11111110 followed by a "1" does not
            // immediately become 11111111 and disable the sound again.
            await ClickAudio.Enable();
            LandTip.ShowTranslatedTip("EnableClickAudio");
            sNumberCode = "";
        }

        public static async Task DisableClickAudio()
        {
            await ClickAudio.Disable();
            LandTip.ShowTranslatedTip("DisableClickAudio");
            sNumberCode = "";
        }
    }
}
