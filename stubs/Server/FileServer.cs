// Part of the stand-in for the app's web services: the sFile server (song and click downloads, with byte ranges).
using Microsoft.AspNetCore.StaticFiles;

namespace ServerStandIn;

public static class FileServer
{
    public static void Map(WebApplication app)
    {
        string sRoot = Path.GetFullPath(Program.OutputPath("Seed", "Files"));
        var oContentTypes = new FileExtensionContentTypeProvider();

        // GET /files + sServerPath: 206 with just the part a Range header asks for, 200 with the
        // whole file without one, 404 for a file that is not in Seed/Files.
        app.MapGet("/files/{**sPath}", async (HttpContext context, string sPath) =>
        {
            var oRequest = new FileRequest
            {
                Path = "/" + sPath,
                Range = context.Request.Headers.Range.Count == 0 ? null : context.Request.Headers.Range.ToString(),
                Start = DateTime.UtcNow,
            };
            lock (Store.Lock)
            {
                Store.FilesInFlight++;
                Store.MaxFilesInFlight = Math.Max(Store.MaxFilesInFlight, Store.FilesInFlight);
            }
            try
            {
                string sFile = Path.GetFullPath(Path.Combine(sRoot, sPath ?? ""));
                if (!sFile.StartsWith(sRoot + Path.DirectorySeparatorChar) || !File.Exists(sFile))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                if (!oContentTypes.TryGetContentType(sFile, out string sContentType))
                {
                    sContentType = "application/octet-stream";
                }
                await Results.File(sFile, sContentType, enableRangeProcessing: true).ExecuteAsync(context);
            }
            finally
            {
                oRequest.End = DateTime.UtcNow;
                lock (Store.Lock)
                {
                    Store.FilesInFlight--;
                    Store.FileRequests.Add(oRequest);
                }
            }
        });
    }
}
