// Stand-in of the app's servers: CDN placeholders made at run time (PNG, silent MP3, MP4), the WeChat API and the chatbot.
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn;

public sealed partial class Servers
{
    // ---------- CDN / media ----------

    static readonly Lazy<byte[]> SilentMp3 = new(() => Mp3(12));

    Resp Media(Req r)
    {
        var ext = Path.GetExtension(r.Path).ToLowerInvariant();
        // A .jpg or .jpeg path also gets PNG bytes sent as image/png, and every picture is a plain
        // colour worked out from host and path rather than stored content.
        return ext switch
        {
            ".png" or ".jpg" or ".jpeg" => Resp.Bytes(Png(64, 64, (uint)StableHash(r.Host + r.Path)), "image/png"),
            ".mp3" => Resp.Bytes(SilentMp3.Value, "audio/mpeg"),
            ".mp4" => Resp.Bytes(Mp4(), "video/mp4"),
            _ => null,
        };
    }

    static int StableHash(string s)
    {
        int h = 17;
        foreach (var ch in s) h = h * 31 + ch;
        return h;
    }

    /// <summary>A w x h PNG of one plain light colour (RGB, 8 bits).</summary>
    public static byte[] Png(int w, int h, uint seed)
    {
        byte[] rgb = [(byte)(160 + seed % 96), (byte)(160 + (seed >> 8) % 96), (byte)(160 + (seed >> 16) % 96)];
        var raw = new byte[(w * 3 + 1) * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                Array.Copy(rgb, 0, raw, y * (w * 3 + 1) + 1 + x * 3, 3);     // filter byte 0 at each row start
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(raw);
        var ihdr = new byte[13];
        BE(ihdr, 0, w);
        BE(ihdr, 4, h);
        ihdr[8] = 8;      // bit depth
        ihdr[9] = 2;      // colour type RGB
        var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void BE(byte[] b, int at, int v)
    {
        b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var b = new byte[12 + data.Length];
        BE(b, 0, data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
        data.CopyTo(b, 8);
        BE(b, 8 + data.Length, (int)Crc32(b.AsSpan(4, 4 + data.Length)));
        s.Write(b);
    }

    static uint Crc32(ReadOnlySpan<byte> data)
    {
        uint c = 0xFFFFFFFF;
        foreach (var x in data)
        {
            c ^= x;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return ~c;
    }

    /// <summary>
    /// Silent MPEG-1 Layer III, 128 kbps, 44.1 kHz, mono: header FF FB 90 C4 (sync, MPEG-1, layer III, no CRC;
    /// bitrate index 9, 44.1 kHz, no padding; mono, original) then zeroed side info and main data, 417 bytes a frame,
    /// 1152 samples a frame.
    /// </summary>
    public static byte[] Mp3(double seconds)
    {
        const int frame = 417;
        int frames = (int)Math.Ceiling(seconds * 44100 / 1152);
        var b = new byte[frames * frame];
        for (int i = 0; i < frames; i++)
        {
            b[i * frame] = 0xFF; b[i * frame + 1] = 0xFB; b[i * frame + 2] = 0x90; b[i * frame + 3] = 0xC4;
        }
        return b;
    }

    /// <summary>Some MP4-looking bytes: an ftyp box and a free box.</summary>
    static byte[] Mp4()
    {
        var b = new byte[32 + 1024];
        BE(b, 0, 32);
        Encoding.ASCII.GetBytes("ftypisom", 0, 8, b, 4);
        BE(b, 12, 0x200);
        Encoding.ASCII.GetBytes("isomiso2avc1mp41", 0, 16, b, 16);
        BE(b, 32, 1024);
        Encoding.ASCII.GetBytes("free", 0, 4, b, 36);
        return b;
    }

    // ---------- WeChat ----------

    sealed class WxUser
    {
        public string Openid, Unionid, Nickname;
        public int Sex;
    }

    readonly Dictionary<string, WxUser> wxUsers = new(), wxCodes = new(), wxTokens = new();
    readonly HashSet<string> wxAuthorized = new();     // unionids that went through the OAuth code exchange

    /// <summary>A fresh one-time code, as the phone's WeChat app hands it to the app (the phone's own WeChat user).</summary>
    public string NewWechatCode() => NewWechatCode("果果妈妈");

    /// <summary>A fresh one-time code for the WeChat user with that nickname (made on first use).</summary>
    public string NewWechatCode(string nickname)
    {
        lock (gate)
        {
            if (!wxUsers.TryGetValue(nickname, out var u))
            {
                int n = wxUsers.Count + 1;
                wxUsers[nickname] = u = new WxUser
                {
                    Openid = $"oWX{n:D6}openid", Unionid = $"uWX{n:D6}unionid", Nickname = nickname, Sex = n == 1 ? 2 : 1,
                };
            }
            var code = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
            wxCodes[code] = u;
            Say($"WeChat hands the app the code {code} (user {nickname})");
            return code;
        }
    }

    static JsonObject WxError(int code, string msg) => new() { ["errcode"] = code, ["errmsg"] = msg };

    Resp WeChat(Req r)
    {
        JsonObject o;
        lock (gate)
        {
            WxUser u = null;
            bool tokenOk = r["access_token"] is string t && wxTokens.TryGetValue(t, out u) && u.Openid == r["openid"];
            switch (r.Path)
            {
                case "/sns/oauth2/access_token":
                    // Only a non-empty appid is required: the app secret is never checked, unlike
                    // WeChat's endpoint, which rejects a wrong secret. Codes stay valid until used
                    // once, with no time limit, unlike WeChat's short-lived codes.
                    if (Empty(r["appid"])) o = WxError(40013, "invalid appid");
                    else if (r["grant_type"] != "authorization_code") o = WxError(40002, "invalid grant_type");
                    else if (r["code"] == null || !wxCodes.Remove(r["code"], out u)) o = WxError(40029, "invalid code");
                    else
                    {
                        var token = "AT" + Convert.ToHexString(Guid.NewGuid().ToByteArray());
                        wxTokens[token] = u;
                        wxAuthorized.Add(u.Unionid);
                        // Tokens here never expire, whatever expires_in says, and no route accepts
                        // the refresh token, unlike WeChat, where the access token lapses after
                        // its 7200 seconds.
                        o = new JsonObject
                        {
                            ["access_token"] = token, ["expires_in"] = 7200, ["refresh_token"] = "RT" + token[2..],
                            ["openid"] = u.Openid, ["scope"] = "snsapi_userinfo", ["unionid"] = u.Unionid,
                        };
                    }
                    break;
                case "/sns/auth":
                    o = tokenOk ? WxError(0, "ok") : WxError(40003, "invalid openid or access_token");
                    break;
                case "/sns/userinfo":
                    o = !tokenOk ? WxError(40003, "invalid openid or access_token") : new JsonObject
                    {
                        ["openid"] = u.Openid, ["nickname"] = u.Nickname, ["sex"] = u.Sex, ["language"] = "zh_CN",
                        ["city"] = "Shenzhen", ["province"] = "Guangdong", ["country"] = "CN",
                        ["headimgurl"] = $"http://{Cdn}/wx/head/{u.Openid}.png", ["privilege"] = new JsonArray(),
                        ["unionid"] = u.Unionid,
                    };
                    break;
                default: return null;
            }
        }
        Console.WriteLine($"[wechat] {r.Path} -> {o.ToJsonString(Resp.Opts)}");
        return Resp.Json(o);
    }

    // ---------- chatbot ----------

    Resp Chatbot(Req r)
    {
        string info = r["info"]?.Trim();
        var o = Empty(r["key"]) ? new JsonObject { ["code"] = 40001, ["text"] = "参数key错误" }
            : Empty(info) ? new JsonObject { ["code"] = 40002, ["text"] = "请求内容info为空" }
            : new JsonObject { ["code"] = 100000, ["text"] = Answer(info) };
        Console.WriteLine($"[chatbot] {info} -> {o.ToJsonString(Resp.Opts)}");
        return Resp.Json(o);
    }

    static string Answer(string q)
    {
        var m = Regex.Match(q, @"(\d+)\s*(加|减|乘以|乘|除以|\+|-|\*|×|÷|/)\s*(\d+)");
        if (m.Success)
        {
            long a = long.Parse(m.Groups[1].Value), b = long.Parse(m.Groups[3].Value);
            string res = m.Groups[2].Value switch
            {
                "加" or "+" => (a + b).ToString(),
                "减" or "-" => (a - b).ToString(),
                "乘" or "乘以" or "*" or "×" => (a * b).ToString(),
                _ => b == 0 ? "不能除以零哦" : (a % b == 0 ? (a / b).ToString() : (a / (double)b).ToString("0.##")),
            };
            return $"{a}{m.Groups[2].Value}{b}等于{res}";
        }
        if (Regex.IsMatch(q, "你好|您好|嗨|hello|hi", RegexOptions.IgnoreCase)) return "你好呀！我是小熊果果，很高兴和你聊天。";
        if (Regex.IsMatch(q, "你是谁|名字|叫什么")) return "我是小熊果果，你的好朋友！";
        if (Regex.IsMatch(q, "几点|时间")) return $"现在是{DateTime.Now:HH:mm}。";
        if (Regex.IsMatch(q, "今天|日期|星期")) return $"今天是{DateTime.Now:yyyy年M月d日}。";
        return $"你说的是“{q}”吗？我们再聊聊别的吧！";
    }
}
