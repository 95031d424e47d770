// Stand-in for the game's server: the HTTP listener on 127.0.0.1, routing, authentication, errors and the clock.
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GameServer
{
    /// <summary>A request that breaks a rule; answered as {"error":{"message","code"}} with the HTTP status.</summary>
    public class GameError : Exception
    {
        public int Status { get; }
        public int Code { get; }
        public GameError(int status, int code, string message) : base(message) { Status = status; Code = code; }
        public static GameError Bad(string message, int code = 400) { return new GameError(400, code, message); }
        public static GameError NotFound(string message) { return new GameError(404, 404, message); }
    }

    /// <summary>A raw (non-JSON) answer.</summary>
    public sealed record Raw(string ContentType, byte[] Body);

    /// <summary>One API request: query, form, and the player it authenticated as (when the route needs one).</summary>
    public sealed class Request
    {
        public NameValueCollection Query { get; init; }
        public Dictionary<string, string> Form { get; init; }
        public Player Player { get; set; }

        public string Q(string name) { return Value(Query[name], name); }
        public string F(string name) { return Value(Form.GetValueOrDefault(name), name); }
        public long QLong(string name) { return Number(Q(name), name); }
        public int FInt(string name) { return (int)Number(F(name), name); }
        public long FLong(string name) { return Number(F(name), name); }
        public string FOr(string name, string fallback) { return Form.TryGetValue(name, out var v) ? v : fallback; }

        static string Value(string value, string name)
        {
            if (value == null) throw GameError.Bad("Missing " + name);
            return value;
        }

        static long Number(string value, string name)
        {
            if (!long.TryParse(value, out var n)) throw GameError.Bad("Not a number: " + name);
            return n;
        }
    }

    public class Server
    {
        public const string PortSetting = "GAME_SERVER_PORT";
        public const string FacebookTokenSetting = "FACEBOOK_STANDIN_TOKEN";
        /// <summary>A file where the players are kept between starts; in memory only when unset.</summary>
        public const string StateSetting = "GAME_SERVER_STATE";
        public const int DefaultPort = 5080;

        /// <summary>Entities serialised as the game reads them: settable properties only (no computed or engine values).</summary>
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new EntityResolver() };

        HttpListener _listener;
        readonly Dictionary<string, (bool auth, Func<Request, object> handler)> _routes = new();
        readonly object _lock = new object();
        TimeSpan _clockOffset;

        public string Url { get; private set; }
        public Data Data { get; }
        public Catalogue Catalogue { get; }
        public Players Players { get; }
        public string FacebookToken { get; }
        /// <summary>Draws mystery boxes and wheel sectors; a test may seed it.</summary>
        public Random Random { get; set; } = new Random();
        /// <summary>Checks a purchase receipt (receipt, transactionId) with its store: the transaction paid, or null. No
        /// store can be asked here, so every receipt is refused; only a test sets another.</summary>
        public Func<string, string, string> VerifyReceipt { get; set; } = (receipt, transactionId) => null;

        /// <summary>The server's clock (UTC): real time moved on by <see cref="Advance"/>.</summary>
        public DateTime Now { get { return DateTime.UtcNow + _clockOffset; } }

        /// <summary>Moves the server's clock forward (deliveries, the daily spin, today's gifts).</summary>
        public void Advance(TimeSpan by) { lock (_lock) _clockOffset += by; }

        Server()
        {
            var dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            Data = Data.Load(Path.Combine(dir, "data.json"));
            Catalogue = new Catalogue(Catalogue.FindDatabase(dir), Data.CatalogPatches);
            Players = new Players(this, Setting(StateSetting));
            FacebookToken = Setting(FacebookTokenSetting) ?? "fb-standin-token";
            UserApi.Map(this);
            StoreApi.Map(this);
            GamesApi.Map(this);
            SocialApi.Map(this);
            Bundles.Map(this);
        }

        static string Setting(string name)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>The port from GAME_SERVER_PORT, else 5080.</summary>
        public static int ConfiguredPort { get { return int.TryParse(Setting(PortSetting), out var p) ? p : DefaultPort; } }

        /// <summary>Starts serving on 127.0.0.1:port (0 = a free port).</summary>
        public static Server Start(int port = 0)
        {
            var server = new Server();
            for (var attempt = 0; ; attempt++)
            {
                var p = port != 0 ? port : FreePort();
                server._listener = new HttpListener();
                server._listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    server._listener.Start();
                    server.Url = "http://127.0.0.1:" + p;
                    break;
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { }
            }
            Task.Run(server.Serve);
            return server;
        }

        public void Stop()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
            Catalogue.Dispose();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Adds an API endpoint (path under /api/); auth routes need userId and apiToken.</summary>
        public void Route(string method, string endpoint, bool auth, Func<Request, object> handler)
        {
            _routes[method + " " + endpoint] = (auth, handler);
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            int status = 200;
            object answer;
            try
            {
                lock (_lock)
                {
                    answer = Answer(context.Request);
                    if (context.Request.HttpMethod == "POST") Players.Save();
                }
            }
            catch (GameError e)
            {
                status = e.Status;
                answer = new { error = new { message = e.Message, code = e.Code } };
            }
            catch (Exception e)
            {
                status = 500;
                answer = new { error = new { message = e.Message, code = 500 } };
            }

            var raw = answer as Raw ?? (answer is string text
                ? new Raw("text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text))
                : new Raw("application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer, Json))));
            try
            {
                response.StatusCode = status;
                response.ContentType = raw.ContentType;
                response.ContentLength64 = raw.Body.Length;
                response.OutputStream.Write(raw.Body, 0, raw.Body.Length);
                response.Close();
            }
            catch (Exception) { }
        }

        object Answer(HttpListenerRequest http)
        {
            var path = http.Url.AbsolutePath.Trim('/');
            if (http.HttpMethod == "GET" && path.StartsWith("bundles/")) return Bundles.Bundle(this, path.Substring(8));
            if (http.HttpMethod == "GET" && path.StartsWith("cdn/")) return Bundles.BlankPng;
            if (!path.StartsWith("api/") || !_routes.TryGetValue(http.HttpMethod + " " + path.Substring(4), out var route))
                throw GameError.NotFound("No such endpoint: " + http.HttpMethod + " /" + path);

            var request = new Request { Query = HttpUtility.ParseQueryString(http.Url.Query), Form = ReadForm(http) };
            if (route.auth) request.Player = Authenticate(request);
            return route.handler(request);
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest http)
        {
            var form = new Dictionary<string, string>();
            if (!http.HasEntityBody) return form;
            using var reader = new StreamReader(http.InputStream, Encoding.UTF8);
            var fields = HttpUtility.ParseQueryString(reader.ReadToEnd());
            foreach (var key in fields.AllKeys.Where(k => !string.IsNullOrEmpty(k))) form[key] = fields[key];
            return form;
        }

        /// <summary>Guests by their own token; Facebook players by the stand-in's token, created on first sight.</summary>
        Player Authenticate(Request request)
        {
            var token = request.Query["apiToken"];
            if (long.TryParse(request.Query["userId"], out var userId) && !string.IsNullOrEmpty(token))
            {
                var player = Players.Find(userId);
                if (player != null && player.Token == token) return player;
                if (token == FacebookToken && (player == null || !player.IsGuest)) return player ?? Players.CreateFacebook(userId);
            }
            throw new GameError(401, 190, "Invalid or expired access token");
        }

        /// <summary>Leaves out the entities' read-only properties (computed values) and engine-typed ones (sprites).</summary>
        sealed class EntityResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var engineType = property.PropertyType?.Namespace?.StartsWith("UnityEngine") == true;
                var computed = member is PropertyInfo info && !info.CanWrite && member.DeclaringType?.Namespace?.StartsWith("Ralleno") == true;
                if (engineType || computed) property.Ignored = true;
                return property;
            }
        }
    }
}
