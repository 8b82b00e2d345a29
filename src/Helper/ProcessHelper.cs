/*
 * One shared instance wraps Process.GetProcessesByName: FindProcess tells whether any match is
 * running, and CloseProcess kills each match and logs each outcome to LogFile.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace UWPHelper.Helper
{
    /// <summary>
    /// Finds and ends processes by name (without ".exe").
    /// </summary>
    public class ProcessHelper
    {
        private static ProcessHelper _instance = null;
        private static readonly object SynObject = new object();
        public static ProcessHelper Instance
        {
            get
            {
                // Checked again inside the lock, so two threads arriving together still build only
                // one instance.
                if (_instance == null)
                {
                    lock (SynObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new ProcessHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        public Process FindProcess(string name)
        {
            // Returns null when nothing matches, and the first process the system lists when
            // several match; BookmarkSyncHelper only tests the result against null.
            return Process.GetProcessesByName(name).FirstOrDefault();
        }

        public void CloseProcess(string name)
        {
            foreach (Process process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                    LogFile.WriteLog($"Closed {name} ({process.Id})", "CloseProcess");
                }
                catch (Exception ex)
                {
                    LogFile.WriteLog("Exception in CloseProcess\t" + ex.ToString(), "CloseProcess");
                }
            }
        }
    }
}
