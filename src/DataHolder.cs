using System.IO;

namespace UWPHelper
{
    /// <summary>
    /// Holds the loaded function lists and the factory that reads and saves them.
    /// </summary>
    public class DataHolder
    {
        public SoftWareCFGFactory configFac = new SoftWareCFGFactory();
        public FunctionInfo ConfigureFileData = new FunctionInfo();

        /// <summary>
        /// Loads the user and all-user function lists, then the installer list. The user folder is
        /// created first, since a missing or broken user list is replaced by a copy inside it.
        /// </summary>
        public void Initial()
        {
            Constance constant = UWPInterface.GetInstance().constant;
            Directory.CreateDirectory(Path.GetDirectoryName(constant.UserFunctionListPath));
            ConfigureFileData = configFac.GetFunctionInfo(constant.UserFunctionListPath, constant.AllUserFunctionListPath);
            if (!APInstall.Instance.Init())
            {
                LogFile.WriteLog("APInstall.Init failed", "Initial");
            }
        }
    }
}
