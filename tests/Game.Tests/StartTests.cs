using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A1-A6: start-up jobs.
[Collection("app")]
public class StartTests
{
    readonly App app;
    public StartTests(App app) { this.app = app; }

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
    public void OfflineShowsNoNetworkTip()
    {
        app.Start(offline: true);
        Assert.True(app.Until(() => AppManager.Instance != null && AppManager.Instance.notNetTip.activeSelf));
        Assert.True(app.Logged("显示没有网络的UI"));
    }

    [Fact]
    public void DeviceIdComesFromTheServer()
    {
        app.Start();
        Assert.True(app.Until(() => MainScnenDataManager._instace != null && MainScnenDataManager._instace.launchPanel.deviceID != ""));
        Assert.StartsWith("DEV", MainScnenDataManager._instace.launchPanel.deviceID);
    }

    [Fact]
    public void NewerVersionOpensUpdatePanel()
    {
        using (var newer = StandIn.Servers.Start(0, 0, 0, "V2.0"))
        {
            string redirect = Environment.GetEnvironmentVariable("GAME_REDIRECT");
            Environment.SetEnvironmentVariable("GAME_REDIRECT", "127.0.0.1:" + newer.HttpPort);
            try
            {
                app.Start();
                Assert.True(app.Until(() => Open("AppUpdatePanel")));
                Assert.True(AppManager.Instance.HasAppUpdate);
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
        Assert.True(app.Until(() => app.Logged("已是最新版本")));
        app.Run("frames 5");
        Assert.False(Open("AppUpdatePanel"));
        Assert.False(AppManager.Instance.HasAppUpdate);
    }
}
