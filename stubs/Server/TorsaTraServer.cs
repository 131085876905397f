// Part of the stand-in for the app's web services: the sTorsaTra server (song search, playlists, audio logs).
using Newtonsoft.Json.Linq;
using static ServerStandIn.Program;

namespace ServerStandIn;

public static class TorsaTraServer
{
    static readonly string[] aSearchFields = { "sTitle", "sSinger", "sLyricist", "sComposer", "iYear", "sNote" };

    public static void Map(WebApplication app)
    {
        var aCatalogue = ReadArray("Seed", "catalogue.json");
        var jGalvetroSeed = ReadObject("Seed", "galvetro.json");
        var jGalvetro = new JObject { ["sId"] = jGalvetroSeed["sId"].DeepClone(), ["aAudios"] = new JArray() };
        foreach (var jAudioId in jGalvetroSeed["aAudioIds"])
        {
            var jAudio = FindAudio(aCatalogue, (string)jAudioId)
                ?? throw new InvalidDataException("galvetro.json names a song that is not in catalogue.json: " + jAudioId);
            ((JArray)jGalvetro["aAudios"]).Add(jAudio.DeepClone());
        }

        Post(app, "/torsatra/v1/logs/audio", (route, jOption) => BaseServer.AddLog("audio", jOption));

        // A song matches when every non-empty keyword is part of one of its fields, ignoring case.
        Post(app, "/torsatra/v1/audios/search", (route, jOption) =>
        {
            var aKeywords = (jOption["aKeywords"] as JArray ?? new JArray())
                .Select(k => k.ToString()).Where(k => k != "").ToList();
            var aAudios = new JArray();
            foreach (var jAudio in aCatalogue)
            {
                if (aKeywords.All(k => aSearchFields.Any(f => jAudio[f].ToString().Contains(k, StringComparison.OrdinalIgnoreCase))))
                {
                    aAudios.Add(jAudio.DeepClone());
                }
            }
            var jReply = Yes();
            jReply["aAudios"] = aAudios;
            return jReply;
        });

        Post(app, "/torsatra/v1/playlists/galvetro", (route, jOption) =>
        {
            var jReply = Yes();
            jReply["jCloudPlaylist"] = jGalvetro.DeepClone();
            return jReply;
        });

        Post(app, "/torsatra/v1/playlists/my", (route, jOption) =>
        {
            var jError = FindMyPlaylist(jOption, out string sPlaylistTraceId, out var aVersions);
            return jError ?? MyPlaylistReply(sPlaylistTraceId, aVersions);
        });

        Post(app, "/torsatra/v1/playlists/my-historical", (route, jOption) =>
        {
            var jError = FindMyPlaylist(jOption, out string sPlaylistTraceId, out var aVersions);
            if (jError != null)
            {
                return jError;
            }
            var jReply = Yes();
            jReply["aPlaylists"] = History(aVersions);
            return jReply;
        });

        Post(app, "/torsatra/v1/playlists/add-to", (route, jOption) =>
        {
            var jError = FindMyPlaylist(jOption, out string sPlaylistTraceId, out var aVersions);
            if (jError != null)
            {
                return jError;
            }
            var jAudio = FindAudio(aCatalogue, (string)jOption["sAudioId"]);
            if (jAudio == null)
            {
                return No("AudioNotFound", "There is no song with this sAudioId.");
            }
            var jEntry = (JObject)jAudio.DeepClone();
            jEntry["sId"] = NewId();
            var aAudios = NewestAudios(aVersions);
            aAudios.Add(jEntry);
            AddVersion(jOption, sPlaylistTraceId, aVersions, aAudios);
            return MyPlaylistReply(sPlaylistTraceId, aVersions);
        });

        Post(app, "/torsatra/v1/playlists/delete-from", (route, jOption) =>
        {
            var jError = FindMyPlaylist(jOption, out string sPlaylistTraceId, out var aVersions);
            if (jError != null)
            {
                return jError;
            }
            var aAudios = NewestAudios(aVersions);
            var jEntry = aAudios.FirstOrDefault(a => (string)a["sId"] == (string)jOption["sId"]);
            if (jEntry == null)
            {
                return No("EntryNotFound", "My playlist has no entry with this sId.");
            }
            jEntry.Remove();
            AddVersion(jOption, sPlaylistTraceId, aVersions, aAudios);
            return MyPlaylistReply(sPlaylistTraceId, aVersions);
        });

        // The chosen version's songs become a new, newest version.
        Post(app, "/torsatra/v1/playlists/replace", (route, jOption) =>
        {
            var jError = FindMyPlaylist(jOption, out string sPlaylistTraceId, out var aVersions);
            if (jError != null)
            {
                return jError;
            }
            var oVersion = aVersions.Find(v => v.sId == (string)jOption["sId"]);
            if (oVersion == null)
            {
                return No("PlaylistNotFound", "My playlist has no version with this sId.");
            }
            AddVersion(jOption, sPlaylistTraceId, aVersions, (JArray)oVersion.aAudios.DeepClone());
            var jReply = MyPlaylistReply(sPlaylistTraceId, aVersions);
            jReply["aPlaylists"] = History(aVersions);
            return jReply;
        });
    }

