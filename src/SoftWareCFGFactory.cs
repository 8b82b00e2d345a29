/*
 * Builds a menu of categories and applications from two XML configuration files, one per user and
 * one for all users, and keeps three per-user boolean flags saved in the per-user file.
 * GetFunctionInfo is the entry point. It loads both documents and merges their category and
 * application entries with MergeData. GetCategoryList then opens each application's own check
 * file, which holds setup, application-state, set and visual data. It drops the applications whose
 * install test fails and sorts the rest. Last, the flags are read back through their property
 * setters, which rewrite the per-user document and save it to the path stored by GetFunctionInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace UWPHelper
{
    public class SoftWareCFGFactory
    {
        /// <summary>
        /// Per-user document, loaded by GetFunctionInfo and edited in place by the three flag
        /// setters, so it must be loaded before any setter runs.
        /// </summary>
        protected XDocument userXdoc;
        /// <summary>
        /// Path the setters save userXdoc to; GetFunctionInfo sets it only after userXdoc has
        /// loaded.
        /// </summary>
        protected string customUserPath;
        protected bool _autoStartCheckbox;
        private bool _topPageBtnClick;
        private bool _showCheckbox;
        /// <summary>
        /// Flag kept in the per-user file under the element named by AutoStartCheckBoxLabel.
        /// </summary>
        public bool AutoStartCheckbox
        {
            get { return _autoStartCheckbox; }
            // Replaces the first "value" child of the first labelled element with "True" or
            // "False" and saves the whole document. The backing field changes only after the save
            // succeeds, so on any failure the getter still returns the old value and the error is
            // only logged.
            set
            {
                try
                {
                    userXdoc.Descendants(UWPInterface.GetInstance().constant.AutoStartCheckBoxLabel)
                            .First().Descendants("value").First().ReplaceWith(new XElement("value", value.ToString()));
                    userXdoc.Save(customUserPath);
                    this._autoStartCheckbox = value;
                }
                catch (Exception ex)
                {
                    LogFile.WriteLog("Exception in AutoStartCheckbox\t" + ex.ToString(), "AutoStartCheckbox");
                }
            }
        }

        /// <summary>
        /// Same write-through pattern as AutoStartCheckbox, keyed by TopPageButtonClickLabel.
        /// </summary>
        public bool TopPageBtnClick
        {
            get { return this._topPageBtnClick; }
            set
            {
                try
                {
                    userXdoc.Descendants(UWPInterface.GetInstance().constant.TopPageButtonClickLabel)
                            .First().Descendants("value").First().ReplaceWith(new XElement("value", value.ToString()));
                    userXdoc.Save(customUserPath);
                    this._topPageBtnClick = value;
                }
                catch (Exception ex)
                {
                    LogFile.WriteLog("Exception in TopPageBtnClick\t" + ex.ToString(), "TopPageBtnClick");
                }
            }
        }
        /// <summary>
        /// Same write-through pattern as AutoStartCheckbox, keyed by ShowChcekboxLabel.
        /// </summary>
        public bool ShowCheckbox
        {
            get { return this._showCheckbox; }
            set
            {
                try
                {
                    userXdoc.Descendants(UWPInterface.GetInstance().constant.ShowChcekboxLabel)
                            .First().Descendants("value").First().ReplaceWith(new XElement("value", value.ToString()));
                    userXdoc.Save(customUserPath);
                    this._showCheckbox = value;

                }
                catch (Exception ex)
                {
                    LogFile.WriteLog("Exception in ShowCheckbox\t" + ex.ToString(), "ShowCheckbox");
                }
            }
        }
        /// <summary>
        /// Reads every "setdata" section of a check file into one SetData object. It collects
        /// processes to run, file paths, the first message, failedmsg and preseterrmsg texts, and
        /// registry values to write. Bad process or registry entries are logged and skipped, so one
        /// bad entry does not stop the others from loading.
        /// </summary>
        protected SetData GetSetData(XDocument xdoc)
        {
            SetData setData = new SetData();
            var setdatas = xdoc.Descendants("setdata");
            foreach (var process in setdatas.Descendants("process"))
            {
                ProcessInfo processInfo = new ProcessInfo();
                try
                {
                    // Used to make ".\"-relative process names absolute, so a name of ".\tool.exe"
                    // becomes the application's base directory joined with "tool.exe".
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    // Placeholders are expanded before the prefix test, so the ".\" check applies
                    // to the expanded text.
                    string file = this.ConvertPath(process.Attribute("name").Value);
                    if (file.Length > 2 && file.IndexOf(@".\") == 0)
                    {
                        file = file.Substring(2);
                        file = Path.Combine(baseDir, file);
                    }
                    // The literal marker means the executable's folder is read from the registry,
                    // and the "filename" attribute is then appended to that folder string.
                    if (file == "%FROMREG%")
                    {
                        string rootkey = ConvertPath(process.Attribute("rootkey").Value);
                        string regpath = ConvertPath(process.Attribute("regpath").Value);
                        string regkey = ConvertPath(process.Attribute("regkey").Value);
                        string filename = ConvertPath(process.Attribute("filename").Value);
                        try
                        {
                            file = RegMgr.GetStringValue(rootkey, regpath, regkey);
                        }
                        catch (Exception)
                        {
                            // A missing or unreadable registry value gives an empty FileName
                            // rather than skipping the entry; the filename is not appended in that
                            // case.
                            file = "";
                        }
                        if (!string.IsNullOrEmpty(file))
                        {
                            file += filename;
                        }
                    }
                    processInfo.FileName = file;
                    // A missing "option" attribute throws here, so the entry is logged and not
                    // added.
                    processInfo.Command = process.Attribute("option").Value;
                    // Only a fully read process entry is added; one with a missing attribute is
                    // skipped by the catch.
                    setData.ProcessFileName.Add(processInfo);
                }
                catch (Exception ex)
                {
                    LogFile.WriteLog("Exception in GetSetData\t" + ex.ToString(), "GetSetData");
                    continue;
                }
            }

            // A "file" element with no "path" attribute yields null, which makes ConvertPath
            // throw; that exception is outside any catch and leaves GetSetData.
            foreach (var filePath in setdatas.Descendants("file").Select(file => (string)file.Attribute("path")))
            {
                setData.FilePathList.Add(ConvertPath(filePath));
            }

            // Only the first message is kept; when there is none, Message keeps its default.
            var messages = setdatas.Descendants("message").Select(message => (string)message.Attribute("data"));
            if (messages.Count() > 0)
            {
                setData.Message = messages.First();
            }

            var failedmsgs = setdatas.Descendants("failedmsg").Select(failedmsg => (string)failedmsg.Attribute("data"));
            if (failedmsgs.Count() > 0)
            {
                setData.failedmsg = failedmsgs.First();
            }

            var errMsgs = setdatas.Descendants("preseterrmsg").Select(content => (string)content.Attribute("data"));
            if (errMsgs.Count() > 0)
            {
                setData.preseterrmsg_content = errMsgs.First();
            }
            foreach (var registry in setdatas.Descendants("registry"))
            {
                foreach (var value in registry.Descendants("value"))
                {
                    try
                    {
                        Registry info = new Registry();

                        // The key's first backslash-separated part is the root and the rest is the
                        // subkey path, e.g. "HKEY_CURRENT_USER\Software\X" gives root
                        // "HKEY_CURRENT_USER" and path "Software\X". A key with no backslash makes
                        // Substring throw, and that value is logged and skipped.
                        string key = registry.Attribute("key").Value;
                        string[] keyNames = key.Split('\\');
                        info.RootKey = keyNames[0];
                        info.Path = key.Substring(info.RootKey.Length + 1);

                        info.ValueName = value.Attribute("name").Value;
                        info.Type = value.Attribute("type").Value;
                        info.Data = value.Attribute("data").Value;
                        setData.RegistryList.Add(info);
                    }
                    catch (Exception ex)
                    {
                        LogFile.WriteLog("Exception in GetSetData\t" + ex.ToString(), "GetSetData");
                    }
                }
            }
            return setData;
        }

        /// <summary>
        /// Collects the file paths of the first "Setupdata" section, with placeholders expanded; it
        /// throws if the document has no such section.
        /// </summary>
        protected SetupData GetSetupdata(XDocument xdoc)
        {
            SetupData setupData = new SetupData();
            foreach (var filePath in xdoc.Descendants("Setupdata").First().Descendants("file").Select(file => (string)file.Attribute("path")))
            {
                setupData.FilePathList.Add(ConvertPath(filePath));
            }
            return setupData;
        }
        /// <summary>
        /// Reads the "Applicationdata" sections into StateData: process names to look for, files
        /// that must exist or must not exist, and registry values to compare. GetSettingStatus
        /// later evaluates this data.
        /// </summary>
        protected StateData GetAppData(XDocument xdoc)
        {
            StateData stateData = new StateData();
            var appDatas = xdoc.Descendants("Applicationdata");

            // Process names are stored as written, without placeholder expansion.
            var process = appDatas.Descendants("process").Select(process => (string)process.Attribute("name"));
            stateData.ProcessNameList = new List<string>(process);

            foreach (var filePath in from existNode in appDatas.Descendants("not_exist")
                                     from filePath in existNode.Descendants("file")
                                     select (string)filePath.Attribute("path"))
            {
                stateData.NotExistFileList.Add(ConvertPath(filePath));
            }
            foreach (var filePath in from existNode in appDatas.Descendants("exist")
                                     from filePath in existNode.Descendants("file")
                                     select (string)filePath.Attribute("path"))
            {
                stateData.ExistFileList.Add(ConvertPath(filePath));
            }
            // Unlike GetSetData, there is no per-value catch here, so a malformed key or a missing
            // attribute throws out of the method and aborts the whole check-file load in
            // GetCategoryList.
            foreach (var registry in appDatas.Descendants("registry"))
            {
                foreach (var value in registry.Descendants("value"))
                {
                    Registry info = new Registry();

                    string key = registry.Attribute("key").Value;
                    string[] keyNames = key.Split('\\');
                    info.RootKey = keyNames[0];
                    info.Path = key.Substring(info.RootKey.Length + 1);

                    info.ValueName = value.Attribute("name").Value;
                    info.Type = value.Attribute("type").Value;
                    info.Data = value.Attribute("data").Value;
                    stateData.RegistryList.Add(info);
                }
            }

            return stateData;
        }
        /// <summary>
        /// Takes the "data" attribute of the first element of each kind (icons, summary, detail,
        /// thumbnail, hyperlink and its text) inside the first "VisualElements" section. First()
        /// throws when that section is absent.
        /// </summary>
        protected VisualElements GetVisualElements(XDocument xdoc)
        {
            VisualElements info = new VisualElements();
            var visual = xdoc.Descendants("VisualElements");

            var smallicons = visual.First().Descendants("smallicon").Select(smallicon => (string)smallicon.Attribute("data"));
            if (smallicons.Count() > 0)
            {
                info.smallicon = smallicons.First();
            }

            var largeicons = visual.First().Descendants("largeicon").Select(largeicon => (string)largeicon.Attribute("data"));
            if (largeicons.Count() > 0)
            {
                info.largeicon = largeicons.First();
            }

            var summarys = visual.First().Descendants("summary").Select(summary => (string)summary.Attribute("data"));
            if (summarys.Count() > 0)
            {
                info.summary = summarys.First();
            }

            var details = visual.First().Descendants("detail").Select(detail => (string)detail.Attribute("data"));
            if (details.Count() > 0)
            {
                info.detail = details.First();
            }

            var thumbnails = visual.First().Descendants("thumbnail").Select(thumbnail => (string)thumbnail.Attribute("data"));
            if (thumbnails.Count() > 0)
            {
                info.thumbnail = thumbnails.First();
            }

            var hyperlinks = visual.First().Descendants("hyperlink").Select(hyperlink => (string)hyperlink.Attribute("data"));
            if (hyperlinks.Count() > 0)
            {
                info.hyperlink = hyperlinks.First();
            }

            var hyperlinktexts = visual.First().Descendants("hyperlinktext").Select(hyperlinktext => (string)hyperlinktext.Attribute("data"));
            if (hyperlinktexts.Count() > 0)
            {
                info.hyperlinktext = hyperlinktexts.First();
            }

            return info;
        }

        /// <summary>
        /// Returns false as soon as any listed process is running and true otherwise, including
        /// when the list is empty. GetProcessesByName matches on process names, which are given
        /// without a file extension.
        /// </summary>
        public static bool GetProcessStatus(StateData stateData)
        {
            foreach (string process in stateData.ProcessNameList)
            {
                if (System.Diagnostics.Process.GetProcessesByName(process).Length > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when no check matches. Any file in ExistFileList that exists, any file
        /// in NotExistFileList that is missing, or any registry value equal to its configured data
        /// makes it return false at once. Empty lists give true.
        /// </summary>
        public static bool GetSettingStatus(StateData stateData)
        {
            foreach (string existFile in stateData.ExistFileList)
            {
                if (File.Exists(existFile))
                {
                    return false;
                }
            }

            foreach (string notExistFile in stateData.NotExistFileList)
            {
                if (!File.Exists(notExistFile))
                {
                    return false;
                }
            }
            foreach (var key in stateData.RegistryList)
            {
                // The type is compared in upper case, so "reg_dword" also matches. The data is
                // parsed with Convert.ToUInt32, so non-numeric data throws a FormatException,
                // which these catches do not handle.
                if ("REG_DWORD" == key.Type.ToUpper())
                {
                    try
                    {
                        if (RegMgr.GetDWORDValue(key.RootKey, key.Path, key.ValueName) == Convert.ToUInt32(key.Data))
                        {
                            return false;
                        }
                    }
                    catch (ExceptionKeyNotFound)
                    {
                    }
                    catch (ExceptionValueNotFound)
                    {
                    }
                }

                // String values are compared exactly, including case. Types other than REG_DWORD
                // and REG_SZ are ignored.
                if ("REG_SZ" == key.Type.ToUpper())
                {
                    try
                    {
                        if (RegMgr.GetStringValue(key.RootKey, key.Path, key.ValueName) == key.Data)
                        {
                            return false;
                        }
                    }
                    catch (ExceptionKeyNotFound)
                    {
                    }
                    catch (ExceptionValueNotFound)
                    {
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses all four sections of one check file; any section parser that throws ends the
        /// call, so no partial ApplictionData is returned.
        /// </summary>
        protected ApplictionData GetApplictionData(string title, XDocument xdoc)
        {
            ApplictionData applictionData = new ApplictionData();
            applictionData.Setupdatas = GetSetupdata(xdoc);
            applictionData.AppDatas = GetAppData(xdoc);
            applictionData.SetDatas = GetSetData(xdoc);
            applictionData.AppVisualElements = GetVisualElements(xdoc);
            applictionData.Title = title;

            return applictionData;
        }
        /// <summary>
        /// Decides whether an application counts as installed, using the first "Setupdata" section
        /// of its check file. Any exception, including a missing section, yields false.
        /// </summary>
        protected bool GetInstallStatus(XDocument xdoc)
        {
            var setupdatas = xdoc.Descendants("Setupdata");
            try
            {
                var existFiles = setupdatas.First().Descendants("file").Select(file => (string)file.Attribute("path"));
                // The uwp and operation lists come from every Setupdata section, whereas files and
                // registry keys come only from the first one.
                var uwps = setupdatas.Descendants("uwp").Select(uwp => (string)uwp.Attribute("pfn"));
                var operations = setupdatas.Descendants("operation").Select(operation => (string)operation.Attribute("data"));
                var registrys = setupdatas.First().Descendants("registry").Select(reg => (string)reg.Attribute("key"));
                string operation = "";
                if (operations.Count() > 0)
                {
                    operation = operations.First();
                }
                string pfn = "";
                if (uwps.Count() > 0)
                {
                    pfn = uwps.First();
                }
                // With operation "and", an existing file counts only if the package named by the
                // first uwp pfn also reports installed; with any other operation, the file alone
                // is enough.
                bool accumulation = false;
                if (operation == "and")
                {
                    accumulation = true;
                }
                if (existFiles.Count() > 0)
                {
                    foreach (var existPath in existFiles)
                    {
                        // The ALWAYSSHOW constant as a path marks the application as installed
                        // without any check. Because paths are tested in order, only the entries
                        // before it can end the test earlier.
                        if (existPath == UWPInterface.GetInstance().constant.ALWAYSSHOW)
                        {
                            return true;
                        }
                        if (File.Exists(ConvertPath(existPath)))
                        {
                            if (accumulation)
                            {
                                bool flg = false;
                                // With "and" and the package not installed, the loop does not
                                // return here; it falls through to the directory test for the same
                                // path.
                                Win32API.NvhIsInstalledW(pfn, out flg);
                                if (flg)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        // A path naming a directory counts as installed when that directory
                        // directly holds at least one file; subdirectories are not searched.
                        if (Directory.Exists(ConvertPath(existPath)))
                        {
                            if (Directory.GetFiles(ConvertPath(existPath)).Length > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
                if (registrys.Count() > 0)
                {
                    foreach (var existPath in registrys)
                    {
                        // Registry keys are split as in GetSetData, and an existing key alone
                        // marks the application as installed. A key with no backslash throws and
                        // is reported as not installed through the outer catch.
                        var subKeys = existPath.Split('\\');
                        string rootKey = subKeys[0];
                        string path = existPath.Substring(rootKey.Length + 1);
                        if (RegMgr.IsKeyExist(rootKey, path))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
        /// <summary>
        /// Builds a dictionary from category name to Category, first from the per-user document and
        /// then from the all-user one. An all-user category with a name already present appends its
        /// applications to the existing Category, so an application listed in both files appears
        /// twice. Each application's check file path is resolved against DPWorkPath.
        /// </summary>
        protected Dictionary<string, Category> MergeData(XDocument userXdoc, XDocument allUserXdoc)
        {
            var userCategorys = userXdoc.Descendants("category");
            var allUserCategorys = allUserXdoc.Descendants("category");

            Dictionary<string, Category> dic = new Dictionary<string, Category>();
            // The userXdoc parameter hides the field of the same name; both callers pass the
            // field.
            foreach (var category in userCategorys)
            {
                Category coll = new Category();
                coll.Title = (string)category.Attribute("name");
                foreach (var application in category.Descendants("application"))
                {
                    try
                    {
                        var checkFiles = application.Descendants("checkfile")
                                                    .Select(checkfile => (string)checkfile.Attribute("name"));

                        var runOrders = application.Descendants("run")
                                                    .Select(runOrder => (string)runOrder.Attribute("order"));

                        var runwaits = application.Descendants("runwait")
                                                    .Select(runwait => (string)runwait.Attribute("time"));

                        var titles = application.Descendants("title");
                        var pagetitles = application.Descendants("pagetitle");
                        var initstates = application.Descendants("initstate");
                        var runases = application.Descendants("runas");
                        var waitforexits = application.Descendants("waitforexit");
                        var silentexcludes = application.Descendants("silentexclude");
                        var itemids = application.Descendants("itemid");
                        // Entries without a checkfile or a title are skipped silently. Missing
                        // run, runwait or itemid elements make First() throw, so the entry is
                        // logged and skipped.
                        if (checkFiles.Count() > 0 && titles.Count() > 0)
                        {
                            Appliction collection = new Appliction();
                            // Plain string concatenation, so DPWorkPath must end with a separator;
                            // for example, a check file named "a.xml" becomes DPWorkPath followed
                            // by "a.xml".
                            collection.Checkfile = UWPInterface.GetInstance().constant.DPWorkPath + checkFiles.First();
                            collection.ApplictionData.Title = titles.First().Value;
                            if (pagetitles.Count() > 0)
                            {
                                collection.pagetitle = pagetitles.First().Value;
                            }
                            // A missing disorder attribute casts to a null string, which
                            // Convert.ToInt32 turns into 0, so such entries sort first.
                            collection.Disorder = Convert.ToInt32((string)application.Attribute("disorder"));
                            collection.RunOrder = Convert.ToInt32(runOrders.First());
                            collection.Runwait = Convert.ToUInt32(runwaits.First());
                            // initstate, runas, waitforexit and silentexclude are optional.
                            if (initstates.Count() > 0)
                            {
                                collection.initstate = initstates.First().Value;
                            }
                            if (runases.Count() > 0)
                            {
                                collection.runas = runases.First().Value;
                            }

                            if (waitforexits.Count() > 0)
                            {
                                collection.waitforexit = waitforexits.First().Value;
                            }
                            if (silentexcludes.Count() > 0)
                            {
                                collection.silentexclude = silentexcludes.First().Value;
                            }

                            collection.itemid = Convert.ToInt32(itemids.First().Value);

                            coll.Applications.Add(collection);
                        }
                    }
                    catch (Exception e)
                    {
                        LogFile.WriteLog("Exception in MergeData\t" + e.ToString(), "MergeData");
                    }

                }

                // A repeated category name in the per-user file replaces the earlier Category with
                // this one.
                dic[(string)category.Attribute("name")] = coll;
            }

            // This loop has no try/catch, so a malformed all-user application entry makes
            // MergeData throw, which aborts GetCategoryList; GetFunctionInfo then logs it.
            foreach (var category in allUserCategorys)
            {
                Category category_current = null;
                string category_name = (string)category.Attribute("name");
                if (dic.ContainsKey(category_name))
                {
                    category_current = dic[category_name];
                }
                else
                {
                    category_current = new Category();
                    category_current.Title = category_name;
                    dic[category_name] = category_current;
                }

                foreach (var application in category.Descendants("application"))
                {
                    var checkFiles = application.Descendants("checkfile")
                                                .Select(checkfile => (string)checkfile.Attribute("name"));
                    var titles = application.Descendants("title");
                    var pagetitles = application.Descendants("pagetitle");
                    var runOrders = application.Descendants("run")
                                                .Select(runOrder => (string)runOrder.Attribute("order"));

                    var runwaits = application.Descendants("runwait")
                                                .Select(runwait => (string)runwait.Attribute("time"));
                    var initstates = application.Descendants("initstate");
                    var runases = application.Descendants("runas");
                    var waitforexits = application.Descendants("waitforexit");
                    var silentexcludes = application.Descendants("silentexclude");
                    var itemids = application.Descendants("itemid");
                    if (checkFiles.Count() > 0 && titles.Count() > 0)
                    {
                        Appliction collection = new Appliction();
                        collection.Checkfile = UWPInterface.GetInstance().constant.DPWorkPath + checkFiles.First();
                        collection.ApplictionData.Title = titles.First().Value;
                        if (pagetitles.Count() > 0)
                        {
                            collection.pagetitle = pagetitles.First().Value;
                        }
                        collection.Disorder = Convert.ToInt32((string)application.Attribute("disorder"));
                        collection.RunOrder = Convert.ToInt32(runOrders.First());
                        collection.Runwait = Convert.ToUInt32(runwaits.First());
                        if (initstates.Count() > 0)
                        {
                            collection.initstate = initstates.First().Value;
                        }
                        if (runases.Count() > 0)
                        {
                            collection.runas = runases.First().Value;
                        }

                        if (waitforexits.Count() > 0)
                        {
                            collection.waitforexit = waitforexits.First().Value;
                        }
                        if (silentexcludes.Count() > 0)
                        {
                            collection.silentexclude = silentexcludes.First().Value;
                        }
                        collection.itemid = Convert.ToInt32(itemids.First().Value);
                        category_current.Applications.Add(collection);
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// Expands one placeholder in a path. The checks form an else-if chain, so only the first
        /// token found is replaced and any others stay literal. %StateData% maps to the same local
        /// application data folder as %LOCALAPPDATA%. A null path throws on Contains.
        /// </summary>
        protected string ConvertPath(string path)
        {
            string ret = "";

            if (path.Contains("%LOCALAPPDATA%"))
            {
                ret = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                path = path.Replace("%LOCALAPPDATA%", ret);
            }
            else if (path.Contains("%StateData%"))
            {
                ret = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                path = path.Replace("%StateData%", ret);
            }
            else if (path.Contains("%USERPROFILE%"))
            {
                ret = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                path = path.Replace("%USERPROFILE%", ret);
            }
            else if (path.Contains("%TEMP%"))
            {
                // GetTempPath already ends with a separator, so "%TEMP%\x" produces a doubled
                // separator before "x".
                ret = Path.GetTempPath();
                path = path.Replace("%TEMP%", ret);
            }

            return path;
        }
        /// <summary>
        /// Merges both documents, then fills each application from its check file and sets its
        /// status. Applications whose install test fails are removed, and each category's list is
        /// sorted by Disorder. Applications whose check file does not exist are kept with the data
        /// from the merged entry only.
        /// </summary>
        protected List<Category> GetCategoryList(XDocument userXdoc, XDocument allUserXdoc)
        {
            List<Appliction> setOfdelete = new List<Appliction>();
            Dictionary<string, Category> dic = MergeData(userXdoc, allUserXdoc);
            foreach (var value in dic)
            {
                foreach (var collection in value.Value.Applications)
                {
                    // The check file is loaded from disk for every application, so this call does
                    // file and registry I/O in proportion to the number of entries.
                    if (System.IO.File.Exists(collection.Checkfile))
                    {
                        try
                        {
                            XDocument xdoc = XDocument.Load(collection.Checkfile);
                            ApplictionData applictionData = GetApplictionData(collection.ApplictionData.Title, xdoc);
                            // The setting status is computed from freshly parsed data before
                            // ApplictionData is replaced, so a throw before that assignment leaves
                            // the old data in place.
                            collection.SettingStatus = GetSettingStatus(applictionData.AppDatas);
                            bool installStatus = GetInstallStatus(xdoc);
                            if (!installStatus)
                            {
                                // Removal is deferred to after the loop, because removing while
                                // enumerating Applications would invalidate the enumerator.
                                setOfdelete.Add(collection);
                            }
                            collection.ApplictionData = applictionData;
                        }
                        catch (Exception ex)
                        {
                            LogFile.WriteLog("Exception in GetCategoryList\t" + ex.ToString(), "GetCategoryList");
                            // A check file that fails to load or parse leaves the application in
                            // the list; it is not added to the removal set.
                            continue;
                        }
                    }

                }
                foreach (var item in setOfdelete)
                {
                    value.Value.Applications.Remove(item);
                }
                // Cleared per category, so removals never leak into the next category's list.
                setOfdelete.Clear();
                // OrderBy is stable, so applications with equal Disorder keep their merge order,
                // with per-user entries before all-user ones.
                var result = value.Value.Applications.OrderBy(collection => collection.Disorder);
                value.Value.Applications = new List<Appliction>(result);
            }
            // Category order follows dictionary enumeration, not Disorder; only the applications
            // inside each category are sorted.
            return new List<Category>(dic.Values);
        }
        /// <summary>
        /// Entry point that loads both files, builds the category list and reads the three flags.
        /// Any failure is logged, and the method returns a FunctionInfo that may be only partly
        /// filled, for example with no CategoryList.
        /// </summary>
        public FunctionInfo GetFunctionInfo(string userPath, string allUserPath)
        {
            FunctionInfo retInfo = new FunctionInfo();
            try
            {

                try
                {
                    userXdoc = XDocument.Load(userPath);
                }
                catch (Exception e)
                {
                    LogFile.WriteLog(e.ToString(), "GetFunctionInfo");
                    File.Delete(userPath);
                    string[] sListPath = userPath.Split('\\');
                    if (sListPath != null && sListPath.Count() != -1)
                    {
                        File.Copy(UWPInterface.GetInstance().constant.DPWorkPath + @"Data\"
                           + sListPath[sListPath.Count() - 1], userPath);
                    }

                    userXdoc = XDocument.Load(userPath);
                }
                // Set only after a successful load, so the setters below save to the file that
                // userXdoc came from.
                customUserPath = userPath;
                XDocument allUserXdoc = XDocument.Load(allUserPath);
                retInfo.CategoryList = GetCategoryList(userXdoc, allUserXdoc);
                var autoStartCheckboxs = userXdoc.Descendants(UWPInterface.GetInstance().constant.AutoStartCheckBoxLabel).First();
                // Assigning through the property rather than the field rewrites the value it just
                // read and saves the file. If the label is missing, First() throws and the
                // remaining flags are not read.
                AutoStartCheckbox = Convert.ToBoolean(autoStartCheckboxs.Descendants("value").First().Value);

                var topPageBtnClicks = userXdoc.Descendants(UWPInterface.GetInstance().constant.TopPageButtonClickLabel).First();
                TopPageBtnClick = Convert.ToBoolean(topPageBtnClicks.Descendants("value").First().Value);

                var showCheckbox = userXdoc.Descendants(UWPInterface.GetInstance().constant.ShowChcekboxLabel).First();
                // Convert.ToBoolean accepts only "True" or "False" (case-insensitive, trimmed);
                // any other text throws into the outer catch.
                ShowCheckbox = Convert.ToBoolean(showCheckbox.Descendants("value").First().Value);

            }
            catch (Exception ex)
            {
                LogFile.WriteLog("Exception in GetFunctionInfo\t" + ex.ToString(), "GetFunctionInfo");
            }


            return retInfo;
        }
    }
}
