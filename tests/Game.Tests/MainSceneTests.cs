using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;
using Xunit;

// C1-C14, A7, A8: the main scene, driven as the phone's speech recognition, a finger and the keys do.
[Collection("app")]
public class MainSceneTests
{
    /// <summary>
    /// The App instance that xUnit hands to every class in the "app" collection; servers, log and
    /// data folders live in it across tests.
    /// </summary>
    readonly App app;
    public MainSceneTests(App app) { this.app = app; }

    /// <summary>
    /// Prefix for messages in the speech layer's form. The text after it is "keyword", or
    /// "keyword#argument#…", for example "story#name#url".
    /// </summary>
    const string Send = "send MainScnenUIManager AndroidBackInfo ";
    /// <summary>
    /// Read through _instace on each use, so after a Boot has rebuilt the scene these point at the
    /// new objects, not the ones from an earlier boot.
    /// </summary>
    static MainScnenUIManager Ui { get { return MainScnenDataManager._instace.mainScnenUIManager; } }
    static SoundItem Sound { get { return MainScnenDataManager._instace.soundItem; } }
    /// <summary>
    /// Name of the clip the bear's animation is playing right now.
    /// </summary>
    static string Clip { get { return Object.FindObjectOfType<XiongGuoActionControl>().xiongguoAnimation.playing; } }
    /// <summary>
    /// Drops the "xiongguoAnimationClips" prefix by length and parses the rest, for example
    /// "xiongguoAnimationClips8" gives 8. A name without a number after the prefix makes int.Parse
    /// throw, which fails the test.
    /// </summary>
    static int ClipIndex { get { return int.Parse(Clip.Substring("xiongguoAnimationClips".Length)); } }

    /// <summary>What the stand-in servers print (they report what they received on the console).</summary>
    static string Served(Action run)
    {
        // Keeps the current console writer so it can be restored. Everything the servers print
        // while run executes collects in sw.
        var was = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        // The finally puts the console back even when an assertion inside run throws. The
        // exception still fails the test, and later output is not swallowed by the writer.
        try { run(); Host.Frame(); } finally { Console.SetOut(was); }   // a frame waits for the uploads in flight
        // The whole captured text comes back as one string, so callers check it with substring
        // Contains.
        return sw.ToString();
    }

    /// <summary>
    /// Registers from "another phone" first, then logs in through the app's own screens. The
    /// servers serve the whole collection, so each caller uses its own number.
    /// </summary>
    void Login(string phone)
    {
        app.Register(phone);
        app.LoginByPhone(phone);
    }

    [Fact]
    public void C1_StoryDownloadsPlaysAndAsksForTheNext()
    {
        // Fresh phone: no stored name, outfit or login.
        app.Boot();
        app.Run(Send + "StoryNext#{}");                                   // no story yet: ignored
        Assert.False(app.Logged("即将为您播放的故事是"));
        // Story message: title, then the URL to download.
        app.Run(Send + "story#三个和尚#http://story.example/a.mp3?appid=1");
        Assert.True(app.Until(() => Sound.audioSource.isPlaying, 10));
        // The downloaded audio lands as sound.mp3 in this run's data folder.
        Assert.True(File.Exists(Path.Combine(app.Data, "sound.mp3")));
        Assert.Equal(InterfaceState.Story_Interface, Ui.interfaceState);
        // The title is shown inside 《》.
        Assert.Equal("《三个和尚》", app.Find("StoryInterface(Clone)").GetComponent<MusicInterfaceManager>().musicName.text);
        Assert.True(app.Logged("OutSoundHC(\"即将为您播放的故事是：三个和尚\")"));
        Assert.True(app.Until(() => app.Logged("OutTextUnderstander"), 12));   // 12 s clip played from 3 s
        // StoryNext carries the server's JSON. The name and playUrl of the result entry become the
        // next story.
        app.Run(Send + "StoryNext#{\"data\":{\"result\":[{\"name\":\"小马过河\",\"playUrl\":\"http://story.example/b.mp3?x=2\"}]}}");
        Assert.True(app.Until(() => Sound.audioSource.isPlaying, 10));
        Assert.Equal("《小马过河》", app.Find("StoryInterface(Clone)").GetComponent<MusicInterfaceManager>().musicName.text);
        app.Run(Send + "story#小蝌蚪找妈妈#http://story.example/c.mp3", "frames 2");   // another story replaces the screen
        // Children are searched with inactive ones included, so a hidden old story screen would
        // also count against Single.
        Assert.Single(Host.Roots().SelectMany(g => g.GetComponentsInChildren<MusicInterfaceManager>(true)));
    }

