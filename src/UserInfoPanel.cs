/*
 * Profile panel that shows the account's head picture, nickname, age and sex. It refreshes them on
 * Start, on UpdateUserInfoCall and on the updateUserinfo action event, and shows placeholder
 * values on LogoutAccount. The close button returns the main scene to the XiongGuo interface. The
 * setting button routes to SettingPanel or to ParentsVerificationPanel, depending on how long ago
 * parentLockTime was stamped.
 */
using UnityEngine;
using UnityEngine.UI;

//用户信息界面
public class UserInfoPanel : UIBasePanel
{
    //头像
    public RawImage headImage;
    //昵称
    public Text nickLabel;
    //年龄
    public Text ageLabel;
    //性别
    public Text gender;
    //关闭
    public Button closeBtn;
    //设置
    public Button settingBtn;
    public Texture2D inconTexture;

    private void Awake()
    {
        closeBtn.onClick.AddListener(OnClickCloseBtn);
        settingBtn.onClick.AddListener(OnClickSettingBtn);
    }
    private void Start()
    {
        SetUserInfo();

        AccountManager.Instance.UpdateUserInfoCall.AddListener(SetUserInfo);
    }

    public void ActionFun(string _type)
    {
        string[] strings = _type.Split('#');
        // Only the text before the first '#' chooses the case.
        switch (strings[0])
        {
            case "updateUserinfo":
                SetUserInfo();
                break;
            case "LogoutAccount":
                headImage.texture = inconTexture;                
                gender.text = "小王子";
                ageLabel.text="3岁";
                nickLabel.text = "小宝贝";
                break;
            default:
                break;
        }
    }
    private void OnEnable()
    {
        // Removed first, so each enable leaves one handler; it stays while the panel is closed, so
        // a logout's "LogoutAccount" still resets the labels.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        
        // The saved picture is used only after login and when the file exists. LoadImageByIO
        // returns null otherwise, which leaves the current texture in place.
        if(MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess
        &&ImageUitl.LoadImageByIO(Application.persistentDataPath+ "/headPic.jpg",200,200)!=null )
        {
           headImage.texture =  ImageUitl.LoadImageByIO(Application.persistentDataPath+ "/headPic.jpg",200,200);
        }
    }
    private void OnDisable()
    {
        // Runs whenever the panel is deactivated, including through ClosePanel.
        MainScnenDataManager._instace.mainScnenUIManager.OpenTVButton();
    }
    //设置个人信息
    void SetUserInfo()
    {
        // Without userInfo, the labels keep their current values.
        if (AccountManager.Instance.CurAccountInfo.userInfo == null)
        {
            return;
        }

        if (AccountManager.Instance.CurAccountInfo.HeadIcon != null)
        {
            Debug.Log("更新头像！！！！！！！");
            headImage.texture = AccountManager.Instance.CurAccountInfo.HeadIcon;
        }
        nickLabel.text = AccountManager.Instance.CurAccountInfo.userInfo.nickname;
        ageLabel.text = (AccountManager.Instance.CurAccountInfo.GetAgeByBirthdate()) + "岁";

        // A computed age of 0 is shown as 1岁.
        if (AccountManager.Instance.CurAccountInfo.GetAgeByBirthdate().ToString().Equals("0"))
        {
            ageLabel.text = "1岁";
        }

        gender.text = AccountManager.Instance.CurAccountInfo.userInfo.sex;
    }
    //关闭面板
    private void OnClickCloseBtn()
    {
        // Speech restarts whenever recognition is on, without the top-layer check that
        // SettingPanel's back button makes.
        if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg)
        {
            MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        }
        UIManager.Instance.CloseTopUI();
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;

        MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);

        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
    }
    //进入设置
    private void OnClickSettingBtn()
    {
        UIManager.Instance.CloseTopUI();
        // The panel is already closed here, so either branch reopens MainPanel; settings open only
        // after a successful Login().
        if (!AppManager.Instance.Login())
        {
            MainScnenDataManager._instace.soundItem.PlaySound(9);
            UIManager.Instance.OpenUIOnTop("UI/MainPanel");
            return;
        }

        UIManager.Instance.OpenUIOnTop("UI/MainPanel");

        // parentLockTime is stamped by SettingPanel's back button. If it was stamped at 100
        // seconds, a tap at 350 (250 apart) opens settings, while a tap at 450 asks for
        // verification.
        if (Time.time - AppManager.Instance.parentLockTime <= 300)
        {
            UIManager.Instance.OpenUIOnTop("UI/SettingPanel");
        }
        else
        {
            UIManager.Instance.OpenUIOnTop("UI/ParentsVerificationPanel");
        }
    }
}
