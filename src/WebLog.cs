using System;
using System.IO;
using System.Web;

/// <summary>
/// Keeps the errors that the pages catch in App_Data/error.log, so they can be read.
/// </summary>
public static class WebLog
{
    public static void writeLog(Exception ex, string source, string user)
    {
        string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + source + " " + user + Environment.NewLine + ex + Environment.NewLine;
        File.AppendAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "error.log"), line);
    }
}
