// Part of the stand-in for the app's web services: what the server keeps in memory while it runs.
using Newtonsoft.Json.Linq;

namespace ServerStandIn;

/// <summary>
/// Everything the server received or created since Build. Lock on <see cref="Lock"/> while
/// reading it during requests; the server holds that lock while it changes anything here.
/// </summary>
public static class Store
{
    public static readonly object Lock = new object();

    public static readonly List<LogRecord> Logs = new List<LogRecord>();

    public static readonly List<Member> Members = new List<Member>();

    /// <summary>Versions of "my playlist" by sPlaylistTraceId, oldest first; the last one is
    /// the current "my playlist".</summary>
    public static readonly Dictionary<string, List<Playlist>> Playlists = new Dictionary<string, List<Playlist>>();

    public static readonly List<FileRequest> FileRequests = new List<FileRequest>();

    public static int FilesInFlight;

    public static int MaxFilesInFlight;

    public static void Clear()
    {
        lock (Lock)
        {
            Logs.Clear();
            Members.Clear();
            Playlists.Clear();
            FileRequests.Clear();
            FilesInFlight = 0;
            MaxFilesInFlight = 0;
        }
    }
}

/// <summary>A log post: Kind is "client", "page", "operation" or "audio"; Rs is jOption.rs.</summary>
public class LogRecord
{
    public string Kind;
    public JObject Rs;
}

public class Member
{
    public string sEmail;
    public string sPassword;
    public string sNickname;
    public string sStatus;
    public string sTraceId;
    public string sPlaylistTraceId;
}

/// <summary>One version of a "my playlist"; each entry of aAudios is a song plus its own sId.</summary>
public class Playlist
{
    public string sId;
    public string tClientTime;
    public string sDevice;
    public string sPlatform;
    public JArray aAudios;
}

/// <summary>A GET under sFile: Path is the part after sFile (the song's sServerPath), Range is the
/// Range header or null, Start and End are UTC times.</summary>
public class FileRequest
{
    public string Path;
    public string Range;
    public DateTime Start;
    public DateTime End;
}
