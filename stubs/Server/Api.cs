// Stand-in of the app's servers: the account, profile, TV-link, catalogue, music and log APIs under /common-admin/.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn;

public sealed partial class Servers
{
    Resp Api(string p, Req r)
    {
        JsonObject o;
        lock (gate)
            o = p switch
            {
                "customer/checkVersion" => CheckVersion(r),
                "customer/getDeviceInfo" => DeviceInfo(r),
                "customer/sendSms" => SendSms(r),
                "customer/register" => Register(r),
                "customer/loginNew" => Login(r),
                "customer/checkLoginStatus" => CheckLoginStatus(r),
                "customer/logout" => Logout(r),
                "customer/checkVerifyCode" => CheckVerifyCode(r),
                "customer/bindPhone" => BindPhone(r, true),
                "customer/unbindPhone" => BindPhone(r, false),
                "customer/bindWx" => BindWx(r, true),
                "customer/unbindWx" => BindWx(r, false),
                "customer/changePassword" => ChangePassword(r),
                "customer/feedback" => Feedback(r),
                "personCenter/getPersonCenter" => PersonCenter(r),
                "personCenter/addOrUpdate" => UpdatePerson(r),
                "personCenter/uploadPhoto" => UploadPhoto(r),
                "connect/getBundTVInfo" => BindInfo(r),
                "connect/connectTV" => ConnectTv(r),
                "connect/unbundling" => UnbindTv(r),
                "connect/history" => SeriesList(r, a => a.History),
                "connect/favorites" => SeriesList(r, a => a.Favorites),
                "connect/getSeries" => GetSeries(r),
                "connect/getRecommend" => Recommend(r),
                "connect/getSeriesByName" => SeriesByName(r),
                "music/query" => MusicQuery(r),
                "music/getNext" => MusicNext(r),
                "log/addButtonLog" or "log/addInteractLog" or "access/add" => LogOnly(p, r),
                _ => null,
            };
        if (o == null) return null;
        lock (gate) lastOverHttps[p] = r.Https;
        var resp = Resp.Json(o);
        Console.WriteLine($"[api] {p}{(r.Https ? " (https)" : "")} -> {System.Text.Encoding.UTF8.GetString(resp.Body)}");
        return resp;
    }

    static JsonObject Reply(int code, string text) => new() { ["code"] = code, ["text"] = text };

    static JsonObject LoginReply(int code, string text, int isLoggedIn, Account a = null) => new()
    {
        ["code"] = code, ["text"] = text, ["id"] = a?.Id ?? "", ["loginCount"] = a?.LoginCount ?? 0, ["isLoggedIn"] = isLoggedIn,
    };

    static bool IsPhone(string s) => s != null && Regex.IsMatch(s, @"^1\d{10}$");
    Account Acc(string id) => id != null && accounts.TryGetValue(id, out var a) ? a : null;
    Account ByPhone(string phone) => Empty(phone) ? null : accounts.Values.FirstOrDefault(a => a.Phone == phone);

    /// <summary>True (and the code is used up) when code is the valid code last sent to that phone.</summary>
    bool UseCode(string phone, string code) =>
        !Empty(code) && phone != null && smsValid.TryGetValue(phone, out var c) && c == code && smsValid.Remove(phone);

    Account NewAccount(string carrier)
    {
        var a = new Account { Id = (nextAccount++).ToString(), Carrier = carrier };
        accounts[a.Id] = a;
        return a;
    }

    JsonObject CheckVersion(Req r)
    {
        var v = r["version"];
        if (Empty(v)) return Reply(1, "版本号不能为空");
        bool latest = v == LatestVersion;
        var o = Reply(0, latest ? "已是最新版本" : "发现新版本");
        o["newVersion"] = LatestVersion;
        o["description"] = latest ? "" : $"{LatestVersion}：新增故事和儿歌，修复了一些问题";
        o["apkSrc"] = latest ? "" : $"http://{Cdn}/app/kids-{LatestVersion}.apk";
        o["flag"] = latest ? 0 : 1;
        return o;
    }

