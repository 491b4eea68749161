/*
 * Registers a phone account in two server steps. The verification code button checks the number
 * with CheckPhoneRule and requests an SMS code. A "0" reply disables that button, which Update
 * treats as a running countdown, showing whole seconds left until countTime reaches zero and the
 * button is enabled again. The register button checks the agreement toggle, phone number, password
 * and code in that order, shows a dialog for the first failure, then sends a RegisterRequest. On
 * success the credentials are saved locally and, three seconds later, the account is logged out
 * through AppManager. Every request opens UI/LoadWaitPanel, and each reply handler closes it first
 * with CloseTopUI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RegisterAccountPanel : UIBasePanel
{
    public Button backBtn;
    public InputField mobileInputField;
    public InputField passwordInputField;
    public InputField verifyCodeInputField;
    public Button getVerificationCodeBtn;
	public Text verifyLabel;
    public Transform unit;
    public Button registerBtn;
	public Toggle agreementToggle;
    public GameObject agreementText;
    public Button agreementButton;

    /// <summary>
    /// Seconds left before another code can be requested; reset to Constants.VerifyCodeValidTime in
    /// Start, when the countdown ends, and in OnDisable.
    /// </summary>
    private float countTime;
	private string verifyTip = "获取验证码";

    void Start()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        getVerificationCodeBtn.onClick.AddListener(OnClickGetVerificationCodeBtn);
        registerBtn.onClick.AddListener(OnClickRegisterBtn);
        agreementButton.onClick.AddListener(OpenAgreementText);
        countTime = Constants.VerifyCodeValidTime;
    }

    void Update()
    {
        if (!getVerificationCodeBtn.interactable)
        {
            countTime -= Time.deltaTime;
            // The cast truncates, so 59.7 seconds left shows as 59.
            verifyLabel.text = ((int)countTime).ToString();
            if (countTime <= 0)
            {
                verifyLabel.text = verifyTip;
                getVerificationCodeBtn.interactable = true;
                unit.gameObject.SetActive(false);
                countTime = Constants.VerifyCodeValidTime;
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
           OnClickBackBtn();
        }
    }

    //打开协议
    void OpenAgreementText()
    {
        agreementText.SetActive(true);
    }

    void OnDisable()
    {
        // Resetting here means a reopened panel shows an empty form and an enabled code button,
        // even if a countdown was still running.
        countTime = Constants.VerifyCodeValidTime;
        mobileInputField.text = string.Empty;
        passwordInputField.text = string.Empty;
        verifyCodeInputField.text = string.Empty;
        getVerificationCodeBtn.interactable = true;
        verifyLabel.text = verifyTip;
        unit.gameObject.SetActive(false);
    }

    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/LoginPanel");
    }

    void OnClickGetVerificationCodeBtn()
    {
        if (!MileFen.ReadBirthday.StringUitl.CheckPhoneRule(mobileInputField.text))
        {
            mobileInputField.text = string.Empty;
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
        }
        else
        {
            UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
            LoginManager.Instance.RequestSMSVerifyCode(new SMSVerification(1, mobileInputField.text, Application.productName), VerifyResponseResult);
        }
    }

    void OnClickRegisterBtn()
    {
		if(agreementToggle.isOn == false)
		{
			UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，未同意用户协议，无法注册");
		}
		else
		{
            if (!MileFen.ReadBirthday.StringUitl.CheckPhoneRule(mobileInputField.text))
			{
				mobileInputField.text = string.Empty;
				UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
				UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入正确的手机号码");
			}
			else
			{
				// A password is refused when shorter than 8 characters or when CheckSpechars
				// returns true; only the password field is cleared, so the phone number stays.
				if(passwordInputField.text.Length < 8 || MileFen.ReadBirthday.StringUitl.CheckSpechars(passwordInputField.text))
				{
					passwordInputField.text = string.Empty;
					UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
					UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，密码设置错误，请重新输入");
				}
				else
				{
					// Only an empty code is caught here; whether the code is right is left to the
					// server.
					if(verifyCodeInputField.text == string.Empty)
					{
						UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
						UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入验证码");
					}
					else
					{
						UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
					LoginManager.Instance.RegisterAccount(new RegisterRequest(mobileInputField.text,passwordInputField.text,verifyCodeInputField.text,AppLocalInfoManager.Instance.Mac,AppLocalInfoManager.Instance.Channel),LoginSuccess,LoginFailure);
					}
				}
			}
		}
        
    }

    private void VerifyResponseResult(string msg)
    {
        UIManager.Instance.CloseTopUI();
        Debug.Log("############################################"+msg);
        // "0" starts the countdown and shows unit, "2" reports the number as already used, and any
        // other reply shows a failure notice.
        if (msg == "0")
        {
            getVerificationCodeBtn.interactable = false;
            unit.gameObject.SetActive(true);
        }
        else if (msg == "2")
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，该手机号已被使用");
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("失败",2);
        }
    }
	
	void LoginSuccess()
    {
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("注册成功", 2);
        // Saves exactly what was typed, so these fields must still hold their text when this runs.
        AppLocalInfoManager.Instance.SetAppLocalLoginInfo(mobileInputField.text, passwordInputField.text, "phone");
        AccountManager.Instance.UpdateUserInfo(null);
        StartCoroutine(LoginInterface());
    }

    public IEnumerator LoginInterface()
    {
        yield return new WaitForSeconds(3);
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
        // The request only starts here; its reply arrives later in LogoutAccountResponse, which
        // closes the top panel itself.
        LoginManager.Instance.LogoutAccount(LogoutAccountResponse);
        UIManager.Instance.CloseTopUI();
    }

    void LogoutAccountResponse(string msg)
    {
        UIManager.Instance.CloseTopUI();
        // Unlike the SMS reply, logout success is "1"; any other reply text is shown as the
        // notice.
        if (msg == "1")
        {
            AppManager.Instance.LogoutEvent();
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(msg, 2);
        }
    }
    
    void LoginFailure(string msg)
    {
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
        // The server's failure text is shown as is.
        UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog(msg);
    }
}
