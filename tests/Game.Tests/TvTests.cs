using UnityEngine;
using Xunit;
using ZXing;
using ZXing.Common;

// D1-D8: the TV link and the collections. Each test uses its own phone and TV.
[Collection("app")]
public class TvTests
{
    readonly App app;
    public TvTests(App app) { this.app = app; }

    TVInterfacManager Tv => app.Panel<TVInterfacManager>();
    bool LoggedIn => MainScnenDataManager._instace != null && MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess && UIManager.Instance.currTopLayer == 0;
    bool TvOnline => Tv != null && Tv.TVImage.sprite == Tv.TVSprites[1];

    /// <summary>The account was registered earlier (on another phone); this phone logs in with an SMS code
    /// through LoginPanel.</summary>
    void LogIn(string phone)
    {
        app.Register(phone);
        app.Start();
        app.LoginByPhone(phone, askForTv: true);
        Assert.True(app.Until(() => LoggedIn));
    }

    /// <summary>What the TV's QR code holds, as the phone's camera sees it (the code in the middle of a white frame).</summary>
    string Camera(string text)
    {
        string file = Path.Combine(app.Data ?? Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N") + ".png");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        var tex = new Texture2D(1280, 720);
        var pixels = Enumerable.Repeat(Color.white, 1280 * 720).ToArray();
        if (text != null)
        {
            BitMatrix m = new BarcodeWriterGeneric { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 400, Height = 400, Margin = 2 } }.Encode(text);
            for (int y = 0; y < m.Height; y++)
                for (int x = 0; x < m.Width; x++)
                    if (m[x, y]) pixels[(720 - 1 - (160 + y)) * 1280 + 440 + x] = Color.black;   // rows bottom first
        }
        tex.SetPixels(pixels);
        File.WriteAllBytes(file, tex.EncodeToPNG());
        Environment.SetEnvironmentVariable("GAME_CAMERA", file);
        return file;
    }

    /// <summary>Logs in and binds the TV by scanning the QR code it shows: the TV screen connects.</summary>
    void Bind(string phone, string tvid)
    {
        LogIn(phone);
        Camera(app.Servers.TvQr(tvid));
        app.Run("wait 1", "send MainScnenUIManager AndroidBackInfo openTV", "wait 2",
            "click TVInterface(Clone).SpeechBingRightaway", "click TVConnectingTip_NoBing(Clone).OpenScaneQRInterface");
        Assert.True(app.Until(() => TvOnline, 20));
    }

    [Fact]
    public void D3_ScanningTheQrCodeBindsTheTvAndConnects()
    {
        Bind("13900000003", "TV-D3");
        Assert.Equal("TV-D3", PlayerPrefs.GetString("userid"));
        Assert.Equal("room-TV-D3", PlayerPrefs.GetString("room"));
        Assert.Contains(app.Servers.TvLog, l => l == "TV TV-D3: bound to account " + AccountManager.Instance.CurAccountInfo.id);
        Assert.Contains(app.Servers.TvLog, l => l.StartsWith("TV TV-D3: bound to 小宝贝"));   // the binding message over the gateway
    }

    [Theory]
    [InlineData(null)]                       // no code in the picture
    [InlineData("hello, no parameters")]     // a code that is not a TV's
    public void D3_AnUnreadableQrCodeBindsNothing(string text)
    {
        LogIn(text == null ? "13900000013" : "13900000023");
        Camera(text);
        app.Run("send MainScnenUIManager AndroidBackInfo openTV", "wait 2",
            "click TVInterface(Clone).SpeechBingRightaway", "click TVConnectingTip_NoBing(Clone).OpenScaneQRInterface", "wait 4");
        Assert.NotNull(app.Panel<GetQRInfo>());
        Assert.False(app.Logged("connect/connectTV"));
        Assert.Equal(text != null, app.Logged("二维码信息错误"));
    }

    [Fact]
    public void D1_OpeningTheTvScreenConnectsThroughTheGateway()
    {
        Bind("13900000001", "TV-D1");
        app.Start(samePhone: true);                               // a later launch: the stored login, the bound TV
        Assert.True(app.Until(() => LoggedIn));
        app.Run("send MainScnenUIManager AndroidBackInfo openTV");
        Assert.True(app.Until(() => TvOnline, 20));
        Assert.True(app.Logged("已经加入房间"));
    }

    [Fact]
    public void D2_CartoonsPlayOnTheTv()
    {
        Bind("13900000002", "TV-D2");
        app.Run("send MainScnenUIManager AndroidBackInfo TVSceneRC#西游记01");
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D2 plays 西游记")));
        app.Run("wait 5", "send MainScnenUIManager AndroidBackInfo TVSceneRCTVSet#三个和尚#三");
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D2 plays 三个和尚 episode 3")));
        app.Run("wait 5", "send MainScnenUIManager AndroidBackInfo TVSceneRCTVSet#三个和尚#20");   // more episodes than it has
        Assert.True(app.Until(() => app.Servers.TvLog.Count(l => l == "TV TV-D2 plays 三个和尚") == 1));
        app.Run("wait 5", "send MainScnenUIManager AndroidBackInfo TVSceneRC#没有的片子");
        Assert.True(app.Until(() => app.Logged("没有该电视剧")));
    }

    [Fact]
    public void D4_ReconnectUnbindAndTheTvUnbinding()
    {
        Bind("13900000004", "TV-D4");
        app.Run("click TVInterface(Clone).TVButtonClick", "wait 2", "click TVInterface(Clone).TVButtonClick");   // off, then the reconnect tip
        Assert.False(TvOnline);
        app.Run("click TVConnectTip_HaveBing(Clone).OpenAutonConnectTip");
        Assert.True(app.Until(() => TvOnline && app.Find("TVConnectTip_HaveBing(Clone)") == null, 20));

        app.Servers.PushUnbinding("TV-D4");                                  // the TV unbinds itself
        Assert.True(app.Until(() => !TvOnline && AccountManager.Instance.CurAccountInfo.bundindTV == ""));
        app.Run("click TVInterface(Clone).TVButtonClick");
        Assert.NotNull(app.Find("TVConnectingTip_NoBing(Clone)"));

        Bind("13900000014", "TV-D14");                                       // the user unbinds
        app.Run("click TVInterface(Clone).TVButtonClick", "wait 2", "click TVInterface(Clone).TVButtonClick",
            "click TVConnectTip_HaveBing(Clone).DeleteBing");
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D14: unbound from account " + AccountManager.Instance.CurAccountInfo.id)));
        Assert.Null(app.Find("TVConnectTip_HaveBing(Clone)"));
    }

    [Fact]
    public void D8_TheVoiceGuideSlidesFollowSwipesAndKeys()
    {
        LogIn("13900000008");
        app.Run("send MainScnenUIManager AndroidBackInfo openTV", "wait 2");    // first time on the TV screen: the guide
        Assert.True(Tv.speechGuideFace.activeSelf);
        app.Run("click TVInterface(Clone).ViewGuideSecond", "swipe left");
        Assert.True(app.Logged("手指左滑"));
        // the placeholder guide sounds last no time, so each slide's sound ends at once and the guide runs on to the last slide
        Assert.True(app.Until(() => Tv.moveIndex == 3 && Tv.yellowdots[3].activeSelf && !Tv.yellowdots[0].activeSelf));
    }
}
