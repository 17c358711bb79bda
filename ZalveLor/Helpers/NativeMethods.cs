/*
 * P/Invoke declarations for two user32 window functions, each returning the Win32 BOOL as a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalveLor.Helpers
{
    /// <summary>
    /// user32 的窗口函数。
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The return value reports the window's earlier state: true if it was disabled before the
        /// call.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnableWindow(IntPtr hWnd, bool enable);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
