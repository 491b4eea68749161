/*
 * Exercises start-up against the shared App fixture: boot, the device id, the version check,
 * stored login, offline start and forced logout. Each test restarts the app, then polls state with
 * Until and drives it with Run commands. Login tests first register and log in by phone. They then
 * restart with samePhone so that the next start finds the stored login. xUnit runs tests in the
 * "app" collection one at a time, so the process-wide environment variable and Console redirection
 * each test changes must be put back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A1-A6: start-up jobs.
[Collection("app")]
public class StartTests
{
    readonly App app;
    public StartTests(App app) { this.app = app; }

    /// <summary>
    /// GameObject.Find returns only active objects, and the activeInHierarchy check adds that no
    /// parent is hidden.
    /// </summary>
    static bool Open(string panel) { GameObject go = GameObject.Find("UIRoot/" + panel); return go != null && go.activeInHierarchy; }

    [Fact]
    public void BootReachesMainSceneWithMainPanel()
    {
        app.Start();
        Assert.True(app.Until(() => SceneManager.GetActiveScene().name == "MainScene" && Open("MainPanel")));
        Assert.NotNull(AppManager.Instance);
        Assert.Contains("\"channel\":\"default\"", File.ReadAllText(Path.Combine(app.Data, "AppInfo")));
    }

    [Fact]
    public void DeviceIdComesFromTheServer()
    {
        app.Start();
        // The instance must exist before deviceID is read. The id stays empty until the server
        // replies.
        Assert.True(app.Until(() => MainScnenDataManager._instace != null && MainScnenDataManager._instace.launchPanel.deviceID != ""));
        Assert.StartsWith("DEV", MainScnenDataManager._instace.launchPanel.deviceID);
    }

    [Fact]
    public void NewerVersionOpensUpdatePanel()
    {
        using (var newer = StandIn.Servers.Start(0, 0, 0, "V2.0"))
        {
            // The previous value is kept so that the finally block can restore it. Restoring null
            // removes the variable, so later tests reach the default server again.
            string redirect = Environment.GetEnvironmentVariable("GAME_REDIRECT");
            Environment.SetEnvironmentVariable("GAME_REDIRECT", "127.0.0.1:" + newer.HttpPort);
            try
            {
                app.Start();
                Assert.True(app.Until(() => Open("AppUpdatePanel")));
                Assert.True(AppManager.Instance.HasAppUpdate);
                Assert.True(newer.OverHttps("customer/checkVersion"));        // the update's link came over https
                app.Run("click AppUpdatePanel/updateBtn");
                Assert.True(app.Logged("[device] OpenURL " + AppManager.Instance.AppUrl));
                app.Run("click AppUpdatePanel/nextTimeBtn");
                Assert.False(Open("AppUpdatePanel"));
                Assert.True(AppManager.Instance.updateTipOnce);
            }
            finally { Environment.SetEnvironmentVariable("GAME_REDIRECT", redirect); }
        }
    }

    [Fact]
    public void SameVersionOpensNoUpdatePanel()
    {
        app.Start();
        // Waiting for the log line and then five more frames gives a late update panel time to
        // appear before its absence is asserted.
        Assert.True(app.Until(() => app.Logged("已是最新版本")));
        app.Run("frames 5");
        Assert.False(Open("AppUpdatePanel"));
        Assert.False(AppManager.Instance.HasAppUpdate);
    }

    [Fact]
    public void StoredPhoneLoginLogsInAgainAtTheNextStart()
    {
        app.Register("13600000001");
        app.Start();
        app.LoginByPhone("13600000001");
        Assert.True(MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess);

        // Restarting with samePhone keeps the stored login, so it must log in again without user
        // input.
        app.Start(samePhone: true);
        Assert.True(app.Until(() => MainScnenDataManager._instace != null && MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess));
        Assert.True(Open("MainPanel"));
        Assert.True(app.Until(() => MainScnenDataManager._instace.launchPanel.deviceID != ""));
        app.Run("frames 5");
        // Exactly one line may contain the login text; the device id reply must not cause a second
        // login.
        Assert.Single(app.Log, l => l.Contains("登录成功！"));     // one login: the device id reply sends none
    }

    [Fact]
    public void StoredLoginAnsweredOnceWhenThePictureDownloadFails()
    {
        app.Register("13600000004");
        app.Start();
        app.LoginByPhone("13600000004");
        app.Start(samePhone: true);                                            // the picture is on the phone
        Assert.True(app.Until(() => MainScnenDataManager._instace != null && !AccountManager.Instance.IsNullAccount));
        // Toggling the network makes the picture download fail, and the countdown log must then
        // appear exactly once.
        app.Run("network off", "wait 1", "network on");                       // its download fails
        Assert.Equal(1, app.Log.Count(l => l.Contains("休息倒计时开始")));
    }

    [Fact]
    public void OfflineStartLogsInOnceTheNetworkIsBack()
    {
        app.Register("13600000002");
        app.Start();
        app.LoginByPhone("13600000002");
        app.Start(samePhone: true, offline: true);
        // An offline start shows notNetTip and stays logged out until the network returns. The
        // wait for login then has the longer limit of 10.
        Assert.True(app.Until(() => AppManager.Instance != null && AppManager.Instance.notNetTip.activeSelf));
        Assert.False(MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess);
        app.Run("network on");
        Assert.True(app.Until(() => MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess, 10));
    }

    [Fact]
    public void LoginOnAnotherPhoneLogsThisOneOut()
    {
        app.Register("13600000003");
        app.Start();
        app.LoginByPhone("13600000003");
        // The wardrobe is opened and closed so that later checks can prove a closed wardrobe no
        // longer reacts.
        app.Run("tap MainScnenUIManager/clothesMeshRenderer", "key Escape");   // the wardrobe, opened and closed
        void LoginOnAnotherPhone()
        {
            // The SMS code comes from what the servers recorded. loginNew then forces a login from
            // a different mac, which must raise OtherLoginTip on this phone.
            app.Post("customer/sendSms", "{\"type\":3,\"phone\":\"13600000003\",\"product\":\"x\"}");
            app.Post("customer/loginNew", "{\"phone\":\"13600000003\",\"code\":\"" + app.Servers.LastSmsCode("13600000003") + "\",\"forceLogin\":\"true\",\"mac\":\"other-phone\",\"loginType\":\"phone\"}");
            Assert.True(app.Until(() => Open("OtherLoginTip"), 15));
        }
        LoginOnAnotherPhone();
        // Server output is captured only while the logout runs; the finally block restores the
        // real console.
        var served = new StringWriter(); var was = Console.Out;                // what the servers print
        Console.SetOut(served);
        try
        {
            app.Panel<OtherDeviceLoginManager>().ConfirmButton();               // the tip's button, seen before the reply's frame
            Assert.True(Open("LoadWaitPanel") && Open("MainPanel"));          // the wait panel stays up while the logout is sent
            Assert.True(app.Until(() => !MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess && AccountManager.Instance.IsNullAccount));
        }
        finally { Console.SetOut(was); }
        Assert.True(Open("MainPanel") && !Open("LoadWaitPanel"));
        Assert.Single(app.Log, l => l.Contains("退出成功"));        // closing the tip itself logs out no second time
        Assert.DoesNotContain("pageProp=clothesScnen", served.ToString());      // the closed wardrobe no longer answers "BackMainScene#"
        // A second forced login must show the tip again, because confirming it destroyed the first
        // one.
        app.LoginByPhone("13600000003", askForTv: true);
        LoginOnAnotherPhone();                                                  // the tip, destroyed by its confirm, is made anew
    }
}
