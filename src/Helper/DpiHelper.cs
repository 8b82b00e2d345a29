using System;
using System.Drawing;

namespace UWPHelper.Helper
{
    public static class DpiHelper
    {
        /// <summary>
        /// The screen's DPI divided by 96, so 1.0 at 100% scaling.
        /// </summary>
        public static double GetDpiRatio()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return graphics.DpiX / 96.0;
            }
        }
    }
}
