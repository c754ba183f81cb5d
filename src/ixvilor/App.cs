/*
 * Starts the WPF application as a single instance, clears leftover proxy and Xray state, then
 * chooses the first window to show. OnStartup hands off to an already running instance when it
 * cannot become primary. Otherwise it turns off the system proxy, stops Xray processes, hooks the
 * same cleanup onto several exit and error events, and fires StartApplicationAsync without
 * awaiting it. That async path bootstraps the API list. When a stored token exists, it also starts
 * a 30-minute JWT refresh timer and loads the user remotely, falling back to the saved user or the
 * login window.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ixvilor.Services;
using ixvilor.Runtime;
using ixvilor.Properties;

namespace ixvilor
{
    public partial class App : Application
    {
        /// <summary>
        /// Set only by StartJwtAutoRefreshLoop, which runs only when a stored token is found, so it
        /// stays null otherwise.
        /// </summary>
        private DispatcherTimer _jwtRefreshTimer;

        protected override void OnStartup(StartupEventArgs e)
        {
            // 1) 单实例互斥量
            if (!SingleInstance.TryBecomePrimary(() =>
                {
                    // The callback either reuses a visible window or creates a login window, so it
                    // always has some window to bring to front.
                    SingleInstance.BringWindowToFront(GetTopWindowOrCreate());
                }))
            {
                // A secondary instance shuts down before base.OnStartup, so none of the proxy,
                // Xray or startup work below runs in it.
                Shutdown();
                return;
            }

            base.OnStartup(e);

            // Windows 7 / .NET 8 中启用 TLS1.2
            WinCompat.EnsureTls12();
            // Failures in this pre-start reset are swallowed so they cannot stop startup.
            try
            {
                ProxyController.DisableSystemProxy();
                XrayRunner.Shared.ForceStopAll();
                ZrayAssets.TryUpdateZrayBinaries();
            }
            catch { }

            // 2) 注册异常退出清理钩子：尽力关闭系统代理 + 停止 xray
            this.Exit += (_, __) => SafeCleanup("Application.Exit");
            // Exit and ProcessExit can both fire during one shutdown, so SafeCleanup may run more
            // than once. Each run catches and logs its own failure.
            AppDomain.CurrentDomain.ProcessExit += (_, __) => SafeCleanup("ProcessExit");
            AppDomain.CurrentDomain.UnhandledException += (_, args) => SafeCleanup("UnhandledException");
            // Handled is not set, so after cleanup the dispatcher exception still follows its
            // normal course.
            this.DispatcherUnhandledException += (_, args) => SafeCleanup("DispatcherUnhandledException");
            TaskScheduler.UnobservedTaskException += (_, args) =>
            {
                SafeCleanup("UnobservedTaskException");
                args.SetObserved();
            };

            // 3) 启动应用主逻辑
            _ = StartApplicationAsync();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            SingleInstance.Cleanup();
            base.OnExit(e);
        }

        /// <summary>
        /// Catches everything and only logs, since it runs inside exit and exception handlers where
        /// a new throw would interrupt them.
        /// </summary>
        private static void SafeCleanup(string reason)
        {
            try
            {
                Logger.Debug($"🧹 进行清理 ({reason})：关闭系统代理 + 全局终止 Xray 进程");
                ProxyController.DisableSystemProxy();
                XrayRunner.Shared.ForceStopAll();
            }
            catch (Exception ex)
            {
                Logger.Debug($"❌ 清理失败（{reason}）：{ex.Message}");
            }
        }

        private static Window GetTopWindowOrCreate()
        {
            // 1) 优先：MainWindow 如果存在且可见，直接返回
            var main = Application.Current?.MainWindow;
            if (main != null && main.IsVisible)
                return main;

            // 2) 备选：第一个可见窗口
            if (Application.Current != null)
            {
                foreach (Window w in Application.Current.Windows)
                {
                    if (w.IsVisible)
                        return w;
                }
            }

            // 3) 兜底：创建登录窗口并显示
            var loginWin = new LoginWindow();
            // Making the new login window MainWindow means a later call finds it through the first
            // check while it is visible.
            Application.Current.MainWindow = loginWin;
            loginWin.Show();
            return loginWin;
        }

        // 启动逻辑：先探测最快 API → 再由 API.FetchUserInfo 完成用户拉取/离线回退
        private async Task StartApplicationAsync()
        {
            try
            {
                // 1) 最快API探测：在 UI 线程外进行，不阻塞界面
                Logger.Debug("⏳ 正在探测最快 API（APIBootstrap）...");
                // Null is the only failure result checked here. A thrown exception goes to the
                // outer catch, which also shuts down.
                var bootstrap = await APIBootstrap.BootstrapAPIListAsync(APIListStorage.Initial);
                if (bootstrap == null)
                {
                    Logger.Debug("❌ APIBootstrap 失败：未能得到有效 APIList");
                    MessageBox.Show("无法获取 API 列表，程序将退出。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    Shutdown();
                    return;
                }

                APIListStorage.DebugDump("[Bootstrap]");
                Logger.Debug("✅ APIBootstrap 完成：已确定 fastest API，APIRuntime 已配置，外链已同步。");

                // 2) 若本地已有 token，则启动 JWT 刷新定时器并尝试加载用户信息
                var token = Settings.Default["AuthToken"] as string;
                // A setting that is missing as a string or is empty is treated as no token and
                // goes straight to login.
                if (!string.IsNullOrEmpty(token))
                {
                    Logger.Debug("🚀 已检测到本地 Token，启动定时刷新并获取用户信息…");
                    // The timer starts before the user fetch, so periodic refreshes continue even
                    // if the fetch fails and the login window is shown.
                    StartJwtAutoRefreshLoop();
                    
                    // 用可 await 封包，等待回调完成后再继续
                    var userFromApi = await FetchUserInfoAwaitable();

                    if (userFromApi != null)
                    {
                        Logger.Debug($"✅ 远程用户信息加载成功: {userFromApi.Username}，配置节点数: {userFromApi.Configs?.Count ?? 0}");
                        // Only a remote result is saved. The offline fallback below reads this
                        // same store back.
                        UserStorage.Save(userFromApi);
                        var mainWin = new MainWindow(userFromApi);
                        mainWin.Show();
                    }
                    else
                    {
                        // 3) 远程没拿到，尝试离线回退（Settings）
                        Logger.Debug("⚠️ 远程用户信息获取失败，尝试从 Settings 离线恢复（不使用 rescue file）...");
                        var offlineUser = UserStorage.Load();
                        if (offlineUser != null)
                        {
                            Logger.Debug("✅ 已从 Settings 恢复用户信息: " + offlineUser.Username);
                            var mainWin = new MainWindow(offlineUser);
                            mainWin.Show();
                        }
                        else
                        {
                            Logger.Debug("❌ Settings 离线恢复失败，进入登录界面");
                            new LoginWindow().Show();
                        }
                    }
                }
                else
                {
                    // 没有 token，直接走登录流程
                    Logger.Debug("⚠️ 未找到有效 Token，进入登录界面");
                    new LoginWindow().Show();
                }
            }
            catch (Exception ex)
            {
                Logger.Debug("❌ 启动失败: " + ex.Message);
                MessageBox.Show("初始化失败，程序将退出。", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
            }
        }

        // 把 API.FetchUserInfo(callback) 变成可 await 的 Task<User>
        private static Task<User> FetchUserInfoAwaitable()
        {
            // The task completes with null on every failure path, so the awaiting code sees null
            // rather than an exception.
            var tcs = new TaskCompletionSource<User>();
            try
            {
                // await 的 Task 将在回调触发后完成
                API.FetchUserInfo((Result<User> result) =>
                {
                    if (result.IsSuccess)
                        tcs.TrySetResult(result.Value);
                    else
                    {
                        Logger.Debug("❌ FetchUserInfo 失败: " + result.Error?.Message);
                        tcs.TrySetResult(null);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Debug("❌ 启动 FetchUserInfo 调用失败: " + ex.Message);
                tcs.TrySetResult(null);
            }

            return tcs.Task;
        }

        // 定时刷新 JWT（每30分钟） — 带详细日志
        private void StartJwtAutoRefreshLoop()
        {
            try
            {
                // DispatcherTimer ticks on the dispatcher thread, and its first tick comes only
                // after the full 30 minutes; hence the immediate refresh call below.
                _jwtRefreshTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(30) };
                _jwtRefreshTimer.Tick += (_, __) =>
                {
                    try
                    {
                        // The callback only logs. A null or empty token counts as failure, and the
                        // timer keeps running either way.
                        API.RefreshJWTToken(newToken =>
                        {
                            if (!string.IsNullOrEmpty(newToken))
                                Logger.Debug("🔁 JWT 刷新成功");
                            else
                                Logger.Debug("⚠️ JWT 刷新失败或未变化");
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug("❌ 刷新 JWT 触发失败: " + ex.Message);
                    }
                };
                _jwtRefreshTimer.Start();

                // 立即触发一次刷新记录日志
                API.RefreshJWTToken(newToken =>
                {
                    if (!string.IsNullOrEmpty(newToken))
                        Logger.Debug("🔁 首次 JWT 刷新成功");
                });
            }
            catch (Exception ex)
            {
                // Logged only; startup continues to the user fetch without the periodic refresh.
                Logger.Debug("❌ 启动 JWT 刷新循环失败: " + ex.Message);
            }
        }
    }
}
