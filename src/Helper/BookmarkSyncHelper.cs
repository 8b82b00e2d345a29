using System;
using System.Diagnostics;

namespace UWPHelper.Helper
{
    /// <summary>
    /// Starts the bookmark sync program, which posts WM_DISABLE_WINDOW to the main window itself.
    /// </summary>
    public class BookmarkSyncHelper
    {
        private static BookmarkSyncHelper _instance = null;
        private static readonly object SynObject = new object();
        public static BookmarkSyncHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SynObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new BookmarkSyncHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Not started again while it runs. A missing file is logged.
        /// </summary>
        public void Sync()
        {
            if (ProcessHelper.Instance.FindProcess(Constance.BOOKMARKSYNC_PROCESSNAME) != null) return;
            string file = UWPInterface.GetInstance().constant.DPWorkPath + Constance.BOOKMARKSYNC_PROCESSNAME + ".exe";
            try
            {
                Process.Start(file);
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in Sync\t" + file + "\t" + ex.ToString(), "Sync");
            }
        }
    }
}
