using System;
using System.IO;

namespace UWPHelper
{
    /// <summary>
    /// Constants of the library. The public instance values are handed to the front end as XML by
    /// UWPInterface.GetConstant; the const and static members are not serialized.
    /// </summary>
    public class Constance
    {
        /// <summary>
        /// Name of the title-bar UserControl in the host's windows.
        /// </summary>
        public const string TITLEBAR_CONTROL_NAME = "TitleBar";
        /// <summary>
        /// Process name, without ".exe", of the bookmark sync program beside the library.
        /// </summary>
        public const string BOOKMARKSYNC_PROCESSNAME = "BookmarkSync";
        /// <summary>
        /// Seconds between checks whether the bookmark sync program still runs.
        /// </summary>
        public const int BOOKMARKSYNC_PROCESSNAME_CHECK_INTERVAL_TIME = 1;
        /// <summary>
        /// File name of the tab-open program beside the library.
        /// </summary>
        public const string EDGETABOPEN_FILENAME = "TabOpen.exe";
        /// <summary>
        /// Command-line switch of a start from the Run key.
        /// </summary>
        public const string REGRUN_OPTION = "/regrun";
        /// <summary>
        /// Command-line switch of a start without UI.
        /// </summary>
        public const string SILENT_OPTION = "/silent";
        /// <summary>
        /// The user's folder, which holds the user function list and the first-sign-in marker.
        /// </summary>
        public static readonly string USER_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SetupTool");
        /// <summary>
        /// Static, since CommonSetting reads it while UWPInterface is still being built.
        /// </summary>
        public static readonly string FIRSTSIGNIN_FILE = Path.Combine(USER_FOLDER, "firstsignin.dat");

        /// <summary>
        /// The library's folder, ending in a separator.
        /// </summary>
        public string DPWorkPath = AppDomain.CurrentDomain.BaseDirectory;
        public string UserFunctionListPath = Path.Combine(USER_FOLDER, "UserFunctionList.xml");
        public string AllUserFunctionListPath = AppDomain.CurrentDomain.BaseDirectory + @"Data\AllUserFunctionList.xml";
        /// <summary>
        /// Title of the security program's entry in the function lists.
        /// </summary>
        public string VirusBasterTitle = "Security";
        /// <summary>
        /// Main window title of the security program.
        /// </summary>
        public string VirusBasterName = "Security";
        /// <summary>
        /// Names of the three option elements in the user function list.
        /// </summary>
        public string AutoStartCheckBoxLabel = "autostart";
        public string TopPageButtonClickLabel = "toppagebuttonclick";
        public string ShowChcekboxLabel = "showcheckbox";
        /// <summary>
        /// A Setupdata file path of this value shows the entry always.
        /// </summary>
        public string ALWAYSSHOW = "ALWAYSSHOW";
    }
}
