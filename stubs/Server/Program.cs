// Part of the stand-in for the app's web services: starts one server that answers for sBase, sTorsaTra and sFile.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn;

public class Program
{
    public static void Main(string[] args)
    {
        Build(args).Run();
    }

    /// <summary>
    /// Builds the server with its seed loaded and the store emptied; it listens on
    /// http://127.0.0.1:38017 unless --urls says otherwise.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls("http://127.0.0.1:38017");
        }
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var app = builder.Build();
        Store.Clear();
        BaseServer.Map(app);
        TorsaTraServer.Map(app);
        FileServer.Map(app);
        return app;
    }

    /// <summary>
    /// Maps a POST whose form field jOption (missing means {}) is handed to handle with the route
    /// values; the reply is always HTTP 200 with a JSON object.
    /// </summary>
    public static void Post(WebApplication app, string pattern, Func<RouteValueDictionary, JObject, JObject> handle)
    {
        app.MapPost(pattern, async (HttpRequest request) =>
        {
            JObject reply;
            try
            {
                var jOption = new JObject();
                if (request.HasFormContentType)
                {
                    string sOption = (await request.ReadFormAsync())["jOption"];
                    if (!string.IsNullOrEmpty(sOption))
                    {
                        jOption = JObject.Parse(sOption);
                    }
                }
                lock (Store.Lock)
                {
                    reply = handle(request.RouteValues, jOption);
                }
            }
            catch (JsonReaderException)
            {
                reply = No("WrongOption", "The form field jOption is not a JSON object.");
            }
            return Results.Content(reply.ToString(Formatting.None), "application/json; charset=utf-8");
        });
    }

    public static JObject Yes()
    {
        return new JObject { ["sStatus"] = "Yes" };
    }

    public static JObject No(string sStatus, string sStatusDescription)
    {
        return new JObject { ["sStatus"] = sStatus, ["sStatusDescription"] = sStatusDescription };
    }

    /// <summary>jOption.rs, or an empty object when it is missing.</summary>
    public static JObject Rs(JObject jOption)
    {
        return jOption["rs"] as JObject ?? new JObject();
    }

    public static string NewId()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>Reads a JSON file (comments allowed) from the server's output folder.</summary>
    public static JObject ReadObject(params string[] path)
    {
        return JObject.Parse(File.ReadAllText(OutputPath(path)));
    }

    public static JArray ReadArray(params string[] path)
    {
        return JArray.Parse(File.ReadAllText(OutputPath(path)));
    }

    public static string OutputPath(params string[] path)
    {
        return Path.Combine(AppContext.BaseDirectory, Path.Combine(path));
    }
}
