/*
 * Converts between strings, files and Newtonsoft JSON objects or arrays, with file reads and
 * writes passed to mCFile as text. The check helpers return a bool on a parse failure instead of
 * throwing.
 */
using System;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
    class mCJson
    {
		#region <<< Json_Check >>>

		public static bool IsJson(string str)
		{
			try {
				// JObject.Parse rejects a top-level array, so "[1,2]" returns false even though it
				// is valid JSON.
				JObject.Parse(str);
				return true;
			} catch (System.Exception) {
				return false;
			}
		}

		public static async Task<bool> IsJsonFile(string sFile)
		{
			// A missing file returns false without a read; an existing file whose content does not
			// parse also returns false.
			if (await mCFile.IsFile(sFile)) {
				string sJson = await mCFile.FileToString(sFile);
				return IsJson(sJson);
			} else {
				return false;
			}
		}

		#endregion

		#region <<< Json <-> String >>>

		public static string JsonToString(JObject json)
		{
			return json.ToString();
		}

		public static JObject StringToJson(string str)
		{
			return JObject.Parse(str);
		}

		public static string ArrayToString(JArray arr)
		{
			return arr.ToString();
		}

		public static JArray StringToArray(string str)
		{
			return JArray.Parse(str);
		}

		#endregion

		#region <<< Object <-> File >>>

		public static async Task JsonToFile(JObject json, string sFile)
		{
			await mCFile.StringToFile(JsonToString(json), sFile);
		}

		public static async Task<JObject> FileToJson(string sFile)
		{
			string sJson = await mCFile.FileToString(sFile);
			// Unlike IsJsonFile, content that does not parse throws here instead of returning
			// false.
			return JObject.Parse(sJson);
		}

		public static async Task ArrayToFile(JArray arr, string sFile)
		{
			await mCFile.StringToFile(ArrayToString(arr), sFile);
		}

		public static async Task<JArray> FileToArray(string sFile)
		{
			string sJson = await mCFile.FileToString(sFile);
			return JArray.Parse(sJson);
		}

		#endregion
    }
}