    JsonObject DeviceInfo(Req r)
    {
        var mac = r["mac"] ?? "";
        if (!deviceIds.TryGetValue(mac, out var id)) deviceIds[mac] = id = $"DEV{deviceIds.Count + 1:D6}";
        var o = Reply(0, "成功");
        o["deviceid"] = id;
        return o;
    }

    // type 1 register, 2 bind phone (the number must be free); 3 log in or unbind, 4 change password (it must be registered)
    JsonObject SendSms(Req r)
    {
        var phone = r["phone"];
        int.TryParse(r["type"], out int type);
        if (!IsPhone(phone)) return Reply(1, "电话号码错误");
        if (type < 1 || type > 4) return Reply(1, "短信类型错误");
        bool used = ByPhone(phone) != null;
        if (type <= 2 && used) return Reply(2, "电话已被占用");
        if (type >= 3 && !used) return Reply(3, "账号未注册");
        // The code is only printed to the console here; unlike a real SMS service, nothing is sent
        // to the phone.
        var code = Random.Shared.Next(100000, 1000000).ToString();
        smsValid[phone] = smsLast[phone] = code;
        Say($"SMS to {phone}: {code}");
        return Reply(0, "发送成功");
    }

    JsonObject Register(Req r)
    {
        string phone = r["phone"], mac = r["mac"] ?? "";
        if (!IsPhone(phone)) return LoginReply(1, "电话号码错误", 1);
        if (ByPhone(phone) != null) return LoginReply(1, "电话已被占用", 1);
        if (Empty(r["password"])) return LoginReply(1, "密码不能为空", 1);
        if (!UseCode(phone, r["verifyCode"])) return LoginReply(1, "验证码错误", 0);
        var a = NewAccount(r["carrier"]);
        a.Phone = phone;
        a.Password = r["password"];
        a.Mac = mac;
        a.Devices.Add(mac);
        Say($"account {a.Id} registered for {phone} on device {mac}");
        return LoginReply(0, "注册成功", 1, a);
    }

    // loginType "wx": userid is the WeChat unionid (the account bound to it is found or created);
    // otherwise phone + SMS code (sent in "code"), or + password, or, with neither, a device that logged in before.
    JsonObject Login(Req r)
    {
        string mac = r["mac"] ?? "", uid = r["userid"], phone = r["phone"];
        bool force = r["forceLogin"] is "true" or "1";
        Account a;
        if (r["loginType"] == "wx" || (Empty(phone) && !Empty(uid)))
        {
            if (Empty(uid)) return LoginReply(1, "微信用户不存在", 1);
            a = accounts.Values.FirstOrDefault(x => x.Userid == uid);
            if (a == null)
            {
                if (!wxAuthorized.Contains(uid)) return LoginReply(1, "微信授权无效", 1);
                a = NewAccount(r["carrier"]);
                a.Userid = uid;
                Say($"account {a.Id} created for WeChat user {uid}");
            }
        }
        else
        {
            a = ByPhone(phone);
            if (a == null) return LoginReply(1, "账号未注册", 0);
            string code = r["code"], pw = r["password"];
            if (!Empty(code)) { if (!UseCode(phone, code)) return LoginReply(1, "验证码错误", 0); }
            else if (!Empty(pw)) { if (pw != a.Password) return LoginReply(1, "用户名或密码错误", 0); }
            else if (!a.Devices.Contains(mac)) return LoginReply(1, "登录已失效，请重新登录", 1);
        }
        if (a.Mac != null && a.Mac != mac)
        {
            if (!force) return LoginReply(2, "该账号已在其他设备登录", 0, a);
            Say($"account {a.Id}: device {a.Mac} is pushed out by a login on {mac}");
        }
        a.Mac = mac;
        a.Devices.Add(mac);
        a.LoginCount++;
        Say($"account {a.Id} logged in on {mac} (login {a.LoginCount})");
        return LoginReply(0, "登录成功", 1, a);
    }

