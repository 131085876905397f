/*
 * Runs the app as a separate dotnet process on TorsaTra.dll from the test's output folder, with
 * its local folder pointed at a fresh temporary directory that prepare may fill first. Standard
 * output is gathered line by line into a shared buffer, which WaitForLine polls for screen lines,
 * while Send feeds lines to standard input. Dispose ends the process and deletes the folder.
 */
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Windows.Storage;

namespace TorsaTra.Tests;

/// <summary>The app as its own process on the terminal host, with an empty local folder of its own.</summary>
sealed class AppProcess : IDisposable
{
    private readonly Process m_oProcess;
    private readonly StringBuilder m_oOutput = new StringBuilder();
    public readonly string sLocalFolder = Path.Combine(Path.GetTempPath(), "torsatra-process-" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts the app; prepare may put files into its local folder first.</summary>
    public AppProcess(Action<string> prepare = null, params (string sName, string sValue)[] aEnvironment)
    {
        Directory.CreateDirectory(sLocalFolder);
        prepare?.Invoke(sLocalFolder);
        var oStart = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TorsaTra.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        // Variables from aEnvironment are set after this one, so a pair with the same name would
        // replace it.
        oStart.Environment[ApplicationData.sFolderVariable] = sLocalFolder;
        foreach (var o in aEnvironment) oStart.Environment[o.sName] = o.sValue;
        m_oProcess = Process.Start(oStart);
        // The handler runs on another thread, hence the lock that Output also takes.
        m_oProcess.OutputDataReceived += (s, e) => { lock (m_oOutput) m_oOutput.AppendLine(e.Data); };
        m_oProcess.BeginOutputReadLine();
    }

    public string Output
    {
        get { lock (m_oOutput) return m_oOutput.ToString(); }
    }

    /// <summary>Waits until a screen shows a line whose text is sText, and gives its number.</summary>
    public int WaitForLine(string sText, int iSeconds = 30)
    {
        var oClock = Stopwatch.StartNew();
        while (oClock.Elapsed.TotalSeconds < iSeconds)
        {
            // A screen line is a padded number, two spaces, then text: "  12  Play" gives 12. The
            // last match wins, so the newest screen counts.
            var oLine = Regex.Matches(Output, @"^ *(\d+)  (.*)$", RegexOptions.Multiline).LastOrDefault(o => o.Groups[2].Value == sText);
            if (oLine != null) return int.Parse(oLine.Groups[1].Value);
            Thread.Sleep(50);
        }
        throw new Xunit.Sdk.XunitException("No line \"" + sText + "\" on the screen:\n" + Output);
    }

    public void Send(string sLine)
    {
        m_oProcess.StandardInput.WriteLine(sLine);
        m_oProcess.StandardInput.Flush();
    }

    public bool WaitForExit() => m_oProcess.WaitForExit(15000);

    public void Dispose()
    {
        // Waiting for the exit before deleting keeps the folder's files from still being held
        // open.
        if (!m_oProcess.HasExited) m_oProcess.Kill(true);
        m_oProcess.WaitForExit();
        Directory.Delete(sLocalFolder, true);
    }
}
