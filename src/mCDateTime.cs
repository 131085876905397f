using System;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Shapes;
using Windows.ApplicationModel.Resources;
using Windows.Web.Http;
using Newtonsoft.Json.Linq;

/// <summary>
/// Date/Time-related processing
/// </summary>
namespace TorsaTra
{
    /// <summary>
    /// Zero stands for "now", so the Unix epoch instant itself cannot be formatted by these
    /// methods.
    /// </summary>
    class mCDateTime
    {
        /// <summary>
        /// Get the date as a string in "YYYY-MM-DD" format from the current time
        /// </summary>
        /// <returns></returns>
        public static String GetDate()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Get a date-time string in "YYYY-MM-DD hh:mm:ss" format from a Unix time [milliseconds]
        /// </summary>
        /// <param name="iMillisecond">Unix time [milliseconds]. If "0," current time is used</param>
        /// <param name="bIncludingMillisecond">True</param>
        /// <returns></returns>
        public static String GetDateTime(long iMillisecond, Boolean bIncludingMillisecond)
        {
            DateTime dt;
            if (iMillisecond == 0)
            {
                dt = DateTime.Now;
            }
            else
            {
                // The epoch here has Unspecified kind, so the result is the universal time shown
                // as is, not shifted to local time; 86400000 gives 1970-01-02 00:00:00.
                dt = new DateTime(1970, 1, 1).AddMilliseconds(iMillisecond);
            }

            if (bIncludingMillisecond)
            {
                // HH gives a 24-hour clock and fff adds three millisecond digits, e.g.
                // 12:05:09.007.
                return dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// Get a UTC date-time string in "YYYY-MM-DD hh:mm:ss" format from a Unix time [milliseconds]
        /// </summary>
        /// <param name="iMillisecond">Unix time [milliseconds]. If "0," current time is used</param>
        /// <param name="bIncludingMillisecond">True</param>
        /// <returns></returns>
        public static String GetUtcDateTime(long iMillisecond, Boolean bIncludingMillisecond)
        {
            DateTime dt;
            if (iMillisecond == 0)
            {
                // Now is local, so ToUniversalTime below shifts it by the device's offset.
                dt = DateTime.Now;
            }
            else
            {
                // With Unspecified kind, ToUniversalTime treats this value as local and shifts it
                // by the offset, so the same input prints differently from GetDateTime whenever
                // the offset is not zero.
                dt = new DateTime(1970, 1, 1).AddMilliseconds(iMillisecond);
            }

            if (bIncludingMillisecond)
            {
                return dt.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                return dt.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
    }
}
