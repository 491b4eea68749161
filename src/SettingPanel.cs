/*
 * Settings hub that shows the current account's head picture, nickname, age and sex. It opens the
 * sub-panels for profile, account, usage time, feedback, about and help, each after setting
 * UILayerIndex to 2. The profile labels are refreshed from AccountManager on Start, on every
 * enable, on UpdateUserInfoCall and on the updateUserinfo action event. Update watches for Escape
 * and for the ChangeHeadImage flag, which reloads the head picture from the saved file. The back
 * button restores the main scene's state, and logout waits on LoginManager before reopening
 * MainPanel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingPanel : UIBasePanel
{
    public Button backBtn;
    public RawImage headImage;
    public Text nickName;
    public Text age;
    public Text gender;

    public Button userInfoBtn;
    public Button accountBtn;
    public Button useTimeBtn;
    public Button opintionBtn;
    public Button aboutBtn;
    public Button helpBtn;
    public Button updateBtn;
    public Transform updateTip;
    public Transform noUpdateTip;
    public Button logoutBtn;

    private void Awake()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        userInfoBtn.onClick.AddListener(OnClickUserInfoBtn);
        accountBtn.onClick.AddListener(OnClickAccountBtn);
        useTimeBtn.onClick.AddListener(OnClickUseTimeBtn);
        opintionBtn.onClick.AddListener(OnClickOpintionBtn);
        aboutBtn.onClick.AddListener(OnClickAboutBtn);
        helpBtn.onClick.AddListener(OnClickHelpBtn);
        updateBtn.onClick.AddListener(OnClickUpdateBtn);
        logoutBtn.onClick.AddListener(OnClickLogoutBtn);
    }

    private void Start()
    {
        SetInfo();
        // Start runs once, so this listener is added once per panel instance; OnEnable covers
        // later reopenings.
        AccountManager.Instance.UpdateUserInfoCall.AddListener(SetInfo);
        // HasAppUpdate is read only here, so the hint shows the state at the panel's first Start.
        if (AppManager.Instance.HasAppUpdate)
        {
            updateTip.gameObject.SetActive(true);
            noUpdateTip.gameObject.SetActive(false);
        }
        else
        {
            updateTip.gameObject.SetActive(false);
            noUpdateTip.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        //监听Android返回键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("退出键");
            // While SetHeadPanel is on top, Escape is ignored here so it does not close the
            // settings panel underneath.
            if (UIManager.Instance.currTopUI.Equals("UI/SetHeadPanel"))
            {
                return;
            }
            OnClickBackBtn();
        }
        if (MainScnenDataManager._instace.mainScnenUIManager.ChangeHeadImage)
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            // The flag is cleared before loading, so the picture is reloaded once each time the
            // flag is set. 200 by 200 is only the texture's starting size.
            MainScnenDataManager._instace.mainScnenUIManager.ChangeHeadImage = false;
            headImage.texture = ImageUitl.LoadImageByIO(Application.persistentDataPath + "/headPic.jpg", 200, 200);
        }
    }

    public void ActionFun(string _type)
    {
        // Only the text before the first '#' is used. Both updateUserinfo and updateUserinfo#1
        // refresh the labels, and anything else is ignored.
        string[] strings = _type.Split('#');
        switch (strings[0])
        {
            case "updateUserinfo":
                SetInfo();
                break;
            default:
                break;
        }
    }
    private void OnEnable()
    {
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;

        SetInfo();
    }

    //设置个人信息
    void SetInfo()
    {
        // A null HeadIcon keeps the texture already shown.
        if (AccountManager.Instance.CurAccountInfo.HeadIcon != null)
        {
            headImage.texture = AccountManager.Instance.CurAccountInfo.HeadIcon;
        }
        nickName.text = AccountManager.Instance.CurAccountInfo.userInfo.nickname;
        age.text = (AccountManager.Instance.CurAccountInfo.GetAgeByBirthdate()).ToString()+"岁";

        // A computed age of 0 is shown as 1岁.
        if (AccountManager.Instance.CurAccountInfo.GetAgeByBirthdate().ToString().Equals("0"))
        {
            age.text = "1岁";
        }

        gender.text = AccountManager.Instance.CurAccountInfo.userInfo.sex;
    }
    //返回
    private void OnClickBackBtn()
    {
        Debug.Log("执行以及返回！！！！！！！！");
        // Speech restarts only when recognition is on and the top layer is 1.
        if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg)
        {
            if (UIManager.Instance.currTopLayer == 1)
            {
                MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
            }
        }

        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;
        MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
        // This time is what the parent check measures from: UserInfoPanel's setting button opens
        // SettingPanel without verification within 300 seconds of it.
        AppManager.Instance.parentLockTime = Time.time;
        // Both branches close the top UI. Once no layer is left (currTopLayer 0), they switch
        // interfaceState to XiongGuo_Interface.
        if (ScenesManager.Instance.CurrSceneName != "MainScene")
        {
            UIManager.Instance.CloseTopUI();
            if (UIManager.Instance.currTopLayer.Equals(0))
            {
                Debug.Log("进入熊果场景");
                MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
            }
        }
        else
        {
            UIManager.Instance.CloseTopUI();
            if (UIManager.Instance.currTopLayer.Equals(0))
            {
                Debug.Log("进入熊果场景");
                MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
            }
        }
    }
    //个人中心
    private void OnClickUserInfoBtn()
    {
        // Layer index 2 marks a sub-panel over settings; the Escape handlers of SetUseTimePanel
        // and SuggestionsPanel set it back to 1.
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/BabyInfoPanel");
    }
    //账号与安全
    private void OnClickAccountBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/AccountPanel");
    }
    //使用时长
    private void OnClickUseTimeBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/SetUseTimePanel");
    }
    //意见反馈
    private void OnClickOpintionBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/SuggestionsPanel");
    }
    //关于我们
    private void OnClickAboutBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/AboutUsPanel");
    }
    //帮助中心
    private void OnClickHelpBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
        UIManager.Instance.OpenUIOnTop("UI/HelpPanel");
    }
    //检查更新
    private void OnClickUpdateBtn()
    {
        // Without an update, the button does nothing.
        if (AppManager.Instance.HasAppUpdate)
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
            UIManager.Instance.OpenUIOnTop("UI/SettingDialogPanel");
            // SetDialog runs after the panel is open. It replaces the panel's ensure listeners,
            // including its own default one, with UpdateApp, which opens AppUrl.
            UIManager.Instance.GetUIPanel<SettingDialogPanel>("UI/SettingDialogPanel").SetDialog("立即更新", UpdateApp);
        }
    }
    private void UpdateApp()
    {
        Application.OpenURL(AppManager.Instance.AppUrl);
    }
    //退出登录
    private void OnClickLogoutBtn()
    {
        // The wait panel covers the screen until LogoutAccountResponse closes it.
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
        LoginManager.Instance.LogoutAccount(LogoutAccountResponse);
    }
    //退出结果
    private void LogoutAccountResponse(string msg)
    {
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/MainPanel");
        // Here "1" means success, unlike the "0" used by the usage-time and feedback replies. Any
        // other reply is shown as the notice text itself.
        if (msg == "1")
        {
            AppManager.Instance.LogoutEvent();
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(msg,2.0f);
        }
    }
}
