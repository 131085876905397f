using System.Net;
using System.Text;

namespace TorsaTra.Tests;

/// <summary>
/// Listens where the server stand-in does, for the answers that the stand-in never gives; each
/// request is handled on its own task, so a handler may hold it.
/// </summary>
sealed class FakeServer : IDisposable
{
    private readonly HttpListener m_oListener = new HttpListener();

    public FakeServer(Action<HttpListenerContext> handle)
    {
        m_oListener.Prefixes.Add(AppHost.sServerUrl + "/");
        m_oListener.Start();
        Task.Run(async () =>
        {
            while (m_oListener.IsListening)
            {
                HttpListenerContext oContext;
                try { oContext = await m_oListener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => handle(oContext));
            }
        });
    }

    public static void Reply(HttpListenerContext oContext, int iStatus, byte[] aBody)
    {
        oContext.Response.StatusCode = iStatus;
        oContext.Response.OutputStream.Write(aBody);
        oContext.Response.Close();
    }

    /// <summary>A handler that answers every request with the same JSON object.</summary>
    public static Action<HttpListenerContext> Json(string sJson) => o => Reply(o, 200, Encoding.UTF8.GetBytes(sJson));

    public void Dispose()
    {
        m_oListener.Stop();
        m_oListener.Close();
    }
}
