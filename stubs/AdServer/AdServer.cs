// Stand-in for the cross-promotion ad server that LoadImage asks: it serves
// /unity-ads/api/getAdImg, getAdPs and getAdStatus for ?id=N from the files image.png, link.txt and
// status.txt in the folder N under the folder it is given, on 127.0.0.1.
// Usage: dotnet run --project stubs/AdServer -- <ads folder> <port>
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public static class AdServer
{
    public static void Main(string[] args)
    {
        HttpListener listener = Start(args[0], int.Parse(args[1]));
        Console.WriteLine($"Ad server on http://127.0.0.1:{args[1]}/ serving {Path.GetFullPath(args[0])}; Ctrl+C stops it");
        Task.Delay(-1).Wait();
    }

    public static HttpListener Start(string folder, int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(folder, context);
            }
        });
        return listener;
    }

    static void Answer(string folder, HttpListenerContext context)
    {
        string file = context.Request.Url.AbsolutePath switch
        {
            "/unity-ads/api/getAdImg" => "image.png",
            "/unity-ads/api/getAdPs" => "link.txt",
            "/unity-ads/api/getAdStatus" => "status.txt",
            _ => null
        };
        string id = context.Request.QueryString["id"] ?? "";
        string path = file == null ? null : Path.Combine(folder, id, file);
        byte[] body = path != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        context.Response.StatusCode = body == null ? 404 : 200;
        if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
