using System;
using Windows.Foundation;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

/// <summary>
/// Cookie-related processing
/// The "Cookies" folder is placed under the local directory (LocalFolder) "UserData"
/// Each cookie registers a file
/// Format: "GroupName-KeyName.cookie"
/// </summary>
namespace TorsaTra
{
    /// <summary>
    /// One file per group and key, named Group-Key.cookie under /UserData/Cookies; each holds a
    /// JSON object whose single "value" property carries the value.
    /// </summary>
    class mCCookie
    {
        /// <summary>
        /// Set a cookie (String)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <param name="sValue"></param>
        public async static Task AddCookieString(String sGroup, String sKey, String sValue)
        {
            // Writing the same group and key again targets the same path, so each setter overrides
            // whatever type was stored before.
            await mCJson.JsonToFile(new JObject { { "value", sValue } }, "/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Set a cookie (Int)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <param name="iValue"></param>
        public async static Task AddCookieInt(String sGroup, String sKey, int iValue)
        {
            await mCJson.JsonToFile(new JObject { { "value", iValue } }, "/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Set a cookie (Double)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <param name="dValue"></param>
        public async static Task AddCookieDouble(String sGroup, String sKey, Double dValue)
        {
            await mCJson.JsonToFile(new JObject { { "value", dValue } }, "/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Set a cookie (Bool)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <param name="bValue"></param>
        public async static Task AddCookieBool(String sGroup, String sKey, Boolean bValue)
        {
            await mCJson.JsonToFile(new JObject { { "value", bValue } }, "/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Delete a cookie
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        public async static Task DeleteCookie(String sGroup, String sKey)
        {
            await mCFile.DeleteFile("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Check whether a cookie exists
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <returns>True: Exists / False: Does not exist</returns>
        public async static Task<Boolean> IsCookie(String sGroup, String sKey)
        {
            // The path is built the same way as in the setters, so group and key must be spelled
            // exactly as when the value was saved.
            return await mCJson.IsJsonFile("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
        }

        /// <summary>
        /// Get a cookie (String)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <returns>Value</returns>
        public async static Task<String> GetCookieString(String sGroup, String sKey)
        {
            JObject jo = await mCJson.FileToJson("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
            // Any stored type comes back as text here, so a value saved as a number or yes/no is
            // returned in its JSON text form.
            return jo["value"].ToString();
        }

        /// <summary>
        /// Get a cookie (Int)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <returns>Value</returns>
        public async static Task<int> GetCookieInt(String sGroup, String sKey)
        {
            JObject jo = await mCJson.FileToJson("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
            // The explicit cast converts the stored token; a value saved as text that is not a
            // whole number, or a decimal, may not fit an int and the cast can throw.
            return (int)jo["value"];
        }

        /// <summary>
        /// Get a cookie (Double)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <returns>Value</returns>
        public async static Task<Double> GetCookieDouble(String sGroup, String sKey)
        {
            JObject jo = await mCJson.FileToJson("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
            // A value saved with AddCookieInt also reads back here, since the cast converts a
            // whole-number token to double.
            return (double)jo["value"];
        }

        /// <summary>
        /// Get a cookie (Bool)
        /// </summary>
        /// <param name="sGroup"></param>
        /// <param name="sKey"></param>
        /// <returns>Value</returns>
        public async static Task<Boolean> GetCookieBool(String sGroup, String sKey)
        {
            JObject jo = await mCJson.FileToJson("/UserData/Cookies/" + sGroup + "-" + sKey + ".cookie");
            // Only a value saved as yes/no, or a token the cast can convert, reads back here;
            // other stored text makes the cast throw.
            return (bool)jo["value"];
        }
    }
}
