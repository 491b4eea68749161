// Stand-in of the app's servers: the TV gateway (a Pomelo server over TCP: gate and connector) and the TV on its far side.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn;

/// <summary>One Pomelo connection. Package: type byte (1 handshake, 2 ack, 3 heartbeat, 4 data, 5 kick), 3-byte length, body.</summary>
sealed class Session
{
    public readonly TcpClient Client;
    public readonly NetworkStream Stream;
    public string Uid;                                  // the account id (enter / login)
    public readonly HashSet<string> Tvs = new();        // TVs this user asked about, joined or talked to

    public Session(TcpClient c) { Client = c; Stream = c.GetStream(); }

    public void Send(byte type, byte[] body)
    {
        var b = new byte[4 + body.Length];
        b[0] = type; b[1] = (byte)(body.Length >> 16); b[2] = (byte)(body.Length >> 8); b[3] = (byte)body.Length;
        body.CopyTo(b, 4);
        lock (this)
            try { Stream.Write(b); } catch { }
    }

    static byte[] Utf8(JsonNode n) => Encoding.UTF8.GetBytes(n.ToJsonString(Resp.Opts));

    /// <summary>Response message: flag (2 &lt;&lt; 1), id as base-128 varint (low 7 bits first), JSON body.</summary>
    public void Respond(uint id, JsonNode body)
    {
        var m = new List<byte> { 2 << 1 };
        do { m.Add((byte)((id & 0x7F) | (id > 0x7F ? 0x80u : 0u))); id >>= 7; } while (id > 0);
        m.AddRange(Utf8(body));
        Send(4, m.ToArray());
    }

    /// <summary>Push message: flag (3 &lt;&lt; 1), route (1 byte length + UTF-8), JSON body.</summary>
    public void Push(string route, JsonNode body)
    {
        var r = Encoding.UTF8.GetBytes(route);
        Send(4, [3 << 1, (byte)r.Length, .. r, .. Utf8(body)]);
        Console.WriteLine($"[gateway] push {route} to {Uid}: {body.ToJsonString(Resp.Opts)}");
    }
}

sealed class PomeloHost : IDisposable
{
    readonly TcpListener listener;
    readonly ConcurrentDictionary<TcpClient, bool> live = new();
    public readonly int Port;

    public PomeloHost(int port, Action<Session> serve)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = Task.Run(async () =>
        {
            while (true)
            {
                TcpClient c;
                try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
                live[c] = true;
                new Thread(() => { try { serve(new Session(c)); } finally { live.TryRemove(c, out _); c.Dispose(); } }) { IsBackground = true }.Start();
            }
        });
    }

    public void Dispose()
    {
        listener.Stop();
        foreach (var c in live.Keys) c.Dispose();
    }
}

public sealed partial class Servers
{
    const int Heartbeat = 30;
    readonly List<Session> sessions = new();

