using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ixvilor
{
    /// <summary>
    /// 单实例：第一个副本持有命名互斥量；后来的副本通过命名事件通知第一个副本，然后退出。
    /// </summary>
    public static class SingleInstance
    {
        private const string MutexName = @"Local\ixvilor.SingleInstance";
        private const string ActivateEventName = @"Local\ixvilor.Activate";

        private static Mutex? _mutex;
        private static EventWaitHandle? _activateEvent;
        private static RegisteredWaitHandle? _activateWait;

        /// <summary>
        /// True for the first copy, which from then on runs onActivate on the UI thread each time
        /// a later copy starts. False for a later copy, after it has signalled the first.
        /// </summary>
        public static bool TryBecomePrimary(Action onActivate)
        {
            _mutex = new Mutex(true, MutexName, out bool createdNew);
            if (!createdNew)
            {
                _mutex.Dispose();
                _mutex = null;
                if (EventWaitHandle.TryOpenExisting(ActivateEventName, out var primaryEvent))
                {
                    using (primaryEvent)
                    {
                        primaryEvent.Set();
                    }
                }
                return false;
            }

            var dispatcher = Dispatcher.CurrentDispatcher;
            _activateEvent = new EventWaitHandle(false, EventResetMode.AutoReset, ActivateEventName);
            _activateWait = ThreadPool.RegisterWaitForSingleObject(_activateEvent,
                (_, __) => dispatcher.BeginInvoke(onActivate), null, Timeout.Infinite, executeOnlyOnce: false);
            return true;
        }

        public static void BringWindowToFront(Window window)
        {
            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            window.Show();
            window.Activate();
            // Toggling Topmost raises the window above others even when Windows refuses to give
            // focus to a background process.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }

        /// <summary>
        /// Safe in either copy and more than once.
        /// </summary>
        public static void Cleanup()
        {
            _activateWait?.Unregister(null);
            _activateWait = null;
            _activateEvent?.Dispose();
            _activateEvent = null;
            if (_mutex != null)
            {
                _mutex.ReleaseMutex();
                _mutex.Dispose();
                _mutex = null;
            }
        }
    }
}
