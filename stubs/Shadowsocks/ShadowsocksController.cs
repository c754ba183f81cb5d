// Stand-in for the Shadowsocks proxy engine that IxreNo drives. It is no proxy: it keeps the
// server and mode it is given, so the program's status comes from it, and opens no connection.
using Shadowsocks.Model;

namespace Shadowsocks.Controller
{
    public enum ProxyMode
    {
        Pac
    }

    public class ShadowsocksController
    {
        public ProxyMode Mode { get; private set; }

        /// <summary>
        /// The server started last; null while stopped.
        /// </summary>
        public Server CurrentServer { get; private set; }

        public void ToggleMode(ProxyMode mode)
        {
            Mode = mode;
        }

        public void Start(Server server)
        {
            CurrentServer = server;
        }

        public void Stop()
        {
            CurrentServer = null;
        }
    }
}

namespace Shadowsocks.Model
{
    public class Server
    {
        public string server;
        public int server_port;
        public string password;
        public string method;
        public string remarks;
    }
}
