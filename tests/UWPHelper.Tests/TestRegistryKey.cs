using System;

namespace UWPHelper.Tests
{
    /// <summary>
    /// A fresh HKCU key for one test, removed with its values afterwards.
    /// </summary>
    sealed class TestRegistryKey : IDisposable
    {
        public string Path { get; } = @"Software\UWPHelperTests\" + Guid.NewGuid().ToString("N");

        public void Set(string name, object value, Microsoft.Win32.RegistryValueKind kind)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Path))
            {
                key.SetValue(name, value, kind);
            }
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Path, false);
        }
    }

    /// <summary>
    /// Reaches the factory's protected check-file readers.
    /// </summary>
    class CheckFileReader : SoftWareCFGFactory
    {
        public ApplictionData Read(string title, System.Xml.Linq.XDocument xdoc)
        {
            return GetApplictionData(title, xdoc);
        }

        public bool IsInstalled(System.Xml.Linq.XDocument xdoc)
        {
            return GetInstallStatus(xdoc);
        }
    }
}
