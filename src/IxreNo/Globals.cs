/*
 * Holds process-wide constants and shared mutable state: API paths, settings keys, the proxy
 * controller, and the current user and rescue data. Several addresses are resolved on each read
 * from Globals.Rescue or Globals.SafeUser when those are set, and fall back to the Default
 * constants otherwise, so they change as soon as other code assigns those properties. The static
 * field initializers run before any static field is first used, which builds the
 * ShadowsocksController and reads the T0–T15 resource strings at that moment.
 */
using System;
using System.Reflection;
using Shadowsocks.Controller;
using Shadowsocks.Model;
using System.Collections.Generic;
using IxreNo.Models;

namespace IxreNo
{
    public class Globals
    {
        public const string AuthRecordFile = @"auth.zrecord";
        public const string UserRecordFile = @"user.zrecord";
        public const string RescueRecordFile = @"rescue.zrecord";

        /// <summary>
        /// Relative endpoint paths appended to APIURI by FenrelorConnection; each ends in a slash,
        /// so the base URL must end in one too.
        /// </summary>
        public const string AuthURI = @"api/device/auth/";
        public const string UserInfoURI = @"api/device/userinfo/";
        public const string RegisterURI = @"api/device/register/";
        public const string RefreshURI = @"api/device/refresh/";
        public const string RescueURI = @"api/device/rescue/";

        /// <summary>
        /// Sent as the device-key header on every FenrelorConnection request.
        /// </summary>
        public const string DeviceKey = "YOUR_DEVICE_KEY";

        /// <summary>
        /// Key for StoreText and LoadText; values stored under one key must be read back with the
        /// same key.
        /// </summary>
        public const string CypherKey = "YOUR_CYPHER_KEY";
        public const string RNCKey = "YOUR_RNC_KEY";

        public const string DefaultAPIURI = @"https://api.service.example/";
        public const string DefaultSecretURI = @"https://secret.service.example/";
        public const string DefaultWebsite = @"https://www.service.example/";
        public const string DefaultWeibo = @"http://weibo.com/exampleservice";
        public const string DefaultFacebook = @"https://www.facebook.com/exampleservice";
        public const string DefaultTwitter = @"https://twitter.com/exampleservice";
        public const string DefaultQQ = "10000000";
        public const string DefaultWechat = "exampleservice";
        public const string DefaultLinkedin = @"https://www.linkedin.com/in/exampleservice";
        public const string DefaultTelegram = @"https://t.me/exampleservice";


        /// <summary>
        /// Program.checkVersion compares this assembly version with the version saved in settings.
        /// </summary>
        public static Version GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static ProxyMode CurrentMode { get; set; }

        public static SafeUser SafeUser { get; set; }

        public static Rescue Rescue { get; set; }

        /// <summary>
        /// Once Rescue is set, its secret is returned as is, with no fallback to the default.
        /// </summary>
        public static string SecretURI
        {
            get
            {
                var secret = DefaultSecretURI;
                if (Globals.Rescue != null)
                {
                    return Globals.Rescue.secret;
                }
                return secret;
            }
        }


        /// <summary>
        /// Picks the first domain, in list order, whose date_start is strictly earlier than the
        /// current Unix time in seconds and which is not blocked. For example, at time 1000 with
        /// domains starting at 2000, at 500 but blocked, and at 900, the third one wins. If there
        /// is no Rescue or no domain qualifies, DefaultAPIURI is used.
        /// </summary>
        public static string APIURI
        {
            get
            {
                var api = DefaultAPIURI;

                if (Globals.Rescue != null)
                {
                    foreach (Domain domain in Globals.Rescue.domains)
                    {
                        // Seconds since 1970 in UTC, recomputed for each domain and truncated to
                        // int.
                        int time_now = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;

                        if (domain.date_start < time_now && !domain.is_blocked)
                        {
                            api = domain.url;
                            break;
                        }
                    }
                }
                return api;
            }
        }

        public static string Website
        {
            get
            {
                string website = DefaultWebsite;
                // Any loaded Rescue replaces the default, even if its website is null.
                if (Rescue != null)
                {
                    website = Rescue.website;
                }
                return website;
            }
        }

        public static string QQ
        {
            get
            {
                string qq = DefaultQQ;
                // When SafeUser is set, its contacts must be non-null, and its values replace the
                // defaults even when empty.
                if (SafeUser != null)
                {
                    qq = SafeUser.contacts.qq;
                }
                return qq;
            }
        }
        public static string Wechat
        {
            get
            {
                string wechat = DefaultWechat;
                if (SafeUser != null)
                {
                    wechat = SafeUser.contacts.wechat;
                }
                return wechat;
            }
        }
        public static string Weibo
        {
            get
            {
                string weibo = DefaultWeibo;
                if (SafeUser != null)
                {
                    weibo = SafeUser.contacts.weibo;
                }
                return weibo;
            }
        }

        public static string Facebook
        {
            get
            {
                string facebook = DefaultFacebook;
                if (SafeUser != null)
                {
                    facebook = SafeUser.contacts.facebook;
                }
                return facebook;
            }
        }
        public static string Twitter
        {
            get
            {
                string twitter = DefaultTwitter;
                if (SafeUser != null)
                {
                    twitter = SafeUser.contacts.twitter;
                }
                return twitter;
            }
        }
        public static string Telegram
        {
            get
            {
                string telegram = DefaultTelegram;
                if (SafeUser != null)
                {
                    telegram = SafeUser.contacts.telegram;
                }
                return telegram;
            }
        }
        public static string LinkedIn
        {
            get
            {
                string linkedIn = DefaultLinkedin;
                if (SafeUser != null)
                {
                    linkedIn = SafeUser.contacts.linkedin;
                }
                return linkedIn;
            }
        }

        public static Server defaultServer = new Server();

        /// <summary>
        /// Created at type initialization; Program's exit handler stops it and sets it to null, so
        /// code running after exit must check for null.
        /// </summary>
        public static ShadowsocksController controller = new ShadowsocksController();
        public static string WorkingDirectory = string.Empty;
        public static Connection KFakeConnection = new Connection() { name= "unknown", server="203.0.113.1", is_shared= false, is_elite=false, city= "--", country="--", last_use_time = 0, node_type = "general", node_mark = "unknown server", params_add = 1, password = "password", method = "method", ss_protocol = "ss_protocol", obfs = "obfs", port = 8888, user_traffic = 0, remaining_traffic = 0};

        public static bool IsAuthRefreshed = false;

        /// <summary>
        /// Maps the keys "0" to "15" to localized texts. The texts are read once, so changing
        /// GlobalStrings.Culture later does not update this dictionary.
        /// </summary>
        public static Dictionary<string, string> kParamsAdd = new Dictionary<string, string>
            {
                {"0", GlobalStrings.T0}, {"1", GlobalStrings.T1},{"2", GlobalStrings.T2},{"3", GlobalStrings.T3},{"4", GlobalStrings.T4},
                {"5", GlobalStrings.T5},{"6", GlobalStrings.T6},{"7", GlobalStrings.T7},{"8", GlobalStrings.T8},{"9", GlobalStrings.T9},
                {"10", GlobalStrings.T10},{"11", GlobalStrings.T11},{"12", GlobalStrings.T12},{"13", GlobalStrings.T13},
                {"14", GlobalStrings.T14},{"15", GlobalStrings.T15},
            };
    }
}
