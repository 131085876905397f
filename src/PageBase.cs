/*
 * Stores and reads a playlist trace id through mCCookie. The value is kept under a "Resident" or a
 * "Tourist" section, chosen by what Resident.IsResident() reports at the moment of each call.
 * Writes and reads pick their section separately, so a value saved in one mode is not seen after
 * the mode changes.
 */
namespace TorsaTra
{
	using System;
	using System.Threading.Tasks;
    using System.Runtime.CompilerServices;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Windows.UI.Xaml.Automation.Provider;
	using Windows.UI.Xaml.Controls;
	using Windows.UI.Xaml.Documents;
	using Windows.UI.Xaml.Media;
	using Windows.UI.Xaml.Media.Imaging;
	using Windows.UI.Xaml.Navigation;
	using Windows.UI.Xaml.Media.Animation;
	using Windows.UI;
    using Windows.UI.Xaml.Shapes;
	using Windows.UI.Popups;
using Windows.UI.Input;

	class PageBase
	{
        public static bool bMyPlaylist = false;
        
        #region for resident

        public static async Task SetPlaylistTraceId(string sPlaylistTraceId)
        {
            if (Resident.IsResident())
            {
                await mCCookie.AddCookieString("Resident", "sPlaylistTraceId", sPlaylistTraceId);
            }
            else
            {
                await mCCookie.AddCookieString("Tourist", "sPlaylistTraceId", sPlaylistTraceId);
            }
        }
        
        public static async Task<string> GetPlaylistTraceId()
        {
            string sPlaylistTraceId = "";
            // Returns an empty string when the current section has no sPlaylistTraceId cookie, so
            // a missing value is reported the same way in both modes.
            if (Resident.IsResident())
            {
                if (await mCCookie.IsCookie("Resident", "sPlaylistTraceId"))
                {
                    sPlaylistTraceId = await mCCookie.GetCookieString("Resident", "sPlaylistTraceId");
                }
                else
                {
                    sPlaylistTraceId = "";
                }
            }
            else
            {
                if (await mCCookie.IsCookie("Tourist", "sPlaylistTraceId"))
                {
                    sPlaylistTraceId = await mCCookie.GetCookieString("Tourist", "sPlaylistTraceId");
                }
                else
                {
                    sPlaylistTraceId = "";
                }
            }
            return sPlaylistTraceId;
        }

		#endregion
	}
}
