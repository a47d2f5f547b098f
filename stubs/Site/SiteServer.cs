// Stand-in for the customer's site: the web server the app reads its configuration from
// (/pwbappapi/...) and whose pages its web view shows. Every answer is computed from the files in
// data/ and pages/ and from the request; what the app sends is recorded for the tests to read.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace dorlaro.Site
{
    public record TokenRegistration(string Topic, string OldToken, string NewToken, int Device, string DeviceInfo);

    public record TopicRead(string Token, string IdContent);

    /// <summary>
    /// Status is the registration outcome (Immediate, WaitForActivation, WaitForVerify); only an
    /// Immediate user can log in. Registered marks the users added since the start.
    /// </summary>
    public record SiteUser(string Email, string Password, string Type, string Name, string Surname, string CfPiva, string Status, bool Registered)
    {
        public bool CanLogin => Status == "Immediate";
    }

    public record Upload(string Id, string FileName, string Path, long Length);

    public sealed class SiteServer : IDisposable, IAsyncDisposable
    {
        public const string SessionCookie = "ASP.NET_SessionId";

        readonly WebApplication _App;
        readonly object _Lock = new object();
        readonly List<TokenRegistration> _Tokens = new List<TokenRegistration>();
        readonly List<TopicRead> _Reads = new List<TopicRead>();
        readonly List<SiteUser> _Users = new List<SiteUser>();
        readonly List<Upload> _Uploads = new List<Upload>();
        readonly ConcurrentDictionary<string, string> _Sessions = new ConcurrentDictionary<string, string>();
        readonly bool _OwnState;
        string _Config;
        bool _Stopped;

        /// <summary>The site's address, from the siteurl of config.xml unless given.</summary>
        public string BaseUrl { get; }
        /// <summary>The folder holding data/, pages/, img/ and config.xml.</summary>
        public string Root { get; }
        /// <summary>Where uploads are saved.</summary>
        public string StateFolder { get; }
        /// <summary>Registration outcome by user type ("0" individual, "1" company), from users.json; tests may change it.</summary>
        public ConcurrentDictionary<string, string> Registration { get; } = new ConcurrentDictionary<string, string>();
        /// <summary>Receives one line per request.</summary>
        public Action<string> Log { get; set; }
        /// <summary>How long each /pwbappapi/ answer takes, as a slow site's does; tests set it.</summary>
        public TimeSpan Delay { get; set; }

        /// <summary>"default" serves data/config.json; any other name overlays data/config.NAME.json on it.</summary>
        public string Config
        {
            get { return _Config; }
            set
            {
                var name = string.IsNullOrWhiteSpace(value) ? "default" : value.Trim();
                if (name != "default" && (!name.All(char.IsLetterOrDigit) || !File.Exists(DataPath($"config.{name}.json"))))
                {
                    throw new ArgumentException($"No configuration '{name}' in {Path.Combine(Root, "data")}");
                }
                _Config = name;
            }
        }

        public IReadOnlyList<TokenRegistration> TokenRegistrations { get { lock (_Lock) return _Tokens.ToArray(); } }
        public IReadOnlyList<TopicRead> TopicReads { get { lock (_Lock) return _Reads.ToArray(); } }
        public IReadOnlyList<SiteUser> Users { get { lock (_Lock) return _Users.ToArray(); } }
        public IReadOnlyList<SiteUser> RegisteredUsers { get { lock (_Lock) return _Users.Where(u => u.Registered).ToArray(); } }
        public IReadOnlyList<Upload> Uploads { get { lock (_Lock) return _Uploads.ToArray(); } }
        /// <summary>Open web sessions: cookie value to e-mail.</summary>
        public IReadOnlyDictionary<string, string> Sessions => new Dictionary<string, string>(_Sessions);

        /// <summary>
        /// Starts listening. config: "default" or an overlay name such as "buttons"; stateFolder:
        /// where uploads go (a new temporary folder, removed on stop, when null); baseUrl: overrides
        /// config.xml's siteurl; root: where the data lives (the output folder when null).
        /// </summary>
        public static SiteServer Start(string config = null, string stateFolder = null, string baseUrl = null, string root = null)
        {
            var site = new SiteServer(config, stateFolder, baseUrl, root);
            site._App.StartAsync().GetAwaiter().GetResult();
            return site;
        }

        SiteServer(string config, string stateFolder, string baseUrl, string root)
        {
            Root = root ?? AppContext.BaseDirectory;
            BaseUrl = (baseUrl ?? XDocument.Load(Path.Combine(Root, "config.xml")).Root.Element("siteurl").Value).Trim().TrimEnd('/');
            Config = config;
            _OwnState = stateFolder == null;
            StateFolder = stateFolder ?? Path.Combine(Path.GetTempPath(), "dorlaro-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StateFolder);
            var users = Data("users.json");
            foreach (var (type, outcome) in users["registration"].AsObject())
            {
                Registration[type] = outcome.ToString();
            }
            foreach (var u in users["users"].AsArray())
            {
                _Users.Add(new SiteUser(S(u, "email"), S(u, "password"), S(u, "type"), S(u, "name"), S(u, "surname"), S(u, "cfpi"), S(u, "status") ?? "Immediate", false));
            }

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = Root });
            builder.Logging.ClearProviders();
            builder.Services.Configure<Microsoft.Extensions.Hosting.ConsoleLifetimeOptions>(o => o.SuppressStatusMessages = true);
            _App = builder.Build();
            _App.Urls.Add(BaseUrl);
            _App.Use(async (ctx, next) =>
            {
                if (ctx.Request.Path.StartsWithSegments("/pwbappapi"))
                {
                    await Task.Delay(Delay);
                }
                await next();
                Log?.Invoke($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
            });
            _App.MapGet("/pwbappapi/config/", () => Json(BuildConfiguration()));
            _App.MapPost("/pwbappapi/notificationlist/", () => Json(Data("notifications.json")));
            _App.MapPost("/pwbappapi/cmsnews/", () => Json(Data("news.json")));
            _App.MapPost("/pwbappapi/checkuser/", async (HttpRequest r) =>
            {
                var b = await Body(r);
                return Bool(FindLogin(Decode(S(b, "u")), Decode(S(b, "p"))) != null);
            });
            _App.MapPost("/pwbappapi/registeruser/", async (HttpRequest r) => Json(RegisterUser(await Body(r))));
            _App.MapPost("/pwbappapi/recoverypassword/", async (HttpRequest r) =>
            {
                var email = S(await Body(r), "email");
                return Bool(Users.Any(u => SameEmail(u.Email, email)));
            });
            _App.MapPost("/pwbappapi/registertoken/", async (HttpRequest r) =>
            {
                var b = await Body(r);
                int.TryParse(S(b, "device"), out var device);
                lock (_Lock) _Tokens.Add(new TokenRegistration(S(b, "topic"), S(b, "oldtoken"), S(b, "newtoken"), device, S(b, "deviceInfo")));
                return Bool(true);
            });
            _App.MapPost("/pwbappapi/topicread/", async (HttpRequest r) =>
            {
                var b = await Body(r);
                lock (_Lock) _Reads.Add(new TopicRead(S(b, "token"), S(b, "idcontent")));
                return Bool(true);
            });
            _App.MapPost("/pwbappapi/uploadfile/{id}", (HttpRequest r, string id) => UploadFile(r, id));
            _App.MapMethods("/pages/{name}", new[] { "GET", "POST" }, (HttpContext ctx, string name) => Page(ctx, name));
            _App.MapGet("/img/{name}", (string name) =>
            {
                var file = Path.Combine(Root, "img", Path.GetFileName(name));
                return File.Exists(file) ? Results.File(file, name.EndsWith(".svg") ? "image/svg+xml" : "image/png") : Results.NotFound();
            });
            _App.MapGet("/", () => Results.Redirect("/pages/home.html"));
        }

        /// <summary>config.json, the overlay of the chosen configuration, then the stores and customers.</summary>
        public JsonNode BuildConfiguration()
        {
            var config = Data("config.json");
            if (Config != "default")
            {
                Merge(config, Data($"config.{Config}.json"));
            }
            config["datas"]["stores"] = Data("stores.json");
            config["datas"]["customers"] = Data("customers.json");
            return config;
        }

        /// <summary>The app's plain encoding: Base64 of the UTF-8 bytes; null when it is not Base64.</summary>
        public static string Decode(string value)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(value ?? ""));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static string Encode(string value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(value));

        JsonObject RegisterUser(JsonObject body)
        {
            string F(string key) => (Decode(S(body, key)) ?? "").Trim();
            var (type, email, password) = (F("t"), F("e"), F("p"));
            var answer = new JsonObject { ["Success"] = false, ["Immediate"] = false, ["WaitForActivation"] = false, ["WaitForVerify"] = false, ["Error"] = "" };
            if (email == "" || password == "" || !Registration.TryGetValue(type, out var outcome))
            {
                answer["Error"] = "Dati di registrazione mancanti o non validi";
                return answer;
            }
            lock (_Lock)
            {
                if (_Users.Any(u => SameEmail(u.Email, email)))
                {
                    answer["Error"] = "L'indirizzo e-mail è già registrato";
                    return answer;
                }
                _Users.Add(new SiteUser(email, password, type, F("nrs"), F("c"), F("cfpi"), outcome, true));
            }
            answer["Success"] = true;
            answer[outcome] = true;
            return answer;
        }

        async Task<IResult> UploadFile(HttpRequest request, string id)
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            var file = form?.Files[$"file_{id}"];
            if (file == null)
            {
                return Json(new JsonObject { ["success"] = false, ["content"] = null });
            }
            var name = SafeName(file.FileName);
            var dir = Path.Combine(StateFolder, "uploads", SafeName(id));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            using (var stream = File.Create(path))
            {
                await file.CopyToAsync(stream);
            }
            lock (_Lock) _Uploads.Add(new Upload(id, name, path, file.Length));
            return Json(new JsonObject
            {
                ["success"] = true,
                ["content"] = new JsonObject { ["messaggio"] = $"File {name} caricato", ["nomefile"] = name, ["pathfile"] = path, ["template"] = "" }
            });
        }

        /// <summary>
        /// A page of pages/ with {site}, {message}, {search}, {results}, {title} and {body} filled;
        /// login.html takes a POSTed form, logout.html ends the session; with a session, the
        /// user's e-mail is added to every page.
        /// </summary>
        async Task<IResult> Page(HttpContext ctx, string name)
        {
            var file = Path.Combine(Root, "pages", Path.GetFileName(name));
            if (!File.Exists(file))
            {
                return Results.NotFound();
            }
            var request = ctx.Request;
            var text = File.ReadAllText(file);
            var values = new Dictionary<string, string> { ["message"] = "", ["search"] = "", ["results"] = "", ["title"] = "", ["body"] = "" };
            var sid = request.Cookies[SessionCookie];
            if (name == "logout.html")
            {
                if (sid != null)
                {
                    _Sessions.TryRemove(sid, out _);
                }
                ctx.Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = "/" });
                sid = null;
            }
            if (name == "login.html" && HttpMethods.IsPost(request.Method))
            {
                var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
                string u = form?["u"], p = form?["p"];
                var user = FindLogin(Decode(u), Decode(p));
                if (user == null)
                {
                    values["message"] = "Utente o password non validi";
                }
                else
                {
                    sid = RandomNumberGenerator.GetHexString(24, true);
                    _Sessions[sid] = user.Email;
                    ctx.Response.Cookies.Append(SessionCookie, sid, new CookieOptions { Path = "/", HttpOnly = true });
                    values["message"] = "Accesso eseguito come " + Html(user.Email);
                }
            }
            if (text.Contains("{search}"))
            {
                var query = request.Query["search"].ToString().Trim();
                values["search"] = Html(query);
                var found = query == "" ? new List<string>() : Searchable().Where(x => x.Title.Contains(query, StringComparison.OrdinalIgnoreCase))
                    .Select(x => string.IsNullOrEmpty(x.Url) ? $"<li>{Html(x.Title)}</li>" : $"<li><a href=\"{x.Url}\">{Html(x.Title)}</a></li>").ToList();
                values["results"] = found.Count == 0 ? "<li>Nessun risultato</li>" : string.Join("\n", found);
            }
            if (text.Contains("{body}"))
            {
                var url = BaseUrl + request.Path + request.QueryString;
                var item = Items().FirstOrDefault(x => x.Url == url);
                if (item.Title == null)
                {
                    return Results.NotFound();
                }
                values["title"] = Html(item.Title);
                values["body"] = item.Body;
            }
            text = text.Replace("{site}", BaseUrl);
            foreach (var (key, value) in values)
            {
                text = text.Replace("{" + key + "}", value);
            }
            if (sid != null && _Sessions.TryGetValue(sid, out var email))
            {
                text = text.Replace("</body>", $"<p class=\"user\">Utente: {Html(email)}</p>\n</body>");
            }
            return Results.Content(text, "text/html; charset=utf-8");
        }

        /// <summary>News, notifications and stores, each with the page that shows it.</summary>
        IEnumerable<(string Title, string Url, string Body)> Items()
        {
            foreach (var n in Data("news.json").AsArray().Concat(Data("notifications.json").AsArray()))
            {
                yield return (S(n, "title"), S(n, "url"), S(n, "longDescription") ?? S(n, "description"));
            }
            foreach (var s in Data("stores.json").AsArray())
            {
                yield return (S(s, "title"), S(s, "link"), Html(S(s, "address")));
            }
        }

        /// <summary>Items and the pages themselves, by the title of each.</summary>
        IEnumerable<(string Title, string Url, string Body)> Searchable()
        {
            var pages = Directory.GetFiles(Path.Combine(Root, "pages"), "*.html").Select(f =>
            {
                var html = File.ReadAllText(f);
                var start = html.IndexOf("<title>") + 7;
                return (Title: html.Substring(start, html.IndexOf("</title>") - start), Url: $"{BaseUrl}/pages/{Path.GetFileName(f)}", Body: "");
            });
            return Items().Concat(pages.Where(p => !p.Title.Contains('{')));
        }

        SiteUser FindLogin(string email, string password)
        {
            return Users.FirstOrDefault(u => u.CanLogin && SameEmail(u.Email, email) && u.Password == password);
        }

        string DataPath(string file) => Path.Combine(Root, "data", file);

        JsonNode Data(string file) => JsonNode.Parse(File.ReadAllText(DataPath(file)).Replace("{site}", BaseUrl));

        static void Merge(JsonNode target, JsonNode overlay)
        {
            if (target is JsonObject t && overlay is JsonObject o)
            {
                foreach (var (key, value) in o)
                {
                    if (t[key] is JsonObject && value is JsonObject)
                    {
                        Merge(t[key], value);
                    }
                    else
                    {
                        t[key] = value?.DeepClone();
                    }
                }
            }
        }

        static bool SameEmail(string a, string b) => !string.IsNullOrEmpty(b) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static string S(JsonNode node, string key) => node?[key]?.ToString();

        static string Html(string s) => WebUtility.HtmlEncode(s ?? "");

        static string SafeName(string name)
        {
            var safe = string.Concat(Path.GetFileName(name ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)).Trim('.');
            return safe == "" ? "file" : safe;
        }

        static async Task<JsonObject> Body(HttpRequest request)
        {
            try
            {
                return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonObject ?? new JsonObject();
            }
            catch (Exception)
            {
                return new JsonObject();
            }
        }

        static readonly JsonSerializerOptions _Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(_Json), "application/json; charset=utf-8");

        static IResult Bool(bool value) => Json(JsonValue.Create(value));

        /// <summary>Waits until the host is told to stop (Ctrl+C or SIGTERM).</summary>
        public Task WaitForShutdownAsync() => _App.WaitForShutdownAsync();

        public async ValueTask DisposeAsync()
        {
            if (_Stopped)
            {
                return;
            }
            _Stopped = true;
            await _App.StopAsync();
            await _App.DisposeAsync();
            if (_OwnState && Directory.Exists(StateFolder))
            {
                Directory.Delete(StateFolder, true);
            }
        }

        public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}