    JsonObject CheckLoginStatus(Req r)
    {
        var a = Acc(r["id"]);
        if (a == null) return Reply(1, "用户不存在");
        if (a.Mac == null) return Reply(3, "未登录");
        return a.Mac == (r["mac"] ?? "") ? Reply(0, "在线") : Reply(2, "当前账号正在其他设备登录");
    }

    JsonObject Logout(Req r)
    {
        var a = Acc(r["id"]);
        if (a == null) return Reply(1, "用户不存在");
        if (a.Mac == (r["mac"] ?? "")) a.Mac = null;
        Say($"account {a.Id} logged out on {r["mac"]}");
        return Reply(0, "退出成功");
    }

    JsonObject CheckVerifyCode(Req r)
    {
        string phone = r["phone"], id = r["id"];
        var a = ByPhone(phone);
        if (a == null || (!Empty(id) && a.Id != id)) return Reply(1, "电话号码错误");
        if (!UseCode(phone, r["verifyCode"])) return Reply(1, "验证码错误");
        verifiedPhones.Add(phone);
        return Reply(0, "成功");
    }

    JsonObject BindPhone(Req r, bool bind)
    {
        var a = Acc(r["id"]);
        string phone = r["phone"];
        if (a == null) return Reply(1, "用户不存在");
        if (bind)
        {
            if (!IsPhone(phone)) return Reply(1, "电话号码错误");
            if (ByPhone(phone) is Account other && other != a) return Reply(1, "电话已被占用");
        }
        else if (a.Phone == null || a.Phone != phone) return Reply(1, "非绑定手机");
        if (!UseCode(phone, r["verifyCode"])) return Reply(1, "验证码错误");
        a.Phone = bind ? phone : null;
        if (!bind) a.Password = null;
        Say($"account {a.Id}: phone {phone} {(bind ? "bound" : "unbound")}");
        return Reply(0, "成功");
    }

    JsonObject BindWx(Req r, bool bind)
    {
        var a = Acc(r["id"]);
        var uid = r["userid"];
        if (a == null) return Reply(1, "用户不存在");
        if (Empty(uid)) return Reply(1, "微信用户不存在");
        if (bind)
        {
            if (accounts.Values.Any(x => x != a && x.Userid == uid)) return Reply(1, "该微信已绑定其他账号");
            if (!wxAuthorized.Contains(uid)) return Reply(1, "微信授权无效");
        }
        else if (a.Userid != uid) return Reply(1, "非绑定微信");
        a.Userid = bind ? uid : null;
        Say($"account {a.Id}: WeChat {uid} {(bind ? "bound" : "unbound")}");
        return Reply(0, "成功");
    }

    // allowed once checkVerifyCode accepted a code for that phone
    JsonObject ChangePassword(Req r)
    {
        string phone = r["phone"], id = r["id"];
        var a = Empty(id) ? ByPhone(phone) : Acc(id);
        if (a == null || a.Phone == null || a.Phone != phone) return Reply(1, "电话号码错误");
        if (Empty(r["password"])) return Reply(1, "密码不能为空");
        if (!verifiedPhones.Remove(phone)) return Reply(1, "请先验证手机号");
        a.Password = r["password"];
        Say($"account {a.Id}: password changed");
        return Reply(0, "成功");
    }

    JsonObject Feedback(Req r)
    {
        if (Empty(r["issue"])) return Reply(1, "反馈内容不能为空");
        var img = "";
        if (r.Files.TryGetValue("issueImg", out var b))
        {
            img = $"resources/upload/feedback/{nextFile++}.jpg";
            files[img] = b;
        }
        Say($"feedback from account {r["id"]} ({r["account"]}): {r["issue"]}" + (img == "" ? "" : $" [picture {img}, {b.Length} bytes]"));
        return Reply(0, "提交成功");
    }

