using System;
using System.IO;

namespace UWPHelper
{
    /// <summary>
    /// Appends one line a call (time, function name, message) to UWPHelper.log in the temp folder.
    /// Called from catch blocks, so it never throws; the lock keeps lines whole across threads.
    /// </summary>
    public static class LogFile
    {
        private static readonly string LogPath = Path.Combine(Path.GetTempPath(), "UWPHelper.log");
        private static readonly object SynObject = new object();

        public static void WriteLog(string message, string funcName = "")
        {
            try
            {
                lock (SynObject)
                {
                    File.AppendAllText(LogPath, $"{DateTime.Now:yyyy/MM/dd HH:mm:ss.fff}\t{funcName}\t{message}{Environment.NewLine}");
                }
            }
            catch
            {
            }
        }
    }
}
