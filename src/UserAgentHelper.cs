/*
 * Sets or resets the user agent that urlmon uses for this process's browser requests, through one
 * P/Invoke entry point with two option codes.
 */
using System;
using System.Runtime.InteropServices;

namespace CPaiMing {
    /// <summary>
    /// 设置本进程WebBrowser控件的UserAgent
    /// </summary>
    public static class UserAgentHelper {
        /// <summary>
        /// Option codes passed as dwOption to UrlMkSetSessionOption.
        /// </summary>
        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        private const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        public static void ChangeUserAgent(string userAgent) {
            // urlmon只在Windows上有,其他平台没有浏览器内核可设置
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
                UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, userAgent, userAgent.Length, 0);
            }
        }
        public static void SetDefaultUserAgent() {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
                // Passes the refresh option code with no buffer and zero length.
                UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);
            }
        }
    }
}
