/*
 * Writes each message to debug output, prefixed with the local time in hours, minutes, seconds and
 * milliseconds.
 */
using System;

namespace ixvilor.Services
{
    /// <summary>
    /// 调试日志：写到调试输出，带时间。
    /// </summary>
    public static class Logger
    {
        public static void Debug(string message)
        {
            System.Diagnostics.Debug.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {message}");
        }
    }
}
