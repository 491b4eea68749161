// Stand-in of the app's servers: start/stop, in-memory state, public API, request dispatch and control requests.
using System.Text.Json.Nodes;

namespace StandIn;

public sealed partial class Servers : IDisposable
{
    const string HostA = "api.service.example", HostB = "api.kids-app.example", HostC = "media-api.example",
        Cdn = "cdn.example", MediaCdn = "media-cdn.example", Tuling = "www.tuling123.com", WeixinApi = "api.weixin.qq.com";
    static readonly string[] AppHosts = [HostA, HostB, HostC, Cdn, MediaCdn, Tuling, WeixinApi];

    sealed class Account
    {
        public string Id, Phone, Password, Userid, Mac, Carrier, Tvid, IconSrc = "";
        public bool Visitor;                                  // linked by a "login" (visitor) QR code, not bound
        public readonly HashSet<string> Devices = new();      // devices that logged in with a code, password or WeChat
        public int LoginCount, UseTime = 60, Head, Body, Leg;
        public string Nickname = "小宝贝", Birthday = "2015-01-01", Sex = "小王子", TvBegin = "08:00", TvEnd = "20:00";
        public readonly List<string> History = new(), Favorites = new();
    }

    sealed class Tv
    {
        public string Id, Channel = "ott", Room, Mode = "binding";
        public bool On = true;
    }

    readonly object gate = new();
    readonly Dictionary<string, Account> accounts = new();
    readonly Dictionary<string, Tv> tvs = new();
    readonly Dictionary<string, string> smsValid = new(), smsLast = new(), deviceIds = new();
    readonly HashSet<string> verifiedPhones = new();
    readonly Dictionary<string, bool> lastOverHttps = new();
    readonly Dictionary<string, byte[]> files = new();        // uploaded pictures, by path under B's root
    int nextAccount = 10001, nextFile = 1;
    HttpHost http;
    PomeloHost gateHost, connectorHost;

    public string LatestVersion { get; }
    public int HttpPort => http.Port;
    public int GatePort => gateHost.Port;
    public int ConnectorPort => connectorHost.Port;
    /// <summary>What the TV(s) were told, in order (also printed).</summary>
    public List<string> TvLog { get; } = new();

    Servers(string latestVersion) => LatestVersion = latestVersion;

    public static Servers Start(int httpPort, int gatePort = 2014, int connectorPort = 3014, string latestVersion = "V1.0")
    {
        var s = new Servers(latestVersion);
        try
        {
            s.http = new HttpHost(httpPort, s.Handle);
            s.connectorHost = new PomeloHost(connectorPort, s.ServePomelo);
            s.gateHost = new PomeloHost(gatePort, s.ServePomelo);
        }
        catch { s.Dispose(); throw; }
        return s;
    }

    public void Dispose()
    {
        http?.Dispose();
        gateHost?.Dispose();
        connectorHost?.Dispose();
    }

    /// <summary>Whether the last request to that API path (under /common-admin/) came over https.</summary>
    public bool OverHttps(string path)
    {
        lock (gate) return lastOverHttps.TryGetValue(path, out var https) && https;
    }

    /// <summary>The last SMS code "sent" to that phone, or null.</summary>
    public string LastSmsCode(string phone)
    {
        lock (gate) return phone != null && smsLast.TryGetValue(phone, out var c) ? c : null;
    }

    /// <summary>The TV shows its QR code; type "binding" binds the account, "login" links it as a visitor.</summary>
    public string TvQr(string tvid, string type = "binding", string channel = null)
    {
        lock (gate)
        {
            var t = TvOf(tvid);
            t.Mode = type == "login" ? "login" : "binding";
            if (!string.IsNullOrEmpty(channel)) t.Channel = channel;
            var qr = $"http://epg.tv-gateway.example/tv/connect?userid={tvid}&channel={t.Channel}&room={t.Room}&type={t.Mode}";
            Say($"TV {tvid} shows the QR code {qr}");
            return qr;
        }
    }