    [Fact]
    public void C2_MusicPlaysDancesAndTheScreenControlsIt()
    {
        app.Boot();
        // musicX takes only a song name. The song list decides the index and the next songs.
        app.Run(Send + "musicX#蜗牛和黄鹂鸟");
        Assert.True(app.Until(() => Sound.audioSource.isPlaying, 10));
        var music = app.Find("MusicInterface(Clone)").GetComponent<MusicInterfaceManager>();
        Assert.Equal("《蜗牛和黄鹂鸟》", music.musicName.text);
        // Total time shown as mm:ss for the 12 s clip.
        Assert.Equal("00:12", music.musicTotalTime.text);
        Assert.Equal(1, Sound.SoundIndex);
        Assert.InRange(ClipIndex, 14, 25);                                 // dancing
        // The first SetLoopModel turns looping on and swaps the mode button to sprite 1.
        app.Run("click MusicInterface(Clone).SetLoopModel");
        Assert.True(Sound.audioSource.loop);
        Assert.Same(music.buttonSprits[1], music.buttonImages[0].sprite);
        // A second SetLoopModel turns looping off again, so the song can end and advance at the
        // later check. PlayingMusic then pauses.
        app.Run("click MusicInterface(Clone).SetLoopModel", "click MusicInterface(Clone).PlayingMusic");
        Assert.False(Sound.audioSource.isPlaying);
        Assert.Equal(0f, Time.timeScale);                                  // the bear stops with the song
        app.Run("wait 2", "click MusicInterface(Clone).PlayingMusic");
        Assert.True(Sound.audioSource.isPlaying);
        app.Run("click MusicInterface(Clone).CloseSound", "slide MusicInterface(Clone)/soundSlider 75", "click MusicInterface(Clone).openSound");
        Assert.InRange(Sound.audioSource.time, 8.9f, 9.2f);                // 75% of 12 s
        Assert.True(app.Until(() => Sound.SoundIndex == 2 && Sound.audioSource.isPlaying, 15));   // the end: the next song
        Assert.Equal("《小星星》", music.musicName.text);
        // PlayNextMusic moves the index on by one, from 2 to 3.
        app.Run("click MusicInterface(Clone).PlayNextMusic");
        Assert.True(app.Until(() => Sound.SoundIndex == 3 && Sound.audioSource.isPlaying, 15));
        // Escape leaves the music screen, back to the bear, and stops the sound.
        app.Run("key Escape");
        Assert.Equal(InterfaceState.XiongGuo_Interface, Ui.interfaceState);
        Assert.False(Sound.audioSource.isPlaying);
    }

    [Fact]
    public void C3_SpeechStatesMoveTheBearPerScreen()
    {
        app.Boot();
        app.Run(Send + "thinking");
        // On the bear screen, "thinking" plays clip 8 and "speech" picks one of clips 10–13.
        Assert.Equal(8, ClipIndex);
        app.Run(Send + "speech");
        Assert.InRange(ClipIndex, 10, 13);
        app.Run(Send + "speechFinish");
        Assert.InRange(ClipIndex, 0, 2);
        // Two frames let the story screen come up before the speech states arrive. There, "speech"
        // plays clip 33.
        app.Run(Send + "story#三个和尚#http://story.example/a.mp3", "frames 2");
        app.Run(Send + "speech");
        Assert.Equal(33, ClipIndex);
        app.Run(Send + "thinking");                                        // no thinking on the story screen
        Assert.Equal(33, ClipIndex);
        app.Run(Send + "speechFinish");
        Assert.InRange(ClipIndex, 31, 35);
    }

