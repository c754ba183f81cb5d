using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ixvilor.Services;

namespace ixvilor.Runtime
{
    /// <summary>
    /// 启动时探测 API 列表，选出最快应答的 API。
    /// </summary>
    public static class APIBootstrap
    {
        private static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Asks every API of the list at once. Any HTTP answer counts, whatever its status; no
        /// answer within the timeout, or an address that is not one, does not. Gives the
        /// answering APIs fastest first, with APIRuntime configured for the fastest and the list
        /// kept as APIListStorage.Current, or null when none answers.
        /// </summary>
        public static async Task<APIList?> BootstrapAPIListAsync(APIList list)
        {
            using var probe = new HttpClient { Timeout = ProbeTimeout };
            var timings = await Task.WhenAll(list.Urls.Select(async url =>
            {
                var watch = Stopwatch.StartNew();
                try
                {
                    using var response = await probe.GetAsync(url);
                    return (url, elapsed: (TimeSpan?)watch.Elapsed);
                }
                catch (Exception ex)
                {
                    Logger.Debug($"⚠️ API 无应答 {url}：{ex.Message}");
                    return (url, elapsed: (TimeSpan?)null);
                }
            }));

            var answering = timings.Where(t => t.elapsed != null).OrderBy(t => t.elapsed).Select(t => t.url).ToList();
            if (answering.Count == 0)
                return null;

            APIRuntime.Configure(answering[0]);
            APIListStorage.Current = new APIList(answering);
            return APIListStorage.Current;
        }
    }
}
