/*
 * Wraps HTTP calls to the service API, stores encrypted strings in the user settings, and offers a
 * timer-based delay and two connectivity probes. The relative-address methods prefix
 * Globals.APIURI, which is worked out again on each call from the loaded rescue data. They send
 * JSON Content-Type and Accept headers, the device-key header and, when a token is given, an
 * Authorization header. Errors from these calls reach the caller, while the absolute-path
 * DownloadString turns any error into null. StoreText and LoadText work as a pair around
 * Globals.CypherKey.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.ComponentModel;
using StringCipher;
using IxreNo.Models;

namespace IxreNo
{
    public class FenrelorConnection
    {
        public static SafeUser SafeUser;
        /// <summary>
        /// Sends data with the given HTTP verb (POST by default) to APIURI + address and returns
        /// the response body decoded as UTF-8. The address is appended as is, so passing
        /// Globals.AuthURI with no rescue loaded targets DefaultAPIURI + "api/device/auth/".
        /// </summary>
        public static string UploadString(string address, string data, string token, string method = "POST")
        {
            string path = Globals.APIURI + address;
            using (WebClient client = new WebClient()
            {
                Encoding = System.Text.Encoding.UTF8
            })
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                client.Headers.Add(HttpRequestHeader.Accept, "application/json");
                client.Headers.Add("device-key", Globals.DeviceKey);
                if (token != null)
                {
                    // The scheme word is "JWT", so a token "abc" goes out as "Authorization: JWT
                    // abc"; a null token sends no Authorization header at all.
                    client.Headers.Add(HttpRequestHeader.Authorization, "JWT " + token);
                }

                // WebException and any other error reach the caller unchanged, and the using block
                // still disposes the client.
                try
                {
                    return client.UploadString(path, method, data);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Performs a GET to APIURI + address with the same headers as UploadString and returns the
        /// body as UTF-8 text.
        /// </summary>
        public static string DownloadString(string address, string token)
        {
            string path = Globals.APIURI + address;

            using (WebClient client = new WebClient()
            {
                Encoding = System.Text.Encoding.UTF8
            })
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                client.Headers.Add(HttpRequestHeader.Accept, "application/json");
                client.Headers.Add("device-key", Globals.DeviceKey);
                if (token != null)
                {
                    client.Headers.Add(HttpRequestHeader.Authorization, "JWT " + token);
                }

                try
                {
                    return client.DownloadString(path);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Takes a full URL, sends no custom headers, and returns null on any error, so callers
        /// test for null instead of catching.
        /// </summary>
        public static string DownloadString(string absolutePath)
        {
            try
            {
                using (WebClient client = new WebClient()
                {
                    Encoding = System.Text.Encoding.UTF8
                })
                {
                    return client.DownloadString(absolutePath);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same request as the authenticated DownloadString but returns the raw response bytes; the
        /// client's Encoding does not affect them.
        /// </summary>
        public static byte[] DownloadData(string address, string token)
        {
            string path = Globals.APIURI + address;

            using (WebClient client = new WebClient()
            {
                Encoding = System.Text.Encoding.UTF8
            })
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                client.Headers.Add(HttpRequestHeader.Accept, "application/json");
                client.Headers.Add("device-key", Globals.DeviceKey);
                if (token != null)
                {
                    client.Headers.Add(HttpRequestHeader.Authorization, "JWT " + token);
                }

                try
                {
                    return client.DownloadData(path);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Full URL with only the device-key header and no Authorization; unlike
        /// DownloadString(absolutePath), errors here propagate.
        /// </summary>
        public static byte[] DownloadData(string absolutePath)
        {
            using (WebClient client = new WebClient()
            {
                Encoding = System.Text.Encoding.UTF8
            })
            {
                client.Headers.Add("device-key", Globals.DeviceKey);

                try
                {
                    return client.DownloadData(absolutePath);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        public static void StoreText(string text, string propertyName)
        {
            // Settings are looked up by name at run time, so an unknown propertyName makes
            // StoreText do nothing and LoadText return null.
            var userSettingProperty = TypeDescriptor.GetProperties(Properties.Settings.Default)[propertyName];
            try
            {
                if (userSettingProperty != null)
                {
                    // The value is encrypted with Globals.CypherKey and saved to disk at once, so
                    // LoadText must use the same key to read it back.
                    string encryptedText = StringCipher.StringCipher.Encrypt(text, Globals.CypherKey);
                    userSettingProperty.SetValue(Properties.Settings.Default, encryptedText);
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string LoadText(string propertyName)
        {
            var userSettingProperty = TypeDescriptor.GetProperties(Properties.Settings.Default)[propertyName];
            try
            {
                if (userSettingProperty != null)
                {
                    return StringCipher.StringCipher.Decrypt(userSettingProperty.GetValue(Properties.Settings.Default).ToString(), Globals.CypherKey);
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a task that completes once, after the given interval, from the timer's callback
        /// thread; AutoReset false stops it firing again, and the interval must be greater than
        /// zero for the Timer to accept it.
        /// </summary>
        public static System.Threading.Tasks.Task Delay(double milliseconds)
        {
            var tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += (obj, args) =>
            {
                tcs.TrySetResult(true);
            };
            timer.Interval = milliseconds;
            timer.AutoReset = false;
            timer.Start();
            return tcs.Task;
        }

        /// <summary>
        /// Returns true only if a request to a fixed HTTP endpoint opens a response stream; DNS
        /// failures, timeouts and HTTP errors all yield false, and the body is never read.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (WebClient client = new WebClient())
                using (client.OpenRead("http://clients3.google.com/generate_204"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends one echo request with a 1000 ms timeout and returns the reply's RoundtripTime in
        /// milliseconds; a PingException yields 0, while other exceptions propagate.
        /// </summary>
        public static long PingHost(string nameOrAddress)
        {
            Ping pinger = null;

            try
            {
                pinger = new Ping();
                PingReply reply = pinger.Send(nameOrAddress,1000);
                return reply.RoundtripTime;
            }
            catch (PingException)
            {
                if (pinger != null)
                {
                    pinger.Dispose();
                }
                return 0;
            }
            finally
            {
                // Runs on every path, including after the catch block returns.
                if (pinger != null)
                {
                    pinger.Dispose();
                }
            }
        }
    }
}