    [Fact]
    public void C4_NameIsKeptAndGreetsNextLaunch()
    {
        app.Boot();
        // Without a stored name the greeting opens with "小朋友，".
        Assert.True(app.Logged("SoundHC(\"小朋友，"));
        app.Run(Send + "askName");
        Assert.True(app.Logged("你还没有设置你的名字"));
        app.Run(Send + "name#小明", Send + "askName");
        Assert.True(app.Logged("SoundHC(\"当然知道，你的名字是小明\")"));
        // Same data folder, statics reset: the name is read back from the phone's storage, not
        // from memory.
        app.Boot(samePhone: true);
        Assert.True(app.Logged("SoundHC(\"小明，"));
    }

    [Fact]
    public void C5_ChatbotAnswersAreSpoken()
    {
        app.Boot();
        // openQA sends the question to the chatbot. Three frames let the answer come back and be
        // spoken.
        app.Run(Send + "openQA#1加2等于几", "frames 3");
        Assert.True(app.Logged("SoundHC(\"1加2等于3\")"));
        app.Run(Send + "NotAnswer#你好", "frames 3");
        Assert.True(app.Logged("[native] currentActivity.SoundHC(\"你好"));
        // Counts the spoken lines so far, so the next step can show that nothing new was said.
        int spoken = app.Log.Count(l => l.Contains("SoundHC("));
        app.Run(Send + "openQA#", "frames 3");                             // empty question: code 40002, nothing said
        Assert.Equal(spoken, app.Log.Count(l => l.Contains("SoundHC(")));
    }

    [Fact]
    public void C6_OtherCommands()
    {
        app.Boot();
        app.Run("click MainScnenUIManager.PointDown_Speech", "wait 1", "click MainScnenUIManager.ShutUpButtonUP");   // a short press
        Assert.False(app.Logged("触发长按"));
        // A 1 s press did not count as long and a 2.5 s press does.
        app.Run("click MainScnenUIManager.PointDown_Speech", "wait 2.5", "click MainScnenUIManager.ShutUpButtonUP");
        Assert.True(app.Logged("触发长按"));
        string served = Served(() =>
        {
            // Two speechCount messages here account for the num=2 interaction log below.
            app.Run(Send + "speechCount", Send + "speechCount", Send + "closeSpeech");
            // closeSpeech plays the first close-button clip.
            Assert.Same(Sound.closeButton[0], Sound.closeButtonAudioSource.clip);
            app.Run(Send + "musicX#小星星", Send + "changeClothesScene");  // not from the music screen
            Assert.Equal(InterfaceState.Music_Interface, Ui.interfaceState);
            // Back on the bear screen the same command does open the clothes screen.
            app.Run("key Escape", Send + "changeClothesScene");
            Assert.Equal(InterfaceState.Clothes_Interface, Ui.interfaceState);
            Assert.NotNull(app.Find("ClothesInterface(Clone)"));
            app.Run("key Escape", "key Escape", "key Escape");
        });
        Assert.Contains("buttonType=longStopSpeech", served);
        Assert.Contains("log/addInteractLog: num=2", served);
    }

    [Fact]
    public void C7_EscapeTwiceWithinTwoSecondsQuits()
    {
        app.Boot();
        app.Run("key Escape");
        // The first Escape on the bear screen only shows the quit tip.
        Assert.True(Ui.quitAppTip.activeSelf);
        app.Run("wait 2.5", "key Escape");                                  // too late: only a new tip
        Assert.False(Host.QuitRequested);
        Assert.True(Ui.quitAppTip.activeSelf);
        // An Escape one second after the fresh tip quits. The interaction log sent on the way out
        // has count 0, since this run counted no speech.
        string served = Served(() => app.Run("wait 1", "key Escape", "frames 2"));
        Assert.True(Host.QuitRequested);
        Assert.Contains("log/addInteractLog: num=0", served);
    }

