using System;

namespace INFRA
{
    /// <summary>
    /// One system-wide hotkey; WM_HOTKEY brings HotkeyID back in its wParam.
    /// </summary>
    public class GlobalHotkeys
    {
        public const int MOD_ALT = 0x0001;
        public const int MOD_CONTROL = 0x0002;
        public const int MOD_SHIFT = 0x0004;

        // Every instance takes the next ID, so keys registered from one thread never share one.
        private static int _lastHotkeyID = 0;

        public int HotkeyID { get; private set; }

        public GlobalHotkeys()
        {
            HotkeyID = ++_lastHotkeyID;
        }

        public bool RegisterGlobalHotKey(int vk, int modifiers, IntPtr hwnd)
        {
            return WINAPI.RegisterHotKey(hwnd, HotkeyID, modifiers, vk);
        }
    }
}
