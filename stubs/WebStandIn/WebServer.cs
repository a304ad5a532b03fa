// Stand-in for the web the app reaches: api.weather.gov, the news feed (weather-news.example) and the
// blog page (weather-blog.example). The app rewrites https://HOST/PATH?QUERY to BaseAddress/HOST/PATH?QUERY;
// a GET for /HOST/PATH serves the file DATA/HOST/PATH (query ignored, percent-decoded, ".." rejected).
// Naming rule: when /HOST/PATH names a folder (a path that is also the parent of others, such as
// .../forecast beside .../forecast/hourly, or a URL ending in '/', such as https://weather-blog.example/),
// the file named "index" inside that folder is served. A missing file gives 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace WebStandIn
{
    public sealed class WebServer : IDisposable
    {
        private readonly string _dataFolder;
        private HttpListener _listener;

        public WebServer(string dataFolder)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
        }

        public string BaseAddress { get; private set; }

        // The folder stubs/WebStandIn/data, found by walking up from the running program to the folder holding stubs/.
        public static string DefaultDataFolder
        {
            get
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    var data = Path.Combine(dir.FullName, "stubs", "WebStandIn", "data");
                    if (Directory.Exists(data))
                        return data;
                }
                throw new DirectoryNotFoundException("stubs/WebStandIn/data not found above " + AppContext.BaseDirectory);
            }
        }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseAddress = $"http://127.0.0.1:{port}";
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            _ = Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener?.Close();
            _listener = null;
        }

        private async Task Listen()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var raw = context.Request.RawUrl ?? "/";
            var query = raw.IndexOf('?');
            var path = Uri.UnescapeDataString(query < 0 ? raw : raw.Substring(0, query));
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            byte[] body = null;
            int status;
            if (segments.Contains(".."))
            {
                status = 400;
            }
            else
            {
                var file = Path.Combine(new[] { _dataFolder }.Concat(segments).ToArray());
                if (Directory.Exists(file))
                    file = Path.Combine(file, "index");
                if (File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                    status = 200;
                }
                else
                {
                    status = 404;
                }
            }

            var response = context.Response;
            response.StatusCode = status;
            if (body != null)
            {
                response.ContentType = ContentTypeOf(body);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            Console.WriteLine($"web: {status} {path}");
            response.Close();
        }

        private static string ContentTypeOf(byte[] body)
        {
            var start = Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 512)).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');
            if (start.StartsWith("{") || start.StartsWith("["))
                return "application/json";
            if (start.StartsWith("<?xml") || start.StartsWith("<rss"))
                return "application/rss+xml; charset=utf-8";
            return "text/html; charset=utf-8";
        }
    }
}
