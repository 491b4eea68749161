using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The app as the tests drive it: the server stand-in in-process, the player's scenes, the engine
/// loop, and a fresh phone (data folder) unless a test restarts the same one.
/// </summary>
public sealed class App : IDisposable
{
    public readonly StandIn.Servers Servers;
    public readonly List<string> Log = new List<string>();
    public string Data { get; private set; }
    readonly List<string> folders = new List<string>();

    public App()
    {
        // The TV gateway listens on the port the code names; another run holding it leaves this
        // one without a gateway (only the TV jobs need it).
        try { Servers = StandIn.Servers.Start(0, 2014, 0); }
        catch (System.Net.Sockets.SocketException) { Servers = StandIn.Servers.Start(0, 0, 0); }
        Environment.SetEnvironmentVariable("GAME_REDIRECT", "127.0.0.1:" + Servers.HttpPort);
        Host.Log = line => { lock (Log) Log.Add(line); };
        Player.LoadScenes();
    }

    /// <summary>Starts the app as a new process would: script statics at their initial values.</summary>
    public void Start(bool samePhone = false, bool offline = false)
    {
        if (!samePhone || Data == null)
        {
            Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            folders.Add(Data);
            Environment.SetEnvironmentVariable("GAME_DATA", Data);
        }
        Environment.SetEnvironmentVariable("GAME_OFFLINE", offline ? "1" : null);
        Host.Shutdown();
        ResetStatics();
        lock (Log) Log.Clear();
        Host.Boot(Player.FirstScene);
    }

    static Dictionary<FieldInfo, object> initial;

    /// <summary>The scripts' static fields back at the values a new process gives them (an empty
    /// collection is made anew).</summary>
    static void ResetStatics()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(AppManager).Assembly.GetTypes())
                if (!t.ContainsGenericParameters)
                    foreach (FieldInfo f in t.GetFields(flags))
                        if (!f.IsLiteral && !f.IsInitOnly) initial[f] = f.GetValue(null);
        }
        foreach (var pair in initial)
            pair.Key.SetValue(null, pair.Value is System.Collections.ICollection c && c.Count == 0 ? Activator.CreateInstance(c.GetType()) : pair.Value);
    }

    /// <summary>A call to the servers from outside the app (another phone, the web).</summary>
    public string Post(string path, string json)
    {
        using var http = new System.Net.Http.HttpClient();
        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, "http://127.0.0.1:" + Servers.HttpPort + "/common-admin/" + path)
        { Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json") };
        request.Headers.Host = "api.service.example:6300";
        return http.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>An account registered from another phone.</summary>
    public void Register(string phone, string password = "abcd1234")
    {
        Post("customer/sendSms", $"{{\"type\":1,\"phone\":\"{phone}\",\"product\":\"x\"}}");
        Assert.Contains("注册成功", Post("customer/register", $"{{\"phone\":\"{phone}\",\"password\":\"{password}\",\"verifyCode\":\"{Servers.LastSmsCode(phone)}\",\"mac\":\"another-phone\",\"carrier\":\"x\"}}"));
    }

    public bool Shown(string path) => Find(path) is UnityEngine.GameObject g && g.activeInHierarchy;

    /// <summary>Starts the app up to the main panel with its device id; the first-launch tutorial is
    /// closed with its own button unless asked for.</summary>
    public void Boot(bool samePhone = false, bool tutorial = false)
    {
        Start(samePhone);
        Assert.True(Until(() => Shown("MainPanel") && MainScnenDataManager._instace.launchPanel.deviceID != ""));
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide && !tutorial) Run("frames 5", "click MainScnenUIManager.CloseSpeechGuide");
    }

    /// <summary>User centre, settings while logged out (or, when asked, the TV: "openTV"): the login
    /// face, then its login button.</summary>
    public void OpenLogin(bool askForTv = false)
    {
        Until(() => Shown("MainPanel"));
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide) Run("frames 5", "click MainScnenUIManager.CloseSpeechGuide");
        if (askForTv) Run("send MainScnenUIManager AndroidBackInfo openTV");
        else Run("click MainPanel/centerBtn", "click UserInfoPanel/settingBtn");
        Run("click MainScnenUIManager/loginFace/loginBtn");
        Assert.True(Shown("LoginPanel"));
    }

    /// <summary>Logs in on the login screen with the phone and the SMS code the server sends.</summary>
    public void LoginByPhone(string phone, bool askForTv = false)
    {
        OpenLogin(askForTv);
        Run("click LoginPanel.ViewVerficaitonLoginFace", "type LoginPanel/verficationLoginFace/mobileInputField " + phone, "click LoginPanel.OnClickGetVerifyCodeBtn", "frames 2");
        Run("type LoginPanel/verficationLoginFace/passwordInputField " + Servers.LastSmsCode(phone), "click LoginPanel/verficationLoginFace/loginBtn");
        Assert.True(Until(() => MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess && !Shown("LoginPanel")));
    }

    public void Run(params string[] commands) { foreach (string c in commands) Player.Run(c); }

    public bool Until(Func<bool> condition, float seconds = 30f) { return Host.RunUntil(condition, seconds); }

    public bool Logged(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }

    public UnityEngine.GameObject Find(string path) { return Host.Find(path); }

    public T Panel<T>() where T : UnityEngine.Component { return UnityEngine.Object.FindObjectOfType<T>(); }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        Servers.Dispose();
        foreach (string folder in folders) if (Directory.Exists(folder)) Directory.Delete(folder, true);
        if (Environment.GetEnvironmentVariable("GAME_TEST_LOG") is string f) File.WriteAllLines(f, Log);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<App> { }