    JsonObject PersonCenter(Req r)
    {
        var a = Acc(r["id"]);
        if (a == null) return Reply(1, "用户不存在");
        var o = Reply(0, "成功");
        foreach (var (k, v) in new (string, JsonNode)[]
        {
            ("id", a.Id), ("tvid", a.Tvid ?? ""), ("channel", a.Tvid != null ? TvOf(a.Tvid).Channel : a.Carrier ?? ""),
            ("iconSrc", a.IconSrc), ("phone", a.Phone), ("userid", a.Userid), ("nickname", a.Nickname), ("birthday", a.Birthday),
            ("sex", a.Sex), ("tvBegin", a.TvBegin), ("tvEnd", a.TvEnd), ("useTime", a.UseTime), ("head", a.Head), ("body", a.Body), ("leg", a.Leg),
        })
            o[k] = v;
        return o;
    }

    JsonObject UpdatePerson(Req r)
    {
        var a = Acc(r["id"]);
        if (a == null) return Reply(1, "用户不存在");
        if (r["sex"] is string sex && sex is not ("小王子" or "小公主")) return Reply(1, "性别错误");
        if (r["birthday"] is string bd && !DateTime.TryParse(bd, out _)) return Reply(1, "生日格式错误");
        a.Nickname = r["nickname"] ?? a.Nickname;
        a.Birthday = r["birthday"] ?? a.Birthday;
        a.Sex = r["sex"] ?? a.Sex;
        a.TvBegin = r["tvBegin"] ?? a.TvBegin;
        a.TvEnd = r["tvEnd"] ?? a.TvEnd;
        int Int(string k, int old) => int.TryParse(r[k], out var v) ? v : old;
        a.UseTime = Int("useTime", a.UseTime);
        a.Head = Int("head", a.Head);
        a.Body = Int("body", a.Body);
        a.Leg = Int("leg", a.Leg);
        return Reply(0, "成功");
    }

    JsonObject UploadPhoto(Req r)
    {
        var a = Acc(r["id"]);
        if (a == null) return Reply(1, "用户不存在");
        if (!r.Files.TryGetValue("photo", out var b) || b.Length == 0) return Reply(1, "没有图片");
        a.IconSrc = $"resources/upload/photo/{a.Id}_{nextFile++}.jpg";
        files[a.IconSrc] = b;
        var o = Reply(0, "上传成功");
        o["iconSrc"] = a.IconSrc;
        return o;
    }

    // bind "0" bound (tvid, channel), "1" linked as a visitor (tvid), "2" none
    JsonObject BindInfo(Req r)
    {
        var a = Acc(r["userId"] ?? r["userid"]);
        var o = Reply(0, "成功");
        o["bind"] = a?.Tvid == null ? "2" : a.Visitor ? "1" : "0";
        o["tvid"] = a?.Tvid ?? "";
        o["channel"] = a?.Tvid == null ? "" : TvOf(a.Tvid).Channel;
        return o;
    }

    JsonObject ConnectTv(Req r)
    {
        var a = Acc(r["userid"]);
        var tvid = r["tvid"];
        if (a == null) return Reply(1, "用户不存在");
        if (Empty(tvid)) return Reply(1, "电视ID不能为空");
        var t = TvOf(tvid);
        if (!Empty(r["carrier"])) t.Channel = r["carrier"];
        foreach (var other in accounts.Values.Where(x => x != a && x.Tvid == tvid)) other.Tvid = null;
        a.Tvid = tvid;
        a.Visitor = t.Mode == "login";
        TvSay($"TV {tvid}: {(a.Visitor ? "visited by" : "bound to")} account {a.Id}");
        return Reply(0, "成功");
    }

