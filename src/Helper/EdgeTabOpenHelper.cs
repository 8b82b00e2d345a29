using System;
using System.Diagnostics;

namespace UWPHelper.Helper
{
    /// <summary>
    /// Starts the tab-open program once, after it has been marked as due.
    /// </summary>
    public class EdgeTabOpenHelper
    {
        private static EdgeTabOpenHelper _instance = null;
        private static readonly object SynObject = new object();
        private bool _isDue;
        public static EdgeTabOpenHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SynObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new EdgeTabOpenHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        public void SetEdgeTabOpenSettingItem()
        {
            _isDue = true;
        }

        /// <summary>
        /// Does nothing unless marked as due; the mark is cleared before the start, so the
        /// program starts once. A missing file is logged.
        /// </summary>
        public void StartEdgeTabOpenProcess()
        {
            lock (SynObject)
            {
                if (!_isDue) return;
                _isDue = false;
            }
            string file = UWPInterface.GetInstance().constant.DPWorkPath + Constance.EDGETABOPEN_FILENAME;
            try
            {
                Process.Start(file);
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in StartEdgeTabOpenProcess\t" + file + "\t" + ex.ToString(), "StartEdgeTabOpenProcess");
            }
        }

        public void StartIfAllAppConfigured(bool allConfigured)
        {
            if (allConfigured)
            {
                StartEdgeTabOpenProcess();
            }
        }
    }
}
