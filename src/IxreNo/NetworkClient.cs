using System;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreNo.Models;

namespace IxreNo
{
    public enum AuthRefreshResult
    {
        Success,
        Failed
    }

    public class AuthEventArgs : EventArgs
    {
    }

    public class AuthRefreshArgs : EventArgs
    {
        public AuthRefreshArgs(AuthRefreshResult result)
        {
            Result = result;
        }

        public AuthRefreshResult Result { get; private set; }
    }

    /// <summary>
    /// The service's device API: rescue, sign-in, token refresh and user info. Requests go through
    /// FenrelorConnection, so they follow Globals.APIURI. The token is kept encrypted in the
    /// TokenProperty setting.
    /// </summary>
    public class NetworkClient
    {
        public const string TokenProperty = "AuthToken";

        public static readonly NetworkClient FenrelorAPIClient = new NetworkClient();

        /// <summary>
        /// Raised before LoadRescue returns.
        /// </summary>
        public event EventHandler<AuthEventArgs> RescueLoaded;

        /// <summary>
        /// Raised before RefreshAuth(false) returns.
        /// </summary>
        public event EventHandler<AuthRefreshArgs> AuthRefreshed;

        /// <summary>
        /// Sets Globals.Rescue from the saved record in the working folder, then from a fresh copy
        /// fetched from the secret host (which a saved record already names), saving that copy.
        /// If neither exists, Rescue stays null and the defaults apply.
        /// </summary>
        public void LoadRescue()
        {
            string record = Path.Combine(Globals.WorkingDirectory, Globals.RescueRecordFile);
            if (File.Exists(record))
            {
                Globals.Rescue = JsonConvert.DeserializeObject<Rescue>(File.ReadAllText(record));
            }

            string json = FenrelorConnection.DownloadString(Globals.SecretURI + Globals.RescueURI);
            if (json != null)
            {
                Globals.Rescue = JsonConvert.DeserializeObject<Rescue>(json);
                File.WriteAllText(record, json);
            }

            RescueLoaded?.Invoke(this, new AuthEventArgs());
        }

        /// <summary>
        /// Renews the stored token. In the background the call returns at once and AuthRefreshed
        /// is raised on a pool thread. Any failure, a refused token or an unreadable stored one,
        /// gives AuthRefreshResult.Failed.
        /// </summary>
        public void RefreshAuth(bool background)
        {
            if (background)
            {
                ThreadPool.QueueUserWorkItem(state => RefreshAuth(false));
                return;
            }

            AuthRefreshResult result = AuthRefreshResult.Success;
            try
            {
                string token = FenrelorConnection.LoadText(TokenProperty);
                string json = FenrelorConnection.UploadString(Globals.RefreshURI, JsonConvert.SerializeObject(new { token }), token);
                FenrelorConnection.StoreText((string)JObject.Parse(json)["token"], TokenProperty);
                Globals.IsAuthRefreshed = true;
            }
            catch (Exception)
            {
                result = AuthRefreshResult.Failed;
            }
            AuthRefreshed?.Invoke(this, new AuthRefreshArgs(result));
        }

        /// <summary>
        /// Signs in; on success the token is stored and IsLoggedIn saved. A refused sign-in or an
        /// unreachable API gives false.
        /// </summary>
        public bool LogIn(string email, string password)
        {
            string json;
            try
            {
                json = FenrelorConnection.UploadString(Globals.AuthURI, JsonConvert.SerializeObject(new { email, password }), null);
            }
            catch (WebException)
            {
                return false;
            }
            FenrelorConnection.StoreText((string)JObject.Parse(json)["token"], TokenProperty);
            Properties.Settings.Default.IsLoggedIn = true;
            Properties.Settings.Default.Save();
            return true;
        }

        /// <summary>
        /// Loads the signed-in user into Globals.SafeUser. A refused token or an unreachable API
        /// gives false and leaves SafeUser as it was.
        /// </summary>
        public bool LoadUser()
        {
            try
            {
                string json = FenrelorConnection.DownloadString(Globals.UserInfoURI, FenrelorConnection.LoadText(TokenProperty));
                Globals.SafeUser = JsonConvert.DeserializeObject<SafeUser>(json);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
