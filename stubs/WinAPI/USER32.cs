// Stand-in for the user32 functions of src/RALRAREX/WinAPI/USER32.cs on Mono (Linux):
// the host is Windows, here Mono's own Windows Forms controls answer for their window handles.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace RALRAREX.WinAPI
{
    /// <summary>
    /// User32 functions of windows and controls, served by Mono's Windows Forms
    /// </summary>
    public static class USER32
    {
        public const int LVM_GETEDITCONTROL = 0x1018;   // LVM_FIRST + 24

        private const BindingFlags INSTANCE_MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // running timers by window handle and timer id
        private static readonly Dictionary<KeyValuePair<IntPtr, IntPtr>, Timer> _timers = new Dictionary<KeyValuePair<IntPtr, IntPtr>, Timer>();

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            var listView = Control.FromHandle(hWnd) as ListView;
            if (msg != LVM_GETEDITCONTROL || listView == null)
            {
                return IntPtr.Zero;
            }

            // Mono keeps the label edit box of a ListView in its item control
            var itemControl = typeof(ListView).GetField("item_control", INSTANCE_MEMBERS)?.GetValue(listView);
            var editBox = itemControl?.GetType().GetField("edit_text_box", INSTANCE_MEMBERS)?.GetValue(itemControl) as TextBox;
            return editBox != null && editBox.Visible ? editBox.Handle : IntPtr.Zero;
        }

        public static bool SetWindowText(IntPtr hWnd, string text)
        {
            var control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            control.Text = text;
            return true;
        }

        public static IntPtr SetTimer(IntPtr hWnd, IntPtr idEvent, int elapse, IntPtr timerFunc)
        {
            var key = new KeyValuePair<IntPtr, IntPtr>(hWnd, idEvent);
            Timer timer;
            if (!_timers.TryGetValue(key, out timer))
            {
                timer = new Timer();
                timer.Tick += (sender, e) => DeliverTimer(hWnd, idEvent);
                _timers.Add(key, timer);
            }
            timer.Interval = Math.Max(1, elapse);
            timer.Start();
            return idEvent;
        }

        public static bool KillTimer(IntPtr hWnd, IntPtr idEvent)
        {
            var key = new KeyValuePair<IntPtr, IntPtr>(hWnd, idEvent);
            Timer timer;
            if (!_timers.TryGetValue(key, out timer))
            {
                return false;
            }
            _timers.Remove(key);
            timer.Dispose();
            return true;
        }

        // WM_TIMER into the window procedure of the control
        private static void DeliverTimer(IntPtr hWnd, IntPtr idEvent)
        {
            var control = Control.FromHandle(hWnd);
            if (control == null)
            {
                KillTimer(hWnd, idEvent);
                return;
            }
            var message = Message.Create(hWnd, (int)WM.TIMER, idEvent, IntPtr.Zero);
            typeof(Control).GetMethod("WndProc", INSTANCE_MEMBERS).Invoke(control, new object[] { message });
        }
    }
}
