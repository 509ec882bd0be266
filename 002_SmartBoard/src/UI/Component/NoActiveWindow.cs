/*
 * A WPF window that adds WS_EX_TOOLWINDOW to its Win32 extended style as soon as its handle
 * exists, which keeps it out of the taskbar and the Alt+Tab list. SetWindowLong hides the 32-bit
 * and 64-bit split of user32. A 32-bit process calls SetWindowLong, because SetWindowLongPtr is
 * not exported there, and a 64-bit process calls SetWindowLongPtr. A zero return counts as failure
 * only when the last error is also nonzero.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace SmartBoard.UI.Component
{
    public class NoActiveWindow : Window
    {
        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }

        public enum GetWindowLongFields
        {
            GWL_EXSTYLE = (-20)
        }
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        static extern Int32 IntSetWindowLong(IntPtr hWnd, int nIndex, Int32 dwNewLong);


        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        public static extern void SetLastError(int dwErrorCode);

        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            int lastError = 0;
            IntPtr result = IntPtr.Zero;

            // Win32 SetWindowLong doesn't clear error on success
            SetLastError(0);

            if (IntPtr.Size == 4)
            {
                // use SetWindowLong
                Int32 tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                lastError = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                // use SetWindowLongPtr
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                lastError = Marshal.GetLastWin32Error();
            }
            // Zero can be a legitimate previous value, so only zero together with a nonzero error
            // throws. Clearing the error beforehand keeps a stale error from an earlier call from
            // triggering this.
            if ((result == IntPtr.Zero) && (lastError != 0))
            {
                throw new Win32Exception(lastError);
            }

            return result;
        }

        private static int IntPtrToInt32(IntPtr intPtr)
        {
            // Keeps the low 32 bits without overflow checking.
            return unchecked((int)intPtr.ToInt64());
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // OnSourceInitialized is the first point where the window handle exists, so the style
            // is applied before the window is first shown.
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);
            // The OR keeps every existing extended style bit and only adds the tool-window bit.
            exStyle = exStyle | (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
            base.OnSourceInitialized(e);
        }
    }
}
