/*
 * Runs named callbacks on the UI thread, passing each one a JSON payload. Send packs a callback
 * name and a message string into a JObject and queues Handle on This.oUi's dispatcher. Handle
 * parses the message string with mCJson.StringToJson and compares the name with a fixed set of
 * "Class.Method_Result" and "Class.Method_Timeout" strings. The matching static handler then runs
 * with the parsed object. A name that matches no string is ignored without any error.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Windows.UI.Core;

namespace TorsaTra
{
	class Messages
	{
		/// <summary>
		/// The callback name must exactly equal one of the strings tested in Handle, for example
		/// "Logs.LogPage_Result". sMessage must be JSON object text, because Handle parses it
		/// before choosing a branch.
		/// </summary>
		public async static Task Send( string sCallback, string sMessage )
        {
            // Both keys written here are the ones Handle reads back, so the names must match
            // exactly.
            JObject jMessage = new JObject();

            jMessage["sCallback"] = sCallback;
            jMessage["sMessage"] = sMessage;

            // RunAsync takes a void-returning DispatchedHandler, so this async lambda returns at
            // its first pending await. The awaited task therefore completes at that point, not
            // when Handle and its handler have finished.
            await This.oUi.Dispatcher.RunAsync( CoreDispatcherPriority.Normal, async () => 
            {
                await Handle( jMessage );
            } );
		}
	
		public async static Task Send( string sCallback )
		{
			// "{}" parses to an empty JObject, so handlers that take jResult still receive a
			// non-null object when a caller has no payload.
			await Send( sCallback, "{}" );
		}
	
		public async static Task Handle( JObject jMessage )
		{
			string sCallback;

			// The JObject indexer returns null for a missing key, so a message that did not come
			// through Send and lacks "sCallback" or "sMessage" throws here.
			sCallback = jMessage[ "sCallback" ].ToString();
			// Parsing runs for every message, including the timeout branches that never use
			// jResult. A malformed sMessage therefore stops dispatch before any branch is tested.
			JObject jResult = mCJson.StringToJson( jMessage[ "sMessage" ].ToString() );

			// The branches are independent ifs with no else. Every comparison runs, and because
			// the strings are distinct at most one handler is called. For settings, Update_Result
			// finishes before ClickAudio.Download receives the same result.
			if( sCallback == "Settings.Update_Result" )                                                                     { await Settings.Update_Result( jResult ); await ClickAudio.Download( jResult ); }
			if( sCallback == "Settings.Update_Timeout" )                                                                    { Settings.Update_Timeout(); }

			if( sCallback == "Languages.Update_Result" )                                                                    { await Languages.Update_Result( jResult ); }
			if( sCallback == "Languages.Update_Timeout" )                                                                   { Languages.Update_Timeout(); }
	       
			if( sCallback == "Logs.LogClient_Result" )                                                                      { Logs.LogClient_Result( jResult ); }
			if( sCallback == "Logs.LogClient_Timeout" )                                                                     { Logs.LogClient_Timeout(); }
			if( sCallback == "Logs.LogPage_Result" )                                                                        { Logs.LogPage_Result( jResult ); }
			if( sCallback == "Logs.LogPage_Timeout" )                                                                       { Logs.LogPage_Timeout(); }
			if( sCallback == "Logs.LogOperation_Result" )                                                                   { Logs.LogOperation_Result( jResult ); }
			if( sCallback == "Logs.LogOperation_Timeout" )                                                                  { Logs.LogOperation_Timeout(); }
			if( sCallback == "Logs.LogAudio_Result" )                                                                       { Logs.LogAudio_Result( jResult ); }
			if( sCallback == "Logs.LogAudio_Timeout" )                                                                      { Logs.LogAudio_Timeout(); }

			if( sCallback == "Notifications.Update_Result" )                                                                { Notifications.Update_Result( jResult ); }
			if( sCallback == "Notifications.Update_Timeout" )                                                               { Notifications.Update_Timeout(); }

			if( sCallback == "PageLogOn.Check_Result" )                                                                     { await PageLogOn.Check_Result( jResult ); }
			// The PageLogOn timeouts are awaited, but most other timeout handlers here are called
			// synchronously.
			if( sCallback == "PageLogOn.Check_Timeout" )                                                                    { await PageLogOn.Check_Timeout(); }
			if( sCallback == "PageLogOn.LogOn_Result" )                                                                     { await PageLogOn.LogOn_Result( jResult ); }
			if( sCallback == "PageLogOn.LogOn_Timeout" )                                                                    { await PageLogOn.LogOn_Timeout(); }

			if( sCallback == "PageRegister.Register_Result" )                                                               { PageRegister.Register_Result( jResult ); }
			if( sCallback == "PageRegister.Register_Timeout" )                                                              { PageRegister.Register_Timeout(); }

			// The playlist branches must keep the exact module prefix, because PageGalvetroPlaylist
			// and PageMyPlaylist share the same method suffixes.
			if( sCallback == "PageGalvetroPlaylist.DownloadCloudPlaylist_Result" )                                            { await PageGalvetroPlaylist.DownloadCloudPlaylist_Result( jResult ); }
			// These two playlist timeout handlers receive jResult, unlike the other timeout
			// branches. When the timeout was sent without a payload, jResult is the empty object
			// parsed from "{}".
			if( sCallback == "PageGalvetroPlaylist.DownloadCloudPlaylist_Timeout" )                                           { await PageGalvetroPlaylist.DownloadCloudPlaylist_Timeout( jResult ); }
			if( sCallback == "PageMyPlaylist.DownloadCloudPlaylist_Result" )                                                { await PageMyPlaylist.DownloadCloudPlaylist_Result( jResult ); }
			if( sCallback == "PageMyPlaylist.DownloadCloudPlaylist_Timeout" )                                               { await PageMyPlaylist.DownloadCloudPlaylist_Timeout( jResult ); }

			if( sCallback == "PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist_Result" )                               { PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist_Result( jResult ); }
			if( sCallback == "PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist_Timeout" )                              { PageMyHistoricalPlaylist.DownloadMyHistoricalPlaylist_Timeout(); }

			if( sCallback == "PageGalvetroPlaylist.AddToMyPlaylist_Result" )                                                  { await PageGalvetroPlaylist.AddToMyPlaylist_Result( jResult ); }
			if( sCallback == "PageGalvetroPlaylist.AddToMyPlaylist_Timeout" )                                                 { PageGalvetroPlaylist.AddToMyPlaylist_Timeout(); }

			if( sCallback == "PageMyPlaylist.DeleteFromMyPlaylist_Result" )                                                 { await PageMyPlaylist.DeleteFromMyPlaylist_Result( jResult ); }
			if( sCallback == "PageMyPlaylist.DeleteFromMyPlaylist_Timeout" )                                                { PageMyPlaylist.DeleteFromMyPlaylist_Timeout(); }

			if( sCallback == "PageMyHistoricalPlaylist.ReplaceMyPlaylist_Result" )                                          { await PageMyHistoricalPlaylist.ReplaceMyPlaylist_Result( jResult ); }
			if( sCallback == "PageMyHistoricalPlaylist.ReplaceMyPlaylist_Timeout" )                                         { PageMyHistoricalPlaylist.ReplaceMyPlaylist_Timeout(); }

			if( sCallback == "PageSearch.Search_Result" )                                                                   { PageSearch.Search_Result( jResult ); }
			if( sCallback == "PageSearch.Search_Timeout" )                                                                  { PageSearch.Search_Timeout(); }
		}
    }
}