    /// <summary>Someone presses "collect" on the TV: the series goes to the favourites of the account linked with it.</summary>
    public bool AddFavorite(string tvid, string seriesCode)
    {
        lock (gate)
        {
            var a = accounts.Values.FirstOrDefault(x => x.Tvid != null && x.Tvid == tvid);
            if (a == null || SeriesOf(seriesCode) == null) return false;
            a.Favorites.Remove(seriesCode);
            a.Favorites.Insert(0, seriesCode);
            TvSay($"TV {tvid}: {SeriesOf(seriesCode).Name} added to the favourites of account {a.Id}");
            return true;
        }
    }

    /// <summary>Switches a TV on or off (an off TV is not online).</summary>
    public void SetTvPower(string tvid, bool on)
    {
        lock (gate) { TvOf(tvid).On = on; TvSay($"TV {tvid} is switched {(on ? "on" : "off")}"); }
    }

    /// <summary>The TV unbinds: it pushes {"message":{"type":"unbundling"}} to the users joined with it.</summary>
    public void PushUnbinding(string tvid)
    {
        List<Session> targets;
        lock (gate)
        {
            var linked = accounts.Values.Where(a => a.Tvid != null && a.Tvid == tvid).ToList();
            targets = sessions.Where(s => s.Tvs.Contains(tvid) || linked.Any(a => a.Id == s.Uid)).ToList();
            foreach (var a in linked) { a.Tvid = null; a.Visitor = false; }
            TvSay($"TV {tvid}: unbinds itself ({linked.Count} account(s)), pushes unbundling to {targets.Count} user(s)");
        }
        var body = new JsonObject { ["message"] = new JsonObject { ["type"] = "unbundling" } };
        foreach (var s in targets) s.Push("onUserSendMessage", body);
    }

    Tv TvOf(string tvid)
    {
        if (!tvs.TryGetValue(tvid ?? "", out var t)) tvs[tvid ?? ""] = t = new Tv { Id = tvid, Room = "room-" + tvid };
        return t;
    }

    void Say(string s) => Console.WriteLine("[server] " + s);

    void TvSay(string s)
    {
        TvLog.Add(s);
        Console.WriteLine("[tv] " + s);
    }

    internal static string Str(JsonNode n) => n switch
    {
        null => null,
        JsonValue v when v.TryGetValue<string>(out var s) => s,
        _ => n.ToJsonString(),
    };

    static bool Empty(string s) => string.IsNullOrEmpty(s);

    Resp Handle(Req r)
    {
        if ((r.Host is HostA or HostB or HostC) && r.Path.StartsWith("/common-admin/"))
            return Api(r.Path["/common-admin/".Length..], r);
        if (r.Host == Tuling) return r.Path == "/openapi/api" ? Chatbot(r) : null;
        if (r.Host == WeixinApi) return WeChat(r);
        if (!AppHosts.Contains(r.Host) && Control(r) is Resp c) return c;
        if (r.Host == HostB)
            lock (gate)
                if (files.TryGetValue(r.Path.TrimStart('/'), out var f)) return Resp.Bytes(f, "image/jpeg");
        return Media(r);
    }

    Resp Control(Req r)
    {
        switch (r.Path)
        {
            case "/sms":
                var code = LastSmsCode(r["phone"]);
                return code == null ? Resp.Text("no code was sent to that phone", 404) : Resp.Text(code);
            case "/wx/code": return Resp.Text(Empty(r["user"]) ? NewWechatCode() : NewWechatCode(r["user"]));
            case "/tv/unbinding": PushUnbinding(r["tvid"]); return Resp.Text("ok");
            case "/tv/log": lock (gate) return Resp.Text(string.Join("\n", TvLog));
            case "/tv/qr": return Resp.Text(TvQr(r["tvid"], r["type"] ?? "binding", r["channel"]));
            case "/tv/favorite":
                return AddFavorite(r["tvid"], r["code"]) ? Resp.Text("ok") : Resp.Text("no account is linked with that TV, or no such series", 404);
            case "/tv/power": SetTvPower(r["tvid"], r["on"] != "0"); return Resp.Text("ok");
            case "/":
                return Resp.Text("stand-in servers; control: /sms?phone=P  /wx/code[?user=U]  /tv/unbinding?tvid=T  /tv/log  " +
                    "/tv/qr?tvid=T[&type=binding|login][&channel=C]  /tv/favorite?tvid=T&code=S  /tv/power?tvid=T&on=0|1");
            default: return null;
        }
    }
}
