/*
 * Copies updated zray executables from the update folder under assets\xrcore over the copies in
 * assets\xrcore itself, without ever throwing to the caller. TryUpdateZrayBinaries builds every
 * path from the application's base directory and hands each pair to SafeCopy. SafeCopy skips a
 * missing source and logs instead of failing. Every outcome is only logged, so callers cannot tell
 * whether anything was replaced.
 */
using System;
using System.IO;

namespace ixvilor
{
    /// <summary>
    /// zray 二进制资源辅助类。
    /// 负责：
    /// 1）如 assets\xrcore\update 中存在更新包，用它覆盖旧版本；
    /// 2）更新失败时保持可用（不因文件被占用而卡死）。
    /// </summary>
    public static class ZrayAssets
    {
        /// <summary>
        /// 尝试从 assets\xrcore\update 目录中更新 zray 可执行文件。
        /// 失败时仅打印日志，不影响主流程。
        /// </summary>
        public static void TryUpdateZrayBinaries()
        {
            try
            {
                Services.Logger.Debug("🔄 尝试更新 zray 二进制文件…");

                // 直接用当前可执行文件所在目录拼出 assets 路径。
                string basePath = AppDomain.CurrentDomain.BaseDirectory;
                string assetsDir = System.IO.Path.Combine(basePath, "assets", "xrcore");
                // Creates assets\xrcore and any missing parent folders and leaves an existing
                // folder as it is; errors here are handled by the outer catch.
                System.IO.Directory.CreateDirectory(assetsDir);

                // 约定更新包放在 assets\xrcore\update\*
                string updateDir = System.IO.Path.Combine(assetsDir, "update");
                if (!System.IO.Directory.Exists(updateDir))
                {
                    Services.Logger.Debug("ℹ\uFE0F 未发现 update 目录，跳过 zray 更新。");
                    return;
                }

                // zray.exe
                string updateZray = System.IO.Path.Combine(updateDir, "zray.exe");
                string localZray = System.IO.Path.Combine(assetsDir, "zray.exe");
                // Each copy handles its own failures, so a failed zray.exe copy does not stop
                // zray-win7.exe from being updated.
                SafeCopy(updateZray, localZray);

                // zray-win7.exe
                string updateZrayWin7 = System.IO.Path.Combine(updateDir, "zray-win7.exe");
                string localZrayWin7 = System.IO.Path.Combine(assetsDir, "zray-win7.exe");
                SafeCopy(updateZrayWin7, localZrayWin7);
            }
            catch (Exception ex)
            {
                // Reached for errors outside SafeCopy, such as failing to create the folder;
                // nothing after the failing step is attempted.
                Services.Logger.Debug($"❌ TryUpdateZrayBinaries 中发生异常（已忽略）: {ex.Message}");
            }
        }

        /// <summary>
        /// 用更新文件覆盖目标文件；源文件不存在时跳过，覆盖失败时保留旧版本。
        /// </summary>
        private static void SafeCopy(string srcPath, string dstPath)
        {
            if (!System.IO.File.Exists(srcPath))
            {
                Services.Logger.Debug($"ℹ\uFE0F 更新源文件不存在：{srcPath}，跳过。");
                return;
            }

            try
            {
                Services.Logger.Debug($"📁 尝试覆盖 {System.IO.Path.GetFileName(dstPath)}…");
                // Overwrite true replaces an existing target. The update file is copied rather
                // than moved, so the same update is applied again on every later call.
                System.IO.File.Copy(srcPath, dstPath, true);
                Services.Logger.Debug($"✅ 已更新 {System.IO.Path.GetFileName(dstPath)}");
            }
            catch (System.IO.IOException ioEx)
            {
                Services.Logger.Debug($"⚠\uFE0F 覆盖 {System.IO.Path.GetFileName(dstPath)} 失败（可能正在使用），继续使用旧版本：{ioEx.Message}");
            }
            catch (Exception ex)
            {
                // Other errors, such as missing access rights, are logged the same way, and the
                // old file is kept.
                Services.Logger.Debug($"⚠\uFE0F 覆盖 {System.IO.Path.GetFileName(dstPath)} 时发生异常（忽略）：{ex.Message}");
            }
        }
    }
}
