/*
 * Serves as the single entry point to the program's settings and helpers: most public methods
 * forward to a DataHolder, a CommonSetting or a helper singleton, and three methods serialize data
 * to XML strings. Creating the singleton also deletes an unreadable per-user config file and
 * queues hooks on the main window through the WPF dispatcher: a Closing handler, a ContentRendered
 * handler and a window-procedure hook. When the hook receives WM_DISABLE_WINDOW, it disables all
 * windows, swallows hit-test messages and starts a timer. Once the process named by
 * BOOKMARKSYNC_PROCESSNAME is no longer found, the timer's tick re-enables the windows. Closing
 * the main window stops the timer and asks ProcessHelper to close that process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Configuration;
using System.Windows.Interop;
using UWPHelper.Helper;
using System.Diagnostics;
using System.Windows.Threading;

namespace UWPHelper
{
    public class UWPInterface
    {
        /// <summary>
        /// WM_NCHITTEST is the Win32 hit-test message sent for mouse positions; WM_DISABLE_WINDOW
        /// is the message number the hook treats as the request to lock the window.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_DISABLE_WINDOW = 0x0401;

        /// <summary>
        /// volatile makes the outer null check in GetInstance see a fully published instance.
        /// </summary>
        private static volatile UWPInterface _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// The two Initial calls only queue work on the dispatcher, so
        /// Application.Current.MainWindow must exist by the time that work runs, or no hooks are
        /// attached.
        /// </summary>
        private UWPInterface()
        {
            dataHolder = new DataHolder();
            commonSetting = new CommonSetting();
            constant = new Constance();
            InitialWindowClosingEvent();
            InitialHookWindowProc();
        }
        public static UWPInterface GetInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new UWPInterface();
                        // Runs once, inside the lock, right after the first instance is created.
                        DeleteInvalidUserconfig();
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// Opening the per-user configuration makes the configuration system read the file, and
        /// XDocument.Load then parses it as XML; a failure in either step leads to deletion.
        /// </summary>
        private static void DeleteInvalidUserconfig()
        {
            string userConfig = "";
            try
            {
                userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                XDocument.Load(userConfig);
            }
            catch (Exception ex)
            {
                // When opening fails, the exception names the per-user file that could not be read.
                if (ex is ConfigurationErrorsException configEx && Path.GetFileName(configEx.Filename) == "user.config") userConfig = configEx.Filename;
                // If opening threw any other exception, userConfig is still empty, File.Exists
                // returns false and nothing is deleted; if only XDocument.Load threw, the path
                // came from the successful open.
                if(File.Exists(userConfig)) File.Delete(userConfig);
            }
        }
        private void InitialWindowClosingEvent()
        {
            LogFile.WriteLog("InitialWindowClosingEvent", "InitialWindowClosingEvent");
            var appInstance = Application.Current;
            if (appInstance == null) return;
            // Subscription is deferred until the dispatcher runs this action, so MainWindow may be
            // set by then even if it was null during construction.
            appInstance.Dispatcher.BeginInvoke(new Action(() =>
            {
                var mainWindow = appInstance.MainWindow;
                if (mainWindow == null) return;
                mainWindow.Closing += MainWindow_Closing;
                mainWindow.ContentRendered += MainWindow_ContentRendered;
            }));
        }
        /// <summary>
        /// Runs when the main window's content is first rendered, which starts the Edge tab process
        /// only after the UI is visible.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            EdgeTabOpenHelper.Instance.StartEdgeTabOpenProcess();
        }
        private void InitialHookWindowProc()
        {
            LogFile.WriteLog("InitialHookWindowProc", "InitialHookWindowProc");
            var appInstance = Application.Current;
            if (appInstance == null) return;
            appInstance.Dispatcher.BeginInvoke(new Action(() =>
            {
                var mainWindow = appInstance.MainWindow;
                if (mainWindow == null) return;
                // Handle is zero until the window's native source exists; in that case the hook is
                // skipped and WM_DISABLE_WINDOW is never seen.
                var handle = new WindowInteropHelper(mainWindow).Handle;
                if (handle == IntPtr.Zero) return;
                HwndSource source = HwndSource.FromHwnd(handle);
                source.AddHook(new HwndSourceHook(WindowProc));
            }));
        }
        /// <summary>
        /// Runs on the UI thread for every message to the main window and returns zero in every
        /// case; only the handled flag decides whether WPF keeps processing the message.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_DISABLE_WINDOW:
                    LogFile.WriteLog("WindowProc disableWindow");
                    // The flag is set before the timer starts, so hit tests are blocked at once; a
                    // repeated WM_DISABLE_WINDOW restarts the check with a fresh timer.
                    _disableWindow = true;
                    DisableWindow();
                    EnableWindowCheck();
                    break;
                // block mouse hit testing while the window is locked
                case WM_NCHITTEST:
                    if (_disableWindow)
                    {
                        LogFile.WriteLog("WindowProc disableWindow filter message");
                        // Marking the hit test handled ends processing with the zero result below,
                        // so mouse input does not reach the window while it is locked.
                        handled = true;
                    }
                    break;
            }
            return IntPtr.Zero;
        }
        private void DisableWindow()
        {
            LogFile.WriteLog("DisableWindow");
            Helper.MainWindowHelper.Instance.IsEnableWindow(false);
        }
        private void EnableWindowCheck()
        {
            LogFile.WriteLog("EnableWindowCheck");
            // Stopping the old timer before replacing it keeps only one check ticking when the
            // message arrives more than once.
            _enableWindowCheckTimer?.Stop();
            _enableWindowCheckTimer = new DispatcherTimer();
            _enableWindowCheckTimer.Tick += _enableWindowCheckTimer_Tick;
            _enableWindowCheckTimer.Interval = TimeSpan.FromSeconds(Constance.BOOKMARKSYNC_PROCESSNAME_CHECK_INTERVAL_TIME);
            _enableWindowCheckTimer.Start();
        }
        /// <summary>
        /// While the process is still found, a tick changes nothing; once FindProcess returns null,
        /// the flag is cleared, the timer is stopped and dropped, and all windows are re-enabled
        /// through the dispatcher.
        /// </summary>
        private void _enableWindowCheckTimer_Tick(object sender, EventArgs e)
        {
            Process process = ProcessHelper.Instance.FindProcess(Constance.BOOKMARKSYNC_PROCESSNAME);
            if (process == null)
            {
                LogFile.WriteLog("_enableWindowCheckTimer_Tick bms process exit.");
                _disableWindow = false;

                _enableWindowCheckTimer?.Stop();
                _enableWindowCheckTimer = null;

                Helper.MainWindowHelper.Instance.IsEnableWindow(true);
            }
        }
        /// <summary>
        /// Stopping the timer first means no re-enable tick runs during shutdown.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _enableWindowCheckTimer?.Stop();
            ProcessHelper.Instance.CloseProcess(Constance.BOOKMARKSYNC_PROCESSNAME);
        }
        public DataHolder GetDataHolder()
        {
            return this.dataHolder;
        }
        public CommonSetting GetCommonSetting()
        {
            return this.commonSetting;
        }
        public bool GetTopPageBtnClick()
        {
            return dataHolder.configFac.TopPageBtnClick;
        }
        public void SetTopPageBtnClick(bool value)
        {
            dataHolder.configFac.TopPageBtnClick = value;
        }
        /// <summary>
        /// Besides returning the CommonSetting result, this passes the result to EdgeTabOpenHelper,
        /// so a call has a side effect.
        /// </summary>
        public bool IsAllAppConfigured(string category)
        {
            var ret = commonSetting.IsAllAppConfigured(category);
            EdgeTabOpenHelper.Instance.StartIfAllAppConfigured(ret);
            return ret;
        }
        public bool GetShowCheckbox()
        {
            return dataHolder.configFac.ShowCheckbox;
        }
        public void SetShowCheckbox(bool value)
        {
            dataHolder.configFac.ShowCheckbox = value;
        }
        public bool ShowCheckbox()
        {
            return commonSetting.ShowCheckbox();
        }
        public bool GetAutoStartCheckbox()
        {
            return dataHolder.configFac.AutoStartCheckbox;
        }
        public void SetAutoStartCheckbox(bool value)
        {
            dataHolder.configFac.AutoStartCheckbox = value;
        }
        public void SetAppsInBeingProcessed(bool value)
        {
            commonSetting.SetAppsInBeingProcessed(value);
        }
        public string GetResultMsg()
        {
            return commonSetting.GetResultMsg();
        }
        public bool IsUIMode()
        {
            return commonSetting.IsUIMode();
        }
        /// <summary>
        /// Initial runs before the checks below, and the Edge tab setup and sync run only when
        /// IsAppStartFromRegRun or IsFirstSignin is true.
        /// </summary>
        public void InitialDataHolder()
        {
            dataHolder.Initial();

            //Edge Tab Setting モード開始チェック
            //ブックマーク同期チェック
            if (IsAppStartFromRegRun() || IsFirstSignin())
            {
                EdgeTabOpenHelper.Instance.SetEdgeTabOpenSettingItem();
                BookmarkSyncHelper.Instance.Sync();
            }
        }

        public void ShowForeground()
        {
            commonSetting.ShowForeground();
        }
        public bool IsAppsInBeingProcessed()
        {
            return commonSetting.IsAppsInBeingProcessed();
        }
        /// <summary>
        /// The top-most helper runs only if commonSetting.set returns normally; an exception from
        /// either call is caught and dropped, so the caller gets no error.
        /// </summary>
        public void Set(string value, Action<string, string> callback)
        {
            try
            {
                commonSetting.set(value, callback);
                VirusBasterHelper.Instance.ShowTopMostAsync(value);
            }
            catch
            {
            }
        }
        public double GetDpiRatio()
        {
            return DpiHelper.GetDpiRatio();
        }
        public void ClearResultMsg()
        {
            commonSetting.ClearResultMsg();
        }
        /// <summary>
        /// A serializer for List&lt;Category&gt; is built on each call, and null is returned if
        /// serialization throws.
        /// </summary>
        public string GetCategoryList()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(List<Category>));
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, dataHolder.ConfigureFileData.CategoryList);
                    return writer.ToString();
                }
            }
            catch
            {
                return null;
            }
        }
        public string GetAPInstallApList()
        {
            try
            {
                // The key type is Int64, so the XML holds the numeric application ids together
                // with their DBAppInfo values.
                var serializer = new XmlSerializer(typeof(SerializableDictionary<Int64, DBAppInfo>));
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, APInstall.Instance.appList);
                    return writer.ToString();
                }
            }
            catch
            {
                return null;
            }
        }
        public bool IsAppStartFromRegRun()
        {
            return commonSetting.IsAppStartFromRegRun();
        }
        public bool IsFirstSignin()
        {
            return commonSetting._isFirstSignin;
        }
        public void FirstSigninProcess(bool manualFlag = false)
        {
            commonSetting.FirstSigninProcess(manualFlag);
        }
        public string GetConstant()
        {
            try
            {
                // Serializes the public members of the shared Constance instance so callers can
                // read constant values as XML.
                var serializer = new XmlSerializer(typeof(Constance));
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, this.constant);
                    return writer.ToString();
                }
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// Returns the numeric value of ITEM._APINST, 3, for callers that need it as a plain int.
        /// </summary>
        public int GetAPINSTIndex()
        {
            return (int)ITEM._APINST;
        }

        private DataHolder dataHolder;
        private CommonSetting commonSetting;
        /// <summary>
        /// Public field, read directly by VirusBasterHelper to get its title and process-window
        /// name.
        /// </summary>
        public Constance constant;
        private System.Windows.Threading.DispatcherTimer _enableWindowCheckTimer;
        /// <summary>
        /// Read by WindowProc on each hit-test message and changed only by WindowProc and the timer
        /// tick, both of which run on the UI thread.
        /// </summary>
        private bool _disableWindow;

    }
    /// <summary>
    /// Numbering starts at 1, so default(ITEM), which is 0, matches no member.
    /// </summary>
    public enum ITEM
    {
        _APNAVI = 1,
        _IBCONNECT = 2,
        _APINST = 3,
        _LAVIEUPDATE = 4,
        _VIRUSBUSTER = 5,
        _121WARE = 6,
        _IE = 7,
        _LAVIEVOICE = 8,
        _BOOKMARKSYNC = 9,
        _PHOTOPLAN = 10,
        _AISETTING = 11,
        _LAVIESETTING = 12,
        _YOUCAM9 = 13,
    };
}
