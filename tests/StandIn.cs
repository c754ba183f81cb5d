using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

/// <summary>
/// Runs the API stand-in of stubs/ApiServer on a free local port with its users file, for as
/// long as the tests need it. The test project names the stand-in's paths in its metadata.
/// </summary>
public sealed class StandIn : IDisposable
{
    public const string Email = "demo@example.com";
    public const string Password = "demo-password";

    private readonly Process process = new Process();

    public StandIn()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        BaseUrl = "http://127.0.0.1:" + port + "/";

        process.StartInfo = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --urls {1} --users \"{2}\" --Logging:LogLevel:Default=Warning", Metadata("ApiServer"), BaseUrl, Metadata("Users"))) { UseShellExecute = false };
        process.Start();
        for (int tries = 0; tries < 150; tries++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    return;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        Dispose();
        throw new TimeoutException("The API stand-in did not start.");
    }

    public string BaseUrl { get; private set; }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill();
        }
        process.Dispose();
    }

    private static string Metadata(string key)
    {
        return typeof(StandIn).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value ?? "";
    }
}
