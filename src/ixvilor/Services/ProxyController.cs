using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ixvilor.Services
{
    /// <summary>
    /// Windows 系统代理（当前用户的 Internet Settings）。
    /// </summary>
    public static class ProxyController
    {
        private const string InternetSettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        private const int INTERNET_OPTION_REFRESH = 37;
        private const int INTERNET_OPTION_SETTINGS_CHANGED = 39;

        /// <summary>
        /// Turns the system proxy off and tells running programs, so they stop using it at once.
        /// Repeatable: turning off a proxy that is already off changes nothing.
        /// </summary>
        public static void DisableSystemProxy()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(InternetSettingsKey, writable: true))
            {
                key?.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
            }
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SETTINGS_CHANGED, IntPtr.Zero, 0);
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_REFRESH, IntPtr.Zero, 0);
            Logger.Debug("🔌 系统代理已关闭");
        }

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);
    }
}
