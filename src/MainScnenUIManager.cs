/*
 * Main screen controller for a Unity app in which a character (referred to in code as XiongGuo)
 * talks with the user through native speech recognition and speech synthesis. On mobile it calls
 * methods on the current Android activity (`jo`). Native code sends back '#'-separated messages to
 * AndroidBackInfo or IOSBackInfo. The first token picks the command. Commands switch
 * `interfaceState`, load an interface prefab under `musicInterfacePos`, swap the background, and
 * broadcast string commands to listeners through CallXiongGuoActionEvent and CallActionEvent.
 * Shared flags (`speechRecg`, `isEnterGuide`, `isBackStoryScene`, `isBackMusicScene`,
 * `xiongRestCountTime`) tie the first-launch voice guide, the idle rest animation and the
 * listening switch together. Start must run first, because it sets the canvas fields and
 * `deviceIsPadOrPhone`, and on mobile it sets `jo`.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using LitJson;

/// <summary>
/// Many members reach the manager through `MainScnenDataManager._instace.mainScnenUIManager` rather
/// than `this`. Those calls act on whatever instance that field holds.
/// </summary>
public class MainScnenUIManager : MonoBehaviour {
    /// <summary>
    /// 引导页面的遮罩层
    /// </summary>
    public GameObject maskOne, maskTwo, maskThree;
    /// <summary>
    /// 主页的引导界面
    /// </summary>
    public GameObject speechGuide_MainScene, speechGuide_MainScene_FirstFace, speechGuide_MainScene_SecondFace, speechGuide_MainScene_ThreeFace;
    /// <summary>
    /// 电视机按钮
    /// </summary>
    public GameObject tvButton;

    /// <summary>
    /// 当前执行的是语音引导故事流程
    /// </summary>
    public bool isBackStoryScene;
    /// <summary>
    /// 当前执行的是语音音乐故事流程
    /// </summary>
    public bool isBackMusicScene;
    /// <summary>
    /// 语音引导的小手
    /// </summary>
    public GameObject speechGuideHand;
    /// <summary>
    /// 语音引导重新体验的红色字体
    /// </summary>
    public GameObject speechGuideAgainTip;

    /// <summary>
    /// 用户登录的界面
    /// </summary>
    public GameObject loginFace;
    /// <summary>
    /// 监测当前应用是否是第一次进入的应用程序
    /// </summary>
    public bool isFirstEnterAPP;

    /// <summary>
    /// 是否进入了语音引导界面
    /// </summary>
    public bool isEnterGuide;

    /// <summary>
    /// 开启说话的开关按钮
    /// </summary>
    public GameObject openSpeechButton;

    /// <summary>
    /// 关闭说话的开关按钮
    /// </summary>
    public GameObject closeSpeechButton;

    /// <summary>
    /// 退出应用程序所需要执达到语音条数 
    /// </summary>
    private string speechCount = "0";

    /// <summary>
    /// 退出应用程序的提示
    /// </summary>
    public GameObject quitAppTip;

    /// <summary>
    /// 是否可以改变用户的头像了
    /// </summary>
    public bool ChangeHeadImage;

    /// <summary>
    /// Tv启动画面图片
    /// </summary>
    public GameObject TVSplashImage;
    /// <summary>
    /// The tablet version of TVSplashImage. ChangeBGTexture shows one or the other, depending on
    /// whether `deviceIsPadOrPhone` is "Pad" or "phone".
    /// </summary>
    public GameObject TVSplashImage_pad;


    /// <summary>
    /// 倒计时短信显示让熊果进入图集
    /// </summary>
    public float xiongRestCountTime;
    /// <summary>
    /// 熊果正在播放休息界面
    /// </summary>
    public bool xiongGuoIsPlayRestAnimation;

    public VideoPlayer videoPlayer;

    public GameObject hand_ClickClothes;
    public GameObject hand_ClickTV;

    /// <summary>
    /// 语音引导
    /// </summary>
    public GameObject newGuidance;


    /// <summary>
    /// Prefab that Awake instantiates when no AppManager singleton exists yet.
    /// </summary>
    public GameObject appManager;
    /// <summary>
    /// 语音识别开关
    /// </summary>
    public Image SpeechRecgSwitchImage;

    public Sprite[] SpeechRecgSwitchSprits;
    /// <summary>
    /// 是否是扫描二维码场景进入
    /// </summary>
    public bool isQRScenenEntery;

    /// <summary>
    /// 主页的熊果
    /// </summary>
    public GameObject Xiongguo;
    /// <summary>
    /// 主页的熊果实例
    /// </summary>
    public GameObject xiongGuo_Out;

    /// <summary>
    /// 判断能不能删除照片，如果在播图片当中了，那么说一个图片就删掉了
    /// </summary>
    public bool canDeletePicture;
    public MeshRenderer clothesMeshRenderer;
    public Texture2D[] clothesTextures;
    /// <summary>
    /// PlayTexturesAnimation steps TVMeshRenderer through TVTextures in array order.
    /// </summary>
    public MeshRenderer TVMeshRenderer;
    public Texture2D[] TVTextures;

    public bool isLoginSuccess;
    public Dictionary<string, Texture2D> BGTextures;
    /// <summary>
    /// Only element 0 is used: ChangeBGTexture turns it on for the main screen and off for every
    /// other background, so the array needs at least one entry.
    /// </summary>
    public MeshRenderer[] BGMaterials;

    public Image smallBGImage;
    /// <summary>
    /// Indexed directly by the image index given to ChangeBGTexture; the calls in this class pass 1
    /// and 2. The array must hold every index a caller can pass, or the sprite assignment throws.
    /// </summary>
    public Sprite[] bgTextures;

    public Image smallBGImage_pad;
    /// <summary>
    /// The tablet counterpart of `bgTextures`, indexed the same way, so both arrays need matching
    /// lengths and order.
    /// </summary>
    public Sprite[] bgTextures_pad;
    public Texture2D BigTexture;


    /// <summary>
    /// 音乐界面的位置
    /// </summary>
    public Transform musicInterfacePos;

    /// <summary>
    /// 音乐界面的实例
    /// </summary>
    public GameObject musicInterface;

    /// <summary>
    /// 加载的状态
    /// </summary>
    public LoadState loadState;

    /// <summary>
    /// 加载的类型
    /// </summary>
    public LoadType loadType;

    /// <summary>
    /// 当前界面状态
    /// </summary>
    public InterfaceState interfaceState;

    /// <summary>
    /// Listeners get a command string that may carry arguments after '#', such as "idel#0#3" or
    /// "xiongGuoResetPos#1". They split it themselves. Commands are raised through
    /// BeginPlayXiongGuoActionEvent.
    /// </summary>
    public delegate void CallXiongGuoAction(string _eventType);

    //声明委托事件
    public event CallXiongGuoAction CallXiongGuoActionEvent;

    /// <summary>
    /// 原生语言的权限
    /// </summary>
    public bool speechOpen = true;

    public int UILayerIndex = 1;

    /// <summary>
    /// 设备登录的类型用来标识，登录界面，还是绑定设备界面
    /// </summary>
    public string userType = string.Empty;
    /// <summary>
    /// 熊果是否正在移动
    /// </summary>
    public bool xiongGuoIsMoving;
    /// <summary>
    /// 摄像机可否移动
    /// </summary>
    public bool camerCanMove = true;
    /// <summary>
    /// Start sets this to 50, replacing any value set in the Inspector.
    /// </summary>
    public float cameraMoveMaxDistance;

    /// <summary>
    /// Set to true when a story starts. While it is false, "StoryNext" messages are ignored by both
    /// message handlers.
    /// </summary>
    public bool canPlayNextStory;
    /// <summary>
    /// True only between PointDown_Speech and PointUP_Speech, so ShutUpButtonUP can only fire while
    /// the button is held.
    /// </summary>
    public bool canTriggerspeechRecg;

    public Transform camerPos;
    /// <summary>
    /// Parent transform for the character model instantiated by LoadModelFromLocal.
    /// </summary>
    public Transform xiongGuoPos;

    /// <summary>
    /// 返回的繁星以后的性别，，由于性别一直是true，手动强转
    /// </summary>
    public string youzikuangjia = string.Empty;
    /// <summary>
    /// TV的名字
    /// </summary>
    public string TVcode = string.Empty;
    public string deletePictureIndexs = string.Empty;

    /// <summary>
    /// General UI channel for commands such as "musicName#&lt;title&gt;",
    /// "TVScnenName#&lt;show&gt;" or "HideHeadAndHelpButton". Raised through CallActionEventFun.
    /// </summary>
    public delegate void CallAction(string _eventType);

    //声明委托事件
    public event CallAction CallActionEvent;

    /// <summary>
    /// 判断应用程序是否移动设备还是pc
    /// </summary>
    private ToolFunction toolFunction;

    /// <summary>
    /// 判断当前设备是Pad还是手机
    /// </summary>
    public string deviceIsPadOrPhone = string.Empty;

    private AndroidJavaClass jc;
    /// <summary>
    /// The current activity, set only in Start on a mobile platform. Most methods that call it
    /// check Application.isMobilePlatform first. EnterTVScenen has no check of its own, so its
    /// callers must already be on mobile after Start has run.
    /// </summary>
    private AndroidJavaObject jo;

    private Canvas mainSceneCanvas;
    /// <summary>
    /// Both components are read from this same GameObject in Start. ChangeCanvas and the two
    /// SetCanvaseScal methods need them there.
    /// </summary>
    private CanvasScaler mainSceneCanvasScaler;

    /// <summary>
    /// 是否能进入其他界面
    /// </summary>
    public bool canEnterOtherInterface = true;

    public Text text;

    public GameObject xiongGuoUI;


    /// <summary>
    /// Episode number as a string, where "0" means no episode. The TV messages write it before
    /// raising "TVScnenName#…", so listeners can read it while handling that event.
    /// </summary>
    public string tvSets = "0";

    /// <summary>
    /// The user-level listening switch. ShutUp clears it and StartSpeech_Long sets it. When it is
    /// false, UnityToAndroid_canListenSpeech and CloseLoginFace stop recognition instead of
    /// restarting it.
    /// </summary>
    public bool speechRecg = true;

    /// <summary>
    /// Latch for IOSBackInfo. The first "story" or "musicX" request sets it, and later ones return
    /// early. This class only ever sets it to true, so another caller must clear it before the next
    /// request is accepted.
    /// </summary>
    public bool canOnlyEnteryOnce = false;

    private Vector3 smallImagePos;
    private Vector3 smallImageScal;
    /// <summary>
    /// Time.time when the speech button went down, read by ShutUpButtonUP to measure the press
    /// length.
    /// </summary>
    private float myTime;
    private float quitApplicationTime;
    /// <summary>
    /// True for the 2-second window after the first Escape press. ViewQuitAppTip clears it when the
    /// tip hides.
    /// </summary>
    private bool quitApplicationWorke;


    /// <summary>
    /// Set by ShutUp just before it calls UnityToAndroid_canListenSpeech. That call consumes it
    /// once to skip the background reset.
    /// </summary>
    private bool isWorkCloseSpeechKey = false;
    /// <summary>
    /// True from a "thinking" message until "speechFinish" or a return to the main screen. While it
    /// is true, PlayXGRestAction keeps resetting the idle timer.
    /// </summary>
    private bool xiongGuoIsSpeeching;

    /// <summary>
    /// Awake runs before any Start. This guarantees an AppManager exists before Start and Update
    /// check AppManager.Instance.
    /// </summary>
    private void Awake() {
        if (null == AppManager.Instance) {
            Instantiate(appManager);
        }
    }

    /// <summary>
    /// JudgeIsFirstEnterAPP runs first because the guide and greeting branches below read
    /// `isFirstEnterAPP`. `deviceIsPadOrPhone` and `toolFunction` are set before anything that
    /// reads them.
    /// </summary>
    void Start() {
        JudgeIsFirstEnterAPP();
        cameraMoveMaxDistance = 50;
        deviceIsPadOrPhone = CheckeDeviceIsPhoneOrPad();
        AppLocalInfoManager.Instance.Channel = SystemInfo.deviceName;
        Debug.Log("设备的名称" + AppLocalInfoManager.Instance.Channel);
        xiongRestCountTime = Time.time;
        toolFunction = new ToolFunction();

        mainSceneCanvas = GetComponent<Canvas>();
        mainSceneCanvasScaler = GetComponent<CanvasScaler>();
        // smallBGImage must be assigned in the Inspector, or Start throws here.
        smallImagePos = smallBGImage.gameObject.transform.localPosition;
        smallImageScal = smallBGImage.gameObject.transform.localScale;

        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/MainPanel");

        if (isFirstEnterAPP) {
            speechGuide_MainScene.SetActive(true);
            CallActionEventFun("HideHeadAndHelpButton");
            maskOne.SetActive(true);
            maskTwo.SetActive(false);
        }


        // The activity is fetched before StartSpeech and the jo.Call lines that follow. Those
        // calls dereference `jo`, which stays null on other platforms.
        if (Application.isMobilePlatform) {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            StartSpeech();
            jo.Call("OpenRecode");
            MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
            MainScnenDataManager._instace.mainScnenUIManager.OpenSpeech();

            // On first launch, native code is told to enter guide scene 1, and the welcome line is
            // spoken.
            if (isFirstEnterAPP) {
                EnterGuideScenen(true, 1);
                SynthesisSpeech_Inner("小朋友，欢迎第一次进入果果乐园，我是熊果，是你的好朋友，为了让你快速了解我能做什么。让我们来体验一下新手引导吧！");
            }

            // The greeting uses the stored name when one exists ("name" messages save it) plus
            // ToolFunction.CompareTime's text. On first launch with no stored name, Start returns
            // here so that only the welcome line is spoken.
            if (PlayerPrefs.HasKey("lochHostName")) {
                SynthesisSpeech_Inner(PlayerPrefs.GetString("lochHostName") + "，" + toolFunction.CompareTime() + "好");
            } else {
                if (isFirstEnterAPP) {
                    return;
                }
                SynthesisSpeech_Inner("小朋友，" + toolFunction.CompareTime() + "好");
            }
        } else {
        }
    }

    /// <summary>
    /// 播放引导无人语音按钮引导动画
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayStopSpeech(float _time) {
        // Raised by the "CloseSpeech_Guide" message. It stops listening and plays sound 14, then
        // waits for the length of the clip on closeButtonAudioSource before showing the second
        // guide face with its mask and playing sound 15.
        yield return new WaitForSeconds(_time);
        StopSpeech();
        MainScnenDataManager._instace.soundItem.PlaySound(14);
        yield return new WaitForSeconds(MainScnenDataManager._instace.soundItem.closeButtonAudioSource.clip.length);
        speechGuide_MainScene_SecondFace.SetActive(true);
        maskThree.SetActive(true);
        MainScnenDataManager._instace.soundItem.PlaySound(15);
    }

    /// <summary>
    /// 播放音乐引导
    /// </summary>
    public void PlayMusicGuide(float _time) {
        // The next guide step after the second face: hides that face and its mask, restarts
        // listening, and asks the user to request a song.
        maskThree.SetActive(false);
        speechGuide_MainScene_SecondFace.SetActive(false);
        StartSpeech();
        SynthesisSpeech_Inner("接下来让我们来试试播放儿歌吧。。。。。。。。请你对我说“我想听儿歌”");
    }

    /// <summary>
    /// 播放故事语音引导
    /// </summary>
    public void PlayStoryGuide(float _time) {
        // Same as PlayMusicGuide, but for the third face; it prompts the user to ask for a story.
        speechGuide_MainScene_ThreeFace.SetActive(false);
        maskThree.SetActive(false);
        StartSpeech();
        SynthesisSpeech_Inner("接下来让我们来试试怎么听故事吧，。。。。。。。。你可以跟我说“我想听故事”");
    }

    /// <summary>
    /// Raised by the "speechGuide_MainScene_FirstFace" message. Listening stops at once, and the
    /// first guide face with its mask appears one second later.
    /// </summary>
    IEnumerator ViewGuideButton() {
        StopSpeech();
        yield return new WaitForSeconds(1);
        speechGuide_MainScene_FirstFace.SetActive(true);
        maskThree.SetActive(true);
    }

    /// <summary>
    /// Starts listening and closes the first guide face. After 1 second, DelayPlayXGLiseningActiong
    /// speaks an example question.
    /// </summary>
    public void OpenSpeechGuide() {
        StartSpeech();
        speechGuide_MainScene_FirstFace.SetActive(false);
        maskThree.SetActive(false);
        StartCoroutine(DelayPlayXGLiseningActiong(1));
    }

    IEnumerator DelayPlayXGLiseningActiong(float _time) {
        yield return new WaitForSeconds(_time);
        SynthesisSpeech_Inner("例如你可以问我“今天天气怎么样”？");
    }

    /// <summary>
    /// Ends the guide. It hides every guide face and mask, restores the head and help buttons, and
    /// tells native code the guide is over. StopSpeech followed by StartSpeech restarts
    /// recognition.
    /// </summary>
    public void CloseSpeechGuide() {
        maskThree.SetActive(false);
        speechGuide_MainScene_FirstFace.SetActive(false);
        speechGuide_MainScene_SecondFace.SetActive(false);
        speechGuide_MainScene.SetActive(false);
        CallActionEventFun("EnableHeadAndHelpButton");
        EnterGuideScenen(false, 0);
        StopSpeech();
        StartSpeech();
    }

    /// <summary>
    /// The flag comes from a PlayerPrefs marker key that is written on the first call. Every later
    /// call, in this launch or any later one, reports false.
    /// </summary>
    public void JudgeIsFirstEnterAPP() {
        if (PlayerPrefs.HasKey("firstEnterApp")) {
            isFirstEnterAPP = false;
        } else {
            Debug.Log("第一次进入App!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            PlayerPrefs.SetString("firstEnterApp", "firstEnterApp");
            isFirstEnterAPP = true;
        }
    }

    /// <summary>
    /// Debug shortcut that feeds IOSBackInfo a fixed "musicX#&lt;song&gt;" message.
    /// </summary>
    public void MusciScene() {
        IOSBackInfo("musicX#蜗牛和黄鹂鸟");
    }

    /// <summary>
    /// Debug shortcut that feeds IOSBackInfo a fixed "story#&lt;name&gt;#&lt;url&gt;" message. The
    /// URL's query string is removed later.
    /// </summary>
    public void StoryScene() {
        IOSBackInfo("story#三个和尚#http://203.0.113.10:7080/ContentPlatform//upload/mp3/c5ab6bfb-7f23-425c-86e3-d3053783fb30.mp3?appid=YOUR_APP_ID&resid=50000038&rand=0.8853687348292826");
    }
    /// <summary>
    /// Continues the guide after the user comes back from a music or story screen (mobile only).
    /// The music flag is cleared here and the story-tip sequence starts. The story flag stays set;
    /// QuitSpeechGuideSoundButtonControl clears it. If both flags are set, both branches run.
    /// </summary>
    public void StartSpeechAfterFinish_Unity() {
        if (!Application.isMobilePlatform) {
            return;
        }
        if (isBackMusicScene) {
            isBackMusicScene = false;
            StopSpeech();
            StartCoroutine(DelayGuideSpeech_PlayStoryTip());
        }
        if (isBackStoryScene) {
            MainScnenDataManager._instace.soundItem.PlaySound(11);
            StopSpeech();
            StartCoroutine(DelayControlSpeechButton_Guide(MainScnenDataManager._instace.soundItem.closeButtonAudioSource.clip.length));
        }

    }

    /// <summary>
    /// Waits for the given time, usually the length of the prompt just played, then shows the
    /// speech-switch guide step.
    /// </summary>
    public IEnumerator DelayControlSpeechButton_Guide(float _time) {
        yield return new WaitForSeconds(_time);
        SpeechGuideSoundButtonControl();
    }
    /// <summary>
    /// Plays sound 10, then waits one second longer than the clip on closeButtonAudioSource. After
    /// that it shows the third guide face with its mask and plays sound 13.
    /// </summary>
    public IEnumerator DelayGuideSpeech_PlayStoryTip() {
        MainScnenDataManager._instace.soundItem.PlaySound(10);
        yield return new WaitForSeconds(MainScnenDataManager._instace.soundItem.closeButtonAudioSource.clip.length + 1);
        maskThree.SetActive(true);
        speechGuide_MainScene_ThreeFace.SetActive(true);
        MainScnenDataManager._instace.soundItem.PlaySound(13);
    }

    public void LoadXiongGuoModel() {
        StartCoroutine(LoadModelFromLocal());
    }

    /// <summary>
    /// Loads the character's asset bundle from persistentDataPath/Model and instantiates its main
    /// asset under `xiongGuoPos`. `Xiongguo` becomes the instance's first child. On an error both
    /// fields keep their old values. Unload(false) frees the bundle but keeps the instantiated
    /// objects.
    /// </summary>
    IEnumerator LoadModelFromLocal() {
        WWW www;
        if (Application.isMobilePlatform) {
            www = new WWW("file:///" + Application.persistentDataPath + "/Model/GamePrimaryT1L1.ab");
        } else {
            www = new WWW("file:///" + Application.persistentDataPath + "/Model/GamePrimaryT1L1.ab");
        }

        yield return www;
        if (null != www.error) {
            Debug.Log("加载出问题" + www.error);
        } else {
            xiongGuo_Out = Instantiate(www.assetBundle.mainAsset as GameObject, xiongGuoPos);
            Xiongguo = xiongGuo_Out.transform.GetChild(0).gameObject;
        }

        if (null == www.error && null != www.assetBundle) {
            www.assetBundle.Unload(false);
        }
        www = null;
    }

    /// <summary>
    /// Mobile only: tells native code to stop the sound it is currently synthesizing.
    /// </summary>
    public void CloseAndroidHCSound() {

        if (Application.isMobilePlatform) {
            jo.Call("StopSoundHCSpeech");
        }
    }

    /// <summary>
    /// These bind to functions linked into an iOS player build. On a player that does not link
    /// them, a call fails when it runs.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void TextSynthesisSpeech(string _content);

    [DllImport("__Internal")]
    private static extern void TextUnderstand(string _content);

    [DllImport("__Internal")]
    private static extern void IniSpeech();

    [DllImport("__Internal")]
    private static extern void CloseSpeechLong();

    [DllImport("__Internal")]
    private static extern void CloseSpeechOnce();

    [DllImport("__Internal")]
    private static extern void StartSpeechLong();

    [DllImport("__Internal")]
    private static extern void NotSpeechAfterFinish();

    [DllImport("__Internal")]
    private static extern void StartSpeechAfterFinish();

    [DllImport("__Internal")]
    private static extern void SetExitTVParam();

    [DllImport("__Internal")]
    private static extern void SetEnteryTVParam();

    [DllImport("__Internal")]
    private static extern void SetExitStoryParam();

    [DllImport("__Internal")]
    private static extern void SetEnteryStoryParam();

    [DllImport("__Internal")]
    private static extern void SetExitClickXGParam();

    [DllImport("__Internal")]
    private static extern void SetEnteryClickXGParam();

    [DllImport("__Internal")]
    private static extern void SetExitBingWXParam();

    [DllImport("__Internal")]
    private static extern void SetEnteryBingWXParam();





    public static bool IniSpeechOnce = true;

    /// <summary>
    /// During the guide, the switch works only in the story-return step. The close-key flag is set
    /// before UnityToAndroid_canListenSpeech so that return keeps the current background. Because
    /// `speechRecg` is still true at that point, that call first restarts recognition; the
    /// StopSpeech below then stops it.
    /// </summary>
    public void ShutUp() {


        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide && !isBackStoryScene) {
            return;
        }

        isWorkCloseSpeechKey = true;
        UnityToAndroid_canListenSpeech();
        speechRecg = false;
        StopSpeech();
        speechOpen = false;
        camerCanMove = true;
        SpeechGuideHandControl(false);
        StartCoroutine(DelayTip());

        openSpeechButton.SetActive(true);
        closeSpeechButton.SetActive(false);

        SpeechRecoginSwitch();
    }

    /// <summary>
    /// Shows the "try again" tip, which appears only during the story-return guide step. After 2
    /// seconds it plays sound 7 if that step is still active.
    /// </summary>
    private IEnumerator DelayTip() {
        SpeechAgainTipControl(true);
        yield return new WaitForSeconds(2);
        if (isBackStoryScene) {
            MainScnenDataManager._instace.soundItem.PlaySound(7);
        }
    }

    /// <summary>
    /// Turns listening back on and swaps the on/off buttons. During the guide it leaves recognition
    /// to the guide and only ends the guide through QuitSpeechGuideSoundButtonControl. The button
    /// press is logged to the server with the device id.
    /// </summary>
    public void StartSpeech_Long() {
        speechRecg = true;
        openSpeechButton.SetActive(false);
        closeSpeechButton.SetActive(true);

        MainScnenDataManager._instace.soundItem.PlaySound(1);
        if (!isEnterGuide) {
            StartSpeech();
        }

        speechOpen = true;
        QuitSpeechGuideSoundButtonControl();
        UpLoadTJData("log/addButtonLog", "buttonType", "openSpeech", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID);
    }

    public void PointDown_Speech() {
        canTriggerspeechRecg = true;
        myTime = Time.time;
    }

    public void PointUP_Speech() {
        canTriggerspeechRecg = false;
    }

    /// <summary>
    /// A long press counts only after more than 2 seconds since `myTime`. For example, a press at
    /// 10.0 with this call at 12.5 gives 2.5, so the switch runs. This must run before
    /// PointUP_Speech on the same release, because that method clears `canTriggerspeechRecg`.
    /// </summary>
    public void ShutUpButtonUP() {
        // A long press counts only after more than 2 seconds since myTime, the moment the button
        // was pressed (PointDown_Speech).
        if (canTriggerspeechRecg && Time.time - myTime > 2) {
            Debug.Log("触发长按！！！！！！！！");
            SpeechRecoginSwitch();
        }
    }

    /// <summary>
    /// 用来控制语音识别语音引导的方法
    /// </summary>
    public void SpeechRecoginSwitch() {
        // Plays sound 0, logs a "longStopSpeech" button event, stops recognition and returns the
        // character to its idle action.
        MainScnenDataManager._instace.soundItem.PlaySound(0);

        Debug.Log("长按！！！！！！！！！！！！！！");
        UpLoadTJData("log/addButtonLog", "buttonType", "longStopSpeech", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID);

        StopSpeech();

        BeginPlayXiongGuoActionEvent("idel#0#3");

    }


    /// <summary>
    /// Also runs from OnDestroy, so the data manager is null-checked here while the scene is torn
    /// down.
    /// </summary>
    public void StopSpeech() {

        Debug.Log("关闭语音识别");
        if (Application.isMobilePlatform) {
            jo.Call("ClickHome");
        }
        if (null != MainScnenDataManager._instace) {
            MainScnenDataManager._instace.soundItem.StopAudio();
        }
    }


    public void StartSpeech() {
        Debug.Log("开启语音识别");
        if (Application.isMobilePlatform) {
            jo.Call("StartRecode");
        }
    }

    public void click() {
    }

    /// <summary>
    /// Stops native recognition and any playing audio when the manager goes away.
    /// </summary>
    private void OnDestroy() {
        StopSpeech();
        toolFunction = null;
    }

    void Update() {
        //主界面两秒内连按两次返回键退出应用程序
        if (Input.GetKeyDown(KeyCode.Escape) && null != AppManager.Instance && interfaceState.Equals(InterfaceState.XiongGuo_Interface)) {
            // Escape must be pressed twice within 2 seconds on the main screen. For example, a
            // first press at 5.0 shows the tip, and a second at 6.5 (1.5 ≤ 2) uploads the speech
            // count and quits. A second press after ViewQuitAppTip has cleared the flag starts a
            // new window instead.
            if (quitApplicationWorke && Time.time - quitApplicationTime <= 2) {

                Debug.Log("当前语音条数" + speechCount);
                UpLoadTJData("log/addInteractLog", "num", speechCount, "deviceid", MainScnenDataManager._instace.launchPanel.deviceID);
                speechCount = "0";

                Debug.Log("退出应用！！！！！！！");
                Application.Quit();
            }
            if (!quitApplicationWorke) {
                StartCoroutine(ViewQuitAppTip());
                Debug.Log("启动退出引用程序！！！！！！！！");
                quitApplicationTime = Time.time;
                quitApplicationWorke = true;
            }
        }

        // The idle check runs every frame, so MainScnenDataManager._instace must exist while this
        // component updates.
        PlayXGRestAction();

        //语音引导的快捷键
        if (Input.GetKeyDown(KeyCode.U)) {
            // Keyboard shortcut (U) that jumps to the speech-switch guide step.
            SpeechGuideSoundButtonControl();
        }
    }

    /// <summary>
    /// 在主界面空闲超过30秒时，熊果播放休息动作
    /// </summary>
    public void PlayXGRestAction() {
        // Runs only on the main screen, outside the guide, with the login face hidden. After more
        // than 30 seconds without a reset, it plays the rest action once and restarts the count. A
        // timer set at 100.0 fires at the first frame after 130.0. While the character is
        // speaking, the timer is pushed forward every frame.
        if (interfaceState.Equals(InterfaceState.XiongGuo_Interface) && !isEnterGuide && !MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf) {
            if (Time.time - xiongRestCountTime > 30) {
                xiongRestCountTime = Time.time;
                BeginPlayXiongGuoActionEvent("PlayXiongGuoRestAction");
            }
            if (xiongGuoIsSpeeching) {
                xiongRestCountTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Shows the quit tip for 2 seconds. Clearing the flag afterwards closes the double-press
    /// window.
    /// </summary>
    private IEnumerator ViewQuitAppTip() {
        quitAppTip.SetActive(true);
        yield return new WaitForSeconds(2);
        quitApplicationWorke = false;
        quitAppTip.SetActive(false);
    }

    /// <summary>
    /// Android,回调PC端说播放进入电视小界面
    /// </summary>
    public void EnterTVScenen(bool _isTVScene) {
        // Tells native code whether the TV screen is open. It needs `jo`, so call it only on
        // mobile after Start.
        if (_isTVScene) {
            jo.Call("EnterTVScenen", true);
        } else {
            jo.Call("EnterTVScenen", false);
        }
    }

    /// <summary>
    /// IOS,回调PC端说播放进入电视小界面
    /// </summary>
    /// <param name="_isTVScene"></param>
    public void EnterTVScenen_IOS(bool _isTVScene) {
    }

    /// <summary>
    /// IOS,回调PC端说播放进入故事界面
    /// </summary>
    /// <param name="_isStoryScene"></param>
    public void EnterStoryScenen_IOS(bool _isStoryScene) {
    }

    /// <summary>
    /// IOS,回调PC端说播放进入点击熊果界面
    /// </summary>
    /// <param name="_isClickAction"></param>
    public void EnterClickXGAction_IOS(bool _isClickAction) {
    }

    /// <summary>
    /// IOS,回调PC端说播放进入绑定界面动画
    /// </summary>
    /// <param name="_isBingAction"></param>
    public void EnterBingWX_IOS(bool _isBingAction) {
    }

    /// <summary>
    /// Android,回调PC端进入语音引导界面
    /// </summary>
    public void EnterGuideScenen(bool _isGuideScene, int sceneIndex) {
        // Both the native call and the `isEnterGuide` change happen only on a mobile platform.
        // Elsewhere the flag keeps its value, and the guide checks in ShutUp, StartSpeech_Long and
        // PlayXGRestAction follow it.
        if (_isGuideScene) {
            if (Application.isMobilePlatform) {
                jo.Call("EnterGuidanceScenen", true, sceneIndex);
                isEnterGuide = true;
            }
        } else {
            if (Application.isMobilePlatform) {
                jo.Call("EnterGuidanceScenen", false, sceneIndex);
                isEnterGuide = false;
            }
        }
    }

    /// <summary>
    /// Android参数：调用文字合成语音接口
    /// </summary>
    public void SynthesisSpeech(string _content) {
        // Sends the text to the native "OutSoundHC" method. SynthesisSpeech_Inner uses "SoundHC"
        // instead; the native side decides how the two differ.
        if (Application.isMobilePlatform) {
            jo.Call("OutSoundHC", _content);
        }
    }

    /// <summary>
    /// Calls the iOS native function directly, with no platform check.
    /// </summary>
    public void NoStartSpeechAfterFinish() {
        NotSpeechAfterFinish();
    }

    /// <summary>
    /// Android参数：设置窗口控制的 开关
    /// </summary>
    /// <param name="_trueText"></param>
    public void SetIsPlayStory(string _trueText) {
        if (Application.isMobilePlatform) {
            jo.Call("SetIsPlayStory", _trueText);
        }
    }

    public void SynthesisSpeech_Inner(string _content) {
        if (Application.isMobilePlatform) {
            jo.Call("SoundHC", _content);
        }
    }

    public IEnumerator SynthesisSpeech_IEnumerator(string _content) {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Activates the given object 4 seconds after the coroutine is started.
    /// </summary>
    public IEnumerator HandView(GameObject _hand) {
        yield return new WaitForSeconds(4);
        _hand.SetActive(true);
    }

    /// <summary>
    /// 说话结束之后 告诉PC端可以识别下一句话了
    /// </summary>
    public void UnityToAndroid_canListenSpeech() {
        xiongGuoIsSpeeching = false;
        camerCanMove = true;
        MainScnenDataManager._instace.soundItem.StopAudio();
        MainScnenDataManager._instace.loadResources.StopLoad();

        interfaceState = InterfaceState.XiongGuo_Interface;
        if (interfaceState.Equals(InterfaceState.XiongGuo_Interface)) {
            if (!isWorkCloseSpeechKey) {
                ChangeBGTexture(0, 4);
            } else {
                isWorkCloseSpeechKey = false;
            }
        }

        xiongRestCountTime = Time.time;
        DestroyMusicInterface();
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/MainPanel");
        BeginPlayXiongGuoActionEvent("idel#0#3");
        BeginPlayXiongGuoActionEvent("XiongGuoShadowView");

        if (Application.isMobilePlatform) {
            if (speechRecg) {
                jo.Call("MusicCompleted");
                StartSpeech();
            } else {
                StopSpeech();
            }
        }
        MainScnenDataManager._instace.loadResources.DestroySound();
    }

    /// <summary>
    /// Sends the same "MusicCompleted" call that other methods use to resume native listening.
    /// </summary>
    public void OpenSpeech() {
        if (Application.isMobilePlatform) {
            jo.Call("MusicCompleted");
        }
    }

    #region —————————————————Studio Ordinary Function———————————————————
    /// <summary>
    /// 得到焦点，是否继续进行识别
    /// 失去焦点时，原生开启语音识别必须，立即将语音识别关闭。不然就失去焦点了
    /// </summary>
    /// <param name="_focus"></param>
    void OnApplicationFocus(bool _focus) {
        // On regaining focus on the main or TV screen, listening resumes if it is enabled, and the
        // matching speech-finished action plays.
        if (_focus) {
            Debug.Log("得到焦点");
            if (interfaceState.Equals(InterfaceState.XiongGuo_Interface) || interfaceState.Equals(InterfaceState.TV_Interface)) {
                if (Application.isMobilePlatform) {
                    if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg) {
                        jo.Call("MusicCompleted");
                    }
                    switch (interfaceState) {
                        case InterfaceState.XiongGuo_Interface:
                            BeginPlayXiongGuoActionEvent("speechFinish");
                            break;
                        case InterfaceState.TV_Interface:
                            BeginPlayXiongGuoActionEvent("speechFinishTV");
                            break;
                        case InterfaceState.Story_Interface:
                            BeginPlayXiongGuoActionEvent("speechFinishStory");
                            break;
                        default:
                            BeginPlayXiongGuoActionEvent("speechFinish");
                            break;
                    }
                }
            }
        } else {
            // On losing focus, the speech count is uploaded and reset to "0", so each count covers
            // one stretch in the foreground. On the main or TV screen, "ClickHome" also stops
            // native recognition.
            UpLoadTJData("log/addInteractLog", "num", speechCount, "deviceid", MainScnenDataManager._instace.launchPanel.deviceID);
            speechCount = "0";
            Debug.Log("失去焦点");
            if (interfaceState.Equals(InterfaceState.XiongGuo_Interface) || interfaceState.Equals(InterfaceState.TV_Interface)) {
                if (Application.isMobilePlatform) {
                    jo.Call("ClickHome");
                }
            }
        }
    }


    /// <summary>
    /// Tv场景进入之前播放图片 依次播放tv的图片
    /// </summary>
    public void PlayTexturesAnimation() {
        // Shows each TV texture for 0.2 seconds, so 10 textures take 2 seconds, and the last one
        // stays on screen.
        LoadPicturesOneByOne(0.2f, TVMeshRenderer, TVTextures);
    }
    #endregion





    /// <summary>
    /// 接受android端返回的信息比如说:谁在说话该做什么动作，播放动作，加载音乐，加载场景等等
    /// </summary>
    public void AndroidBackInfo(string _info) {
        // Handles native messages of the form "command#arg1#arg2". Every message, even an unknown
        // one, resets the idle timer and sends "ResetXiongGuoPropertyHide". Commands that read
        // ts[1] or ts[2] throw if those parts are missing. No part may contain '#', because the
        // split would break it apart.
        MainScnenDataManager._instace.soundItem.CloseIdelSound();
        string[] ts = _info.Split('#');
        xiongRestCountTime = Time.time;
        BeginPlayXiongGuoActionEvent("ResetXiongGuoPropertyHide");
        switch (ts[0]) {
            case "story":
                if (!canEnterOtherInterface) {
                    return;
                }

                Debug.Log("返回播放故事的链接地址！！！！" + ts[1]);

                // ts[1] is the story name and ts[2] its audio URL. Only the part before '?' is
                // loaded, so "path/a.mp3?k=v" becomes "path/a.mp3".
                var gushi = ts[2].Split('?');
                UIManager.Instance.CloseTopUI();
                LoadMusicInterface("StoryInterface");

                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");

                loadState = LoadState.beginLoad;
                loadType = LoadType.Story;
                // The state is set before ChangeBGTexture, so that call hides the character UI,
                // resets the camera and switches the canvas to camera mode with Expand scaling.
                interfaceState = InterfaceState.Story_Interface;

                MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;

                ChangeBGTexture(1, 2);
                canPlayNextStory = true;
                CallActionEventFun("musicName#" + ts[1]);
                SynthesisSpeech("即将为您播放的故事是：" + ts[1]);
                BeginPlayXiongGuoActionEvent("xiongGuoResetPos#1");
                BeginPlayXiongGuoActionEvent("XiongGuoShadowHide");
                MainScnenDataManager._instace.loadResources.LoadSound(gushi[0]);
                break;
            // ts[1] is a song name. It is passed to QueryMusic, which looks up the song, and
            // background image 1 is shown.
            case "musicX":
                if (!canEnterOtherInterface) {
                    return;
                }
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                Debug.Log("返回播放歌曲的名字！！！！" + ts[1]);
                UIManager.Instance.CloseTopUI();
                LoadMusicInterface("MusicInterface");
                loadState = LoadState.beginLoad;
                loadType = LoadType.Music;
                interfaceState = InterfaceState.Music_Interface;
                MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
                ChangeBGTexture(1, 1);
                MainScnenDataManager._instace.loadResources.QueryMusic(ts[1]);
                BeginPlayXiongGuoActionEvent("xiongGuoResetPos#2");
                break;
            // Chooses the speaking animation for the current screen. The plain speaking action is
            // used for every state other than TV and story.
            case "speech":
                xiongRestCountTime = Time.time;

                Debug.Log("调用熊果说的动画");
                switch (interfaceState) {
                    case InterfaceState.Speech_XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("speech");
                        break;
                    case InterfaceState.TV_Interface:
                        BeginPlayXiongGuoActionEvent("speechTV");
                        break;
                    case InterfaceState.Story_Interface:
                        BeginPlayXiongGuoActionEvent("speechStory");
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("speech");
                        break;
                }
                break;
            // Marks the character as busy so the idle rest action is held off, and freezes the
            // camera. On the TV and story screens no thinking animation plays.
            case "thinking":
                xiongRestCountTime = Time.time;
                xiongGuoIsSpeeching = true;
                Debug.Log("调用熊果思考动画");

                switch (interfaceState) {
                    case InterfaceState.XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("thinking");
                        break;
                    case InterfaceState.TV_Interface:
                        break;
                    case InterfaceState.Story_Interface:
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("thinking");
                        break;
                }

                camerCanMove = false;
                break;
            case "speechFinish":
                Debug.Log("调用熊果说完话动画");
                xiongGuoIsSpeeching = false;
                xiongRestCountTime = Time.time;

                switch (interfaceState) {
                    case InterfaceState.XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinish");
                        break;
                    case InterfaceState.TV_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinishTV");
                        break;
                    case InterfaceState.Story_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinishStory");
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("speechFinish");
                        break;
                }
                camerCanMove = true;
                break;
            // Saves ts[1] as the user's name. Start's greeting and the "askName" reply both read
            // it.
            case "name":
                Debug.Log("记录角色的名字");
                PlayerPrefs.SetString("lochHostName", ts[1]);
                break;
            case "askName":
                Debug.Log("询问本机的名字");
                if (PlayerPrefs.HasKey("lochHostName")) {
                    xiongRestCountTime = Time.time;
                    SynthesisSpeech_Inner("当然知道，你的名字是" + PlayerPrefs.GetString("lochHostName"));
                } else {
                    xiongRestCountTime = Time.time;
                    SynthesisSpeech_Inner("你好，你还没有设置你的名字。你可以告诉我你的名字，然后来设置你的名字。");
                }
                break;
            // ts[1] is the user's question. It is sent to the remote question-answer service, and
            // only a successful reply is spoken.
            case "openQA":
                StartCoroutine(LoadTULINGContent(ts[1]));
                break;
            case "NotAnswer":
                StartCoroutine(LoadTULINGContent(ts[1]));
                break;
            // Blocked while other interfaces are disallowed. Otherwise it stops the character's
            // coroutines, starts the TV action and hides the shadow.
            case "openTV":
                if (!canEnterOtherInterface) {
                    return;
                }
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                Debug.Log("打开TV场景");
                BeginPlayXiongGuoActionEvent("openTV");
                BeginPlayXiongGuoActionEvent("XiongGuoShadowHide");
                break;
            case "TVScene":
                break;
            // ts[1] is a show name. The episode resets to "0", and the name "西游记01" is replaced by
            // "西游记" before it is broadcast.
            case "TVSceneRC":
                tvSets = "0";
                if (ts[1].Equals("西游记01")) {
                    ts[1] = "西游记";
                }
                CallActionEventFun("TVScnenName#" + ts[1]);
                break;
            case "TVSceneRCTVSet":
                tvSets = "0";
                // Chinese numerals one through ten become digit strings. Any other value is kept
                // verbatim, so "12" stays "12" and "十一" stays "十一".
                switch (ts[2]) {
                    case "一":
                        tvSets = "1";
                        break;
                    case "二":
                        tvSets = "2";
                        break;
                    case "三":
                        tvSets = "3";
                        break;
                    case "四":
                        tvSets = "4";
                        break;
                    case "五":
                        tvSets = "5";
                        break;
                    case "六":
                        tvSets = "6";
                        break;
                    case "七":
                        tvSets = "7";
                        break;
                    case "八":
                        tvSets = "8";
                        break;
                    case "九":
                        tvSets = "9";
                        break;
                    case "十":
                        tvSets = "10";
                        break;
                    default:
                        tvSets = ts[2];
                        break;
                }
                if (ts[1].Equals("西游记01")) {
                    ts[1] = "西游记";
                }
                CallActionEventFun("TVScnenName#" + ts[1]);
                break;
            case "StoryNext":
                if (!canPlayNextStory) {
                    return;
                }
                // ts[1] is JSON, and the first entry of data.result supplies the name and playUrl.
                // The JSON must not contain '#', because the message split would cut it apart.
                var nameNext = LitJson.JsonMapper.ToObject(ts[1])["data"]["result"][0]["name"];
                var urlNext = LitJson.JsonMapper.ToObject(ts[1])["data"]["result"][0]["playUrl"];
                string[] urlTextNext = urlNext.ToString().Split('?');
                CallActionEventFun("musicName#" + nameNext);
                SynthesisSpeech("即将为您播放的故事是：" + nameNext);
                MainScnenDataManager._instace.loadResources.LoadSound(urlTextNext[0]);
                break;
            case "closeSpeech":
                SpeechRecoginSwitch();
                break;
            case "changeClothesScene":
                if (!canEnterOtherInterface) {
                    return;
                }
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                BeginPlayXiongGuoActionEvent("changeClothesScene#");
                break;
            // The count is kept as text. Each message parses it, adds one and stores it back, so
            // "4" becomes "5". Update and OnApplicationFocus upload it and reset it to "0".
            case "speechCount":
                int _temp = int.Parse(speechCount);
                _temp++;
                speechCount = _temp.ToString();
                break;
            // The guide's example prompt plays 3 seconds later for this message.
            case "PlayListeningAction_SpeechGuide":
                StartCoroutine(DelayPlayXGLiseningActiong(3));
                break;
            case "CloseSpeech_Guide":
                StartCoroutine(DelayStopSpeech(1));
                break;
            case "NoWX":
                CallActionEventFun("NoWX");
                break;
            case "speechGuide_MainScene_FirstFace":
                StartCoroutine(ViewGuideButton());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses the same message protocol as AndroidBackInfo. The differences: story and music requests
    /// pass through the one-time latch, "openTV" has more checks, "TVScene" carries a JSON slot
    /// list, and "StoryNext" carries the name and URL as plain parts.
    /// </summary>
    public void IOSBackInfo(string _info) {
        MainScnenDataManager._instace.soundItem.CloseIdelSound();
        string[] ts = _info.Split('#');
        xiongRestCountTime = Time.time;
        BeginPlayXiongGuoActionEvent("ResetXiongGuoPropertyHide");

        switch (ts[0]) {
            case "story":
                if (!canEnterOtherInterface) {
                    return;
                }

                // A second story or music request is dropped while the latch is set.
                if (canOnlyEnteryOnce) {
                    return;
                }

                canOnlyEnteryOnce = true;

                Debug.Log("返回播放故事的链接地址！！！！" + ts[1]);

                var gushi = ts[2].Split('?');
                UIManager.Instance.CloseTopUI();
                LoadMusicInterface("StoryInterface");

                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");

                loadState = LoadState.beginLoad;
                loadType = LoadType.Story;
                interfaceState = InterfaceState.Story_Interface;

                MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;

                ChangeBGTexture(1, 2);
                canPlayNextStory = true;
                CallActionEventFun("musicName#" + ts[1]);
                SynthesisSpeech("即将为您播放的故事是：" + ts[1]);
                BeginPlayXiongGuoActionEvent("xiongGuoResetPos#1");
                BeginPlayXiongGuoActionEvent("XiongGuoShadowHide");
                MainScnenDataManager._instace.loadResources.LoadSound(gushi[0]);
                break;
            case "musicX":
                if (!canEnterOtherInterface) {
                    return;
                }
                if (canOnlyEnteryOnce) {
                    return;
                }

                canOnlyEnteryOnce = true;
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                Debug.Log("返回播放歌曲的名字！！！！" + ts[1]);
                UIManager.Instance.CloseTopUI();
                LoadMusicInterface("MusicInterface");
                loadState = LoadState.beginLoad;
                loadType = LoadType.Music;
                interfaceState = InterfaceState.Music_Interface;
                MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
                ChangeBGTexture(1, 1);
                MainScnenDataManager._instace.loadResources.QueryMusic(ts[1]);
                BeginPlayXiongGuoActionEvent("xiongGuoResetPos#2");
                break;
            case "speech":
                xiongRestCountTime = Time.time;

                Debug.Log("调用熊果说的动画");
                switch (interfaceState) {
                    case InterfaceState.Speech_XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("speech");
                        break;
                    case InterfaceState.TV_Interface:
                        BeginPlayXiongGuoActionEvent("speechTV");
                        break;
                    case InterfaceState.Story_Interface:
                        BeginPlayXiongGuoActionEvent("speechStory");
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("speech");
                        break;
                }
                break;
            case "thinking":
                xiongRestCountTime = Time.time;
                xiongGuoIsSpeeching = true;
                Debug.Log("调用熊果思考动画");

                switch (interfaceState) {
                    case InterfaceState.XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("thinking");
                        break;
                    case InterfaceState.TV_Interface:
                        break;
                    case InterfaceState.Story_Interface:
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("thinking");
                        break;
                }

                camerCanMove = false;
                break;
            case "speechFinish":
                Debug.Log("调用熊果说完话动画");
                xiongGuoIsSpeeching = false;
                xiongRestCountTime = Time.time;

                switch (interfaceState) {
                    case InterfaceState.XiongGuo_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinish");
                        break;
                    case InterfaceState.TV_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinishTV");
                        break;
                    case InterfaceState.Story_Interface:
                        BeginPlayXiongGuoActionEvent("speechFinishStory");
                        break;
                    default:
                        BeginPlayXiongGuoActionEvent("speechFinish");
                        break;
                }
                camerCanMove = true;
                break;
            case "name":
                Debug.Log("记录角色的名字");
                PlayerPrefs.SetString("lochHostName", ts[1]);
                break;
            case "askName":
                Debug.Log("询问本机的名字");
                if (PlayerPrefs.HasKey("lochHostName")) {
                    xiongRestCountTime = Time.time;
                    SynthesisSpeech_Inner("当然知道，你的名字是" + PlayerPrefs.GetString("lochHostName"));
                } else {
                    xiongRestCountTime = Time.time;
                    SynthesisSpeech_Inner("你好，你还没有设置你的名字。你可以告诉我你的名字，然后来设置你的名字。");
                }
                break;
            case "openQA":
                StartCoroutine(LoadTULINGContent(ts[1]));
                break;
            case "NotAnswer":
                StartCoroutine(LoadTULINGContent(ts[1]));
                break;
            case "openTV":
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");

                // The TV opens only when the UI stack's top layer is 0 and the login face is
                // hidden. In every other case the character just goes back to idle.
                if (!UIManager.Instance.currTopLayer.Equals(0)) {
                    return;
                }
                if (MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf) {
                    MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
                    return;
                }
                MainScnenDataManager._instace.soundItem.CloseIdelSound();
                if (!canEnterOtherInterface) {
                    return;
                }
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                Debug.Log("打开TV场景");
                BeginPlayXiongGuoActionEvent("openTV");
                BeginPlayXiongGuoActionEvent("XiongGuoShadowHide");
                break;
            case "TVScene":
                // ts[1] is JSON whose "slots" array holds name and value pairs. With one slot, its
                // value is taken as the show name whatever the slot is called. With two or three
                // slots, they are searched for "name" and "episode". For example, a "name" slot of
                // X and an "episode" slot of 3 set `tvSets` to "3" and broadcast "TVScnenName#X".
                var slots = LitJson.JsonMapper.ToObject(ts[1])["slots"];
                tvSets = "0";
                if (slots.IsArray) {
                    string _nameTvText = string.Empty;
                    int _tvcount = slots.Count;
                    if (_tvcount.Equals(1)) {
                        _nameTvText = slots[0]["value"].ToString();
                    } else if (slots.Count.Equals(2)) {
                        for (int i = 0; i < 2; i++) {
                            if (slots[i]["name"].ToString().Equals("name")) {
                                _nameTvText = slots[i]["value"].ToString();
                            }
                            if (slots[i]["name"].ToString().Equals("episode")) {
                                tvSets = slots[i]["value"].ToString();
                            }
                        }
                    } else if (slots.Count.Equals(3)) {
                        for (int i = 0; i < 3; i++) {
                            if (slots[i]["name"].ToString().Equals("name")) {
                                _nameTvText = slots[i]["value"].ToString();
                            }
                            if (slots[i]["name"].ToString().Equals("episode")) {
                                tvSets = slots[i]["value"].ToString();
                            }
                        }
                    }
                    if (_nameTvText.Equals("西游记01")) {
                        _nameTvText = "西游记";
                    }
                    // With any other slot count, the name stays empty and "TVScnenName#" is still
                    // broadcast. If "slots" is not an array, nothing is broadcast.
                    CallActionEventFun("TVScnenName#" + _nameTvText);
                }
                break;
            case "TVSceneRC":
                tvSets = "0";
                if (ts[1].Equals("西游记01")) {
                    ts[1] = "西游记";
                }
                CallActionEventFun("TVScnenName#" + ts[1]);
                break;
            case "TVSceneRCTVSet":
                tvSets = "0";
                switch (ts[2]) {
                    case "一":
                        tvSets = "1";
                        break;
                    case "二":
                        tvSets = "2";
                        break;
                    case "三":
                        tvSets = "3";
                        break;
                    case "四":
                        tvSets = "4";
                        break;
                    case "五":
                        tvSets = "5";
                        break;
                    case "六":
                        tvSets = "6";
                        break;
                    case "七":
                        tvSets = "7";
                        break;
                    case "八":
                        tvSets = "8";
                        break;
                    case "九":
                        tvSets = "9";
                        break;
                    case "十":
                        tvSets = "10";
                        break;
                    default:
                        tvSets = ts[2];
                        break;
                }
                if (ts[1].Equals("西游记01")) {
                    ts[1] = "西游记";
                }
                CallActionEventFun("TVScnenName#" + ts[1]);
                break;
            case "StoryNext":
                if (!canPlayNextStory) {
                    return;
                }

                // ts[1] is the next story's name and ts[2] its URL. As with "story", the query
                // string is removed before loading.
                var nameNext = ts[1];
                var urlNext = ts[2];
                string[] urlTextNext = urlNext.ToString().Split('?');
                CallActionEventFun("musicName#" + nameNext);
                SynthesisSpeech("即将为您播放的故事是：" + nameNext);
                MainScnenDataManager._instace.loadResources.LoadSound(urlTextNext[0]);
                break;
            case "closeSpeech":
                SpeechRecoginSwitch();
                break;
            case "changeClothesScene":
                if (!canEnterOtherInterface) {
                    return;
                }
                BeginPlayXiongGuoActionEvent("StopAllCoroutines_XiongGuo#");
                BeginPlayXiongGuoActionEvent("changeClothesScene#");

                break;
            case "speechCount":
                int _temp = int.Parse(speechCount);
                _temp++;
                speechCount = _temp.ToString();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 讲一个故事，随机加载，防止下次进来是同样的故事
    /// </summary>
    public void NextStory() {
        // Random.Range with integer bounds excludes the maximum, so this picks one of five request
        // phrases (0 to 4) to send to native text understanding.
        switch (UnityEngine.Random.Range(0, 5)) {
            case 0:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "讲一个故事听听");
                }
                break;
            case 1:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "安徒生的故事");
                }
                break;
            case 2:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "我想听故事");
                }
                break;
            case 3:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "再来一个故事");
                }
                break;
            case 4:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "童话故事");
                }
                break;
            default:
                if (Application.isMobilePlatform) {
                    jo.Call("OutTextUnderstander", "讲一个故事听听");
                }
                break;
        }
    }

    /// <summary>
    /// 加载音乐界面
    /// </summary>
    public void LoadMusicInterface(string _nameInterface) {

        MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();
        MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();
        DestroyMusicInterface();
        // The previous instance is destroyed first, so `musicInterface` tracks a single instance.
        // The prefab is loaded from Resources/UI/main_interfaces/<name>. A missing prefab makes
        // Instantiate throw.
        musicInterface = Instantiate(Resources.Load("UI/main_interfaces/" + _nameInterface, typeof(GameObject)) as GameObject, musicInterfacePos);
    }

    public void LoadClothesInterface() {
        musicInterface = Instantiate(Resources.Load("UI/main_interfaces/ClothesInterface", typeof(GameObject)) as GameObject, musicInterfacePos);
    }

    public void LoadTVInterface() {
        DestroyMusicInterface();
        musicInterface = Instantiate(Resources.Load("UI/main_interfaces/TVInterface", typeof(GameObject)) as GameObject, musicInterfacePos);
    }

    public void LoadQRCodeScaneInterface() {
        DestroyMusicInterface();
        // The tracked instance is destroyed, and listeners are told to destroy their second
        // interface before the QR code screen is created.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun(" DestroySecondInterface#");
        musicInterface = Instantiate(Resources.Load("UI/main_interfaces/QRCode", typeof(GameObject)) as GameObject, musicInterfacePos);
    }


    #region ————————————后期补加代码.......——————————————————
    /// <summary>
    /// 替换背景
    /// </summary>
    public void ChangeBGTexture(int _bgMeshRendIndex, int _bgImageIndex) {
        TVSplashImage.gameObject.SetActive(false);
        TVSplashImage_pad.gameObject.SetActive(false);

        // Every other screen hides the character UI and resets the camera. Either way, the top UI
        // is closed, and ChangeCanvas then picks the canvas mode from the same state.
        if (!interfaceState.Equals(InterfaceState.XiongGuo_Interface)) {
            UIManager.Instance.CloseTopUI();
            xiongGuoUI.SetActive(false);
            MainScnenDataManager._instace.cameraActionControl.ResetCamerPos();
        } else {
            UIManager.Instance.CloseTopUI();
            xiongGuoUI.SetActive(true);
        }
        ChangeCanvas();

        // Image index 4 means the main screen: the 3D background is shown, the small image is
        // hidden, and the character returns to position 0. For example, ChangeBGTexture(0, 4) is
        // what the return to main uses.
        if (_bgImageIndex.Equals(4)) {
            BGMaterials[0].gameObject.SetActive(true);
            if (deviceIsPadOrPhone.Equals("Pad")) {
                smallBGImage_pad.gameObject.SetActive(false);
            } else if (deviceIsPadOrPhone.Equals("phone")) {
                smallBGImage.gameObject.SetActive(false);
            }
            BeginPlayXiongGuoActionEvent("xiongGuoResetPos#0");
        } else {
            BGMaterials[0].gameObject.SetActive(false);
            // Index 0 also shows the TV splash image for the device type. Any index other than 4
            // puts bgTextures[index] (or the pad version) in the small image. For example, (1, 2)
            // for a story shows image 2.
            if (_bgImageIndex.Equals(0)) {
                if (deviceIsPadOrPhone.Equals("Pad")) {
                    TVSplashImage_pad.gameObject.SetActive(true);
                } else if (deviceIsPadOrPhone.Equals("phone")) {
                    TVSplashImage.gameObject.SetActive(true);
                }
            }
            if (deviceIsPadOrPhone.Equals("Pad")) {
                smallBGImage_pad.gameObject.SetActive(true);
                smallBGImage_pad.sprite = bgTextures_pad[_bgImageIndex];
            } else if (deviceIsPadOrPhone.Equals("phone")) {
                smallBGImage.gameObject.SetActive(true);
                smallBGImage.sprite = bgTextures[_bgImageIndex];
            }
        }
    }
    #endregion

    /// <summary>
    /// 开启熊果执行某个方法事件
    /// </summary>
    /// <param name="_eventType"></param>
    public void BeginPlayXiongGuoActionEvent(string _eventType) {

        // Without subscribers the command is dropped silently. Callers get no sign of whether any
        // listener acted on it.
        if (CallXiongGuoActionEvent != null) {
            CallXiongGuoActionEvent(_eventType);
        }
    }
    public void CallActionEventFun(string _eventType) {
        if (CallActionEvent != null) {
            CallActionEvent(_eventType);
        }
    }

    #region 
    /// <summary>
    /// 销毁音乐界面
    /// </summary>
    public void DestroyMusicInterface() {
        // Destroy takes effect at the end of the frame. Clearing the reference right away makes
        // repeated calls do nothing.
        if (null != musicInterface) {
            Destroy(musicInterface);
            musicInterface = null;
        }
    }

    /// <summary>
    /// 隐藏音乐界面
    /// </summary>
    public void HideMusicInterface() {
        if (null != musicInterface) {
            // Toggles only the first child. The root instance and its state stay alive, but it
            // must have at least one child.
            musicInterface.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 相机移动之后显示音乐界面
    /// </summary>
    public void ViewMusicInterface() {
        if (null != musicInterface) {
            musicInterface.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 每隔一定时间 切换一个图片 依次切换图片
    /// </summary>
    /// <param name="_time"></param>
    public void LoadPicturesOneByOne(float _time, MeshRenderer _meshRender, Texture2D[] _textures) {
        StartCoroutine(PlayTVPictures_Loop(_time, _meshRender, _textures));
    }
    public IEnumerator PlayTVPictures_Loop(float _time, MeshRenderer _meshRender, Texture2D[] _textures) {
        for (int i = 0; i < _textures.Length; i++) {
            // MeshRenderer.material gives this renderer its own material instance, so the texture
            // change does not affect other renderers that share the material.
            _meshRender.material.mainTexture = _textures[i];
            yield return new WaitForSeconds(_time);
        }
    }

    /// <summary>
    /// 切换熊果Canvas界面的显示大小
    /// </summary>
    public void ChangeCanvas() {
        // The main screen uses Overlay mode with MatchWidthOrHeight scaling. Every other state
        // uses Camera mode with Expand scaling.
        if (interfaceState.Equals(InterfaceState.XiongGuo_Interface)) {
            MainScnenDataManager._instace.mainScnenUIManager.SetCanvaseScal_MatchWidthOrHeight();
            mainSceneCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        } else {
            MainScnenDataManager._instace.mainScnenUIManager.SetCanvaseScal_Expand();
            mainSceneCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
    }

    /// <summary>
    /// 加载图灵聊天机器人的问答数据
    /// </summary>
    /// <param name="_content"></param>
    /// <returns></returns>
    public IEnumerator LoadTULINGContent(string _content) {
        // Sends the question as a form POST with a key, the text and a user id. Only a reply whose
        // "code" is 100000 is spoken, using its "text" field. Other codes and network errors are
        // only logged.
        WWWForm wwwform = new WWWForm();
        wwwform.AddField("key", "YOUR_TULING_API_KEY");
        wwwform.AddField("info", _content);
        wwwform.AddField("userid", "123456789demo");
        WWW www = new WWW("http://www.tuling123.com/openapi/api", wwwform);
        yield return www;
        if (null == www.error) {
            Debug.Log(www.text);
            var code = LitJson.JsonMapper.ToObject(www.text)["code"];
            switch (code.ToString()) {
                case "100000":
                    SynthesisSpeech_Inner(LitJson.JsonMapper.ToObject(www.text)["text"].ToString());
                    break;
                default:
                    break;
            }
        } else {
            Debug.Log(www.error);
        }
    }

    #endregion
    #region ——————————————绑定设备代码————————————————
    /// <summary>
    /// 用户登录之前上传设备信息参数
    /// </summary>
    /// <param name="_url"></param>
    public void UpLoadUserBingInfo(string _url, UnityAction<WWW> CallBackFun = null) {
        // The PlayerPrefs key "userid" holds the TV id; QueryBingCallBackFun stores it there. The
        // form also carries the account id, the saved channel and the platform address. The
        // response goes to BingCallBack.
        WWWForm form = new WWWForm();
        //playerPrefs 存员tv的id
        form.AddField("tvid", PlayerPrefs.GetString("userid"));
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);
        form.AddField("carrier", PlayerPrefs.GetString("channel"));
        form.AddField("api", PlayerPrefs.GetString("platformAddress"));
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, BingCallBack, form);
    }

    /// <summary>
    /// 控制是否绑定过TV 如果没有，登录界面不自动跳转到TV界面
    /// </summary>
    /// <param name="_url"></param>
    public void QueryUserBing(string _url) {
        WWWForm form = new WWWForm();
        form.AddField("userId", AccountManager.Instance.CurAccountInfo.id);
        // Asks the server whether the logged-in account has a TV bound. QueryBingCallBackFun
        // handles the answer.
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, QueryBingCallBackFun, form);
    }

    public void QueryBingCallBackFun(WWW www) {
        Debug.Log(www.text);
        // A "bind" value of "1" or "2" means no TV is bound, and the account's bound-TV marker is
        // cleared. A value of "0" saves the returned TV id and channel to PlayerPrefs and marks
        // the account. Any other value changes nothing.
        if ("1" == LitJson.JsonMapper.ToObject(www.text)["bind"].ToString() || "2" == LitJson.JsonMapper.ToObject(www.text)["bind"].ToString()) {
            Debug.Log("此账号没有绑定TV");
            AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;

        } else if ("0" == LitJson.JsonMapper.ToObject(www.text)["bind"].ToString()) {
            Debug.Log("此账号绑定了TV");

            var tvidtemp = LitJson.JsonMapper.ToObject(www.text)["tvid"].ToString();
            var carriertemp = LitJson.JsonMapper.ToObject(www.text)["channel"].ToString();

            PlayerPrefs.SetString("userid", tvidtemp);
            AccountManager.Instance.CurAccountInfo.bundindTV = tvidtemp;
            PlayerPrefs.SetString("channel", carriertemp);
        }
    }

    public void BingCallBack(WWW www) {
        Debug.Log("上传绑定信息成功" + www.text);
        // Acts only when the response's "text" equals "成功". A `userType` of "login" clears the
        // bound-TV marker and "binding" sets it to "true"; any other type leaves it unchanged. The
        // TV interface opens in every accepted case.
        if (LitJson.JsonMapper.ToObject(www.text)["text"] != null) {
            if ("成功".Equals(LitJson.JsonMapper.ToObject(www.text)["text"].ToString())) {
                if (MainScnenDataManager._instace.mainScnenUIManager.userType.Equals("login")) {
                    AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
                }
                else if (MainScnenDataManager._instace.mainScnenUIManager.userType.Equals("binding"))
                {
                    AccountManager.Instance.CurAccountInfo.bundindTV = "true";
                }


                Debug.Log("绑定成功！！！！");
                LoadTVInterface();

            }
        }
    }
    #endregion


    /// <summary>
    /// 设置UI界面展开
    /// </summary>
    public void SetCanvaseScal_Expand() {
        mainSceneCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
    }

    /// <summary>
    /// 设置UI界面加载匹配宽度或高度
    /// </summary>
    public void SetCanvaseScal_MatchWidthOrHeight() {
        mainSceneCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
    }


    /// <summary>
    /// Time.time of the last video that started. PlayGuideVideo ignores calls within 1.5 seconds of
    /// it.
    /// </summary>
    private float HandheldPlayTime;

    /// <summary>
    /// 播放引导视频，语音介绍视频
    /// </summary>
    /// <param name="_videoName"></param>
    public void PlayGuideVideo(string _videoName) {
        // Only a video that actually starts restarts this 1.5-second window. A play at 10.0 blocks
        // a call at 11.0, but a call at 11.6 plays.
        if (Time.time - HandheldPlayTime < 1.5f) {
            return;
        }
        // The video must exist at persistentDataPath/Video/<name>.mp4. Otherwise the loading UI is
        // shown and the download is started instead.
        if (File.Exists(Application.persistentDataPath + "/Video/" + _videoName + ".mp4")) {
            HandheldPlayTime = Time.time;
            Debug.Log("视频存在播放");
            Handheld.PlayFullScreenMovie("file:///" + Application.persistentDataPath + "/Video/" + _videoName + ".mp4", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        } else {
            Debug.Log("不存在下载视频 显示下载页面");
            CallActionEventFun("ViewLoadingUI#");
            MainScnenDataManager._instace.loadResources.LoadGuideVideo(_videoName);
        }
    }

    /// <summary>
    /// 判断当前设备是平板还是手机
    /// </summary>
    /// <returns></returns>
    public string CheckeDeviceIsPhoneOrPad() {
        // Diagonal in inches = pixel diagonal / dpi. For example, 1920×1080 at 440 dpi gives about
        // 2203 / 440 ≈ 5.0, so "phone". 2048×1536 at 264 dpi gives 2560 / 264 ≈ 9.7, so "Pad".
        // Unity reports dpi as 0 when it is unknown; the float division then gives infinity, which
        // counts as "Pad".
        float diagonalSize = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
        if (diagonalSize >= 7) {
            Debug.Log("安卓平板");
            return "Pad";
        } else {
            Debug.Log("安卓手机");
            return "phone";
        }
    }

    /// <summary>
    /// Always adds the account's user id between the two named fields. For example,
    /// ("log/addButtonLog", "buttonType", "openSpeech", "deviceid", id) posts buttonType, userid
    /// and deviceid. With a non-empty `_UpdateType`, `_customParam` is sent as a JSON request
    /// instead, and the form is not used.
    /// </summary>
    public void UpLoadTJData(string _url, string _fieldOne = "", string _typeOne = "", string _fieldTwo = "", string _typeTwo = "", string _UpdateType = "", string _customParam = "") {
        WWWForm form = new WWWForm();
        form.AddField(_fieldOne, _typeOne);
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);
        form.AddField(_fieldTwo, _typeTwo);
        if (_UpdateType.Equals(string.Empty)) {
            MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, form);
        } else {
            MainScnenDataManager._instace.loadResources.JsonTypeRequest(_url, CallBackFun, _customParam);
        }
    }

    private void CallBackFun(WWW www) {

        Debug.Log(www.text);
    }

    /// <summary>
    /// 开启语音引导
    /// </summary>
    public void SpeechGuideSoundButtonControl() {
        // The speech-switch guide step: swaps mask one for mask two, stops listening, plays sound
        // 6 and shows the pointing hand.
        maskOne.SetActive(false);
        maskTwo.SetActive(true);

        StopSpeech();
        MainScnenDataManager._instace.soundItem.PlaySound(6);
        SpeechGuideHandControl(true);
    }

    /// <summary>
    /// 关闭语音引导
    /// </summary>
    public void QuitSpeechGuideSoundButtonControl() {
        // Runs only while the guide is active. The tip is hidden before `isBackStoryScene` is
        // cleared, because SpeechAgainTipControl does nothing once that flag is false. Native code
        // is told the guide ended, and both masks are hidden.
        if (!isEnterGuide) {
            return;
        }
        CallActionEventFun("EnableHeadAndHelpButton#");

        SpeechAgainTipControl(false);
        isBackStoryScene = false;
        MainScnenDataManager._instace.soundItem.PlaySound(12);

        EnterGuideScenen(false, 0);
        maskOne.SetActive(false);
        maskTwo.SetActive(false);
    }

    /// <summary>
    /// 语音提示小手控制
    /// </summary>
    public void SpeechGuideHandControl(bool _isView) {
        // Shows the hand when the argument is true and hides it when false. The device type does
        // not change the result.
        if (_isView) {
            if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad")) {
                speechGuideHand.SetActive(true);
            } else {
                speechGuideHand.SetActive(true);
            }
        } else {
            speechGuideHand.SetActive(false);
        }
    }

    /// <summary>
    /// 语音引导,版本再识提示
    /// </summary>
    /// <param name="isview"></param>
    public void SpeechAgainTipControl(bool isview) {
        // Acts only during the story-return guide step. Outside it, the tip keeps whatever state
        // it has.
        if (isBackStoryScene) {
            if (isview) {
                speechGuideAgainTip.SetActive(true);
            } else {
                speechGuideAgainTip.SetActive(false);
            }
        }
    }

    public void CloseLoginFace() {
        // After login it resumes listening if enabled, hides the login face, applies the default
        // clothes, and shows the TV button 0.5 seconds later. On mobile it tells native code the
        // TV screen is closed.
        if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg) {
            MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        }
        loginFace.SetActive(false);
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("DefaultChangeClothes");
        StartCoroutine(DelayViewTVButton());
        if (Application.isMobilePlatform) {
            MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen(false);
        }
    }

    public void OpenTVButton() {
        StartCoroutine(DelayViewTVButton());
    }

    public IEnumerator DelayViewTVButton() {
        // The 0.5-second delay before the TV button appears, shared by CloseLoginFace and
        // OpenTVButton.
        yield return new WaitForSeconds(0.5f);
        tvButton.SetActive(true);
    }

}