    [Fact]
    public void C8_TapsOnBearClothesAndTV()
    {
        app.Boot();
        app.Run("swipe right", "frames 100");                              // the camera 16.7 to the left: the bear walks to it
        // After the swipe and 100 frames, the bear stands within 0.2 of the camera's x.
        Assert.InRange(Ui.xiongGuoPos.position.x - Ui.camerPos.position.x, -0.2f, 0.2f);
        app.Run("tap XiongGuo/XiongGuoActionControl/xiongGuoBody");
        Assert.True(app.Logged("点击到熊果的身体"));
        // A tap on the body plays one of the bear's click sounds.
        Assert.Contains(Sound.soundButtonAudioSource.clip, Sound.clickXiongGuoActionSounds);
        app.Run("tap MainScnenUIManager/TVMeshRenderer");                  // logged out: the login face
        Assert.True(Ui.loginFace.activeSelf);
        // Opening the login face plays close-button clip 8.
        Assert.Same(Sound.closeButton[8], Sound.closeButtonAudioSource.clip);
        int taps = app.Log.Count(l => l.Contains("点击到熊果的身体"));
        app.Run("tap XiongGuo/XiongGuoActionControl/xiongGuoBody");        // the login face is over the bear
        Assert.Equal(taps + 1, app.Log.Count(l => l.Contains("点击到熊果的身体")));
        // The tap on the bear did not change the screen.
        Assert.Equal(InterfaceState.XiongGuo_Interface, Ui.interfaceState);
        app.Run("click MainScnenUIManager/loginFace/closeBtn", "wait 2.5", "tap MainScnenUIManager/clothesMeshRenderer");
        Assert.Equal(InterfaceState.Clothes_Interface, Ui.interfaceState);
        // The clothes screen plays bear clip 42.
        Assert.Equal(42, ClipIndex);
    }

    [Fact]
    public void C9_IdleBearRestsAfterThirtySeconds()
    {
        app.Boot();
        app.Run(Send + "thinking", "wait 31");                              // speaking holds the timer
        Assert.Equal(8, ClipIndex);
        app.Run(Send + "speechFinish", "wait 31");
        // After speechFinish and 31 idle seconds the bear plays one of the rest clips, 27–30.
        Assert.InRange(ClipIndex, 27, 30);
    }

    [Fact]
    public void C10_FirstLaunchTutorial()
    {
        app.Boot(tutorial: true);
        // Tutorial run: the guide and the first mask are up, and the help button is off.
        Assert.True(Ui.isEnterGuide && Ui.speechGuide_MainScene.activeSelf && Ui.maskOne.activeSelf);
        Assert.False(app.Panel<MainPanel>().helpBtn.enabled);
        app.Run("tap XiongGuo/XiongGuoActionControl/xiongGuoBody");        // no taps during the tutorial
        Assert.False(app.Logged("点击到熊果的身体"));
        // After the first face, opening the guide speaks an example question.
        app.Run(Send + "speechGuide_MainScene_FirstFace", "wait 1.1", "click MainScnenUIManager.OpenSpeechGuide", "wait 1.1");
        Assert.True(app.Logged("SoundHC(\"例如你可以问我"));
        // Closing the speech guide leads to the second face, with close-button clip 15.
        app.Run(Send + "CloseSpeech_Guide", "wait 2.2");
        Assert.True(Ui.speechGuide_MainScene_SecondFace.activeSelf);
        Assert.Same(Sound.closeButton[15], Sound.closeButtonAudioSource.clip);
        // Music guide, a song, then Escape: the third face.
        app.Run("click MainScnenUIManager.PlayMusicGuide 0", Send + "musicX#蜗牛和黄鹂鸟", "wait 8", "key Escape", "wait 3");
        Assert.True(Ui.speechGuide_MainScene_ThreeFace.activeSelf);
        // Story guide, a story, then Escape: the hand and the second mask.
        app.Run("click MainScnenUIManager.PlayStoryGuide 0", Send + "story#三个和尚#http://story.example/a.mp3", "wait 4", "key Escape", "wait 2");
        Assert.True(Ui.speechGuideHand.activeSelf && Ui.maskTwo.activeSelf);
        // ShutUp followed by a long speech press ends the tutorial and reports it to the native
        // side with EnterGuidanceScenen(False, 0).
        app.Run("click MainScnenUIManager.ShutUp", "click MainScnenUIManager.StartSpeech_Long");
        Assert.False(Ui.isEnterGuide);
        Assert.True(app.Logged("EnterGuidanceScenen(False, 0)"));
        // Tutorial allowed again on the same phone, yet it stays closed: its end was stored.
        app.Boot(samePhone: true, tutorial: true);
        Assert.False(Ui.isFirstEnterAPP || Ui.speechGuide_MainScene.activeSelf);
    }

