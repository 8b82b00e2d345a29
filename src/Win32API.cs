using System;
using System.Runtime.InteropServices;

namespace UWPHelper
{
    /// <summary>
    /// user32 and the product's own native helper library (NativeHelper.dll, a Windows DLL that
    /// this repo does not hold).
    /// </summary>
    public static class Win32API
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Tells whether the package of that package family name is installed.
        /// </summary>
        [DllImport("NativeHelper.dll", CharSet = CharSet.Unicode)]
        public static extern int NvhIsInstalledW(string pfn, [MarshalAs(UnmanagedType.Bool)] out bool installed);
    }
}