    static JObject FindAudio(JArray aCatalogue, string sAudioId)
    {
        return (JObject)aCatalogue.FirstOrDefault(a => (string)a["sAudioId"] == sAudioId);
    }

    /// <summary>
    /// A member's playlist is found by rs.cookie_sTraceId, a tourist's by sPlaylistTraceId (a new
    /// id when it is empty). Returns an error reply, or null with the versions (maybe none yet).
    /// </summary>
    static JObject FindMyPlaylist(JObject jOption, out string sPlaylistTraceId, out List<Playlist> aVersions)
    {
        aVersions = null;
        if ((bool?)jOption["bIsResident"] == true)
        {
            string sTraceId = (string)Rs(jOption)["cookie_sTraceId"];
            var oMember = Store.Members.Find(m => m.sTraceId == sTraceId);
            if (oMember == null)
            {
                sPlaylistTraceId = null;
                return No("ResidentNotFound", "No member has this trace id; please log on again.");
            }
            sPlaylistTraceId = oMember.sPlaylistTraceId;
        }
        else
        {
            sPlaylistTraceId = (string)jOption["sPlaylistTraceId"];
            if (string.IsNullOrEmpty(sPlaylistTraceId))
            {
                sPlaylistTraceId = NewId();
            }
        }
        if (!Store.Playlists.TryGetValue(sPlaylistTraceId, out aVersions))
        {
            aVersions = new List<Playlist>();
        }
        return null;
    }

    /// <summary>A copy of the newest version's entries, or an empty list.</summary>
    static JArray NewestAudios(List<Playlist> aVersions)
    {
        return aVersions.Count == 0 ? new JArray() : (JArray)aVersions[^1].aAudios.DeepClone();
    }

    static void AddVersion(JObject jOption, string sPlaylistTraceId, List<Playlist> aVersions, JArray aAudios)
    {
        var rs = Rs(jOption);
        aVersions.Add(new Playlist
        {
            sId = NewId(),
            tClientTime = (string)rs["tClientTime"] ?? "",
            sDevice = (string)rs["sDevice"] ?? "",
            sPlatform = (string)rs["sPlatform"] ?? "",
            aAudios = aAudios,
        });
        Store.Playlists[sPlaylistTraceId] = aVersions;
    }

    static JObject MyPlaylistReply(string sPlaylistTraceId, List<Playlist> aVersions)
    {
        var jReply = Yes();
        jReply["sPlaylistTraceId"] = sPlaylistTraceId;
        jReply["jCloudPlaylist"] = new JObject
        {
            ["sId"] = aVersions.Count == 0 ? "" : aVersions[^1].sId,
            ["aAudios"] = NewestAudios(aVersions),
        };
        return jReply;
    }

    /// <summary>Every version, newest first.</summary>
    static JArray History(List<Playlist> aVersions)
    {
        var aPlaylists = new JArray();
        for (int i = aVersions.Count - 1; i >= 0; i--)
        {
            aPlaylists.Add(new JObject
            {
                ["sId"] = aVersions[i].sId,
                ["tClientTime"] = aVersions[i].tClientTime,
                ["sDevice"] = aVersions[i].sDevice,
                ["sPlatform"] = aVersions[i].sPlatform,
                ["iAudioCount"] = aVersions[i].aAudios.Count,
            });
        }
        return aPlaylists;
    }
}
