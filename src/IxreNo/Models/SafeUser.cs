using System.Collections.Generic;

namespace IxreNo.Models
{
    /// <summary>
    /// The signed-in user as the userinfo API returns it. Field names are the API's JSON names.
    /// contacts starts set, since Globals reads it without a null check.
    /// </summary>
    public class SafeUser
    {
        public string email { get; set; }
        public Contacts contacts { get; set; } = new Contacts();
        public List<Connection> servers { get; set; } = new List<Connection>();
    }

    public class Contacts
    {
        public string qq { get; set; }
        public string wechat { get; set; }
        public string weibo { get; set; }
        public string facebook { get; set; }
        public string twitter { get; set; }
        public string telegram { get; set; }
        public string linkedin { get; set; }
    }
}
