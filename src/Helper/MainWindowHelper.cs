/*
 * Enables or disables every window of the running WPF application, along with a title-bar control
 * inside each window. The public IsEnableWindow hands the work to the application dispatcher with
 * BeginInvoke, so it returns at once and the change happens later on the UI thread. The private
 * overloads then walk the window collection and set IsEnabled on each window. Instance is a lazily
 * created, lock-guarded singleton.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;
using Application = System.Windows.Application;

namespace UWPHelper.Helper
{
    public class MainWindowHelper
    {
        private static MainWindowHelper _instance = null;
        private static readonly object SynObject = new object();
        public static MainWindowHelper Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops two racing threads from both constructing one.
                if (_instance == null)
                {
                    lock (SynObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new MainWindowHelper();
                        }
                    }
                }
                return _instance;
            }
        }
        public void IsEnableWindow(bool isEnable)
        {
            LogFile.WriteLog($"Try to set Window status to {isEnable}");
            var appInstance = Application.Current;
            // Without a current Application nothing changes, although the log line above has
            // already been written.
            if (appInstance == null) return;
            appInstance.Dispatcher.BeginInvoke(new Action(() =>
            {
                var windowCollection = appInstance.Windows;
                IsEnableWindow(windowCollection, isEnable);
            }));
        }
        private void IsEnableWindow(WindowCollection windowCollection, bool isEnable)
        {
            if (windowCollection == null || windowCollection.Count == 0) return;
            foreach (Window window in windowCollection)
            {
                IsEnableWindow(window, isEnable);
            }
        }
        private void IsEnableWindow(Window subWindow, bool isEnable)
        {
            if (subWindow == null) return;
            subWindow.IsEnabled = isEnable;
            var winEnableStatus = isEnable ? "enable" : "disable";
            LogFile.WriteLog($"subWindow {winEnableStatus}:{subWindow.Name}");
            // The title bar is found by name in the window's name scope and is changed only if it
            // is a UserControl; other windows keep just the window-level change.
            var titleBar = subWindow.FindName(Constance.TITLEBAR_CONTROL_NAME) as UserControl;
            if (titleBar == null) return;
            titleBar.IsEnabled = isEnable;
        }
    }
}
