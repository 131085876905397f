/*
 * Sends usage logs to the server without waiting for an answer. Each Log method builds the same
 * request shape: a URL made from a server address, the API version and a log path, a callback
 * name, and a jOption.rs record. This.FillRecordset fills the record with common fields, and the
 * method then adds its own event fields before handing the request to Threads.StartThread as a
 * "Post". The Result and Timeout handlers are empty, so replies and timeouts are ignored and a
 * failed log is lost.
 */
namespace TorsaTra {
  using Newtonsoft.Json.Linq;

  class Logs {
    public static void LogClient() {
      JObject jParams = new JObject();
      jParams["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/logs/client";
      jParams["sCallback"] = "Logs.LogClient";
      JObject jOption = new JObject();
      JObject rs = new JObject();
      // FillRecordset runs first, so any field set after it with the same name replaces the value
      // it wrote.
      This.FillRecordset(rs);
      rs["iScreenPhysicalWidth"] = Sizes.iScreenPhysicalWidth;
      rs["iScreenPhysicalHeight"] = Sizes.iScreenPhysicalHeight;
      rs["iScreenPixelWidth"] = Sizes.iScreenPixelWidth;
      rs["iScreenPixelHeight"] = Sizes.iScreenPixelHeight;
      // The client information is stored as a JSON string, not as a nested object, so the server
      // gets it as text.
      rs["jClientInformation"] = mCJson.JsonToString(mCBase.GetClientInformation());
      jOption["rs"] = rs;
      jParams["jOption"] = jOption;
      Threads.StartThread("Post", jParams);
    }

    /// <summary>
    /// Empty, so the server's reply is ignored.
    /// </summary>
    public static void LogClient_Result(JObject jResult) {
    }

    /// <summary>
    /// Empty, so a timed-out log is not sent again.
    /// </summary>
    public static void LogClient_Timeout() {
    }

    public static void LogPage(string sPageId) {
      JObject jParams = new JObject();
      jParams["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/logs/page";
      jParams["sCallback"] = "Logs.LogPage";
      JObject jOption = new JObject();
      JObject rs = new JObject();
      This.FillRecordset(rs);
      rs["sPageId"] = sPageId;
      jOption["rs"] = rs;
      jParams["jOption"] = jOption;
      Threads.StartThread("Post", jParams);
    }

    public static void LogPage_Result(JObject jResult) {
    }

    public static void LogPage_Timeout() {
    }

    public static void LogOperation(string sOperation, string sOperationNote) {
      JObject jParams = new JObject();
      jParams["sUrl"] = Settings.jSettings["jServers"]["sBase"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/logs/operation";
      jParams["sCallback"] = "Logs.LogOperation";
      JObject jOption = new JObject();
      JObject rs = new JObject();
      This.FillRecordset(rs);
      rs["sOperation"] = sOperation;
      rs["sOperationNote"] = sOperationNote;
      jOption["rs"] = rs;
      jParams["jOption"] = jOption;
      Threads.StartThread("Post", jParams);
    }

    public static void LogOperation_Result(JObject jResult) {
    }

    public static void LogOperation_Timeout() {
    }

    public static void LogAudio(string sAudioId) {
      JObject jParams = new JObject();
      // Audio plays go to the sTorsaTra server, while the other logs go to sBase.
      jParams["sUrl"] = Settings.jSettings["jServers"]["sTorsaTra"] + "/" + Settings.jSettings["jVersions"]["sApi"] + "/logs/audio";
      jParams["sCallback"] = "Logs.LogAudio";
      JObject jOption = new JObject();
      JObject rs = new JObject();
      This.FillRecordset(rs);
      rs["sAudioId"] = sAudioId;
      jOption["rs"] = rs;
      jParams["jOption"] = jOption;
      Threads.StartThread("Post", jParams);
    }

    public static void LogAudio_Result(JObject jResult) {
    }

    public static void LogAudio_Timeout() {
    }
  }
}
