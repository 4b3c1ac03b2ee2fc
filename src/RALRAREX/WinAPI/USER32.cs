/*
 * Imports user32 functions to send window messages, set a window's text, and start or stop window
 * timers, with the list-view message that finds a label edit box.
 */
using System;
using System.Runtime.InteropServices;

namespace RALRAREX.WinAPI
{
    /// <summary>
    /// User32 functions of windows and controls
    /// </summary>
    public static class USER32
    {
        /// <summary>
        /// SendMessage with this message returns the list view's label edit control handle, or zero
        /// when no label is being edited.
        /// </summary>
        public const int LVM_GETEDITCONTROL = 0x1018;   // LVM_FIRST + 24

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetWindowText(IntPtr hWnd, string text);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetTimer(IntPtr hWnd, IntPtr idEvent, int elapse, IntPtr timerFunc);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool KillTimer(IntPtr hWnd, IntPtr idEvent);
    }
}