    JsonObject UnbindTv(Req r)
    {
        var a = Acc(r["userid"]);
        if (a == null) return Reply(1, "用户不存在");
        if (a.Tvid == null) return Reply(1, "未绑定电视");
        TvSay($"TV {a.Tvid}: unbound from account {a.Id}");
        a.Tvid = null;
        a.Visitor = false;
        return Reply(0, "成功");
    }

    static JsonObject Item(Series s) => new() { ["code"] = s.Code, ["thumbHD"] = s.Thumb, ["name"] = s.Name };

    JsonObject SeriesList(Req r, Func<Account, List<string>> list)
    {
        var a = Acc(r["userid"]);
        var o = a == null ? Reply(1, "用户不存在") : Reply(0, "成功");
        var items = a == null ? [] : list(a).Select(SeriesOf).Where(s => s != null).Select(s => (JsonNode)Item(s)).ToArray();
        o["pb"] = new JsonObject { ["dataList"] = new JsonArray(items) };
        return o;
    }

    JsonObject GetSeries(Req r)
    {
        var s = SeriesOf(r["seriesCode"]);
        var o = s == null ? Reply(1, "没有该剧集") : Reply(0, "成功");
        o["seriesCode"] = s?.Code ?? "";
        o["seriesName"] = s?.Name ?? "";
        o["tags"] = s?.Tags ?? "";
        o["introduction"] = s?.Intro ?? "";
        o["score"] = s?.Score ?? "";
        o["thumbHD"] = s?.Thumb ?? "";
        o["episodes"] = s?.Episodes ?? 0;
        return o;
    }

    JsonObject Recommend(Req r)
    {
        var s = SeriesOf(r["seriesCode"]);
        var tags = s?.Tags.Split('/') ?? [];
        var o = Reply(0, "成功");
        o["seriesList"] = new JsonArray(Catalogue.Where(x => x != s)
            .OrderByDescending(x => x.Tags.Split('/').Intersect(tags).Count()).Take(6).Select(x => (JsonNode)Item(x)).ToArray());
        return o;
    }

    JsonObject SeriesByName(Req r)
    {
        var s = FindByName(Catalogue, x => x.Name, r["name"]);
        var o = s == null ? Reply(1, "没有找到该影片") : Reply(0, "成功");
        o["data"] = s == null ? null : new JsonObject
        {
            ["code"] = s.Code, ["name"] = s.Name, ["episodes"] = s.Episodes, ["thumbHD"] = s.Thumb,
        };
        return o;
    }

    static JsonObject SongReply(Song s)
    {
        var o = Reply(0, "成功");
        o["musicName"] = s.Name;
        o["musicId"] = s.Id.ToString();
        o["musicSrc"] = $"http://{MediaCdn}/music/{s.Id}.mp3";
        return o;
    }

    JsonObject MusicQuery(Req r) =>
        FindByName(Songs, x => x.Name, r["musicName"]) is Song s ? SongReply(s) : Reply(1, "没有找到这首歌");

    JsonObject MusicNext(Req r)
    {
        int.TryParse(r["musicId"], out int id);
        int i = Array.FindIndex(Songs, x => x.Id == id);
        return SongReply(Songs[(i + 1) % Songs.Length]);
    }

    JsonObject LogOnly(string p, Req r)
    {
        Say($"{p}: " + string.Join(", ", r.Args.Where(kv => kv.Key != "").Select(kv => $"{kv.Key}={kv.Value}")));
        return Reply(0, "成功");
    }

    /// <summary>Exact name first, then the longest name that the query contains, then a name that contains the query.</summary>
    static T FindByName<T>(IEnumerable<T> xs, Func<T, string> name, string q) where T : class
    {
        q = (q ?? "").Trim();
        if (q == "") return null;
        return xs.FirstOrDefault(x => name(x) == q)
            ?? xs.Where(x => q.Contains(name(x))).OrderByDescending(x => name(x).Length).FirstOrDefault()
            ?? xs.FirstOrDefault(x => name(x).Contains(q));
    }
}
