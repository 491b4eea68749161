using UnityEngine.SceneManagement;
using Xunit;

// A1-A6: start-up jobs.
[Collection("app")]
public class StartTests
{
    readonly App app;
    public StartTests(App app) { this.app = app; }

    [Fact]
    public void BootReachesMainSceneWithMainPanel()
    {
        app.Start();
        Assert.True(app.Until(() => SceneManager.GetActiveScene().name == "MainScene" && app.Panel<MainPanel>() != null));
        Assert.NotNull(AppManager.Instance);
        Assert.True(File.Exists(Path.Combine(app.Data, "AppInfo")));
    }
}
