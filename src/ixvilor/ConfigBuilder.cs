/*
 * Turns a subscription line's parsed JSON into a complete zray configuration for a chosen route
 * mode. MakeFullConfig converts the line's JSONValue tree into a JToken through JsonValueToObject.
 * It wraps that token with the mode, the LAN switch and the port in a ConfigContext, then builds
 * one mixed inbound, a mode-specific dns block and the routing rules. When the base config is a
 * JSON object, it is deep-cloned, its inbounds, dns and log are replaced, and its own routing
 * rules are kept behind a fixed block of port-53 and DNS rules. Otherwise a new object holding
 * only inbounds, dns, routing and log is returned, and no outbounds are created here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ixvilor
{
    /// <summary>
    /// 配置上下文。
    /// 存放拼装 zray 配置所需的所有原始数据和路由模式。
    /// </summary>
    public sealed class ConfigContext
    {
        /// <summary>
        /// 来自订阅解析的基础配置 JSON。
        /// 可能是一个完整的 zray/xray 配置对象（含 inbounds/routing/outbounds 等）。
        /// </summary>
        public JToken BaseConfig { get; }

        /// <summary>
        /// 当前路由模式（全局 / 精细 / 直连）。
        /// </summary>
        public RouteMode RouteMode { get; }

        /// <summary>
        /// 是否开启“允许其他设备通过本机连接”总开关。
        /// 开启时，监听地址会使用 0.0.0.0；关闭时只监听 127.0.0.1。
        /// </summary>
        public bool LanShareEnabled { get; }

        /// <summary>
        /// 本地 SOCKS5 监听端口。默认 1099。
        /// </summary>
        public int PrimarySocksPort { get; }

        public ConfigContext(
            JToken baseConfig,
            RouteMode routeMode,
            bool lanShareEnabled,
            int primarySocksPort)
        {
            // A null base config becomes an empty object, so MakeFullConfig still takes the
            // clone-and-merge path and the result holds only the generated sections.
            BaseConfig = baseConfig ?? new JObject();
            RouteMode = routeMode;
            LanShareEnabled = lanShareEnabled;
            // The port is stored unchecked; MakeInbounds replaces zero or negative values with
            // 1099 when it writes the inbound.
            PrimarySocksPort = primarySocksPort;
        }
    }

    /// <summary>
    /// zray 配置构建器。
    ///
    /// 1. 全局模式——"dns.servers" 显式列出国际 DoH（经 proxy-out）和国内 DNS（direct）。
    ///
    /// 2. 精细模式——DNS 分流：
    ///    - geosite:cn 域名用国内 DNS（直连）
    ///      其它域名用国外 DNS（经 proxy-out 走代理，DoH）
    ///
    /// 3. 直连模式——不设置 DNS
    ///
    /// 路由规则最前面是 port=53 的规则：发往常见公共 DNS 的流量走 proxy-out，
    /// 其它 :53 流量走 direct。
    /// </summary>
    public static class ConfigBuilder
    {
        /// <summary>
        /// 默认 SOCKS5 监听端口。
        /// </summary>
        private const int DEFAULT_PRIMARY_PORT = 1099;

        /// <summary>
        /// 仅本机监听地址（关闭“允许其他设备连接”时使用）。
        /// </summary>
        private const string DEFAULT_PRIMARY_HOST = "127.0.0.1";

        /// <summary>
        /// 所有接口监听（开启“允许其他设备连接”时使用）。
        /// </summary>
        private const string DEFAULT_LAN_HOST = "0.0.0.0";

        /// <summary>
        /// Converts the line's own JSON tree and hands off to the context overload; the LAN switch
        /// defaults to off and the port to 1099.
        /// </summary>
        public static JToken MakeFullConfig(
            LineConfig lineConfig,
            RouteMode routeMode,
            bool lanShareEnabled = false,
            int primarySocksPort = DEFAULT_PRIMARY_PORT)
        {
            if (lineConfig == null)
            {
                throw new ArgumentNullException(nameof(lineConfig));
            }

            JSONValue config = lineConfig.Config;
            // A null tree or a JSON null yields an empty object. A root that is an array or a
            // scalar converts to a JArray or a JValue, which later sends MakeFullConfig down its
            // non-object branch.
            var configObj = config == null
                ? new JObject()
                : JToken.FromObject(JsonValueToObject(config) ?? new Dictionary<string, object>());
            var context = new ConfigContext(configObj, routeMode, lanShareEnabled, primarySocksPort);
            return MakeFullConfig(context);
        }

        public static JToken MakeFullConfig(ConfigContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var inbounds = MakeInbounds(context);
            var dns = MakeDns(context);

            // Only an object base can be merged; any other token is dropped, and a standalone
            // config is built with full routing, including the private and fallback rules.
            if (!(context.BaseConfig is JObject baseConfigObj))
            {
                return new JObject
                {
                    ["inbounds"] = inbounds,
                    ["dns"] = dns,
                    ["routing"] = MakeRouting(context),
                    ["log"] = new JObject
                    {
                        ["loglevel"] = "none"
                    }
                };
            }

            // Deep-cloning leaves the caller's BaseConfig untouched, so the same context can be
            // built again with identical output.
            var result = (JObject)baseConfigObj.DeepClone();
            result["inbounds"] = inbounds;
            result["dns"] = dns;
            // Logging is forced off on both paths, overriding any log section the subscription
            // carried.
            result["log"] = new JObject { ["loglevel"] = "none" };
            // Routing is the only section merged rather than replaced, so the subscription's own
            // rules survive behind the generated ones.
            result["routing"] = MergeRouting(result["routing"], context);
            return result;
        }

        public static string PrettyJsonString(JToken token)
        {
            return token?.ToString(Formatting.Indented) ?? string.Empty;
        }

        // ────────────────────────────────────────────────────────
        // inbounds
        // ────────────────────────────────────────────────────────

        private static JArray MakeInbounds(ConfigContext context)
        {
            var inbounds = new JArray();
            // Example: a port of 0 or -5 becomes 1099, while 2080 is used as given.
            int primaryPort = context.PrimarySocksPort > 0 ? context.PrimarySocksPort : DEFAULT_PRIMARY_PORT;
            string listenHost = context.LanShareEnabled ? DEFAULT_LAN_HOST : DEFAULT_PRIMARY_HOST;

            // The tag socks-in must stay in step with the inboundTag used in MakeRouting, or every
            // rule restricted to that tag stops matching. udp true lets UDP, including port-53
            // queries, pass through this inbound.
            var primary = new JObject
            {
                ["tag"] = "socks-in",
                ["protocol"] = "mixed",
                ["listen"] = listenHost,
                ["port"] = primaryPort,
                ["settings"] = new JObject
                {
                    ["udp"] = true
                }
            };
            primary["sniffing"] = SniffingSettings(context.RouteMode);
            inbounds.Add(primary);

            return inbounds;
        }

        // ────────────────────────────────────────────────────────
        // dns
        // ────────────────────────────────────────────────────────

        /// <summary>
        /// 1. 全局模式：显式列出 DNS 服务器，国际 DNS 经 proxy 走 DoH，
        ///    国内 DNS 直连。
        ///
        /// 2. 精细模式：geosite:cn 域名走国内 DNS（直连）+ 国外域名走国际 DNS
        ///    （经代理 DoH 加密传输）。
        ///
        /// 3. 直连模式：不修改 DNS。
        /// </summary>
        private static JObject MakeDns(ConfigContext context)
        {
            switch (context.RouteMode)
            {
                case RouteMode.Global:
                    // Global mode lists servers without domain filters. queryStrategy UseIPv4 asks
                    // only for IPv4 answers, and disableCache forces a fresh lookup each time.
                    return new JObject
                    {
                        ["disableCache"] = true,
                        ["disableFallback"] = false,
                        ["queryStrategy"] = "UseIPv4",
                        ["servers"] = new JArray
                        {
                            // 国际 DNS（经代理 DoH）
                            new JObject
                            {
                                // The DoH address is written as an IP, so reaching the resolver
                                // needs no prior name lookup; proxy-out sends the query through
                                // the proxy.
                                ["address"] = "https://1.1.1.1/dns-query",
                                ["outboundTag"] = "proxy-out"
                            },
                            new JObject
                            {
                                ["address"] = "https://8.8.8.8/dns-query",
                                ["outboundTag"] = "proxy-out"
                            },
                            // 国内 DNS（直连，更快；非敏感）
                            new JObject
                            {
                                ["address"] = "223.5.5.5",
                                ["outboundTag"] = "direct"
                            },
                            new JObject
                            {
                                ["address"] = "114.114.114.114",
                                ["outboundTag"] = "direct"
                            }
                        }
                    };

                case RouteMode.Precise:
                    // Servers that carry the geosite:cn domain filter are preferred for names in
                    // that list, while the two DoH entries carry no filter. The empty hosts object
                    // adds no static mappings.
                    return new JObject
                    {
                        ["hosts"] = new JObject(),
                        ["queryStrategy"] = "UseIPv4",
                        ["disableCache"] = true,
                        ["disableFallback"] = false,
                        ["servers"] = new JArray
                        {
                            // 国内域名 → 国内 DNS（直连）
                            new JObject
                            {
                                ["address"] = "223.5.5.5",
                                ["domains"] = new JArray { "geosite:cn" },
                                ["outboundTag"] = "direct"
                            },
                            new JObject
                            {
                                ["address"] = "119.29.29.29",
                                ["domains"] = new JArray { "geosite:cn" },
                                ["outboundTag"] = "direct"
                            },
                            new JObject
                            {
                                ["address"] = "114.114.114.114",
                                ["domains"] = new JArray { "geosite:cn" },
                                ["outboundTag"] = "direct"
                            },
                            // 国外域名 → 国际 DNS（经代理 DoH）
                            new JObject
                            {
                                ["address"] = "https://1.1.1.1/dns-query",
                                ["outboundTag"] = "proxy-out"
                            },
                            new JObject
                            {
                                ["address"] = "https://8.8.8.8/dns-query",
                                ["outboundTag"] = "proxy-out"
                            }
                        }
                    };

                // Direct mode and any other value get an empty dns object. It still replaces any
                // dns section of the base config, because MakeFullConfig assigns it
                // unconditionally.
                default:
                    return new JObject();
            }
        }

        // ────────────────────────────────────────────────────────
        // routing
        // ────────────────────────────────────────────────────────

        /// <summary>
        /// 最前面是 :53 的规则：发往常见公共 DNS 地址的流量送到 proxy-out，
        /// 其它 :53 流量送到 direct，dns 协议流量送到 dns-out。
        /// includePrivateAndFallback 为 true 时再加上 private 直连与兜底规则。
        /// </summary>
        private static JObject MakeRouting(ConfigContext context, bool includePrivateAndFallback = true, string fallbackKey = null, JToken fallbackValue = null)
        {
            var rules = new JArray();
            // 只匹配入站 tag socks-in
            var inboundAll = new JArray("socks-in");

            // ── 最优先：发往公共 DNS 的 :53 流量 → proxy-out ──
            rules.Add(new JObject
            {
                ["type"] = "field",
                ["inboundTag"] = inboundAll,
                ["ip"] = new JArray
                {
                    // 公共 DNS IPv4 地址白名单（匹配 IP，无论 UDP/TCP）
                    "1.1.1.1",
                    "1.0.0.1",
                    "8.8.8.8",
                    "8.8.4.4",
                    "9.9.9.9",
                    "149.112.112.112",
                    "208.67.222.222",
                    "208.67.220.220",
                    "94.140.14.14",
                    "94.140.15.15"
                },
                ["port"] = "53",
                ["network"] = "udp,tcp",
                ["outboundTag"] = "proxy-out"
            });

            // ── 其它目标地址的 port=53 流量走 direct
            rules.Add(new JObject
            {
                ["type"] = "field",
                ["inboundTag"] = inboundAll,
                ["port"] = "53",
                ["network"] = "udp,tcp",
                ["outboundTag"] = "direct"
            });

            // This rule has no inboundTag, so it applies to traffic from any inbound that is
            // recognised as the dns protocol.
            rules.Add(new JObject
            {
                ["type"] = "field",
                ["protocol"] = new JArray("dns"),
                ["outboundTag"] = "dns-out"
            });

            // This rule is left out when MergeRouting builds the head block, so merged configs
            // rely on the subscription's rules for private addresses and for the final catch-all.
            if (includePrivateAndFallback)
            {
                rules.Add(new JObject
                {
                    ["type"] = "field",
                    ["inboundTag"] = inboundAll,
                    ["ip"] = new JArray("geoip:private"),
                    ["outboundTag"] = "direct"
                });
            }

            // The IP rule comes before the domain rule. With IPIfNonMatch, a domain that matches
            // no domain rule is resolved and tried again, so geoip:cn can still send it to direct.
            if (context.RouteMode == RouteMode.Precise)
            {
                rules.Add(new JObject
                {
                    ["type"] = "field",
                    ["inboundTag"] = inboundAll,
                    ["ip"] = new JArray("geoip:cn"),
                    ["outboundTag"] = "direct"
                });
                rules.Add(new JObject
                {
                    ["type"] = "field",
                    ["inboundTag"] = inboundAll,
                    ["domain"] = new JArray("geosite:cn"),
                    ["outboundTag"] = "direct"
                });
            }

            // The fallback must stay last; anything after it would never match traffic from
            // socks-in. Direct mode sends it to direct, every other mode to proxy-out.
            if (includePrivateAndFallback)
            {
                // A caller-supplied fallbackKey or fallbackValue replaces the outboundTag key or
                // the mode-based value; every call in this class leaves both null.
                rules.Add(new JObject
                {
                    ["type"] = "field",
                    ["inboundTag"] = inboundAll,
                    [fallbackKey ?? "outboundTag"] = fallbackValue ?? (context.RouteMode == RouteMode.Direct ? "direct" : "proxy-out")
                });
            }

            // IPIfNonMatch resolves a domain to an IP only when no rule matched the domain itself.
            return new JObject
            {
                ["domainStrategy"] = "IPIfNonMatch",
                ["rules"] = rules
            };
        }

        /// <summary>
        /// Keeps the subscription's routing object, including keys such as its own domainStrategy,
        /// and rebuilds only its rules. The generated head block goes first, followed by the
        /// subscription's rules minus those the head block takes over.
        /// </summary>
        private static JObject MergeRouting(JToken baseRouting, ConfigContext context)
        {
            if (!(baseRouting is JObject baseObj))
            {
                // A routing value that is missing or not an object gets the full generated
                // routing, with the private and fallback rules.
                return MakeRouting(context);
            }

            var mergedObj = (JObject)baseObj.DeepClone();
            if (!mergedObj.TryGetValue("rules", out JToken oldRulesToken) ||
                !(oldRulesToken is JArray oldRules))
            {
                // Without a rules array the base routing is discarded entirely, its other keys
                // included.
                return MakeRouting(context);
            }

            // 重建全新 rules：把"基线 rules（不含 private 与兜底规则）"放最前，
            // 剩余已有规则按原始顺序跟在后面。
            var filtered = new JArray();
            foreach (var rule in oldRules)
            {
                if (!(rule is JObject obj))
                {
                    // Entries that are not objects are kept unchanged and in place.
                    filtered.Add(rule);
                    continue;
                }
                // Only a protocol given as an array is inspected. The match on dns ignores case,
                // so DNS or Dns also drops the rule.
                if (obj.TryGetValue("protocol", out JToken proto) &&
                    proto is JArray arr)
                {
                    bool isDns = false;
                    foreach (var x in arr)
                    {
                        if (x.Type == JTokenType.String &&
                            string.Equals(x.ToString(), "dns", StringComparison.OrdinalIgnoreCase))
                        {
                            isDns = true;
                            break;
                        }
                    }
                    if (isDns)
                    {
                        // 丢弃订阅里任何 dns 协议的规则 —— 统一由基线规则处理。
                        continue;
                    }
                }

                // 丢弃任何 port=53 的规则；统一由基线规则在最前面处理。
                if (obj.TryGetValue("port", out JToken portToken))
                {
                    // The comparison is on the port's text, so only an exact 53 or 53.0 drops the
                    // rule; a list or range such as 53,443 or 1-100 is kept.
                    string p = portToken.ToString();
                    // port 53 的字符串形式："53"、"53.0"
                    if (p == "53" || p == "53.0")
                    {
                        continue;
                    }
                }

                filtered.Add(obj);
            }

            // The head block has no private or fallback rule, but in Precise mode it still
            // includes the geoip:cn and geosite:cn direct rules. Example: Global and Direct modes
            // yield three head rules, and Precise mode yields five.
            var freshRouting = MakeRouting(context, includePrivateAndFallback: false);
            var newRules = new JArray();
            if (freshRouting["rules"] is JArray baseRulesArr)
            {
                foreach (var x in baseRulesArr)
                {
                    newRules.Add(x);
                }
            }
            foreach (var x in filtered)
            {
                newRules.Add(x);
            }

            // Assigning the new array replaces only the clone's rules; the input routing token
            // itself is never changed.
            mergedObj["rules"] = newRules;
            return mergedObj;
        }

        /// <summary>
        /// Builds a new object on each call and gives the same settings for every route mode.
        /// Sniffing http and tls lets rules see the requested domain instead of only the
        /// destination IP.
        /// </summary>
        private static JObject SniffingSettings(RouteMode mode)
        {
            var sniffing = new JObject();
            sniffing["enabled"] = true;
            sniffing["destOverride"] = new JArray("http", "tls");
            return sniffing;
        }

        /// <summary>
        /// Recursively maps the JSONValue tree onto dictionaries, lists and primitives that
        /// JToken.FromObject can serialise. Object keys compare ordinally, so keys differing only
        /// in case stay separate. A null Object or Array yields an empty container, a null string
        /// becomes empty, and a null bool becomes false.
        /// </summary>
        private static object JsonValueToObject(JSONValue v)
        {
            if (v == null)
                return null;

            switch (v.Type)
            {
                case JSONValue.Kind.Object:
                {
                    var dict = new Dictionary<string, object>(StringComparer.Ordinal);
                    if (v.Object != null)
                    {
                        foreach (var kv in v.Object)
                            dict[kv.Key] = JsonValueToObject(kv.Value);
                    }
                    return dict;
                }
                case JSONValue.Kind.Array:
                {
                    var list = new List<object>();
                    if (v.Array != null)
                    {
                        foreach (var item in v.Array)
                            list.Add(JsonValueToObject(item));
                    }
                    return list;
                }
                case JSONValue.Kind.String:
                    return v.String ?? string.Empty;
                case JSONValue.Kind.Number:
                    // Whole numbers become long and a missing number becomes 0, so port values
                    // arrive as integers; fractions and out-of-range values stay double.
                    double number = v.Number ?? 0;
                    // Example: 1099.0 becomes long 1099, 0.5 stays double, and 1e20 exceeds the
                    // long range and stays double.
                    return number == Math.Floor(number) && Math.Abs(number) < long.MaxValue ? (object)(long)number : number;
                case JSONValue.Kind.Bool:
                    return v.Bool ?? false;
                // Inside an object or array, this null is written as a JSON null.
                case JSONValue.Kind.Null:
                default:
                    return null;
            }
        }
    }
}
