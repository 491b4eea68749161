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
    [InlineData(null, "13900000013")]                       // no code in the picture
    [InlineData("hello, no parameters", "13900000023")]     // a code that is not a TV's
    [InlineData("a&b, no question mark", "13900000033")]
    [InlineData("http://epg.tv-gateway.example/tv/connect?userid=TV-D3&channel=ott", "13900000043")]   // fewer than four parameters
    public void D3_AnUnreadableQrCodeBindsNothing(string text, string phone)
    {
        LogIn(phone);
        Camera(text);
        app.Run("send MainScnenUIManager AndroidBackInfo openTV", "wait 2",
            "click TVInterface(Clone).SpeechBingRightaway", "click TVConnectingTip_NoBing(Clone).OpenScaneQRInterface", "wait 4");
        Assert.NotNull(app.Panel<GetQRInfo>());
        var view = app.Panel<GetQRInfo>().GetComponent<RectTransform>().sizeDelta;
        Assert.Equal(720f / 1280f, view.y / view.x, 3);                // the camera's 16:9, known from its first frame
        Assert.False(app.Logged("connect/connectTV"));
        Assert.Equal(text != null, app.Logged("二维码信息错误"));
        Assert.Equal("", PlayerPrefs.GetString("platformAddress"));   // nothing kept from it
        lock (app.Log) Assert.Equal(text != null, app.Log.Count(l => l.StartsWith("二维码信息是")) > 1);   // and the scan goes on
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
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D14: unbound by account " + AccountManager.Instance.CurAccountInfo.id)));   // the TV is told too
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
        app.Run("key Escape", "frames 2");                         // the back key leaves the TV screen
        Assert.Null(Tv);
    }

    const string Second = "TVInterface(Clone)/interfacePos/";
    int Offline() { lock (app.Log) return app.Log.Count(l => l == "对方不在线"); }
    static T[] All<T>() => UnityEngine.StandIn.Host.Roots().SelectMany(g => g.GetComponentsInChildren<T>()).ToArray();

    [Fact]
    public void D5_RecentlyWatchedListsWhatTheTvPlayedAndOpensItsDetail()
    {
        Bind("13900000005", "TV-D05");                                       // the TV screen was made anew after the scan
        app.Run("click TVInterface(Clone).BornInterfaca RecentlyLook", "wait 2");
        Assert.True(app.Panel<RecentlyLookManager>().noRecodeText.activeSelf);   // nothing watched yet
        app.Run("click " + Second + "RecentlyLook(Clone).Back", "send MainScnenUIManager AndroidBackInfo TVSceneRC#西游记01");
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D05 plays 西游记")));
        app.Run("click TVInterface(Clone).BornInterfaca RecentlyLook", "wait 2");
        var tiles = All<RecentlyPictureManager>();
        Assert.Equal(12, tiles.Length);                                     // one entry, padded
        Assert.False(app.Panel<RecentlyLookManager>().noRecodeText.activeSelf);
        Assert.Equal(("S1001", "西游记", 64), (tiles[0].code, tiles[0].pictureName.text, tiles[0].pictureRawImage.texture.width));   // its image from the CDN
        app.Run("click " + Second + "RecentlyLook(Clone)/picturePos/RecentlyPicture(Clone).LoadTVSeries x", "wait 2");
        Assert.Single(All<RecentlyLookManagerSingle>());   // one detail screen, from the live TV screen only
        Assert.Equal("西游记", app.Panel<RecentlyLookManagerSingle>().TVName.text);
    }

    [Fact]
    public void D6_FavouritesListAndDeleteMode()
    {
        Bind("13900000006", "TV-D6");
        app.Run("click TVInterface(Clone).BornInterfaca Collectionfolder", "wait 2");
        Assert.True(app.Panel<CollectionFolderManager>().noContent.activeSelf);   // nothing collected yet
        app.Servers.AddFavorite("TV-D6", "S1002");                             // "collect" on the TV
        app.Servers.AddFavorite("TV-D6", "S1006");
        app.Run("click " + Second + "Collectionfolder(Clone).Back", "click TVInterface(Clone).BornInterfaca Collectionfolder", "wait 2");
        var folder = app.Panel<CollectionFolderManager>();
        Assert.Equal(new[] { "恐龙乐园", "学跳舞" }, All<PictureCollectManager>().Take(2).Select(p => p.pictureName.text));
        string tile = Second + "Collectionfolder(Clone)/picturePos/Picture(Clone)";
        app.Run("click " + Second + "Collectionfolder(Clone).ClickDeleteImage", "click " + tile + ".ViewDeleteButton x");
        Assert.Same(folder.delteSprites[1], folder.delteImage.sprite);          // delete mode: a tap marks the tile
        Assert.True(app.Find(tile + "/deleteImage").activeSelf);
        Assert.Null(app.Panel<RecentlyLookManagerSingle>());
        app.Run("click " + Second + "Collectionfolder(Clone).ClickDeleteImage", "frames 2");   // "deleMyself#"
        Assert.Equal(new[] { "学跳舞", "" }, All<PictureCollectManager>().Take(2).Select(p => p.pictureName.text));
        var ui = MainScnenDataManager._instace.mainScnenUIManager;
        Assert.False(ui.canDeletePicture);
        Assert.Equal(1, ui.deletePictureIndexs.Count(c => c == '#'));         // only the marked tile is listed
        app.Run("click " + Second + "Collectionfolder(Clone).Back", "frames 2");
        var handlers = (Delegate)typeof(MainScnenUIManager).GetField("CallActionEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ui);
        Assert.DoesNotContain(handlers.GetInvocationList(), d => d.Target is PictureCollectManager);   // the closed folder's tiles stop listening
    }

    [Fact]
    public void D7_SeriesDetailShowsTheSeriesAndPlaysItOnTheTv()
    {
        Bind("13900000007", "TV-D7");
        app.Run("send MainScnenUIManager AndroidBackInfo TVSceneRCTVSet#西游记#三", "wait 5");   // an episode asked for by voice before
        app.Servers.AddFavorite("TV-D7", "S1003");
        app.Run("click TVInterface(Clone).BornInterfaca Collectionfolder", "wait 2",
            "click " + Second + "Collectionfolder(Clone)/picturePos/Picture(Clone).ViewDeleteButton x", "wait 2");
        var detail = app.Panel<RecentlyLookManagerSingle>();
        Assert.False(app.Logged("NullReferenceException"));                   // the folder's OnDestroy cleared its tiles
        Assert.Equal(("三个和尚", "类型：寓言/传统", "8.1", 64), (detail.TVName.text, detail.type.text, detail.socre.text, detail.picture.texture.width));
        Assert.Same(detail.happyFaceSprites[4], detail.happyFaceImages[4].sprite);
        Assert.Equal(6, All<RecentlyPictureManager>().Count(p => p.code != ""));   // the recommendations
        app.Run("click " + Second + "RecentlyLookSingle(Clone).LookTV");
        Assert.True(app.Until(() => app.Servers.TvLog.Contains("TV TV-D7 plays 三个和尚")));   // from its start
        int offline = Offline();
        app.Servers.SetTvPower("TV-D7", false);                                // a TV that is off plays nothing
        app.Run("wait 5", "click " + Second + "RecentlyLookSingle(Clone).LookTV", "wait 2");
        Assert.Equal(offline + 1, Offline());
        Assert.Equal(2, app.Servers.TvLog.Count(l => l.StartsWith("TV TV-D7 plays")));
        app.Run("click " + Second + "RecentlyLookSingle(Clone).Back", "wait 2");   // back to the list it came from
        Assert.NotNull(app.Panel<CollectionFolderManager>());
    }
}
