// Stand-in for the game's own HTTP server: answers the routes the scripts post to, on 127.0.0.1, from what it was sent and holds in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    HttpListener listener;
    Thread loop;
    readonly object gate = new object();
    readonly Dictionary<string, Func<Call, object>> routes;
    readonly List<string> received = new List<string>();

    public int Port { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

    // The chat server GetXmppServer hands out: XMPP_SERVER (address:port) and XMPP_DOMAIN when set.
    public string XmppAddress = "127.0.0.1";
    public int XmppPort = 5222;
    public string XmppDomain = Environment.GetEnvironmentVariable("XMPP_DOMAIN") ?? "localhost";

    // What the server is set up with (a host or a test may change it): login method, per-market data, ads, news, tournaments.
    public int LoginMethod;
    public readonly Dictionary<string, JObject> Versions = new Dictionary<string, JObject>();
    public readonly HashSet<string> HolidayMarkets = new HashSet<string>();
    public readonly Dictionary<string, JObject> Ads = new Dictionary<string, JObject>();
    public readonly List<JObject> News = new List<JObject>();
    public JObject RewardTournament;
    public DateTime RewardTournamentStart, RewardTournamentEnd;
    public string[] MultiplayerIran = { "127.0.0.1" };
    public string MultiplayerEuro = "127.0.0.1";
    public string MultiplayerCloudKey = "";
    public int KnockoutWaitSeconds = 30;

    public GameServer()
    {
        string xmpp = Environment.GetEnvironmentVariable("XMPP_SERVER");
        if (!string.IsNullOrEmpty(xmpp))
        {
            string[] parts = xmpp.Split(':');
            XmppAddress = parts[0];
            if (parts.Length > 1) XmppPort = int.Parse(parts[1]);
        }
        routes = Routes();
    }

    // Listens on 127.0.0.1; port 0 takes a free one.
    public void Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        listener = new HttpListener();
        listener.Prefixes.Add(Url);
        listener.Start();
        loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        loop.Start();
    }

    public void Stop()
    {
        if (listener == null) return;
        listener.Close();
        listener = null;
        loop.Join(2000);
    }

    // How many requests reached a route (lower case), answered or not.
    public int Hits(string route)
    {
        lock (gate) return received.Count(r => r == route.ToLowerInvariant());
    }

    public event Action<string> Logged;

    void Serve()
    {
        var l = listener;
        while (l.IsListening)
        {
            HttpListenerContext context;
            try { context = l.GetContext(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Logged?.Invoke("answering failed: " + e.Message); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string route = context.Request.Url.AbsolutePath.Trim('/').ToLowerInvariant();
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        int status = 200;
        string reply;
        lock (gate)
        {
            received.Add(route);
            Func<Call, object> handler;
            if (!routes.TryGetValue(route, out handler))
            {
                status = 404;
                reply = "No route " + route;
            }
            else
            {
                try { reply = Handle(handler, body); }
                catch (Exception e)
                {
                    status = 500;
                    reply = e.GetType().Name + ": " + e.Message;
                }
            }
        }
        Logged?.Invoke(status + " " + route);
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    // The envelope the sender reads: status, message, display and data (a JSON text; sealed with the session key when the request was).
    string Handle(Func<Call, object> handler, string body)
    {
        Call call = Open(body);
        string data;
        if (call == null)
            data = "{\"error\":1}";
        else
        {
            object result = handler(call);
            data = result == null ? "null" : result as string ?? JsonConvert.SerializeObject(result);
            if (call.Key != null)
            {
                string iv = SecurityHelper.NewIV();
                byte[] sealedData = SecurityHelper.Encrypt(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(call.Key.Key), Encoding.UTF8.GetBytes(iv));
                data = JsonConvert.SerializeObject(new Dictionary<string, string> { { "iv", iv }, { "enc", Convert.ToBase64String(sealedData) } });
            }
        }
        return JsonConvert.SerializeObject(new { status = "ok", message = "", display = false, data = data });
    }

    // Reads a request: an encrypted one (user, iv, data) is opened with the user's session key and must carry a counter not used before with it; null when it can't be.
    Call Open(string body)
    {
        var form = ParseForm(body);
        var call = new Call { Form = form };
        if (form.ContainsKey("iv") && form.ContainsKey("data") && form.ContainsKey("user"))
        {
            SessionKey key;
            if (!keys.TryGetValue(form["user"], out key)) return null;
            Dictionary<string, string> inner;
            try
            {
                byte[] plain = SecurityHelper.Decrypt(Convert.FromBase64String(form["data"]), Encoding.UTF8.GetBytes(key.Key), Encoding.UTF8.GetBytes(form["iv"]));
                inner = ParseForm(Encoding.UTF8.GetString(plain));
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException) { return null; }
            int counter;
            if (!inner.ContainsKey("counter") || !int.TryParse(inner["counter"], out counter) || !key.Used.Add(counter)) return null;
            call.Form = inner;
            call.Key = key;
            call.User = key.User;
        }
        else if (form.ContainsKey("iv") || form.ContainsKey("user") || body.Length > 0 && body.Trim('\0').Length == 0)
            return null;
        else
        {
            string package;
            if (form.TryGetValue("package", out package))
                call.Package = JsonConvert.DeserializeObject<Dictionary<string, string>>(package) ?? new Dictionary<string, string>();
            string username = call.Package.ContainsKey("username") ? call.Package["username"] : null;
            if (!string.IsNullOrEmpty(username)) call.User = UserNamed(username);
        }
        if (call.User != null) call.User.LastSeen = DateTime.UtcNow;
        return call;
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq <= 0) continue;
            string name = pair.Substring(0, eq).Trim();
            if (name.Length > 0) form[name] = Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        return form;
    }

    class Call
    {
        public Dictionary<string, string> Form;
        public Dictionary<string, string> Package = new Dictionary<string, string>();
        public SessionKey Key;
        public User User;

        public string Get(string name) { string v; return Form.TryGetValue(name, out v) ? v : null; }
        public string Need(string name) { string v = Get(name); if (v == null) throw new ArgumentException("missing " + name); return v; }
        public long Long(string name) { return long.Parse(Need(name), CultureInfo.InvariantCulture); }
        public int Int(string name) { return (int)double.Parse(Need(name), CultureInfo.InvariantCulture); }
        public string Market { get { return Get("storename") ?? Get("market") ?? Get("storeName") ?? (Package.ContainsKey("market") ? Package["market"] : ""); } }
        public User Me { get { if (User == null) throw new InvalidOperationException("unknown user"); return User; } }
    }
}
