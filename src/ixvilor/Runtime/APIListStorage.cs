using System;
using System.Collections.Generic;
using ixvilor.Properties;
using ixvilor.Services;

namespace ixvilor.Runtime
{
    /// <summary>
    /// API 地址列表。
    /// </summary>
    public sealed class APIList
    {
        public APIList(List<string> urls)
        {
            Urls = urls;
        }

        public List<string> Urls { get; }
    }

    /// <summary>
    /// API 列表存储：启动用的初始列表（设置 APIList，以分号分隔）与探测后的当前列表。
    /// </summary>
    public static class APIListStorage
    {
        public static APIList Initial =>
            new APIList(new List<string>(Settings.Default.APIList.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)));

        /// <summary>
        /// The answering APIs, fastest first, as the last bootstrap found them.
        /// </summary>
        public static APIList? Current { get; set; }

        public static void DebugDump(string tag)
        {
            Logger.Debug($"{tag} APIRuntime: {APIRuntime.BaseUri}; APIList: {string.Join(", ", Current?.Urls ?? new List<string>())}");
        }
    }
}
