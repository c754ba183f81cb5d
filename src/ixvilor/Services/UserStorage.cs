using System.Text.Json;
using ixvilor.Properties;

namespace ixvilor.Services
{
    /// <summary>
    /// 用户信息的本地副本（Settings["UserJson"]），供 API 无应答时离线启动。
    /// </summary>
    public static class UserStorage
    {
        public static void Save(User user)
        {
            Settings.Default["UserJson"] = JsonSerializer.Serialize(user);
            Settings.Default.Save();
        }

        /// <summary>
        /// Null when nothing is saved or the saved text is unreadable.
        /// </summary>
        public static User? Load()
        {
            var json = Settings.Default["UserJson"] as string;
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonSerializer.Deserialize<User>(json);
            }
            catch (JsonException ex)
            {
                Logger.Debug("❌ 本地用户信息无法解析: " + ex.Message);
                return null;
            }
        }
    }
}
