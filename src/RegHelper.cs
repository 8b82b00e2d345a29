using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace UWPHelper
{
    /// <summary>
    /// advapi32 registry calls, for opening a key in the 32-bit view as well as the native one.
    /// </summary>
    public static class RegHelper
    {
        [Flags]
        public enum RegSAM
        {
            WOW64_32Key = 0x0200,
            Read = 0x20019,
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegOpenKeyExW")]
        public static extern int RegOpenKeyEx(RegistryHive hKey, string subKey, int ulOptions, RegSAM samDesired, out IntPtr phkResult);

        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(IntPtr hKey);
    }
}
