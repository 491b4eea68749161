// Stand-in of the app's servers: a small HTTP/1.1 server on a loopback TcpListener (any Host header).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn;

/// <summary>One request: host without port, path, and its fields (query, then form / multipart / JSON body);
/// Https when the app asked for an https URL (X-Forwarded-Proto).</summary>
public sealed class Req
{
    public string Method, Host, Path;
    public bool Https;
    public readonly Dictionary<string, string> Args = new();
    public readonly Dictionary<string, byte[]> Files = new();
    public string this[string key] => Args.TryGetValue(key, out var v) ? v : null;
}

public sealed class Resp
{
    public int Status = 200;
    public string Type = "application/json; charset=utf-8";
    public byte[] Body;
    public static readonly JsonSerializerOptions Opts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static Resp Json(JsonNode n) => new() { Body = Encoding.UTF8.GetBytes(n.ToJsonString(Opts)) };
    public static Resp Text(string s, int status = 200) =>
        new() { Status = status, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(s + "\n") };
    public static Resp Bytes(byte[] b, string type) => new() { Type = type, Body = b };
}

sealed class HttpHost : IDisposable
{
    readonly TcpListener listener;
    readonly Func<Req, Resp> handle;
    readonly ConcurrentDictionary<TcpClient, bool> live = new();
    public readonly int Port;

