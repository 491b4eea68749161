/*
 * Drives the guide-video panel by calling the shared main-scene UI manager, which owns the video
 * player and the action event. A loading overlay follows the viewloading flag, which is set by
 * "ViewLoadingUI" and "HideLoadingUI" messages arriving through ActionFun. The panel can toggle
 * play and pause, close the video, or exit back to the main interface.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoGuideManager : MonoBehaviour {
    /// <summary>
    /// Update shows or hides this object every frame, so it must be assigned before the panel is
    /// enabled.
    /// </summary>
    public GameObject loding;

    public GameObject playButton;//播放按钮
    public GameObject playImage;//播放图标

    public bool viewloading=false;//加载页面是否显示

    // Use this for initialization
    void Start () {
        
    }

    private void OnEnable()
    {
        // Subscribed on every enable; OnDisable removes the handler again, so a re-enabled or
        // destroyed guide leaves no extra ActionFun on the event.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += this.ActionFun;
    }

    private void OnDisable()
    {
        // The shared manager may already be gone when this object is torn down with the scene.
        if (MainScnenDataManager._instace != null)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= this.ActionFun;
        }
    }

    // Update is called once per frame
    void Update () {
        // Because this runs every frame, viewloading decides the overlay's state; setting loding
        // active anywhere else is undone on the next frame.
        if (this.viewloading) {//加载页面调用
            loding.SetActive(true);
        } else {
            loding.SetActive(false);
        }
    }

    //关闭视频
    public void CloseVideo()
    {
        MainScnenDataManager._instace.mainScnenUIManager.videoPlayer.Pause();
        MainScnenDataManager._instace.mainScnenUIManager.videoPlayer.Stop();

        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("ViewHeadAndHelpButton#");//显示花椒按钮、帮助按钮
        MainScnenDataManager._instace.mainScnenUIManager.ViewMusicInterface();
    }

    //视频的播放与暂停
    public void PlayingVideo()
    {
        // When the player is not playing, whether paused, stopped or never started, this toggle
        // calls Play.
        if (MainScnenDataManager._instace.mainScnenUIManager.videoPlayer.isPlaying)
        {
            MainScnenDataManager._instace.mainScnenUIManager.videoPlayer.Pause();
        }
        else
        {
            MainScnenDataManager._instace.mainScnenUIManager.videoPlayer.Play();
        }
    }

    //播放某个视频
    public void PlayVideo(String _videoName)
    {
        MainScnenDataManager._instace.mainScnenUIManager.PlayGuideVideo(_videoName);
    }

    //Tv动作回调
    public void ActionFun(String _type) {
        // Only the text before the first '#' picks the case. For example, "ViewLoadingUI#" splits
        // into "ViewLoadingUI" and an empty string, which sets viewloading to true. Any other key
        // is ignored.
        string[] backStrList = _type.Split('#');
        switch (backStrList[0]) {
            case "ViewLoadingUI":
                this.viewloading = true;
                break;

            case "HideLoadingUI":
                this.viewloading = false;
                break;
        }
    }



    //退出视频返回搜索界面
    public void CloseClick()
    {
        // This is set again so the interface can be entered after the video is left.
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;
        
        MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.OpenTVButton();
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("DestroyLoadWWWVideo#");
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("EnableHeadAndHelpButton#");//界面按钮可用
        
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("speechFinish");

        // Speech recognition restarts only when speechRecg is true.
        if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg)
        {
            MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        }
        
        // The interface state is set after the broadcasts and speech restart above.
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.DestroyMusicInterface();
        
    }
}
