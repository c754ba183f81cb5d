/*
 * Each public call is async void and reports through its callback instead of throwing; exceptions
 * become a failed Result or a null token. Login and refresh share PostForTokenAsync, which saves
 * the returned token, so each later request built by NewRequest carries it. APIRuntime.BaseUri
 * must be set by the bootstrap before any call.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using ixvilor.Properties;
using ixvilor.Runtime;

namespace ixvilor.Services
{
    /// <summary>
    /// 服务的设备 API：登录、刷新 JWT、获取用户信息。请求发往 APIRuntime 选定的地址，
    /// 带 device-key 与 "JWT" 授权头；token 保存在 Settings["AuthToken"]。
    /// 结果通过回调返回；从 UI 线程调用时回调也在 UI 线程上运行。
    /// </summary>
    public static class API
    {
        private const string AuthPath = "api/device/auth/";
        private const string RefreshPath = "api/device/refresh/";
        private const string UserInfoPath = "api/device/userinfo/";

        /// <summary>
        /// Signs in and saves the token it is given.
        /// </summary>
        public static async void Login(string username, string password, Action<Result<string>> completion)
        {
            Result<string> result;
            try
            {
                // The username is sent under the JSON field name email.
                result = Result<string>.Success(await PostForTokenAsync(AuthPath, new { email = username, password }));
            }
            catch (Exception ex)
            {
                result = Result<string>.Failure(ex);
            }
            // The callback runs outside the try, so an exception it throws is not turned into a
            // failure here.
            completion(result);
        }

        /// <summary>
        /// Renews the saved token; the callback gets the new one, or null when it was refused or
        /// the API did not answer.
        /// </summary>
        public static async void RefreshJWTToken(Action<string?> completion)
        {
            string? token;
            try
            {
                // The saved token goes in the body, and NewRequest also puts it in the JWT header.
                token = await PostForTokenAsync(RefreshPath, new { token = Settings.Default["AuthToken"] as string });
            }
            catch (Exception ex)
            {
                Logger.Debug("❌ 刷新 JWT 失败: " + ex.Message);
                token = null;
            }
            completion(token);
        }

        public static async void FetchUserInfo(Action<Result<User>> completion)
        {
            Result<User> result;
            try
            {
                using var request = NewRequest(HttpMethod.Get, UserInfoPath);
                using var response = await APIRuntime.Http.SendAsync(request);
                // A non-success status throws here and ends up as a failed Result.
                response.EnsureSuccessStatusCode();
                // A JSON null body throws instead of handing the callback a null user.
                var user = await response.Content.ReadFromJsonAsync<User>() ?? throw new JsonException("userinfo 为空");
                result = Result<User>.Success(user);
            }
            catch (Exception ex)
            {
                result = Result<User>.Failure(ex);
            }
            completion(result);
        }

        private static async Task<string> PostForTokenAsync(string path, object body)
        {
            using var request = NewRequest(HttpMethod.Post, path);
            request.Content = JsonContent.Create(body);
            using var response = await APIRuntime.Http.SendAsync(request);
            response.EnsureSuccessStatusCode();
            var answer = await response.Content.ReadFromJsonAsync<JsonElement>();
            // A missing token property makes GetProperty throw; a JSON null makes GetString give
            // null, which throws here.
            var token = answer.GetProperty("token").GetString() ?? throw new JsonException("token 为空");
            // Saved before returning, so the new token is kept even if the caller's callback then
            // fails.
            Settings.Default["AuthToken"] = token;
            Settings.Default.Save();
            return token;
        }

        private static HttpRequestMessage NewRequest(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, new Uri(APIRuntime.BaseUri!, path));
            request.Headers.Add("device-key", APIRuntime.DeviceKey);
            // The Authorization header is added only when a non-empty token is saved.
            if (Settings.Default["AuthToken"] is string token && token.Length > 0)
                request.Headers.Authorization = new AuthenticationHeaderValue("JWT", token);
            return request;
        }
    }
}
