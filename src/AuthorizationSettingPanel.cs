/*
 * Runs three SMS-verified flows in one panel: phone binding, phone unbinding and password change,
 * with the mode chosen by SetPanel before use. Requesting a code validates the number and sends it
 * with a request type derived from the mode; on success the code button is disabled. Update treats
 * that disabled state as a running countdown. Confirming dispatches by mode to AccountManager or
 * LoginManager. ResponseResult then writes into the shared account record, fires
 * UpdateUserInfoCall and moves on to the next panel.
 */
using UnityEngine;
using UnityEngine.UI;

//授权设置面板

public class AuthorizationSettingPanel : UIBasePanel
{
    public Text title;
    public Button backBtn;
    public InputField mobileInputField;
    public InputField verifyCodeInputField;
    public Button getVerifyCodeBtn;
    public Text verifyLabel;
    public Transform unit;
    public Button ensureBtn;
   
    /// <summary>
    /// SetPanel indexes this array by the mode's integer value, so its order must match the
    /// AUTHORIZATION_TYPE values of the bind, unbind and password modes.
    /// </summary>
    private string[] titles = new string[3]
    {
        "绑定手机",
        "解绑手机",
        "修改密码"
    };

    private AUTHORIZATION_TYPE mType=AUTHORIZATION_TYPE.NONE;

    /// <summary>
    /// Seconds left before another code can be requested; refilled from
    /// Constants.VerifyCodeValidTime at start, when the countdown ends, and on disable.
    /// </summary>
    private float countTime;

    private string verifyTip = "获取验证码";
    
