/*
 * Appends a timestamped line to /UserData/Logs/date/group-thread.log. It creates each folder level
 * first, so the date folder exists before the append.
 */
namespace TorsaTra
{
	class mCLog
	{
		public async static void AddLog( string sLog, string sGroupId ) // No headers yet.
		{
			await mCFolder.AddFolder( "/UserData" );
			await mCFolder.AddFolder( "/UserData/Logs" );

			string sDate = mCDateTime.GetDate();

			await mCFolder.AddFolder( "/UserData/Logs/" + sDate );

			string sAppend = mCDateTime.GetDateTime( 0L, true ) + ":" + sLog + mCBase.s1LineFeed;
			string sFileName = string.Format( "/UserData/Logs/{0}/{1}-{2}.log", sDate, sGroupId, mCThread.GetThreadIdString() );

			await mCFile.StringAppendToFile( sAppend, sFileName );
		}
	}
}
