using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace UWPHelper
{
    /// <summary>
    /// Start mode, first sign-in, and applying applications' settings. Built inside UWPInterface's
    /// constructor, so the constructor must not call UWPInterface.GetInstance(); the methods may.
    /// </summary>
    public class CommonSetting
    {
        /// <summary>
        /// True while the first-sign-in marker file is absent.
        /// </summary>
        public bool _isFirstSignin;
        private bool _appsInBeingProcessed;
        private readonly List<string> _resultMsgs = new List<string>();

        public CommonSetting()
        {
            _isFirstSignin = !File.Exists(Constance.FIRSTSIGNIN_FILE);
        }

        /// <summary>
        /// Ends the first sign-in by writing its marker file.
        /// </summary>
        public void FirstSigninProcess(bool manualFlag = false)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Constance.FIRSTSIGNIN_FILE));
                using (File.Create(Constance.FIRSTSIGNIN_FILE)) { }
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in FirstSigninProcess\t" + ex.ToString(), "FirstSigninProcess");
            }
            _isFirstSignin = false;
            LogFile.WriteLog("manualFlag:" + manualFlag, "FirstSigninProcess");
        }

        public bool IsAppStartFromRegRun()
        {
            return Environment.GetCommandLineArgs().Contains(Constance.REGRUN_OPTION);
        }

        public bool IsUIMode()
        {
            return !Environment.GetCommandLineArgs().Contains(Constance.SILENT_OPTION);
        }

        /// <summary>
        /// The stored option counts only on a start from the Run key.
        /// </summary>
        public bool ShowCheckbox()
        {
            return IsAppStartFromRegRun() && UWPInterface.GetInstance().GetShowCheckbox();
        }

        public void SetAppsInBeingProcessed(bool value)
        {
            _appsInBeingProcessed = value;
        }

        public bool IsAppsInBeingProcessed()
        {
            return _appsInBeingProcessed;
        }

        public string GetResultMsg()
        {
            lock (_resultMsgs)
            {
                return string.Join(Environment.NewLine, _resultMsgs);
            }
        }

        public void ClearResultMsg()
        {
            lock (_resultMsgs)
            {
                _resultMsgs.Clear();
            }
        }

        public void ShowForeground()
        {
            Win32API.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
        }

        /// <summary>
        /// False when no category has that title.
        /// </summary>
        public bool IsAllAppConfigured(string category)
        {
            Category current = UWPInterface.GetInstance().GetDataHolder().ConfigureFileData.CategoryList
                                           .FirstOrDefault(item => item.Title == category);
            return current != null && current.Applications.All(application => application.SettingStatus);
        }

        /// <summary>
        /// Applies the setting of the application whose title is value on a background task, then
        /// hands the title and the result message to callback. No such application throws.
        /// </summary>
        public void set(string value, Action<string, string> callback)
        {
            Appliction application = UWPInterface.GetInstance().GetDataHolder().ConfigureFileData.CategoryList
                                                 .SelectMany(category => category.Applications)
                                                 .First(item => item.ApplictionData.Title == value);
            Task.Run(() =>
            {
                string result = Apply(application);
                lock (_resultMsgs)
                {
                    _resultMsgs.Add(result);
                }
                callback(value, result);
            });
        }

        /// <summary>
        /// Runs the setting processes in order, waits Runwait milliseconds and then for the
        /// application's own processes to end, and reads the setting status back.
        /// </summary>
        private string Apply(Appliction application)
        {
            SetData setData = application.ApplictionData.SetDatas;
            if (setData.FilePathList.Any(path => !File.Exists(path)))
            {
                return setData.preseterrmsg_content;
            }
            try
            {
                foreach (ProcessInfo info in setData.ProcessFileName)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo(info.FileName, info.Command);
                    if (IsTrue(application.runas))
                    {
                        startInfo.Verb = "runas";
                    }
                    using (Process process = Process.Start(startInfo))
                    {
                        if (IsTrue(application.waitforexit))
                        {
                            process?.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in set\t" + ex.ToString(), "set");
                return setData.failedmsg;
            }
            Thread.Sleep(TimeSpan.FromMilliseconds(application.Runwait));
            while (!SoftWareCFGFactory.GetProcessStatus(application.ApplictionData.AppDatas))
            {
                Thread.Sleep(100);
            }
            application.SettingStatus = SoftWareCFGFactory.GetSettingStatus(application.ApplictionData.AppDatas);
            return application.SettingStatus ? setData.Message : setData.failedmsg;
        }

        private static bool IsTrue(string value)
        {
            return bool.TryParse(value, out bool result) && result;
        }
    }
}