    void Start ()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);

        getVerifyCodeBtn.onClick.AddListener(OnClickGetVerifyCodeBtn);

        ensureBtn.onClick.AddListener(OnClickEnsureBtn);

        countTime = Constants.VerifyCodeValidTime;
    }
	
	void Update ()
	{
	    // A disabled code button is the only countdown state. The label shows whole seconds by
	    // truncation, so 59.7 seconds remaining reads 59.
	    if (!getVerifyCodeBtn.interactable)
	    {
	        countTime -= Time.deltaTime;

	        verifyLabel.text =((int)countTime).ToString();

	        // At zero, the label, the button and the unit marker are restored and the timer is
	        // refilled for the next request.
	        if (countTime<=0)
	        {
	            verifyLabel.text = verifyTip;

	            getVerifyCodeBtn.interactable = true;
                unit.gameObject.SetActive(false);

                countTime = Constants.VerifyCodeValidTime;
	        }  
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickBackBtn();
        }
	}

    void OnDisable()
    {
        // Resetting here means the panel reopens with empty fields and no running countdown,
        // whatever mode it was left in.
        countTime = Constants.VerifyCodeValidTime;
        mobileInputField.text = string.Empty;
        verifyCodeInputField.text = string.Empty;
        getVerifyCodeBtn.interactable = true;
        verifyLabel.text = verifyTip;
        unit.gameObject.SetActive(false);
    }
    /// <summary>
    /// 设置面板
    /// </summary>
    public void SetPanel(AUTHORIZATION_TYPE type)
    {
        mType = type;
        title.text = titles[(int)mType];
    }

    /******************
     * 返回按钮
     * **************************/
    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();

        Debug.Log(ScenesManager.Instance.CurrSceneName);
        // After closing, reopens the login panel in TempScene or the account panel in MainScene;
        // in any other scene nothing is reopened.
        if (ScenesManager.Instance.CurrSceneName=="TempScene")
        {
            UIManager.Instance.OpenUIOnTop("UI/LoginPanel");
        }
        else if (ScenesManager.Instance.CurrSceneName=="MainScene")
        {
            UIManager.Instance.OpenUIOnTop("UI/AccountPanel");
        }
    }
    /************************
     * 获取验证码按钮
     * ********************/
    void OnClickGetVerifyCodeBtn()
    {

        // Checks the number locally before any request; an invalid number is cleared so it must be
        // retyped.
        if (!StringUitl.CheckPhoneRule(mobileInputField.text))
        {
            mobileInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
            return;
        }

        // Unbinding and password change require the already bound number; binding accepts any
        // valid number. A password reset from the login panel has no account yet to compare with.
        if (mType != AUTHORIZATION_TYPE.BINDPHONE && !AccountManager.Instance.IsNullAccount && !mobileInputField.text.Equals(AccountManager.Instance.CurAccountInfo.userInfo.phone))
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("非绑定该账号的手机号");
            return;
        }

        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");

        // The request type is the mode's integer value plus 2, so it shifts if AUTHORIZATION_TYPE
        // is reordered; the app's product name is sent with it.
        SMSVerification sv = new SMSVerification((int)mType+2, mobileInputField.text, Application.productName);

        LoginManager.Instance.RequestSMSVerifyCode(sv, GetVerifyCodeResponseResult);

        
    }
    /***************
     * 确定按钮
     * ***************/
    void OnClickEnsureBtn()
    {
        if (!StringUitl.CheckPhoneRule(mobileInputField.text))
        {
            mobileInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
            return;
        }
        // Only emptiness is checked here; the code itself is judged by the call below.
        if (verifyCodeInputField.text == string.Empty)
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入验证码");
            return;
        }
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");

        switch (mType)
        {
            case AUTHORIZATION_TYPE.BINDPHONE:     //绑定手机
                AccountManager.Instance.SetMobile(mobileInputField.text, verifyCodeInputField.text,true,ResponseResult);
                break;
            case AUTHORIZATION_TYPE.UNBINDPHONE:   //解除绑定
                AccountManager.Instance.SetMobile(mobileInputField.text,verifyCodeInputField.text,false, ResponseResult);
                break;
            case AUTHORIZATION_TYPE.CHANGEPASSWORD:   //修改密码
                 Debug.Log("修改密码！！！！！！！！！");
                // For a password change, saves the number on AppManager and only checks the code
                // against the current account id. On success, ResponseResult opens
                // SetPasswordPanel.
                AppManager.Instance.phoneNum = mobileInputField.text;
                CheckVerifyCode checkVerifyCode = new CheckVerifyCode(mobileInputField.text, verifyCodeInputField.text, AccountManager.Instance.CurAccountInfo.id);
                LoginManager.Instance.CheckVerifyCode(checkVerifyCode, ResponseResult);
                break;
            default:
                break;
        }
    }

    private void GetVerifyCodeResponseResult(string msg)
    {
        Debug.Log("获取验证吗返回结果" + msg);
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            // Disabling the button is what starts Update's countdown; the unit marker is shown
            // next to the seconds.
            getVerifyCodeBtn.interactable = false;
            unit.gameObject.SetActive(true);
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
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("失败", 2f);
        }
    }

    private void ResponseResult(string msg)
    {
        // The first close removes the wait panel. The success branches close this panel too,
        // except a phone unbind that leaves no chat binding, which logs out instead.
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            switch (mType)
            {
                case AUTHORIZATION_TYPE.BINDPHONE:
                    // Writes the bound number into the shared record and fires UpdateUserInfoCall
                    // so that listeners such as AccountPanel refresh their labels.
                    AccountManager.Instance.CurAccountInfo.userInfo.phone = mobileInputField.text;
                    AccountManager.Instance.UpdateUserInfoCall.Invoke();
                    

                    UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("绑定成功", 2f);
                    UIManager.Instance.CloseTopUI();
                    break;
                case AUTHORIZATION_TYPE.UNBINDPHONE:
                    AccountManager.Instance.CurAccountInfo.userInfo.phone = null;
                    AccountManager.Instance.UpdateUserInfoCall.Invoke();


                    UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("解绑成功", 2f);
                    // With no phone and no userid left, the account has no way to sign in, so the
                    // user is logged out.
                    if (AccountManager.Instance.CurAccountInfo.userInfo.userid == null)
                        AppManager.Instance.LogoutEvent();
                    else
                        UIManager.Instance.CloseTopUI();
                    break;
                case AUTHORIZATION_TYPE.CHANGEPASSWORD:
                    

                    UIManager.Instance.CloseTopUI();
                    UIManager.Instance.OpenUIOnTop("UI/SetPasswordPanel");
                    break;
                default:
                    break;
            }

        }
        else
        {
            // On failure, the returned message is shown unchanged as the notice text.
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(msg, 2f);
        }
    }
}
