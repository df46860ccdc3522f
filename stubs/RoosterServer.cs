// Stand-in for the Rooster game server: an HttpListener on 127.0.0.1 that answers GET /NAME/ with
// root/NAME.json (empty when there is none) and prints each request line.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class RoosterServer
{
    public static string root = Path.Combine(AppContext.BaseDirectory, "server");

    // Returns the address to point HTTPClientMain.host at.
    public static string Start()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}";
        free.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                Console.WriteLine("[server] GET " + context.Request.RawUrl);
                var file = Path.Combine(root, context.Request.Url.AbsolutePath.Trim('/') + ".json");
                context.Response.OutputStream.Write(File.Exists(file) ? File.ReadAllBytes(file) : []);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return url;
    }
}