    [Fact]
    public void C11_GuideVideoDownloadsThenPlays()
    {
        app.Boot();
        // Help opens the guide-video screen.
        app.Run("wait 1.5", "click MainPanel/helpBtn");
        Assert.Equal(InterfaceState.Help_Interface, Ui.interfaceState);
        // The first play downloads into Video/speech.mp4 under the data folder, then hands the
        // file to the device once.
        app.Run("click GuideVideoInterface(Clone).PlayVideo speech", "frames 3");
        Assert.True(File.Exists(Path.Combine(app.Data, "Video", "speech.mp4")));
        Assert.Equal(1, app.Log.Count(l => l.Contains("[device] plays the movie")));
        app.Run("click GuideVideoInterface(Clone).PlayVideo speech");      // within 1.5 s: ignored
        Assert.Equal(1, app.Log.Count(l => l.Contains("[device] plays the movie")));
        // After 2 s a second play is accepted.
        app.Run("wait 2", "click GuideVideoInterface(Clone).PlayVideo speech");
        Assert.Equal(2, app.Log.Count(l => l.Contains("[device] plays the movie")));
        // Closing the guide returns to the bear with the help button enabled.
        app.Run("click GuideVideoInterface(Clone).CloseClick");
        Assert.Equal(InterfaceState.XiongGuo_Interface, Ui.interfaceState);
        Assert.True(app.Panel<MainPanel>().helpBtn.enabled);
    }

    [Fact]
    public void C12_StatisticsReachTheServer()
    {
        app.Boot();
        string served = Served(() =>
        {
            app.Run("click MainScnenUIManager.StartSpeech_Long", Send + "speechCount", "frames 2");
            // Losing focus is sent to every object. Together with the single speechCount it gives
            // the num=1 interaction log.
            Host.Broadcast("OnApplicationFocus", false);
            app.Run(Send + "story#三个和尚#http://story.example/a.mp3", "frames 3");
        });
        // Logged out: the user id is empty and the device id (starting "DEV") stands in.
        Assert.Contains("log/addButtonLog: buttonType=openSpeech, userid=, deviceid=DEV", served);
        Assert.Contains("log/addInteractLog: num=1", served);
        // The page visit reports the device id as userProp and the story screen as pageProp.
        Assert.Contains("access/add: userid=, userProp=DEV", served);
        Assert.Contains("pageProp=storyScnen", served);
    }

