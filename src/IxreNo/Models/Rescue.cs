using System.Collections.Generic;

namespace IxreNo.Models
{
    /// <summary>
    /// The rescue record: the API domains to use, the secret host it is fetched from and the
    /// website. Globals.APIURI, SecretURI and Website follow it once it is loaded.
    /// </summary>
    public class Rescue
    {
        public string secret { get; set; }
        public string website { get; set; }
        public List<Domain> domains { get; set; } = new List<Domain>();
    }

    public class Domain
    {
        public string url { get; set; }
        public int date_start { get; set; }
        public bool is_blocked { get; set; }
    }
}