    public HttpHost(int port, Func<Req, Resp> handle)
    {
        this.handle = handle;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = Task.Run(AcceptLoop);
    }

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
            live[c] = true;
            new Thread(() => Serve(c)) { IsBackground = true }.Start();   // a blocking reader per connection, off the pool
        }
    }

    public void Dispose()
    {
        listener.Stop();
        foreach (var c in live.Keys) c.Dispose();
    }

    void Serve(TcpClient c)
    {
        try
        {
            var ns = c.GetStream();
            var rs = new BufferedStream(ns);
            while (true)
            {
                var line = ReadLine(rs);
                if (string.IsNullOrEmpty(line)) return;
                var first = line.Split(' ');
                // A request line of fewer than two words closes the connection with no response at
                // all, where HTTP calls for a 400 Bad Request.
                if (first.Length < 2) return;
                var hd = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (string h; !string.IsNullOrEmpty(h = ReadLine(rs));)
                {
                    int i = h.IndexOf(':');
                    if (i > 0) hd[h[..i].Trim()] = h[(i + 1)..].Trim();
                }
                if (hd.TryGetValue("Expect", out var ex) && ex.Contains("100"))
                    ns.Write("HTTP/1.1 100 Continue\r\n\r\n"u8);
                var req = Parse(first[0], first[1], hd, ReadBody(rs, hd));
                Resp r;
                try { r = handle(req) ?? Resp.Text("not found", 404); }
                catch (Exception e) { Console.WriteLine($"[http] {req.Host}{req.Path} failed: {e}"); r = Resp.Text("error: " + e.Message, 500); }
                bool close = (hd.TryGetValue("Connection", out var cn) && cn.Equals("close", StringComparison.OrdinalIgnoreCase))
                    || (first.Length > 2 && first[2] == "HTTP/1.0");
                // Every status other than 200 and 404 gets the reason phrase Error, unlike the
                // standard phrases such as Internal Server Error for 500.
                var head = $"HTTP/1.1 {r.Status} {(r.Status == 200 ? "OK" : r.Status == 404 ? "Not Found" : "Error")}\r\n" +
                    $"Content-Type: {r.Type}\r\nContent-Length: {r.Body.Length}\r\nConnection: {(close ? "close" : "keep-alive")}\r\n\r\n";
                ns.Write(Encoding.ASCII.GetBytes(head));
                if (req.Method != "HEAD") ns.Write(r.Body);
                ns.Flush();
                if (close) return;
            }
        }
        catch { }
        finally { live.TryRemove(c, out _); c.Dispose(); }
    }

    static string ReadLine(Stream s)
    {
        var b = new List<byte>();
        for (int x; (x = s.ReadByte()) != '\n';)
        {
            if (x < 0) return b.Count == 0 ? null : Encoding.UTF8.GetString(b.ToArray());
            if (x != '\r') b.Add((byte)x);
        }
        return Encoding.UTF8.GetString(b.ToArray());
    }

    static byte[] ReadBody(Stream s, Dictionary<string, string> hd)
    {
        if (hd.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
        {
            var ms = new MemoryStream();
            while (true)
            {
                int n = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16);
                // Trailer fields after the last chunk are read and dropped, so they never reach
                // the request's fields.
                if (n == 0) { while (!string.IsNullOrEmpty(ReadLine(s))) { } return ms.ToArray(); }
                ms.Write(ReadExactly(s, n));
                ReadLine(s);
            }
        }
        return hd.TryGetValue("Content-Length", out var cl) && int.TryParse(cl, out var len) ? ReadExactly(s, len) : [];
    }

    static byte[] ReadExactly(Stream s, int n) { var b = new byte[n]; s.ReadExactly(b); return b; }

    static Req Parse(string method, string target, Dictionary<string, string> hd, byte[] body)
    {
        hd.TryGetValue("Host", out var host);
        if (target.StartsWith("http://") || target.StartsWith("https://"))
        {
            var u = new Uri(target);
            host = u.Authority;
            target = u.PathAndQuery;
        }
        host = (host ?? "").ToLowerInvariant();
        if (host.Count(ch => ch == ':') == 1) host = host[..host.IndexOf(':')];
        var r = new Req { Method = method, Host = host, Https = hd.TryGetValue("X-Forwarded-Proto", out var proto) && proto == "https" };
        int q = target.IndexOf('?');
        r.Path = Uri.UnescapeDataString(q < 0 ? target : target[..q]);
        if (q >= 0) Form(target[(q + 1)..], r.Args);
        if (body.Length == 0) return r;
        hd.TryGetValue("Content-Type", out var ct);
        var bm = Regex.Match(ct ?? "", "boundary=\"?([^\";]+)\"?");
        if ((ct ?? "").Contains("multipart/form-data") && bm.Success) Multipart(body, bm.Groups[1].Value, r);
        else
        {
            var text = Encoding.UTF8.GetString(body);
            if (!text.TrimStart().StartsWith('{') || !JsonFields(text, r.Args)) Form(text, r.Args);
        }
        return r;
    }

    static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

    static void Form(string s, Dictionary<string, string> args)
    {
        foreach (var kv in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = kv.IndexOf('=');
            args[Unescape(i < 0 ? kv : kv[..i])] = i < 0 ? "" : Unescape(kv[(i + 1)..]);
        }
    }

    static bool JsonFields(string text, Dictionary<string, string> args)
    {
        try
        {
            if (JsonNode.Parse(text) is not JsonObject o) return false;
            foreach (var (k, v) in o) args[k] = Servers.Str(v);
            return true;
        }
        catch (JsonException) { return false; }
    }

    static void Multipart(byte[] b, string boundary, Req r)
    {
        var delim = Encoding.ASCII.GetBytes("--" + boundary);
        int pos = b.AsSpan().IndexOf(delim);
        while (pos >= 0)
        {
            int start = pos + delim.Length;
            if (start + 1 >= b.Length || (b[start] == '-' && b[start + 1] == '-')) break;
            start += 2;
            int rel = b.AsSpan(start).IndexOf(delim);
            if (rel < 0) break;
            int next = start + rel;
            int he = b.AsSpan(start, rel).IndexOf("\r\n\r\n"u8);
            if (he >= 0)
            {
                var heads = Encoding.UTF8.GetString(b, start, he);
                int cs = start + he + 4, ce = Math.Max(cs, next - 2);
                var name = Param(heads, "name") ?? "";
                if (Param(heads, "filename") != null) r.Files[name] = b[cs..ce];
                else r.Args[name] = Encoding.UTF8.GetString(b, cs, ce - cs);
            }
            pos = next;
        }
    }

    static string Param(string heads, string key)
    {
        var m = Regex.Match(heads, @"(?<![\w*])" + key + "=(?:\"([^\"]*)\"|([^;\\s]*))");
        return m.Success ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
    }
}
