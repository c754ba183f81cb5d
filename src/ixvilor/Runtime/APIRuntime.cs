using System;
using System.Net.Http;

namespace ixvilor.Runtime
{
    /// <summary>
    /// API 运行时：APIBootstrap 选定的 API 地址，以及调用它所用的 HttpClient。
    /// </summary>
    public static class APIRuntime
    {
        public const string DeviceKey = "YOUR_DEVICE_KEY";

        public static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Null until APIBootstrap has found an answering API.
        /// </summary>
        public static Uri? BaseUri { get; private set; }

        public static void Configure(string baseUrl)
        {
            BaseUri = new Uri(baseUrl);
        }
    }
}