    void ServePomelo(Session s)
    {
        lock (gate) sessions.Add(s);
        try
        {
            var head = new byte[4];
            while (true)
            {
                s.Stream.ReadExactly(head);
                var body = new byte[head[1] << 16 | head[2] << 8 | head[3]];
                s.Stream.ReadExactly(body);
                switch (head[0])
                {
                    case 1:
                        // The handshake reply offers no route dictionary or protobuf schemas, and
                        // the client's handshake body is never read, so a route sent compressed
                        // would reach Route as "#" plus its number and fail as an unknown route.
                        s.Send(1, Encoding.UTF8.GetBytes($"{{\"code\":200,\"sys\":{{\"heartbeat\":{Heartbeat}}}}}"));
                        break;
                    // Each heartbeat is echoed at once, but there is no heartbeat timer or
                    // timeout: an idle client is never kicked, unlike a Pomelo server, which drops
                    // a connection whose heartbeats stop.
                    case 3: s.Send(3, []); break;
                    case 4: OnMessage(s, body); break;
                    case 5: return;
                }
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or ObjectDisposedException or SocketException) { }
        catch (Exception e) { Console.WriteLine($"[gateway] connection of {s.Uid} dropped: {e.Message}"); }
        finally { lock (gate) sessions.Remove(s); }
    }

    void OnMessage(Session s, byte[] b)
    {
        int p = 0, flag = b[p++], type = flag >> 1 & 7;
        uint id = 0;
        if (type is 0 or 2)
            for (int shift = 0; ; shift += 7)
            {
                byte x = b[p++];
                id |= (uint)(x & 0x7F) << shift;
                if ((x & 0x80) == 0) break;
            }
        string route = null;
        if (type is 0 or 1 or 3)
        {
            if ((flag & 1) != 0) { route = "#" + (b[p] << 8 | b[p + 1]); p += 2; }   // compressed routes are not used here
            else { route = Encoding.UTF8.GetString(b, p + 1, b[p]); p += 1 + b[p]; }
        }
        JsonObject msg;
        try { msg = JsonNode.Parse(Encoding.UTF8.GetString(b, p, b.Length - p)) as JsonObject ?? new JsonObject(); }
        catch (JsonException) { msg = new JsonObject(); }
        JsonObject reply;
        lock (gate) reply = Route(s, route, msg);
        Console.WriteLine($"[gateway] {route} {msg.ToJsonString(Resp.Opts)} -> {reply.ToJsonString(Resp.Opts)}");
        if (type == 0) s.Respond(id, reply);
    }

    static string S(JsonNode o, string key) => o is JsonObject j ? Str(j[key]) : null;
    static JsonObject Ok() => new() { ["code"] = 200 };
    static JsonObject Fail(string error) => new() { ["code"] = 500, ["error"] = error };

    JsonObject Route(Session s, string route, JsonObject m)
    {
        switch (route)
        {
            case "gate.gateHandler.queryEntry":
                if (Empty(S(m, "uid"))) return Fail("uid is empty");
                return new JsonObject { ["code"] = 200, ["host"] = "epg.tv-gateway.example", ["port"] = ConnectorPort };
            case "connector.connectorHandler.enter":
                s.Uid = S(m, "uuid");
                var r = Ok();
                r["uuid"] = s.Uid;
                return r;
            case "chat.chatHandler.request":
                return ChatCommand(s, S(m, "cmd"), m["data"] as JsonObject ?? new JsonObject());
            default:
                return Fail("unknown route " + route);
        }
    }

    /// <summary>A TV is online when it is known to the gateway (it showed its QR code) and switched on, bound or not.</summary>
    bool TvOnline(string tvid) => tvid != null && tvs.TryGetValue(tvid, out var t) && t.On;

    JsonObject ChatCommand(Session s, string cmd, JsonObject d)
    {
        JsonObject r;
        switch (cmd)
        {
            case "login":
                var uid = S(d, "uid");
                if (Acc(uid) == null) return Fail("用户不存在");
                s.Uid = uid;
                r = Ok();
                r["uid"] = uid;
                return r;
            case "getUserInfo":
                uid = S(d, "uid") ?? "";
                bool isTv = tvs.ContainsKey(uid);
                if (isTv) s.Tvs.Add(uid);
                r = Ok();
                r["uid"] = uid;
                r["isOnline"] = isTv ? TvOnline(uid) : sessions.Any(x => x.Uid == uid);
                return r;
            case "joinRoom":
                var rid = S(d, "rid") ?? "";
                if (tvs.Values.FirstOrDefault(t => t.Room == rid) is Tv room) s.Tvs.Add(room.Id);
                r = Ok();
                r["rid"] = rid;
                return r;
            case "sendMessage":
                return SendToTv(s, S(d, "target")?.TrimStart('@'), d["message"] as JsonObject);
            default:
                return Fail("unknown cmd " + cmd);
        }
    }

    JsonObject SendToTv(Session s, string tvid, JsonObject message)
    {
        if (!TvOnline(tvid)) return Fail("对方不在线");
        s.Tvs.Add(tvid);
        var content = message?["content"];
        var type = S(message, "type");
        switch (type)
        {
            case "playSeries":
                var series = SeriesOf(S(content, "seriesCode"));
                if (series == null) return Fail("没有该剧集");
                var idx = S(content, "idx");
                TvSay($"TV {tvid} plays {series.Name}" + (idx is null or "" or "0" ? "" : $" episode {idx}"));
                if (Acc(s.Uid) is Account a)
                {
                    a.History.Remove(series.Code);
                    a.History.Insert(0, series.Code);
                }
                break;
            case "binding":
                TvSay($"TV {tvid}: bound to {S(content, "nickName")} (account {S(content, "openId")})");
                break;
            case "unbinding":
                TvSay($"TV {tvid}: unbound by account {S(content, "openId")}");
                break;
            default:
                TvSay($"TV {tvid} is told {type}: {content?.ToJsonString(Resp.Opts)}");
                break;
        }
        return Ok();
    }
}
