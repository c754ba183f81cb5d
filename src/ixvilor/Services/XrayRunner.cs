using System;
using System.Diagnostics;

namespace ixvilor.Services
{
    /// <summary>
    /// Xray/zray 进程管理。
    /// </summary>
    public sealed class XrayRunner
    {
        public static XrayRunner Shared { get; } = new XrayRunner();

        /// <summary>
        /// The executables that ZrayAssets manages, and Xray itself.
        /// </summary>
        private static readonly string[] ProcessNames = { "zray", "zray-win7", "xray" };

        /// <summary>
        /// Ends every running zray/Xray process, whoever started it. Repeatable: with none
        /// running it does nothing.
        /// </summary>
        public void ForceStopAll()
        {
            foreach (var name in ProcessNames)
            {
                foreach (var process in Process.GetProcessesByName(name))
                {
                    using (process)
                    {
                        try
                        {
                            process.Kill(entireProcessTree: true);
                            process.WaitForExit(3000);
                            Logger.Debug($"🛑 已终止 {name} (PID {process.Id})");
                        }
                        catch (Exception ex)
                        {
                            Logger.Debug($"⚠️ 终止 {name} 失败：{ex.Message}");
                        }
                    }
                }
            }
        }
    }
}
