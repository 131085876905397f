/*
 * Sends HTTP requests described by a JSON option object and reports each outcome as a message.
 * Threads.StartThread picks Post, Get or a download by name and runs it on the thread pool. Post
 * and Get read the address from "sUrl", and HandleResult parses a 200 response as JSON and sends
 * it under the "sCallback" name plus "_Result". An exception, a non-200 status or a non-JSON body
 * leads to HandleTimeout, which sends "_Timeout" carrying only the optional "jCallback".
 */
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace TorsaTra
{
	class Http
	{
		public async static void Post(JObject jHttpOption)
		{
			try
			{
				var oUri = new System.Uri(jHttpOption["sUrl"].ToString());
				var aHttpContent = new System.Collections.Generic.Dictionary<string, string>();
				// The whole "jOption" value travels as the JSON text of one url-encoded form
				// field; without the key the form body is empty.
				if(jHttpOption.ContainsKey("jOption"))
				{
					aHttpContent.Add("jOption", jHttpOption["jOption"].ToString());
				}
				var oHttpContent = new FormUrlEncodedContent(aHttpContent);
				using var oHttpClient = new HttpClient();
				using var oResponse = await oHttpClient.PostAsync(oUri, oHttpContent);
				// Awaiting inside the try means an exception thrown while reading or sending the
				// result also ends in a timeout message.
				await Http.HandleResult(oResponse, jHttpOption);
			}
			catch(System.Exception)
			{
				Http.HandleTimeout(jHttpOption);
			}
		}

		public async static void Get(JObject jHttpOption)
		{
			try
			{
				var oUri = new System.Uri(jHttpOption["sUrl"].ToString());
				using HttpClient oHttpClient = new HttpClient();
				using var oResponse = await oHttpClient.GetAsync(oUri);
				await Http.HandleResult(oResponse, jHttpOption);
			}
			catch(System.Exception)
			{
				Http.HandleTimeout(jHttpOption);
			}
		}

		public static async System.Threading.Tasks.Task HandleResult(HttpResponseMessage response, JObject jHttpOption)
		{
			if(response.StatusCode==HttpStatusCode.OK)
			{
				string sHttpResult =await response.Content.ReadAsStringAsync();
				if(mCJson.IsJson(sHttpResult))
				{
					var jHttpResult = mCJson.StringToJson(sHttpResult);
					if(jHttpOption.ContainsKey("jCallback"))
					{
						// Copying "jCallback" into the reply lets the receiver match the reply to
						// its request.
						jHttpResult["jCallback"] = jHttpOption["jCallback"];
					}
					await Messages.Send(jHttpOption["sCallback"].ToString()+"_Result", mCJson.JsonToString(jHttpResult));
				}
				else
				{
					Http.HandleTimeout(jHttpOption);
					// Non-JSON bodies are also logged together with the URL and the raw body.
					mCLog.AddLog("" + Languages.Translate("JsonFormatError")+";"+jHttpOption["sUrl"].ToString() +";"+sHttpResult+";", "HandleResult");
				}
			}
			else
			{
				Http.HandleTimeout(jHttpOption);
			}
		}

		public static async void HandleTimeout(JObject jHttpOption)
		{
			var jHttpResult = new JObject();
			if(jHttpOption.ContainsKey("jCallback"))
			{
				jHttpResult["jCallback"] = jHttpOption["jCallback"];
			}
			await Messages.Send(jHttpOption["sCallback"].ToString()+"_Timeout", mCJson.JsonToString(jHttpResult));
		}
	}

	class Threads
	{
		/// <summary>
		/// Names are compared case-sensitively, and an unmatched name starts nothing.
		/// </summary>
		public static void StartThread(string sHttpMethod, JObject jHttpOption)
		{
			if(sHttpMethod == "Post")
			{
				System.Threading.Tasks.Task.Run(() => { Http.Post(jHttpOption); });
			}
			if(sHttpMethod == "Get")
			{
				System.Threading.Tasks.Task.Run(() => { Http.Get(jHttpOption); });
			}
			if(sHttpMethod == "Download")
			{
				System.Threading.Tasks.Task.Run(() => { BigFiles.Download(jHttpOption); });
			}
		}
	}
}
