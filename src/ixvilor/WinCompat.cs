using System.Net;

namespace ixvilor
{
    /// <summary>
    /// 旧版 Windows 兼容设置。
    /// </summary>
    public static class WinCompat
    {
        /// <summary>
        /// Adds TLS 1.2 to the protocols offered, for Windows versions that do not offer it by
        /// default.
        /// </summary>
        public static void EnsureTls12()
        {
#pragma warning disable SYSLIB0014
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
#pragma warning restore SYSLIB0014
        }
    }
}
