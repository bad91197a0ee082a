/*
 * Declares P/Invoke bindings into User32.dll for the desktop window handle and for getting and
 * releasing a device context; each DC from GetDC must be given back through ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    public static class User32
    {
        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();
        [DllImport("User32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr GetDC(IntPtr hdc);
        /// <summary>
        /// Gives back a DC that GetDC returned.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
    }
}
