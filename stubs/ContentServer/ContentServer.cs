// A stand-in for the web application's server, for trying and testing the program on this machine.
// It signs in with one-time tickets and keeps each document's content and version as files under
// the data folder: {data}/{ns}/{prj}/{e}/{id}/{prop}/content and .../version.
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using System.Text;

namespace ContentServer;

public class ContentServer
{
    private readonly string dataFolder;
    private readonly HttpListener listener = new HttpListener();
    private readonly HashSet<string> usedTickets = new HashSet<string>();
    private readonly Dictionary<string, string> xsrfTokensBySession = new Dictionary<string, string>();

    public ContentServer(string dataFolder, string prefix)
    {
        this.dataFolder = dataFolder;
        listener.Prefixes.Add(prefix);
    }

    public static void Main(string[] args)
    {
        var prefix = args.Length > 1 ? args[1] : "http://localhost:5080/";
        new ContentServer(args[0], prefix).Start();
        Console.WriteLine($"Serving {Path.GetFullPath(args[0])} at {prefix}");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Serve(listener.GetContext());
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        var parts = request.Url.AbsolutePath.Trim('/').Split('/');
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        lock (usedTickets)
        {
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/api/account/login")
            {
                SignIn((string)JObject.Parse(body)["Token"], response);
            }
            else if (parts.Length == 7 && parts[0] == "api" && parts[6] == "content")
            {
                if (!IsSignedIn(request))
                {
                    response.StatusCode = (int)HttpStatusCode.Unauthorized;
                }
                else
                {
                    var folder = Path.Combine(new[] { dataFolder }.Concat(parts.Skip(1).Take(5)).ToArray());
                    ServeContent(request.HttpMethod, folder, body, response);
                }
            }
            else
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
            }
        }
        response.Close();
    }

    private void SignIn(string ticket, HttpListenerResponse response)
    {
        if (string.IsNullOrEmpty(ticket) || !usedTickets.Add(ticket))
        {
            response.StatusCode = (int)HttpStatusCode.Unauthorized;
            return;
        }
        var session = Guid.NewGuid().ToString("N");
        var xsrfToken = Guid.NewGuid().ToString("N");
        xsrfTokensBySession[session] = xsrfToken;
        response.Headers.Add("Set-Cookie", $"session={session}; Path=/");
        response.Headers.Add("Set-Cookie", $"XSRF-TOKEN={xsrfToken}; Path=/");
    }

    private bool IsSignedIn(HttpListenerRequest request)
    {
        var session = (request.Headers["Cookie"] ?? "").Split(';')
            .Select(cookie => cookie.Trim().Split(new[] { '=' }, 2))
            .Where(pair => pair.Length == 2 && pair[0] == "session")
            .Select(pair => pair[1])
            .FirstOrDefault();
        return session != null && xsrfTokensBySession.TryGetValue(session, out var xsrfToken)
            && xsrfToken == request.Headers["x-xsrf-token"];
    }

    private static void ServeContent(string method, string folder, string body, HttpListenerResponse response)
    {
        var contentPath = Path.Combine(folder, "content");
        var versionPath = Path.Combine(folder, "version");
        if (method == "POST")
        {
            var version = File.Exists(versionPath) ? int.Parse(File.ReadAllText(versionPath)) + 1 : 1;
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(contentPath, Convert.FromBase64String((string)JObject.Parse(body)["Content"] ?? ""));
            File.WriteAllText(versionPath, version.ToString());
        }
        else if (!File.Exists(contentPath))
        {
            response.StatusCode = (int)HttpStatusCode.NotFound;
            return;
        }
        var content = new JObject
        {
            ["Content"] = Convert.ToBase64String(File.ReadAllBytes(contentPath)),
            ["Version"] = File.ReadAllText(versionPath).Trim()
        };
        var bytes = Encoding.UTF8.GetBytes(content.ToString());
        response.ContentType = "application/json";
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
