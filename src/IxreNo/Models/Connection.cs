/*
 * Plain data for one server entry; the property names match the API's JSON field names, so they
 * deserialize without mapping.
 */
namespace IxreNo.Models
{
    /// <summary>
    /// One server of the user's, as the userinfo API lists it.
    /// </summary>
    public class Connection
    {
        public string name { get; set; }
        public string server { get; set; }
        public bool is_shared { get; set; }
        public bool is_elite { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public int last_use_time { get; set; }
        public string node_type { get; set; }
        public string node_mark { get; set; }
        /// <summary>
        /// A numeric code; ConnectForm uses its decimal string as a key into Globals.kParamsAdd.
        /// </summary>
        public int params_add { get; set; }
        public string password { get; set; }
        public string method { get; set; }
        public string ss_protocol { get; set; }
        public string obfs { get; set; }
        public int port { get; set; }
        public long user_traffic { get; set; }
        public long remaining_traffic { get; set; }
    }
}
