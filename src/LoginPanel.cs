/*
 * Login screen offering a phone-plus-verification-code login and a WeChat login. A phone login
 * validates the number and code, checks the network, shows a wait panel and sends a LoginRequest.
 * WeChat authorizes through WechatManager, exchanges the code for user info, then logs in with the
 * unionid. On success the login is saved locally, the wait panel and this panel close, and
 * "Login#" makes LaunchPanel log in from the saved data. Update drives a 120-second countdown on
 * the code button. OnEnable and OnDisable dim and restore MainPanel's buttons through the shared
 * action event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : UIBasePanel
{

    public GameObject chooseLoginFace;
    public GameObject verficationLoginFace;
    public Button getVerificationButton;
    public Text getVerificationText;
    public InputField mobileInputField;
    public InputField passwordInputField;

    public Button forgetPasswordBtn;
    public Button registerBtn;
    public Button loginBtn;
    public Button wechatBtn;
    public Button backBtn;
    /// <summary>
    /// Set by OnClickGetVerifyCodeBtn; cleared when the countdown ends or the panel is enabled.
    /// </summary>
    bool beginCountTime = false;
    /// <summary>
    /// Seconds elapsed in the current countdown.
    /// </summary>
    float myTime;
    /// <summary>
    /// Either "phone" or "wx"; it decides what LoginSuccess saves.
    /// </summary>
    string loginType = string.Empty;
    private void Start()
    {
        forgetPasswordBtn.onClick.AddListener(OnClickForgetPasswordBtn);
        registerBtn.onClick.AddListener(OnClickRegisterBtn);
        loginBtn.onClick.AddListener(OnClickLoginBtn);
        wechatBtn.onClick.AddListener(OnClickWechatBtn);            
        backBtn.onClick.AddListener(OnClickBackBtn);          
    }

    /// <summary>
    /// 更新Button的文字倒计时
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="oringText"></param>
    /// <param name="viewCountTime"></param>
    public void TimeCount(int _time, string oringText = null, string viewCountTime = null, Button button = null)
    {
        if (beginCountTime)
        {
            if (null != button)
            {
                // The button argument is only checked for null; the getVerificationButton field is
                // the one disabled and re-enabled.
                getVerificationButton.enabled = false;
            }
            if (viewCountTime != null)
            {
                // Elapsed time is added inside this expression, so it accumulates only when
                // viewCountTime is non-null. For example, with _time 120 and myTime 30.4,
                // (int)30.4 is 30 and the label reads "90s".
                getVerificationText.text = (_time - (int)(myTime += Time.deltaTime)).ToString() + "s";
            }

            // The countdown ends once elapsed time passes _time; then the label and button are
            // restored and the timer reset.
            if ((_time - myTime) < 0)
            {
                if (null != button)
                {
                    getVerificationButton.enabled = true;
                }
                if (oringText != null)
                {
                    getVerificationText.text = oringText;
                }
                beginCountTime = false;
                myTime = 0;
            }
        }
    }

    private void Update()
    {
        // The back key closes the screen through UIManager, which then can open it again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.Instance.CloseTopUI();
        }
        // Runs every frame with a 120-second limit; the current label text is passed only so the
        // non-null check lets the countdown update.
        TimeCount(120, "获取验证码", getVerificationText.text, getVerificationButton);
    }

    private void OnDisable()
    {
        // Leaving the screen returns the main scene to its home state, restarts the rest timer
        // from now, stops sound and re-enables MainPanel's head and help buttons.
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.xiongRestCountTime = Time.time;
        MainScnenDataManager._instace.soundItem.CloseSound();
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("EnableHeadAndHelpButton#");
        this.mobileInputField.text = string.Empty;
        this.passwordInputField.text = string.Empty;
        // Pairs with the subscription in OnEnable, so "NoWX" is handled only while this panel is
        // active.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
    }

    private void OnEnable()
    {
        // Added on every enable and removed on disable, so only the open screen answers "NoWX".
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        // Every opening starts with a fresh countdown and the default label on an enabled button.
        myTime = 0f;
        // There is no trailing '#', but the split still yields "HideHeadAndHelpButton" as the
        // first part, so MainPanel's case matches.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HideHeadAndHelpButton");
      
        beginCountTime = false;
        getVerificationButton.enabled = true;
        getVerificationText.text = "获取验证码";
        ViewLoginFace();
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        Debug.Log("检测微信是否安装");
    }



    /// <summary>
    /// 忘记密码
    /// </summary>
    private void OnClickForgetPasswordBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/AuthorizationSettingPanel");
        // The panel is opened first, then switched to its change-password mode.
        UIManager.Instance.GetUIPanel<AuthorizationSettingPanel>("UI/AuthorizationSettingPanel").SetPanel(AUTHORIZATION_TYPE.CHANGEPASSWORD);
    }
    private void OnClickRegisterBtn()
    {
        // Closes this panel before the registration panel opens.
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/RegisterAccountPanel");
    }

    /// <summary>
    /// 通过手机号登录
    /// </summary>
    private void OnClickLoginBtn()
    {
        //手机号检测
        if (!StringUitl.CheckPhoneRule(mobileInputField.text))
        {
            // Clears an invalid number so the next attempt starts empty.
            mobileInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
            return;
        }

        // Blocks an empty code and one with a special character.
        if (passwordInputField.text.Length < 1 || StringUitl.CheckSpechars(passwordInputField.text))
        {
            passwordInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲,验证码不能为空");
            return;
        }
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))    //没有网络
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲,当前网络不好，请检测网络");
            return;
        }
        MainScnenDataManager._instace.soundItem.CloseSound();
        // This wait panel is closed again by LoginSuccess or LoginFailure.
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel_new");
        loginType = "phone";
        // Same request shape as LaunchPanel's stored phone login, but carrying the entered code
        // instead of an empty string.
        LoginManager.Instance.LoginAccount(new LoginRequest(mobileInputField.text, passwordInputField.text, "true", AppLocalInfoManager.Instance.Mac, loginType, AppLocalInfoManager.Instance.Channel), LoginSuccess, LoginFailure);
    }
    //视图转为验证码登录界面
    public void ViewVerficaitonLoginFace()
    {
        MainScnenDataManager._instace.soundItem.CloseSound();
        chooseLoginFace.SetActive(false);
        verficationLoginFace.SetActive(true);
    }
    //视图转为账号密码登录界面
    public void ViewLoginFace()
    {
        chooseLoginFace.SetActive(true);
        verficationLoginFace.SetActive(false);
    }
    //点击获取验证码
    public void OnClickGetVerifyCodeBtn()
    {
        //手机号检测
        if (!StringUitl.CheckPhoneRule(mobileInputField.text))
        {
            mobileInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
            return;
        }
        // The countdown starts as soon as the number passes the check, before the server answers,
        // and runs regardless of the result.
        beginCountTime = true;
        // LoadWaitPanel closes itself after 5 seconds; GetVerifyCodeResponseResult also closes the
        // top UI when the reply arrives.
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
        LoginManager.Instance.RequestSMSVerifyCode(new SMSVerification(3, mobileInputField.text, Application.productName), GetVerifyCodeResponseResult);
    }
    //获取后台验证码返回结果
    private void GetVerifyCodeResponseResult(string msg)
    {
        Debug.Log("获取验证吗返回结果" + msg);
        UIManager.Instance.CloseTopUI();
        // "0" is success and needs no message. "2" and "3" get their own dialogs, and any other
        // reply shows a generic notice for 2 seconds.
        if (msg == "0")
        {//表示成功
        }
        else if (msg == "2")
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，该号码已经注册");
        }
        else if (msg == "3")
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，该号码未注册");
        }
        
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("失败", 2);
        }
    }

    //点击微信登录
    private void OnClickWechatBtn()
    {
        MainScnenDataManager._instace.soundItem.CloseSound();
        loginType = "wx";
        // Off mobile platforms only loginType is set and no authorization is sent.
        if (Application.isMobilePlatform)
        {
            // The callbacks are named by strings, so renaming this GameObject or the two public
            // methods stops them from being found.
            WechatManager.Instance.SendAuth(AppManager.Instance.appId, this.gameObject.name, "WechatAuthSuccess", "WechatAuthFailure");
        }
    }

    //微信授权成功
    public void WechatAuthSuccess(string code)
    {
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel_new");
        // Trades the authorization code for user info: success continues in GetWXUserInfo, and
        // failure goes to LoginFailure, which closes this wait panel.
        WechatManager.Instance.GetUserInfo(AppManager.Instance.appId, AppManager.Instance.appSecret, code, GetWXUserInfo, LoginFailure);
    }

    private void GetWXUserInfo()
    {
        // The WeChat unionid is the account identifier for this login.
        LoginManager.Instance.LoginAccount(new LoginRequest(WechatManager.Instance.wechatUserInfo.unionid, "true", AppLocalInfoManager.Instance.Mac, this.loginType, AppLocalInfoManager.Instance.Channel), LoginSuccess, LoginFailure);
    }

    //微信授权失败
    public void WechatAuthFailure(string errMsg)
    {
        // Both a notice with the error text and a dialog are shown.
        MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess = false;
        //未授权或者设备未安装微信
        UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(errMsg, 2);
        UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
        UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，检查是否安装微信");
    }
    public void NoWX()
    {
        UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
        UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，检查是否安装微信");
    }
    //返回主菜单
    private void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
        // Leaves the screen and reloads MainScene asynchronously.
        ScenesManager.Instance.AsyncLoadScene("MainScene");
    }


    private void LoginSuccess()
    {

        // Refreshes the account info before the saved login and panels are handled.
        AccountManager.Instance.UpdateUserInfo(null);

        // The login is saved only after success so a later launch can relogin; WeChat stores the
        // unionid, phone stores the mobile and a hash of the code.
        if (loginType == "wx")
        {
            if (Application.isMobilePlatform)
            {
                AppLocalInfoManager.Instance.SetAppLocalLoginInfo(WechatManager.Instance.wechatUserInfo.unionid, loginType);
            }

            if (AccountManager.Instance.CurAccountInfo.loginCount == 1)
            {
                UIManager.Instance.OpenUIOnTop("UI/MainPanel");
            }
            else
            {
                UIManager.Instance.OpenUIOnTop("UI/MainPanel");
            }
        }
        else if (loginType == "phone")
        {
            AppLocalInfoManager.Instance.SetAppLocalLoginInfo(mobileInputField.text, passwordInputField.text, loginType);
        }

        // Saved first: the stored-login flow that "Login#" starts logs in with this login. The wait
        // panel opened for the login, then this panel, are closed.
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.CloseTopUI();
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("Login#");
        // The TV button comes back once the user is logged in.
        MainScnenDataManager._instace.mainScnenUIManager.tvButton.SetActive(true);
    }

    private void LoginFailure(string msg)
    {
        // Closes the wait panel; the msg argument is not shown, so every failure gets the same
        // dialog.
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
        UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("登录失败，验证码错误");
    }
    public void ActionFun(string _type)
    {
        // Only the part before the first '#' is matched.
        string[] tempAction = _type.Split('#');
        switch (tempAction[0])
        {
            case "NoWX":
            NoWX();
                break;
        } 
    }
}
