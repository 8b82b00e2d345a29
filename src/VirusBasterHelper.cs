/*
 * Brings a window to the foreground by polling. When ShowTopMostAsync receives the title held in
 * VirusBasterTitle, a task scans all processes every 100 ms for one whose main-window title equals
 * VirusBasterName, then calls SetForegroundWindow on it. Polling continues until that call
 * succeeds or the shared token is cancelled. Closing the main window calls CancelTask.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;

namespace UWPHelper
{
    public class VirusBasterHelper
    {
        private static VirusBasterHelper _instance;
        /// <summary>
        /// Loops read this field on each pass, not the token they were started with, so replacing
        /// the source changes what running loops check.
        /// </summary>
        private CancellationTokenSource _cancelTask = new CancellationTokenSource();
        public VirusBasterHelper()
        {
        }
        public static VirusBasterHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VirusBasterHelper();
                }
                return _instance;
            }
        }
        public Task MyTask
        {
            get;
            private set;
        }
        /// <summary>
        /// Ignores any title but the configured one. Each accepted call starts a new polling task,
        /// and all tasks share one cancellation source, made anew once it has been cancelled.
        /// </summary>
        public void ShowTopMostAsync(string title)
        {
            if (title != UWPInterface.GetInstance().constant.VirusBasterTitle)
            {
                return;
            }
            InitialWindowClosingEvent();
            if (_cancelTask.IsCancellationRequested) _cancelTask = new CancellationTokenSource();
            // The token passed to the Task constructor only prevents a start that is already
            // cancelled; a running loop stops through IsCancellationRequested.
            MyTask = new Task(ShowTopMostLoop, _cancelTask.Token);
            MyTask.Start();
        }
        private void ShowTopMostLoop()
        {
            // The body is empty because ShowTopMostAction does the work and returns true to stop.
            do
            {
            } while (!ShowTopMostAction());
        }

        private bool ShowTopMostAction()
        {
            if (IsCancellationRequested())
            {
                return true;
            }
            if (ShowVirusBasterTopMost())
            {
                return true;
            }
            Thread.Sleep(100);
            return false;
        }
        private bool IsCancellationRequested()
        {
            try
            {
                if (_cancelTask == null || _cancelTask.Token.IsCancellationRequested)
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }
        public void CancelTask()
        {
            if (MyTask == null)
                return;
            // A task that has already finished is left alone; MyTask is set to null only when a
            // cancel is issued.
            if (MyTask.IsCompleted || MyTask.IsFaulted)
                return;
            _cancelTask?.Cancel();
            MyTask = null;
        }
        private bool ShowVirusBasterTopMost()
        {
            try
            {
                foreach (var process in System.Diagnostics.Process.GetProcesses())
                {
                    if (process.MainWindowTitle == UWPInterface.GetInstance().constant.VirusBasterName)
                    {
                        // The first matching process ends the scan, and its bool result decides
                        // the outcome: false keeps the loop polling, true ends it.
                        return Win32API.SetForegroundWindow(process.MainWindowHandle);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in ShowVirusBasterTopMost\t" + ex.ToString());
            }
            return false;
        }
        private void InitialWindowClosingEvent()
        {
            var appInstance = Application.Current;
            if (appInstance == null) return;
            appInstance.Dispatcher.BeginInvoke(new Action(() =>
            {
                var mainWindow = appInstance.MainWindow;
                if (mainWindow == null) return;
                // Removing the handler before adding it keeps a single subscription, even though
                // every accepted ShowTopMostAsync call runs this.
                mainWindow.Closing -= MainWindow_Closing;
                mainWindow.Closing += MainWindow_Closing;
            }));
        }
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CancelTask();
        }
    }
}
