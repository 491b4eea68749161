/*
 * Drives the music and story playback screen by reading playback state from the shared soundItem
 * on the MainScnenDataManager singleton and mirroring it in a progress slider, time labels and
 * play/mode button sprites. Other code steers the screen by sending '#'-separated commands through
 * CallActionEvent, which Awake subscribes and OnDestroy unsubscribes. Each frame, Update handles
 * the back key, refreshes the slider and labels, and in guide mode swaps the guide masks every 15
 * seconds. Page-access statistics are uploaded on Start and again in BackMainScene, tagged as
 * story or music from interfaceState.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//音乐和故事界面管理
//管理音乐和故事页面的UI控制，播放音乐等
public class MusicInterfaceManager : MonoBehaviour
{
    public GameObject loading;

    public GameObject maskGuideOne;                           //指导遮罩1

    public GameObject maskGuideTwo;                           //指导遮罩2

    public GameObject handSpine;                              //手势动画

    public GameObject handSpine_phone;                        //手势动画

    public GameObject[] SpineAnimations;                      //小熊果的动画，按设备类型显示

    public Slider soundSlider;                                //播放滚动条

    public GameObject nextMusicBUtton;                        //下一个音乐的按钮父级

    public Text musicName;                                    //音乐名称

    public Text musicPlayTime;                                //音乐播放时间

    public Text musicTotalTime;                               //音乐总时间

    /// <summary>
    /// Seconds of the current clip. It stays 0 until the "musicTotalLength" command runs
    /// ViewTotalMusicLenght, and ControlSlider and DragSliderViewTime both divide by or scale with
    /// it.
    /// </summary>
    public int musicTotalLength;                              //音乐总共时长

    /// <summary>
    /// Set by CloseSound and cleared by openSound; while set, DragSliderViewTime shows the slider's
    /// position in place of the playing time.
    /// </summary>
    bool sliderDownDrag;                                      //音乐的进度条拖动中标志

    ToolFunction toolFunction;

    public Image[] buttonImages;                              //0：播放模式，1：播放音乐

    public Sprite[] buttonSprits;                             //0：左向,1：循环,2：播放,3：暂定

    Image[] imagesAll;                                        //当前界面中所有的图片
    Text[] textAll;                                           //当前界面的文本

    Vector3 ImageAllPos;
    Vector3 textAllPos;

    /// <summary>
    /// Seconds accumulated by TimeCount; it is reset only when the threshold is passed.
    /// </summary>
    float mytime=0;

    /// <summary>
    /// Subscribing here reads the singleton, so MainScnenDataManager._instace must already exist
    /// when this object wakes.
    /// </summary>
    void Awake()
    {
        //注册开关的监听器
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;                              //设置不锁屏

        // The string match is exact: "Pad" and "phone" each enable one of the two animations, and
        // any other value leaves both as they were.
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            Debug.Log("执行pad代码！！！！！！！！！");
            //加载小熊果动画
            SpineAnimations[0].SetActive(false);
            SpineAnimations[1].SetActive(true);
        }
        else if(MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("phone"))
        {
            Debug.Log("执行phone代码！！！！！！！！！");
            SpineAnimations[0].SetActive(true);
            SpineAnimations[1].SetActive(false);
        }


        toolFunction = new ToolFunction();      

        imagesAll = this.GetComponentsInChildren<Image>();
        textAll = this.GetComponentsInChildren<Text>();

        ViewLoading();//执行加载界面 

        // The access record differs only in its page tag, "storyScnen" or "musicScnen".
        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Story_Interface))
        {
            PageTJStruct pageTJ = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "storyScnen");
            string pageTJJsonStr = LitJson.JsonMapper.ToJson(pageTJ);
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty,string.Empty,string.Empty,string.Empty,"jsonType" , pageTJJsonStr);           

            // The argument is passed as-is to the bear-fruit animation event.
            MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#31#33");//开始故事播放的时候，小熊果播放网球动画
        }
        else
        {
            PageTJStruct pageTJ = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "musicScnen");
            string pageTJJsonStr = LitJson.JsonMapper.ToJson(pageTJ);
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty, string.Empty, string.Empty, string.Empty, "jsonType", pageTJJsonStr);
        }                              
    }

    // Update is called once per frame
    void Update()
    {        
        //判断返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("退出键");
            BackMainScene();
        }

        //控制播放进度滑动滚动条
        ControlSlider();
        //计算音乐播放时间
        ViewMusicTime();
        //拖动滚动条设置歌曲显示的时间
        DragSliderViewTime();

        //判断15秒后进入第二个播放界面指导遮罩
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
        {
            // TimeCount resets after firing, so this block runs again every 15 seconds while guide
            // mode lasts. On phone, handSpine itself stays inactive, so the activeSelf check
            // passes again at each later mark and re-applies the same states.
            if (TimeCount(15))
            {
                Debug.Log("15秒倒计时完成，显示返回提示");
                if (!handSpine.activeSelf)
                {
                    if(MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
                    {                        
                        handSpine.SetActive(true);
                    }
                    else
                    {
                        handSpine_phone.SetActive(true);
                    }
                    maskGuideOne.SetActive(false);
                    maskGuideTwo.SetActive(true);
                }
            }
        }
    }

    bool TimeCount(float time)
    {
        
        // Frame time is summed, so the threshold counts seconds of play. For example, at 60 fps
        // with time 15, true comes on the frame where the sum first exceeds 15, about frame 901.
        mytime += Time.deltaTime ;
        Debug.Log(mytime);
        if (mytime> time)
        {
            mytime = 0;
            Debug.Log("计时到！！！");
            return true;
        }

        return false;
    }

    //播放时间展示
    public void ViewMusicTime()
    {
        //播放时间
        int helpPlayTime = (int)MainScnenDataManager._instace.soundItem.GetMusicTime();
        // Splits whole seconds into minutes and seconds and pads each to two digits when below 10.
        // For example, 75 gives 1 and 15, shown as "01:15", and 605 gives 10 and 5, shown as
        // "10:05". Minutes above 99 are printed in full.
        int playTime_time = helpPlayTime / 60;
        int playTime_miao = helpPlayTime % 60;

        if (playTime_time < 10)
        {
            if (playTime_miao < 10)
            {
                musicPlayTime.text = "0" + playTime_time + ":0" + playTime_miao;
            }
            else if(playTime_miao >= 10 && playTime_miao < 60)
            {
                musicPlayTime.text = "0" + playTime_time + ":" + playTime_miao;
            }
        }
        else
        {
            if (playTime_miao < 10)
            {
                musicPlayTime.text = playTime_time + ":0" + playTime_miao;
            }
            else if(playTime_miao >= 10 && playTime_miao < 60)
            {
                musicPlayTime.text = playTime_time + ":" + playTime_miao ;
            }
        }
    }

    //总长度时间
    public void ViewTotalMusicLenght()
    {
        // Also stores the length in musicTotalLength for the slider maths, not only for the label.
        musicTotalLength = MainScnenDataManager._instace.soundItem.GetMusicTotalTime();

        int totalTime_time = musicTotalLength / 60;
        int totalTime_miao = musicTotalLength % 60;

        if (totalTime_time < 10)
        {
            if (totalTime_miao < 10)
            {
                musicTotalTime.text = "0" + totalTime_time + ":0" + totalTime_miao;
            }
            else if(totalTime_miao >= 10 && totalTime_miao < 60)
            {
                musicTotalTime.text = "0" + totalTime_time + ":" + totalTime_miao;
            }
        }
        else
        {
            if (totalTime_miao<10)
            {
                musicTotalTime.text = totalTime_time + ":0" + totalTime_miao;
            }
            else if(totalTime_miao >= 10 && totalTime_miao < 60)
            {
                musicTotalTime.text = totalTime_time + ":" + totalTime_miao;
            }
        }
    }

    //拖动滚动条，显示的播放时间
    //播放跟随滚动条拖动，开始播放
    public void DragSliderViewTime()
    {
        // Update calls this after ViewMusicTime, so during a drag this text overwrites the playing
        // time on the same frame.
        if (sliderDownDrag)
        {
            // The slider runs 0 to 100, so one unit is one hundredth of the clip. For example,
            // with a 200-second clip each unit is 2 s, and a value of 45 shows 90 s as "01:30".
            float secondsPerUnit = musicTotalLength / 100f;
            int helpPlayTime = (int)(soundSlider.value * secondsPerUnit);

            int playTime_time = helpPlayTime / 60;
            int playTime_miao = helpPlayTime % 60;

            if (playTime_time < 10)
            {
                if (playTime_miao < 10)
                {
                    musicPlayTime.text = "0" + playTime_time + ":0" + playTime_miao;
                }
                else if(playTime_miao >= 10 && playTime_miao < 60)
                {
                    musicPlayTime.text = "0" + playTime_time + ":" + playTime_miao;
                }
            }
            else
            {
                if (playTime_miao < 10)
                {
                    musicPlayTime.text = playTime_time + ":0" + playTime_miao;
                }
                else if(playTime_miao >= 10 && playTime_miao < 60)
                {
                    musicPlayTime.text = playTime_time + ":" + playTime_miao;
                }
            }
        }

    }

    //设置循环和单曲
    public void SetLoopModel()
    {
        MainScnenDataManager._instace.soundItem.SetLoopModel();
    }

    //播放音乐
    public void PlayingMusic()
    {       
        MainScnenDataManager._instace.soundItem.PlayingMusic();
    }

    //播放进度播放
    public void PlayProgress()
    {
        // Passes the raw 0–100 slider value on. The conversion to a position in the clip is done
        // by soundItem.
        MainScnenDataManager._instace.soundItem.PlayProgress(soundSlider.value);
    }

    //播放下一个音乐
    public void PlayNextMusic()
    {

        // The total label is cleared at once. The new length arrives later through the
        // "musicTotalLength" command.
        musicTotalTime.text = "00:00";
        
        MainScnenDataManager._instace.soundItem.StopAudio();//停止之前的音乐播放

        // The loading cover stays up until a "HideLoading" command reaches ActionFun.
        ViewLoading();

        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Story_Interface))
        {
            // Story mode hands the switch to mainScnenUIManager.NextStory. Music mode starts
            // playback and asks loadResources for the track after the current SoundIndex.
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "NextStoryButton", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty, string.Empty);

            MainScnenDataManager._instace.mainScnenUIManager.NextStory();         
        }
        else
        {
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "NextMusicButton", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty, string.Empty);

            PlayingMusic();
            MainScnenDataManager._instace.loadResources.QueryNextMusic(MainScnenDataManager._instace.soundItem.SoundIndex.ToString());
        }

        // After either branch, playback is started again if the audio source is not playing at
        // this point.
        if (!MainScnenDataManager._instace.soundItem.audioSource.isPlaying)
        {
            PlayingMusic();
        }

    }

    //无音乐播放
    public void CloseSound()
    {
        // Muting is the marker ControlSlider checks, so the slider is not pulled back to the
        // playing position while the user holds it.
        sliderDownDrag = true;
        MainScnenDataManager._instace.soundItem.audioSource.volume = 0;

        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("StopXGAnimation");
    }

    public void openSound()
    {
        sliderDownDrag = false;
        MainScnenDataManager._instace.soundItem.audioSource.volume = 1;
        // Sprite 2 is shown on the play button, and PlayProgress then seeks to wherever the slider
        // was released.
        buttonImages[1].sprite = buttonSprits[2];

        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("PlayXGAnimation");
        PlayProgress();
    }

    //控制播放进度滑动滚动条
    public void ControlSlider()
    {
        // With no clip there is nothing to track. With volume 0 the slider is being dragged, so
        // the user's position is left alone.
        if (null == MainScnenDataManager._instace.soundItem.audioSource.clip)
        {
            return;
        }

        if (MainScnenDataManager._instace.soundItem.audioSource.volume.Equals(0))
        {
            return;
        }

        //播放状态
        if (MainScnenDataManager._instace.soundItem.audioSource.isPlaying)
        {
            // The position maps to 0–100 of musicTotalLength, cut to a whole number. For example,
            // 30 s of a 120 s clip gives 25.
            soundSlider.value = (int)(100*MainScnenDataManager._instace.soundItem.GetMusicTime() / musicTotalLength);
        }
    }

    //返回主界面
    public void BackMainScene()
    {
        // Undoes Start's keep-awake setting before leaving the screen.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;                          //设置重新启动锁屏

        //音乐或者故事播放updatelog
        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Story_Interface))
        {
            // The back flag is set only while the guide is active, marking which screen the guide
            // left.
            if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
            {
                MainScnenDataManager._instace.mainScnenUIManager.isBackStoryScene = true;//退出故事播放界面的时候设置
            }

            PageTJStruct pageTJ = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "storyScnen");
            string pageTJJsonStr = LitJson.JsonMapper.ToJson(pageTJ);
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty, string.Empty, string.Empty, string.Empty, "jsonType", pageTJJsonStr);
        }
        else
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
            {
                MainScnenDataManager._instace.mainScnenUIManager.isBackMusicScene = true;//退出音乐播放界面的时候设置
            }

            PageTJStruct pageTJ = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "musicScnen");
            string pageTJJsonStr = LitJson.JsonMapper.ToJson(pageTJ);
            MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty, string.Empty, string.Empty, string.Empty, "jsonType", pageTJJsonStr);
        }

        // These flags on mainScnenUIManager are reset on every exit, whether it came from the back
        // key or from the "BackMainScene" command.
        MainScnenDataManager._instace.mainScnenUIManager.canOnlyEnteryOnce = false;//退出界面标识，允许通过网球晃动进入

        MainScnenDataManager._instace.loadResources.StopLoad();//停止资源加载

        MainScnenDataManager._instace.mainScnenUIManager.canPlayNextStory = false;//控制故事播放完成后不能立刻播放下一首故事音频

        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("PlayXGAnimation");//返回时执行小熊果动画，备后边播放

        //播放休息断续播放
        MainScnenDataManager._instace.mainScnenUIManager.UnityToAndroid_canListenSpeech();
        // This method does not destroy the screen itself; it only resets shared state and restarts
        // speech listening on the UI manager.
        MainScnenDataManager._instace.mainScnenUIManager.StartSpeechAfterFinish_Unity();     
    }

    public void ActionFun(string _musicName)
    {
        //动作监听处理
        string[] act = _musicName.Split('#');
        // The first '#'-separated field selects the action. For example, "musicName#Song" sets the
        // label to "《Song》". "musicPlayModel" and "musicPlay" read act[1] without a length check,
        // so they need a second field. Unknown commands are ignored.
        switch (act[0])
        {
            case "musicName":
                if (act.Length > 1)
                {
                    _musicName = act[1];
                    musicName.text = "《" + _musicName + "》";
                }
                break;
            case "musicTotalLength":
                ViewTotalMusicLenght();
                break;
            case "musicPlayModel":
                // "loop" shows sprite 1 and any other mode shows sprite 0 on the mode button.
                if (act[1].Equals("loop"))
                {
                    buttonImages[0].sprite = buttonSprits[1];
                }
                else
                {
                    buttonImages[0].sprite = buttonSprits[0];
                }
                break;
            case "musicPlay":
                // "play" shows sprite 3 and any other state shows sprite 2 on the play button.
                if (act[1].Equals("play"))
                {
                    buttonImages[1].sprite = buttonSprits[3];
                }
                else
                {
                    buttonImages[1].sprite = buttonSprits[2];
                }
                break;
            case "BackMainScene":
                BackMainScene();
                break;
            case "ViewLoading":
                ViewLoading();
                break;
            case "HideLoading":
                HideLoading();
                break;
            default:
                break;
        }  
    }


    //界面加载
    void ViewLoading()
    {
        loading.SetActive(true);
    }

    void HideLoading()
    {
        loading.SetActive(false);
    }

    void OnDestroy()
    {
        HideLoading();
        toolFunction = null;

        // The singleton may already be gone when objects are torn down, so unsubscribing is
        // skipped in that case.
        if (MainScnenDataManager._instace != null)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        }       
    }

}
