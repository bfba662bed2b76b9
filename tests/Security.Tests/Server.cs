/*
 * Picks a free loopback port by binding a listener to port 0 and releasing it, and writes that
 * port into the client's activation URL setting. With start true, it walks up from the base
 * directory until it finds the stub script, then runs it with python3, passing the port. It then
 * tries to connect up to 50 times, 100 ms apart. Dispose kills the process and waits for it to
 * exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Points the web-service client at a port on this machine, where the activation server's
/// stand-in (stubs/activation_server.py) runs when started.
/// </summary>
internal sealed class Server : IDisposable
{
    private readonly Process process;

    internal Server(bool start)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ZalriLio.Licensing.Client.Properties.Settings.Default["ZalriLio_Licensing_Client_localhost_Activation"] = "http://localhost:" + port + "/activation/activation.asmx";
        if (!start)
        {
            return;
        }
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "activation_server.py")))
        {
            // The trailing slash is trimmed so that GetDirectoryName gives the parent: for "/a/b/"
            // it would otherwise return "/a/b".
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(dir, "stubs", "activation_server.py") + "\" " + port) { UseShellExecute = false });
        for (int i = 0; i < 50; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose()
    {
        if (process != null)
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