    [Fact]
    public void C13_BackgroundAndCanvasFollowTheScreen()
    {
        app.Boot();
        var canvas = Ui.GetComponent<Canvas>();
        // On the music screen the 3D background hides, the small image shows texture 1, and the
        // canvas renders through the camera.
        app.Run(Send + "musicX#小星星");
        Assert.False(Ui.BGMaterials[0].gameObject.activeSelf);
        Assert.True(Ui.smallBGImage.gameObject.activeSelf);
        Assert.Same(Ui.bgTextures[1], Ui.smallBGImage.sprite);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        // Escape restores the 3D background and the overlay canvas.
        app.Run("key Escape");
        Assert.True(Ui.BGMaterials[0].gameObject.activeSelf);
        Assert.False(Ui.smallBGImage.gameObject.activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        Assert.Equal(UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, Ui.GetComponent<UnityEngine.UI.CanvasScaler>().screenMatchMode);
        app.Run("wait 2.5", "tap MainScnenUIManager/TVMeshRenderer");      // logged out: no TV screen, no change
        Assert.False(Ui.TVSplashImage.activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
    }

    [Fact]
    public void C14_ClothesKeptOnThePhoneThenOnTheProfile()
    {
        app.Boot();
        var bear = Object.FindObjectOfType<XiongGuoActionControl>();
        // Logged out, the chosen outfit index is kept in PlayerPrefs as text.
        app.Run("tap MainScnenUIManager/clothesMeshRenderer", "click ClothesInterface(Clone).ChangeClothes 2");
        Assert.Equal("2", PlayerPrefs.GetString("clothesIndex"));
        Assert.Same(bear.xiongGuoClothesTexture[2], bear.xiongGuoBody.material.mainTexture);
        // The phone's outfit survives a restart.
        app.Boot(samePhone: true);
        bear = Object.FindObjectOfType<XiongGuoActionControl>();
        Assert.Same(bear.xiongGuoClothesTexture[2], bear.xiongGuoBody.material.mainTexture);
        Login("13800138014");                                                   // the first login takes the phone's outfit
        Assert.True(app.Until(() => AccountManager.Instance.CurAccountInfo.userInfo.body == 2));
        // Logged in, a change goes to the profile's body, and the phone's stored "2" is left as it
        // was.
        app.Run("tap MainScnenUIManager/clothesMeshRenderer", "click ClothesInterface(Clone).ChangeClothes 3", "frames 3");
        Assert.Equal(3, AccountManager.Instance.CurAccountInfo.userInfo.body);
        Assert.Equal("2", PlayerPrefs.GetString("clothesIndex"));
        string served = Served(() => app.Run("click ClothesInterface(Clone).ChangeClothes 3", "frames 3"));   // worn already
        // No profile update is sent for the outfit already worn.
        Assert.DoesNotContain("addOrUpdate", served);
        app.Boot(samePhone: true);                                              // the stored login brings the profile's clothes
        // The stored login completes by itself. Three frames let the profile outfit (3) replace
        // the phone's (2).
        Assert.True(app.Until(() => Ui.isLoginSuccess, 10));
        app.Run("frames 3");
        bear = Object.FindObjectOfType<XiongGuoActionControl>();
        Assert.Same(bear.xiongGuoClothesTexture[3], bear.xiongGuoBody.material.mainTexture);
    }

    [Fact]
    public void A7_PlayTimeLimitRestsThenComesBack()
    {
        app.Boot();
        // 3590 s of play keeps the main scene, and within 20 s more it switches to the rest scene.
        app.Run("wait 3590");
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.True(app.Until(() => SceneManager.GetActiveScene().name == "RestScene", 20));
        app.Run("frames 2");
        // The rest countdown reads 02:xx or 03:xx.
        Assert.Matches("^0[23]:[0-5][0-9]$", Object.FindObjectOfType<RestSceneManager>().restTimeLabel.text);
        // When the rest ends the main scene comes back with its panel, the stored RestTime is
        // cleared and the UI top layer is 0.
        Assert.True(app.Until(() => SceneManager.GetActiveScene().name == "MainScene", 190));
        Assert.True(app.Until(() => app.Panel<MainPanel>() != null && app.Panel<MainPanel>().gameObject.activeInHierarchy, 5));
        Assert.False(PlayerPrefs.HasKey("RestTime"));
        Assert.Equal(0, UIManager.Instance.currTopLayer);
    }

    [Fact]
    public void A8_LifeTimerOpensTheRestPanelAfterLogin()
    {
        app.Boot();
        Login("13800138008");
        app.Run("wait 3590");
        // Logged in, the same hour opens the rest panel over the main scene instead of switching
        // scenes.
        Assert.Null(GameObject.Find("UIRoot/RestPanelone"));
        Assert.True(app.Until(() => GameObject.Find("UIRoot/RestPanelone") != null, 20));
        var rest = app.Panel<RestPanel>();
        app.Run("frames 2");
        // Two frames in, the countdown starts with "02:5".
        Assert.StartsWith("02:5", rest.restTimeLabel.text);
        // When the panel hides, the app restarts recording on the native side.
        Assert.True(app.Until(() => !rest.gameObject.activeSelf, 185));
        Assert.True(app.Logged("[native] currentActivity.StartRecode()"));
    }
}
