/*
 * Tests for SoftWareCFGFactory: check-file XML is parsed into ApplictionData, and the setting,
 * process and install checks are run against real files, processes and registry values. Each
 * registry test writes to a throwaway HKCU key from TestRegistryKey, which is deleted when the
 * using block ends. The protected readers are reached through the CheckFileReader subclass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace UWPHelper.Tests
{
    public class SoftWareCFGFactoryTests
    {
        [Fact]
        public void GetApplictionData_ReadsEveryPartOfACheckFile()
        {
            using (var reg = new TestRegistryKey())
            {
                // The value ends in a backslash, so joining it with filename 'sync.exe' should
                // give C:\Tools\sync.exe with a single separator.
                reg.Set("Folder", @"C:\Tools\", Microsoft.Win32.RegistryValueKind.String);
                // The %FROMREG% process entry names the fresh key through regpath, so the reader
                // has to look up the value written just above.
                var xdoc = XDocument.Parse($@"<check>
  <Setupdata><file path='%TEMP%\setup.exe' /></Setupdata>
  <Applicationdata>
    <process name='app' />
    <exist><file path='C:\on.txt' /></exist>
    <not_exist><file path='C:\off.txt' /></not_exist>
    <registry key='HKCU\Software\App'><value name='Mode' type='REG_DWORD' data='1' /></registry>
  </Applicationdata>
  <setdata>
    <process name='.\tool.exe' option='/a' />
    <process name='%FROMREG%' rootkey='HKCU' regpath='{reg.Path}' regkey='Folder' filename='sync.exe' option='/b' />
    <file path='%TEMP%\pre.dat' />
    <message data='done' />
    <message data='ignored' />
    <failedmsg data='failed' />
    <preseterrmsg data='missing' />
    <registry key='NOROOT'><value name='Skipped' type='REG_SZ' data='x' /></registry>
    <registry key='HKLM\Software\App'><value name='Level' type='REG_SZ' data='on' /></registry>
  </setdata>
  <VisualElements><smallicon data='s.png' /><summary data='Summary' /></VisualElements>
</check>");

                ApplictionData data = new CheckFileReader().Read("App", xdoc);

                Assert.Equal("App", data.Title);
                // %TEMP% is replaced by Path.GetTempPath() and the rest of the path is kept
                // unchanged after it.
                Assert.Equal(new[] { Path.GetTempPath() + @"\setup.exe" }, data.Setupdatas.FilePathList);
                Assert.Equal(new[] { "app" }, data.AppDatas.ProcessNameList);
                Assert.Equal(new[] { @"C:\on.txt" }, data.AppDatas.ExistFileList);
                Assert.Equal(new[] { @"C:\off.txt" }, data.AppDatas.NotExistFileList);
                Registry state = Assert.Single(data.AppDatas.RegistryList);
                Assert.Equal(("HKCU", @"Software\App", "Mode", "REG_DWORD", "1"), (state.RootKey, state.Path, state.ValueName, state.Type, state.Data));

                SetData set = data.SetDatas;
                // A '.\' prefix is resolved against the application base directory. %FROMREG% is
                // replaced by the Folder registry value followed by filename.
                Assert.Equal(new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tool.exe"), @"C:\Tools\sync.exe" },
                             set.ProcessFileName.Select(process => process.FileName));
                Assert.Equal(new[] { "/a", "/b" }, set.ProcessFileName.Select(process => process.Command));
                Assert.Equal(new[] { Path.GetTempPath() + @"\pre.dat" }, set.FilePathList);
                // Only the first message is kept: 'done' is expected and 'ignored' is not.
                Assert.Equal(("done", "failed", "missing"), (set.Message, set.failedmsg, set.preseterrmsg_content));
                // Only one entry is expected because the 'NOROOT' key has no recognised root
                // before a backslash, so it is dropped.
                Registry value = Assert.Single(set.RegistryList);
                Assert.Equal(("HKLM", @"Software\App", "Level", "REG_SZ", "on"), (value.RootKey, value.Path, value.ValueName, value.Type, value.Data));

                // The VisualElements block has no detail element, so detail is expected to stay
                // null.
                Assert.Equal(("s.png", "Summary", null), (data.AppVisualElements.smallicon, data.AppVisualElements.summary, data.AppVisualElements.detail));
            }
        }

        [Fact]
        public void GetSettingStatus_IsFalseOnlyWhenACheckMatches()
        {
            // GetTempFileName creates the file, so 'present' exists. The '.absent' name is never
            // created.
            string present = Path.GetTempFileName();
            string absent = present + ".absent";
            try
            {
                using (var reg = new TestRegistryKey())
                {
                    reg.Set("Number", 5, Microsoft.Win32.RegistryValueKind.DWord);
                    reg.Set("Text", "on", Microsoft.Win32.RegistryValueKind.String);
                    Registry Value(string name, string type, string data, string path = null) =>
                        new Registry { RootKey = "HKCU", Path = path ?? reg.Path, ValueName = name, Type = type, Data = data };

                    // Every check here misses: a missing file, an existing file in the not-exist
                    // list, wrong data, a missing value, and a value under a missing subkey. The
                    // result is therefore true.
                    var nothingMatches = new StateData();
                    nothingMatches.ExistFileList.Add(absent);
                    nothingMatches.NotExistFileList.Add(present);
                    nothingMatches.RegistryList.Add(Value("Number", "REG_DWORD", "6"));
                    nothingMatches.RegistryList.Add(Value("Text", "reg_sz", "off"));
                    nothingMatches.RegistryList.Add(Value("Missing", "REG_SZ", "on"));
                    nothingMatches.RegistryList.Add(Value("Number", "REG_DWORD", "5", reg.Path + @"\Missing"));
                    Assert.True(SoftWareCFGFactory.GetSettingStatus(nothingMatches));

                    // A single matching check of any kind is enough to make the result false.
                    Assert.False(SoftWareCFGFactory.GetSettingStatus(new StateData { ExistFileList = { present } }));
                    Assert.False(SoftWareCFGFactory.GetSettingStatus(new StateData { NotExistFileList = { absent } }));
                    Assert.False(SoftWareCFGFactory.GetSettingStatus(new StateData { RegistryList = { Value("Number", "REG_DWORD", "5") } }));
                    Assert.False(SoftWareCFGFactory.GetSettingStatus(new StateData { RegistryList = { Value("Text", "reg_sz", "on") } }));
                }
            }
            finally
            {
                // Only 'present' needs removing because 'absent' was never written.
                File.Delete(present);
            }
        }

        [Fact]
        public void GetProcessStatus_IsFalseWhileAListedProcessRuns()
        {
            // The current process is surely running and the GUID name surely is not. One running
            // name in the list is enough for false.
            var running = new StateData { ProcessNameList = { "no-such-process-" + Guid.NewGuid().ToString("N"), Process.GetCurrentProcess().ProcessName } };
            var notRunning = new StateData { ProcessNameList = { "no-such-process-" + Guid.NewGuid().ToString("N") } };

            Assert.False(SoftWareCFGFactory.GetProcessStatus(running));
            Assert.True(SoftWareCFGFactory.GetProcessStatus(notRunning));
        }

        [Fact]
        public void GetInstallStatus_IsTrueWhenAListedRegistryKeyExists()
        {
            using (var reg = new TestRegistryKey())
            {
                reg.Set("Installed", "1", Microsoft.Win32.RegistryValueKind.String);
                // Builds a check document whose Setupdata holds registry elements with only a key
                // attribute.
                XDocument CheckFile(params string[] keys) =>
                    new XDocument(new XElement("check", new XElement("Setupdata", keys.Select(key => new XElement("registry", new XAttribute("key", key))))));

                // The first key is missing but the second exists under the long root name
                // HKEY_CURRENT_USER, so one existing key is enough for true.
                Assert.True(new CheckFileReader().IsInstalled(CheckFile(@"HKCU\" + reg.Path + @"\Missing", @"HKEY_CURRENT_USER\" + reg.Path)));
                Assert.False(new CheckFileReader().IsInstalled(CheckFile(@"HKCU\" + reg.Path + @"\Missing")));
            }
        }
    }
}
