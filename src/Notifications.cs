/*
 * Requests notifications for this project, device and platform, then shows them as a tip. When
 * sStatus is "Yes", each inner array of a2Notifications becomes a group of lines, each prefixed
 * with sCurrentOption, with a blank line after every group. Any other status shows nothing.
 */
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
	class Notifications
	{
		public static void Update()
		{
			JObject jParameter = new JObject();

			jParameter["sUrl"] = Settings.jSettings["jServers"][ "sBase" ] + "/" + Settings.jSettings["jVersions"][ "sApi" ] + "/notifications/" + Settings.jSettings["sProject"] + "/" + Settings.jSettings["sDevice"] + "/" + Settings.jSettings["sPlatform"];
			jParameter[ "sCallback" ] = "Notifications.Update";

			Threads.StartThread( "Post", jParameter );
		}
	
		public static void Update_Result( JObject jResult )
		{
			if( jResult[ "sStatus" ].ToString() == "Yes" )
			{
				string sTip = Languages.Translate( "Notifications" ) + mCBase.s1LineFeed;

				JArray a2Notifications = ( JArray ) jResult[ "a2Notifications" ];

				// Example: [["A","B"],["C"]] gives the heading, lines A and B, a blank line, line
				// C, then another blank line.
				for( int n = 0; n < a2Notifications.Count; n++ )
				{
					JArray aNotifications = ( JArray ) a2Notifications[ n ];

					for( int n2 = 0; n2 < aNotifications.Count; n2++ )
					{
						sTip += Settings.jSettings[ "sCurrentOption" ].ToString() + " " + Languages.Translate( aNotifications[ n2 ].ToString() ) + mCBase.s1LineFeed;
					}
				
					sTip += mCBase.s1LineFeed;
				}
		
				PageTip.ShowTip( sTip );
			}
		}
	
		public static void Update_Timeout()
		{
		
		}
	}
}
