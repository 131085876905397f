// Part of the stand-in for the app's web services: the sBase server (settings, languages, notifications, logs, members).
using Newtonsoft.Json.Linq;
using static ServerStandIn.Program;

namespace ServerStandIn;

public static class BaseServer
{
    public static void Map(WebApplication app)
    {
        // The app's inbuilt files with the server's changes merged in; their times come from the seed.
        var jSettingsSeed = ReadObject("Seed", "settings.json");
        var jSettings = ReadObject("Inbuilt", "Settings.json.txt");
        jSettings.Merge(jSettingsSeed["jOverrides"], new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
        var jLanguagesSeed = ReadObject("Seed", "languages.json");
        var jLanguages = ReadObject("Inbuilt", "Languages.json.txt");
        jLanguages.Merge(jLanguagesSeed["jOverrides"], new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
        var aNotifications = ReadArray("Seed", "notifications.json");

        string sProject = (string)jSettings["sProject"];
        string sDevice = (string)jSettings["sDevice"];
        string sPlatform = (string)jSettings["sPlatform"];

        Post(app, "/base/v1/settings/{sProject}/{sDevice}/{sPlatform}/{time}", (route, jOption) =>
        {
            if ((string)route["sProject"] != sProject || (string)route["sDevice"] != sDevice || (string)route["sPlatform"] != sPlatform)
            {
                return No("NotFound", "There are no settings for this project, device and platform.");
            }
            return Newer(route, (string)jSettingsSeed["sServerTime"], "jSettings", jSettings);
        });

        Post(app, "/base/v1/languages/{sProject}/{time}", (route, jOption) =>
        {
            if ((string)route["sProject"] != sProject)
            {
                return No("NotFound", "There are no languages for this project.");
            }
            return Newer(route, (string)jLanguagesSeed["sServerTime"], "jLanguages", jLanguages);
        });

        Post(app, "/base/v1/notifications/{sProject}/{sDevice}/{sPlatform}", (route, jOption) =>
        {
            foreach (var jEntry in aNotifications)
            {
                if ((string)jEntry["sProject"] == (string)route["sProject"]
                    && (string)jEntry["sDevice"] == (string)route["sDevice"]
                    && (string)jEntry["sPlatform"] == (string)route["sPlatform"])
                {
                    var jReply = Yes();
                    jReply["a2Notifications"] = jEntry["a2Notifications"].DeepClone();
                    return jReply;
                }
            }
            return No("NoNotifications", "There are no notifications for this project, device and platform.");
        });

        foreach (var sKind in new[] { "client", "page", "operation" })
        {
            Post(app, "/base/v1/logs/" + sKind, (route, jOption) => AddLog(sKind, jOption));
        }

        Post(app, "/base/v1/residents/register", (route, jOption) =>
        {
            var rs = Rs(jOption);
            string sEmail = (string)rs["sEmail"] ?? "";
            if (FindMember(sEmail) != null)
            {
                return No("Registered", "This e-mail address has already been registered.");
            }
            Store.Members.Add(new Member
            {
                sEmail = sEmail,
                sPassword = (string)rs["sPassword"] ?? "",
                sNickname = (string)rs["sNickname"] ?? "",
                sStatus = "Member",
                sTraceId = NewId(),
                sPlaylistTraceId = NewId(),
            });
            return Yes();
        });

        foreach (var sAction in new[] { "log-on", "check" })
        {
            Post(app, "/base/v1/residents/" + sAction, (route, jOption) =>
            {
                var rs = Rs(jOption);
                var oMember = FindMember((string)rs["sEmail"] ?? "");
                if (oMember == null || oMember.sPassword != ((string)rs["sPassword"] ?? ""))
                {
                    return No("EmailOrPasswordError", "The e-mail address or the password is wrong.");
                }
                var jReply = Yes();
                jReply["jResident"] = new JObject
                {
                    ["sEmail"] = oMember.sEmail,
                    ["sPassword"] = oMember.sPassword,
                    ["sNickname"] = oMember.sNickname,
                    ["sStatus"] = oMember.sStatus,
                    ["sTraceId"] = oMember.sTraceId,
                };
                return jReply;
            });
        }
    }

    /// <summary>Sends the document when its time is later than the {time} the app has.</summary>
    static JObject Newer(RouteValueDictionary route, string sServerTime, string sName, JObject jDocument)
    {
        if (!long.TryParse((string)route["time"], out long iTime))
        {
            return No("WrongTime", "The time must be milliseconds since 1970.");
        }
        if (long.Parse(sServerTime) <= iTime)
        {
            return No("NotUpdated", "Nothing has changed since that time.");
        }
        var jReply = Yes();
        jReply["sServerTime"] = sServerTime;
        jReply[sName] = jDocument.DeepClone();
        return jReply;
    }

    public static JObject AddLog(string sKind, JObject jOption)
    {
        Store.Logs.Add(new LogRecord { Kind = sKind, Rs = Rs(jOption) });
        return Yes();
    }

    static Member FindMember(string sEmail)
    {
        return Store.Members.Find(m => string.Equals(m.sEmail, sEmail, StringComparison.OrdinalIgnoreCase));
    }
}
