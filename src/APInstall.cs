/*
 * Keeps a single shared list of applications read from an XML configuration file and reports
 * whether each one is installed and whether its setup package is on disk. Init must run first: it
 * loads the list through ReadApidInConf, which drops entries whose setup file is missing, then
 * writes marker files under the temp folder for the "all installed" and "some package present"
 * states. Installation checks combine an executable-exists test with a lookup of an Uninstall key
 * in HKLM, chosen per entry by its check mode.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using Microsoft.Win32;


namespace UWPHelper
{
    // appinstall部分
    class APInstall// 当前类作用 加载 检查 依赖关系
    {
        /// <summary>
        /// Filled by ReadApidInConf, keyed by apid; other members index it directly, so they expect
        /// Init to have run and the apid to be present.
        /// </summary>
        public SerializableDictionary<Int64, DBAppInfo> appList;
        public static APInstall Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from creating two
                // instances.
                if (_instance == null)
                {
                    lock (SynObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new APInstall();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Relative names until Init prefixes the temp folder path to them.
        /// </summary>
        string AllInstalledTagFile = "nec\\installall.dat";
        string SetupgTagFile = "nec\\setupexist.dat";

        string confname = @"Data\InstallAP.xml";
        APInstall() { }


        /// <summary>
        /// Tries to create the file, and on a missing directory builds every parent folder in turn
        /// and tries again.
        /// </summary>
        private bool CreateFile(string path)
        {
            try
            {
                using (FileStream fs = File.Create(path, 1)) { }
            }
            catch (DirectoryNotFoundException) // 路徑不存在
            {
                // For "C:\Temp\nec\installall.dat" the loop creates "C:\", "C:\Temp\" and
                // "C:\Temp\nec\" and skips the last piece, the file name.
                string[] pathvar = path.Split('\\');
                string cr_dir_name = "";
                for (int i = 0; i < pathvar.Length - 1; ++i)
                {
                    Directory.CreateDirectory(
                       cr_dir_name = cr_dir_name + pathvar[i] + "\\"
                        );
                }
                // 路徑建立完成
                using (FileStream fs = File.Create(path, 1)) { }
            }
            return true;
        }
        /// <summary>
        /// Rebuilds appList from scratch. Any exception, such as a non-numeric apid or a missing
        /// file, returns false and keeps only the entries added before it.
        /// </summary>
        private bool ReadApidInConf()
        {
            appList = new SerializableDictionary<Int64, DBAppInfo>();
            try
            {
                var xml = XDocument.Load(UWPInterface.GetInstance().constant.DPWorkPath + confname);
                var items = xml.Root.Elements();
                foreach (var item in items)
                {
                    // Items without an apid attribute keep -1 and are skipped.
                    int apid = -1;
                    DBAppInfo appInfo = new DBAppInfo();
                    var atts = item.Attributes();
                    foreach (var att in atts)
                    {
                        if (att.Name.ToString().Equals("apid"))
                        {
                            apid = Convert.ToInt32(att.Value);
                        }
                        if (att.Name.ToString().Equals("apname"))
                        {
                            appInfo.apname = att.Value;
                        }
                        if (att.Name.ToString().Equals("installpath"))
                        {
                            string strpath = att.Value;
                            // A non-empty path that does not begin with "C:\" gets "C:" in front,
                            // so "\Setup\a.exe" becomes "C:\Setup\a.exe".
                            if (!string.IsNullOrEmpty(strpath)
                  && 0 != string.Compare(strpath.Substring(0, 3).ToUpper(), @"C:\"))
                            {
                                appInfo.installpath = "C:" + strpath;
                            }
                            else
                            {
                                appInfo.installpath = strpath;
                            }
                        }
                        if (att.Name.ToString().Equals("installoption"))
                        {
                            appInfo.installoption = att.Value;
                        }
                        if (att.Name.ToString().Equals("unstregkey"))
                        {
                            appInfo.unstregkey = att.Value;
                        }
                        if (att.Name.ToString().Equals("execpath"))
                        {
                            appInfo.execpath = att.Value;
                        }
                        if (att.Name.ToString().Equals("unstcheckmode"))
                        {
                            appInfo.unstcheckmode = Convert.ToInt32(
                                att.Value);
                        }
                    }
                    if (apid != -1)
                    {
                        // The entry is added first because IsSetupPackageExist reads the path from
                        // appList.
                        appList[apid] = appInfo;
                        if (!IsSetupPackageExist(apid))
                        {
                            // 如果安装包不存在，则此项被删除
                            appList.Remove(apid);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false when the configuration cannot be loaded, and then no marker files are
        /// written.
        /// </summary>
        public bool Init()
        {

            string temppath = System.IO.Path.GetTempPath();
            AllInstalledTagFile = temppath + AllInstalledTagFile;
            SetupgTagFile = temppath + SetupgTagFile;
            // 做一次清理
            try
            {
                // Removes markers left by an earlier run, so each one exists only if this run's
                // checks create it.
                File.Delete(AllInstalledTagFile);
                File.Delete(SetupgTagFile);
            }
            catch { }

            if (ReadApidInConf())
            {
                if (IsAllInstalled())
                {
                    CreateFile(AllInstalledTagFile);
                }
                // The setup marker is written when at least one listed package file exists.
                if (!IsAllSetupPackageMissing())
                {
                    CreateFile(SetupgTagFile);
                }
                return true;
            }
            return false;
        }

        public void Uninit()
        {

        }

        public bool IsSetupPackageExist(Int64 apid)
        {

            return File.Exists(appList[apid].installpath);
        }
        /// <summary>
        /// Returns true for an empty list.
        /// </summary>
        public bool IsAllSetupPackageMissing()
        {
            foreach (var item in appList)
            {
                Int64 apid = item.Key;
                if (IsSetupPackageExist(apid))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Also returns true for an empty list.
        /// </summary>
        public bool IsAllInstalled()
        {
            foreach (var item in appList)
            {
                Int64 apid = item.Key;
                if (!isInstalled(apid))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the subkey under the Uninstall key can be opened, and closes the
        /// handle it opened.
        /// </summary>
        bool IsInstalledByUnstRegKey(string strUnInstRegKey)
        {
            string strUnstKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
            strUnstKey += strUnInstRegKey;
            IntPtr hRootKey;
            int errCode = RegHelper.RegOpenKeyEx(RegistryHive.LocalMachine, strUnstKey,
                    0, RegHelper.RegSAM.Read, out hRootKey);
            if (errCode != ERROR_SUCCESS)
            {
                // 判断原因是否为键值不存在，不存在则使用 32 位组件查找
                if (errCode == ERROR_FILE_NOT_FOUND)
                {
                    // Only a key-not-found result leads to a second attempt in the 32-bit registry
                    // view. Other errors return false at once.
                    errCode = RegHelper.RegOpenKeyEx(RegistryHive.LocalMachine,
                    strUnstKey, 0,
                    RegHelper.RegSAM.WOW64_32Key | RegHelper.RegSAM.Read, out hRootKey);
                    if (errCode != ERROR_SUCCESS) // 依旧失败返回false
                        return false;
                }
                else
                {
                    return false;
                }
            }
            RegHelper.RegCloseKey(hRootKey);
            return true;
        }
        /// <summary>
        /// Both checks always run, whichever mode is set.
        /// </summary>
        public bool isInstalled(Int64 apid)
        {
            string exepath = appList[apid].execpath;
            string strUnInstReg = appList[apid].unstregkey;

            int checkid = appList[apid].unstcheckmode;

            // 检查程序是否已经被安装
            bool bAgreeMentInstalled = false;
            bool blnUnstExist = IsInstalledByUnstRegKey(strUnInstReg);
            bool blnExeExist = File.Exists(exepath);

            // The enum values are REGEXE 0, EXE 1 and REG 2. Mode 1 checks only the executable,
            // mode 2 only the registry key, and 0 or any other value needs both.
            if (checkid == (int)UNSTCHK_MODE.EXE)
            {
                bAgreeMentInstalled = blnExeExist;
            }
            else if (checkid == (int)UNSTCHK_MODE.REG)
            {
                bAgreeMentInstalled = blnUnstExist;
            }
            else
            {
                bAgreeMentInstalled = blnUnstExist && blnExeExist; // 默认行为
            }

            return bAgreeMentInstalled;
        }
        /// <summary>
        /// Win32 error codes returned by the registry open call.
        /// </summary>
        static int ERROR_FILE_NOT_FOUND = 2;
        static int ERROR_SUCCESS = 0;
        enum UNSTCHK_MODE { REGEXE, EXE, REG }; // 存在注册表且存在exe存在时候才判断已经安装
        static APInstall _instance = null;
        static readonly object SynObject = new object();
    };
    // appinstall部分结束
}
