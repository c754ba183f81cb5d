using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ixvilor
{
    /// <summary>
    /// 用户信息，字段名与服务的 userinfo 接口一致。
    /// </summary>
    public class User
    {
        [JsonPropertyName("email")]
        public string Username { get; set; } = "";

        /// <summary>
        /// The user's lines, kept as the API sends them.
        /// </summary>
        [JsonPropertyName("servers")]
        public List<JsonElement>? Configs { get; set; }
    }
}
