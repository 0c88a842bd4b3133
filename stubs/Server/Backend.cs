// Stand-in for the app's backend: the content service that ServerAPI talks to (API version check,
// login, landing page, catalog products), the static host that serves the service config, and the
// media host that Downloader, AssetBundleCache and the file caches download from.
// A small HTTP/1.1 server on 127.0.0.1 that answers from the files in its data folder: it checks
// credentials against data/users.json, issues session tokens and requires them on pages/products.
// It also answers proxy-form requests ("GET http://host/path HTTP/1.1"), so a client whose
// http_proxy points here reaches the service-config host through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace BackendServer
{
    public static class Backend
    {
        /// <summary>
        /// When set, each request is printed to standard output as "METHOD /path -> status".
        /// </summary>
        public static bool LogRequests { get; set; }

        /// <summary>
        /// Starts listening on 127.0.0.1:port and serves dataDir (default: the data folder beside
        /// this assembly). Dispose the result to stop listening.
        /// </summary>
        public static IDisposable Start(int port = 8090, string dataDir = null)
        {
            if (dataDir == null)
            {
                dataDir = Path.Combine(Path.GetDirectoryName(typeof(Backend).Assembly.Location) ?? AppContext.BaseDirectory, "data");
            }

            BackendHost host = new BackendHost(port, dataDir);
            host.Start();
            return host;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Usage: Server [port] [dataDir]. Runs until Ctrl+C or a termination signal; standard
        /// input is not read, so it also runs with stdin closed.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            Backend.LogRequests = true;
            using (Backend.Start(port, args.Length > 1 ? args[1] : null))
            {
                Console.WriteLine("backend stand-in listening on http://localhost:" + port + "/");
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
        }
    }

    /// <summary>
    /// One account in data/users.json: a password user, or a passcode user of an organization.
    /// </summary>
    internal class User
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Passcode { get; set; }
        public int OrganizationId { get; set; }
        public string LandingPage { get; set; }
        public List<int> Catalogs { get; set; } = new List<int>();
    }

    internal class Request
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Form = new Dictionary<string, string>();

        public static string Get(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }
    }

    internal record Response(int Status, string ContentType, byte[] Body)
    {
        public static Response Json(int status, object value)
        {
            return new Response(status, "application/json", JsonSerializer.SerializeToUtf8Bytes(value));
        }

        public static Response Error(int status, string message)
        {
            return Json(status, new Dictionary<string, string> { { "error", message } });
        }
    }

    internal class BackendHost : IDisposable
    {
        private static readonly Dictionary<int, string> ReasonPhrases = new Dictionary<int, string>
        {
            { 200, "OK" }, { 400, "Bad Request" }, { 401, "Unauthorized" }, { 403, "Forbidden" },
            { 404, "Not Found" }, { 405, "Method Not Allowed" }, { 500, "Internal Server Error" },
        };

        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            { ".json", "application/json" }, { ".png", "image/png" }, { ".pdf", "application/pdf" }, { ".mp4", "video/mp4" },
        };

        private readonly TcpListener _listener;
        private readonly string _dataDir;
        private readonly string _baseUrl;
        private readonly List<User> _users;
        private readonly ConcurrentDictionary<string, User> _sessions = new ConcurrentDictionary<string, User>();

        public BackendHost(int port, string dataDir)
        {
            _dataDir = Path.GetFullPath(dataDir);
            _baseUrl = "http://localhost:" + port + "/";
            _listener = new TcpListener(IPAddress.Loopback, port);

            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            _users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(_dataDir, "users.json")), options);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "backend-accept" }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    Stream stream = new BufferedStream(client.GetStream());
                    Request request = ReadRequest(stream);
                    if (request == null)
                    {
                        return;
                    }

                    Response response;
                    try
                    {
                        response = Route(request);
                    }
                    catch (Exception e)
                    {
                        response = Response.Error(500, e.Message);
                    }

                    if (Backend.LogRequests)
                    {
                        Console.WriteLine(request.Method + " /" + request.Path + " -> " + response.Status);
                    }

                    // Each connection carries one request and is then closed with "Connection:
                    // close", whereas HTTP/1.1 otherwise keeps a connection open for further
                    // requests.
                    string head = "HTTP/1.1 " + response.Status + " " + ReasonPhrases[response.Status] + "\r\n" +
                                  "Content-Type: " + response.ContentType + "\r\n" +
                                  "Content-Length: " + response.Body.Length + "\r\n" +
                                  "Connection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    if (request.Method != "HEAD")
                    {
                        stream.Write(response.Body);
                    }

                    stream.Flush();
                }
                catch (Exception)
                {
                    // the client went away or sent something unreadable; drop the connection
                }
            }
        }

        // ---- routes ----

        private Response Route(Request request)
        {
            if (request.Method != "GET" && request.Method != "HEAD" && request.Method != "POST")
            {
                return Response.Error(405, "method not allowed");
            }

            string[] parts = request.Path.Split('/');
            if (request.Path == "version")
            {
                return JsonFile("version.json");
            }

            if (parts[0] == "app" || parts[0] == "media")
            {
                return StaticFile(request.Path);
            }

            // Versioned API: "<version>/auth|pages|products" for each version that "version" lists.
            List<string> versions = JsonSerializer.Deserialize<List<string>>(File.ReadAllText(Path.Combine(_dataDir, "version.json")));
            if (parts.Length == 2 && versions.Contains(parts[0]))
            {
                if (parts[1] == "auth")
                {
                    return request.Method == "POST" ? LoginPassword(request) : LoginPasscode(request);
                }

                if (parts[1] == "pages" || parts[1] == "products")
                {
                    User user = Authorize(request);
                    if (user == null)
                    {
                        return Response.Error(401, "missing or invalid session token");
                    }

                    return parts[1] == "pages" ? Pages(request, user) : Products(request, user);
                }
            }

            return Response.Error(404, "not found");
        }

        /// <summary>
        /// POST auth: the app sends email and password (and its other "headers") as form fields.
        /// </summary>
        private Response LoginPassword(Request request)
        {
            User user = FindUser(Request.Get(request.Form, "email"));
            if (user == null || user.Password == null || user.Password != Request.Get(request.Form, "password"))
            {
                return Response.Error(401, "unknown email or wrong password");
            }

            return NewSession(user);
        }

        /// <summary>
        /// GET auth?email=&amp;code= with the organization in the X-Organization-Id header.
        /// </summary>
        private Response LoginPasscode(Request request)
        {
            User user = FindUser(Request.Get(request.Query, "email"));
            if (user == null || user.Passcode == null || user.Passcode != Request.Get(request.Query, "code") ||
                Request.Get(request.Headers, "X-Organization-Id") != user.OrganizationId.ToString())
            {
                return Response.Error(401, "unknown email, wrong code or wrong organization");
            }

            return NewSession(user);
        }

        private Response Pages(Request request, User user)
        {
            if (!string.Equals(Request.Get(request.Query, "pageType"), "LANDING", StringComparison.OrdinalIgnoreCase))
            {
                return Response.Error(400, "unsupported pageType");
            }

            return JsonFile(user.LandingPage);
        }

        private Response Products(Request request, User user)
        {
            int catalogId;
            if (!int.TryParse(Request.Get(request.Query, "catalogId"), out catalogId))
            {
                return Response.Error(400, "catalogId required");
            }

            string file = "catalogs/" + catalogId + ".json";
            if (!File.Exists(Path.Combine(_dataDir, file)))
            {
                return Response.Error(404, "no such catalog");
            }

            return user.Catalogs.Contains(catalogId) ? JsonFile(file) : Response.Error(403, "catalog not available to this user");
        }

        private User FindUser(string email)
        {
            email = (email ?? string.Empty).Trim();
            return _users.FirstOrDefault(u => email.Length > 0 && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        private Response NewSession(User user)
        {
            string token = Guid.NewGuid().ToString();
            _sessions[token] = user;
            return Response.Json(200, new Dictionary<string, string> { { "UUID", token } });
        }

        /// <summary>
        /// The app sends the bare token in Authorization; "Bearer token" is accepted too.
        /// </summary>
        private User Authorize(Request request)
        {
            string token = (Request.Get(request.Headers, "Authorization") ?? string.Empty).Trim();
            if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring(7).Trim();
            }

            User user;
            return _sessions.TryGetValue(token, out user) ? user : null;
        }

        // ---- files ----

        /// <summary>
        /// A JSON data file with "{base}" replaced by this server's URL.
        /// </summary>
        private Response JsonFile(string relativePath)
        {
            string path = Path.Combine(_dataDir, relativePath);
            if (!File.Exists(path))
            {
                return Response.Error(404, "not found");
            }

            string json = File.ReadAllText(path).Replace("{base}", _baseUrl);
            return new Response(200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// A file under app/ or media/. A path without extension also finds the one file named
        /// like it with an extension, so a media URL resolves whether or not the client appended
        /// the format's DotExtension.
        /// </summary>
        private Response StaticFile(string relativePath)
        {
            string root = Path.Combine(_dataDir, relativePath.Split('/')[0]) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(_dataDir, relativePath));
            if (!path.StartsWith(root) || relativePath.Contains('*'))
            {
                return Response.Error(404, "not found");
            }

            if (!File.Exists(path))
            {
                string directory = Path.GetDirectoryName(path);
                string[] matches = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*") : new string[0];
                if (matches.Length != 1)
                {
                    return Response.Error(404, "not found");
                }

                path = matches[0];
            }

            if (relativePath.StartsWith("app/"))
            {
                return JsonFile(Path.GetRelativePath(_dataDir, path));
            }

            string contentType;
            ContentTypes.TryGetValue(Path.GetExtension(path).ToLowerInvariant(), out contentType);
            return new Response(200, contentType ?? "application/octet-stream", File.ReadAllBytes(path));
        }

        // ---- HTTP/1.1 requests ----

        /// <summary>
        /// Reads the request line (origin form "/path?query" or absolute/proxy form
        /// "http://host/path?query"), the headers and a Content-Length body with form fields.
        /// </summary>
        private static Request ReadRequest(Stream stream)
        {
            string[] requestLine = (ReadLine(stream) ?? string.Empty).Split(' ');
            if (requestLine.Length != 3)
            {
                return null;
            }

            Request request = new Request { Method = requestLine[0].ToUpperInvariant() };
            string target = requestLine[1];
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                target = new Uri(target).PathAndQuery;
            }

            int queryStart = target.IndexOf('?');
            request.Path = Uri.UnescapeDataString(queryStart < 0 ? target : target.Substring(0, queryStart)).Trim('/');
            if (queryStart >= 0)
            {
                ParseUrlEncoded(target.Substring(queryStart + 1), request.Query);
            }

            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            // Only a body sized by Content-Length is read, so a chunked request body, which
            // HTTP/1.1 allows, is left unread and its form fields stay empty.
            int length;
            if (int.TryParse(Request.Get(request.Headers, "Content-Length"), out length) && length > 0)
            {
                byte[] body = new byte[length];
                stream.ReadExactly(body, 0, length);
                string contentType = Request.Get(request.Headers, "Content-Type") ?? string.Empty;
                if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    ParseUrlEncoded(Encoding.UTF8.GetString(body), request.Form);
                }
            }

            return request;
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }

            return b == -1 && line.Length == 0 ? null : line.ToString();
        }

        private static void ParseUrlEncoded(string text, Dictionary<string, string> values)
        {
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                values[key] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
            }
        }
    }
}
