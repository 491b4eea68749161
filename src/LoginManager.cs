/*
 * Sends the app's account requests (register, login, account details, login status, logout, SMS
 * code, code check) as JSON POSTs through LoadRequestManager, and turns the server's JSON replies
 * into calls to the caller's callbacks. The small classes at the top are the request and reply
 * bodies; JsonMapper uses their public field names as JSON keys. Each public method stores its
 * callbacks in a single field, so a second call before the reply replaces the first caller's
 * callbacks. A login succeeds in steps: the login reply fetches account details, that reply
 * handles the head picture, and only then is the success callback called.
 */
using UnityEngine;
using LitJson;
using UnityEngine.Events;

public class RegisterRequest {

	public string phone;
	public string password;
	public string verifyCode;
	public string mac;
	public string carrier;
	public RegisterRequest(string _phone,string _password,string _verifyCode,string _mac,string _carrier)
	{
		phone = _phone;
		password = _password;
		verifyCode = _verifyCode;
		mac = _mac;
		carrier = _carrier;
	}
}

public class LoginRequest
{
	public string phone;
	public string password;

	public string code;
//	#微信第一次登录
	public string userid;

	public string forceLogin;//强制登录标志1强制登录
	public string mac;
	public string loginType;//登录方式 第三方微信登录走微信接口其余走账号登录接口
	public string carrier;
	/// <summary>
	/// Third-party login: userid identifies the user, while phone and code stay null.
	/// </summary>
	public LoginRequest(string _userid,string _forceLogin,string _mac,string _loginType,string _carrier)
	{
		userid = _userid;
		forceLogin = _forceLogin;
		mac = _mac;
		loginType = _loginType;
		carrier = _carrier;
	}
	/// <summary>
	/// The second argument is stored in code, not password, so password stays null in the sent
	/// JSON.
	/// </summary>
	public LoginRequest(string _phone,string _password,string _forceLogin,string _mac,string _loginType,string _carrier)
	{
		phone = _phone;
		code = _password;
		forceLogin = _forceLogin;
		mac = _mac;
		loginType = _loginType;
		carrier = _carrier;
	}
}
/// <summary>
/// Inherits from UserID, whose id the login reply handling reads.
/// </summary>
public class LoginResponse :UserID
{
	public int code;
	public string text;
	public int loginCount;//2表示首次登陆
	public int isLoggedIn;//强制登陆确定信息后置1
}
public class SMSVerification
{
	public int type;//1为注册发送验证码,2为修改密码发送验证码
	public string phone;
	public string product;

	public SMSVerification(int _type,string _phone,string _product)
	{
		type = _type;
		phone = _phone;
		product = _product;
	}
}

public class CheckVerifyCode
{
	public string phone;
	public string verifyCode;
	public string id;

	public CheckVerifyCode(string _phone,string _verifyCode,string _id)
	{
		phone = _phone;
		verifyCode = _verifyCode;
		id = _id;
	}
}

public class LoginManager : ResourcesRecovery 
{
	public LoginManager()
	{
	}

	public static LoginManager Instance 
	{
		get 
		{
			return AppManager.GetInstance<LoginManager>();
		}
	}

	/// <summary>
	/// Shared by RegisterAccount and LoginAccount and used through the whole login chain down to
	/// UploadImageResponse.
	/// </summary>
	private UnityAction LogineSuccessCall;
	private UnityAction<string> LogineFailureCall;
	/// <summary>
	/// Shared by the SMS and code-check requests; whichever started last is the one answered.
	/// </summary>
	private UnityAction<string> AuthorizationCall;
	private UnityAction<string> LogoutCall;

	/// <summary>
	/// Filled only on a login reply with code 0, then sent as the body of the status and logout
	/// requests.
	/// </summary>
	private Account account = new Account();
	/// <summary>
	/// Set only by LoginAccount; GetAccountInfoResponse compares it with "wx".
	/// </summary>
	private string loginType = string.Empty;
	#region 注册

	/// <summary>
	/// 注册
	/// </summary>
	/// <param name="registerRequest">Register request.</param>
	public void RegisterAccount(RegisterRequest registerRequest,UnityAction successCall,UnityAction<string> failureCall)
	{
		LogineSuccessCall = successCall;
		LogineFailureCall = failureCall;
		// Uses the login reply handler, so a register reply with code 0 logs the account in and
		// runs the same account-details chain.
		LoadRequestManager.Instance.RequestLoadPost("https://api.service.example:6300/common-admin/customer/register", REQUESTTYPE.POST, POSTTYPE.JSON,JsonMapper.ToJson(registerRequest), null, LogineFailureCall , LoginResponseCompleted, LoadPriority.NORMAL);
	}

	#endregion

	#region 登录

	/// <summary>
	/// 登录账户
	/// </summary>
	/// <param name="loginRequest">Login request.</param>
	public void LoginAccount(LoginRequest loginRequest,UnityAction successCall,UnityAction<string> failureCall)
	{
		LogineSuccessCall = successCall;
		LogineFailureCall = failureCall;
		loginType = loginRequest.loginType;
		LoadRequestManager.Instance.RequestLoadPost("https://api.service.example:6300/common-admin/customer/loginNew", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(loginRequest), null, LogineFailureCall, LoginResponseCompleted, LoadPriority.NORMAL);
	}

	/// <summary>
	/// 请求登录返回
	/// </summary>
	/// <param name="request">Request.</param>
	private void LoginResponseCompleted(LoadRequest request) 
	{
		Debug.Log (request.wwwObject.text);
		// The reply is parsed again for each check: code 0 is success, 1 and 2 are login
		// conflicts, and any other code passes the server's text to the failure callback.
		if (JsonMapper.ToObject (request.wwwObject.text) ["code"].ToString () == "0") {
			LoginResponse loginResponse = JsonMapper.ToObject<LoginResponse> (request.wwwObject.text); 

			account.SetAccount (loginResponse.id, AppLocalInfoManager.Instance.Mac);
			AccountManager.Instance.CurAccountInfo.SetAccountInfo (loginResponse.id, loginResponse.loginCount);
			GetAccountInfo (loginResponse.id);

			AppManager.Instance.CheckLoginStatus ();
		} else if(JsonMapper.ToObject (request.wwwObject.text) ["code"].ToString () == "1" 
			|| JsonMapper.ToObject (request.wwwObject.text) ["code"].ToString () == "2")//登录冲突消息 
		{ 
			LoginResponse loginResponse = JsonMapper.ToObject<LoginResponse> (request.wwwObject.text); 

			// With isLoggedIn 0, the wrong-code and wrong-credentials texts reach the caller as
			// they are, and any other text becomes the string "1".
			if(loginResponse.isLoggedIn == 0)//已经登录设备数返回0 未登录返回1
			{
				if (LogineFailureCall != null) 
				{
					if (loginResponse.text == "验证码错误") {
						LogineFailureCall.Invoke ("验证码错误");
					} else if (loginResponse.text == "用户名或密码错误"||loginResponse.text == "账号未注册")
					{
						// The caller is answered first (it closes its wait panel); the dialog tells why.
						LogineFailureCall.Invoke (loginResponse.text);
						UIManager.Instance.OpenUIOnTop ("UI/MessageDialogPanel");
						UIManager.Instance.GetUIPanel<MessageDialogPanel> ("UI/MessageDialogPanel").SetDialog ("亲，用户名或密码错误");
					} else {
						LogineFailureCall.Invoke("1");
					}
				}
			}
			else
			{
				if (LogineFailureCall != null)
				{
					// Otherwise the server's own text is passed on unchanged.
					LogineFailureCall.Invoke(((JsonMapper.ToObject(request.wwwObject.text))["text"]).ToString());
				}
			}
		}  else 
		{
			if (LogineFailureCall != null)
			{
				LogineFailureCall.Invoke(((JsonMapper.ToObject(request.wwwObject.text))["text"]).ToString());
			}
		}
	}

	private void GetAccountInfo(string id)
	{
		// Its failure callback is the login one, so a network failure here fails the login.
		LoadRequestManager.Instance.RequestLoadPost("http://api.service.example:6300/common-admin/personCenter/getPersonCenter", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(new UserID(id)), null, LogineFailureCall, GetAccountInfoResponse, LoadPriority.NORMAL);
	}

	private void GetAccountInfoResponse(LoadRequest request) 
	{
		// The raw reply is stored on AppManager even when its code is not 0.
		AppManager.Instance.AccountInfo = request.wwwObject.text;
		if (JsonMapper.ToObject (request.wwwObject.text) ["code"].ToString () == "0") {
			AccountManager.Instance.SetAccountInfo (JsonMapper.ToObject<UserInfoResponse> (request.wwwObject.text));
			//微信需求 尾气第一次登陆用微信昵称和性别
			//如果是手机端就走微信登录信息收集逻辑
			//新需求,第三方微信登录,loginType=="wx",loginCount==1(第一次登陆)
			if (Application.isMobilePlatform && loginType=="wx"&&AccountManager.Instance.CurAccountInfo.loginCount==1) {
				// Sex values other than 1 or 2 leave sex unchanged.
				if(WechatManager.Instance.wechatUserInfo.sex == 1)
				{
					AccountManager.Instance.CurAccountInfo.userInfo.sex = "小王子";
				}
				else if(WechatManager.Instance.wechatUserInfo.sex == 2)
				{
					AccountManager.Instance.CurAccountInfo.userInfo.sex = "小公主";
				}
				AccountManager.Instance.CurAccountInfo.userInfo.nickname = WechatManager.Instance.wechatUserInfo.nickname;
				// A failed picture download goes on with the login, as GetHeadImg's does.
				LoadRequestManager.Instance.RequestLoadGet (WechatManager.Instance.wechatUserInfo.headimgurl, REQUESTTYPE.GET, null, UploadImageResponse, LoadHeadIconResponse, LoadPriority.NORMAL);
			}
			else
			{
				// UploadImageResponse is passed as the callback of the picture fetch.
				AccountManager.Instance.GetHeadImg (UploadImageResponse);
			}
		} else 
		{
			if (LogineFailureCall != null)
			{
				LogineFailureCall.Invoke(((JsonMapper.ToObject(request.wwwObject.text))["text"]).ToString());
			}
		}
	}

	private void LoadHeadIconResponse(LoadRequest request)
	{
		// Uploads the downloaded picture as the user's head icon, again ending in
		// UploadImageResponse.
		AccountManager.Instance.UploadUserHeadIcon (request.wwwObject.texture, UploadImageResponse);
	}

	/// <summary>
	/// End of the login chain: the message is ignored, so the success callback runs whatever the
	/// picture step returned.
	/// </summary>
	private void UploadImageResponse(string msg)
	{
        if (LogineSuccessCall != null)
        {
            LogineSuccessCall.Invoke();
        }
	}

	#endregion
    public void CheckLoginStatus()
    {
        // No failure callback is given, so LoadRequestManager falls back to its own empty handler.
        LoadRequestManager.Instance.RequestLoadPost("http://api.service.example:6300/common-admin/customer/checkLoginStatus", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(account), null, null, LoginStatusResponseCompleted, LoadPriority.NORMAL);
    }

    /// <summary>
    /// 检查登录状态
    /// </summary>
    private void LoginStatusResponseCompleted(LoadRequest request)
    {
		if(!Application.isMobilePlatform)
			Debug.Log(request.wwwObject.text);
        // Code 2 means the account is in use on another device; only a notice is shown.
        if (JsonMapper.ToObject(request.wwwObject.text)["code"].ToString() == "2")
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("当前账号正在其他设备上登录", 2);
        }
        else
        {
			
        }
    }

	#region 退出

	public void LogoutAccount(UnityAction<string> call)
	{
		LogoutCall = call;
		// LogoutCall is also the failure callback, so it receives "1", the server's text, or a
		// network error message.
		LoadRequestManager.Instance.RequestLoadPost("http://api.service.example:6300/common-admin/customer/logout", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(account), null, LogoutCall, LogoutResponseCompleted, LoadPriority.NORMAL);
	}

	private void LogoutResponseCompleted(LoadRequest request) 
	{
		Debug.Log (request.wwwObject.text);

		if (JsonMapper.ToObject (request.wwwObject.text) ["code"].ToString () == "0") {
			if (LogoutCall != null)
			{
				LogoutCall.Invoke("1");
			}
		} 
		else 
		{
			if (LogoutCall != null)
			{
				LogoutCall.Invoke(((JsonMapper.ToObject(request.wwwObject.text))["text"]).ToString());
			}
		}
	}

	#endregion

	#region 发送验证码

	public void RequestSMSVerifyCode(SMSVerification sMSVerification,UnityAction<string> call)
	{
		AuthorizationCall = call;
		LoadRequestManager.Instance.RequestLoadPost("http://api.service.example:6300/common-admin/customer/sendSms", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(sMSVerification), null, AuthorizationCall, SMSVerifyCodeResponseCompleted, LoadPriority.NORMAL);
	}

	private void SMSVerifyCodeResponseCompleted(LoadRequest request) 
	{
		Debug.Log (request.wwwObject.text);


		if (AuthorizationCall != null)
		{
			// The caller gets the reply's code as a string, whatever its value; the dialog below
			// is extra.
			AuthorizationCall.Invoke((JsonMapper.ToObject(request.wwwObject.text))["code"].ToString());
		}

		if ((JsonMapper.ToObject (request.wwwObject.text) ["text"]).ToString ().Equals ("电话已被占用")) {
			UIManager.Instance.OpenUIOnTop ("UI/MessageDialogPanel");
			UIManager.Instance.GetUIPanel<MessageDialogPanel> ("UI/MessageDialogPanel").SetDialog ("亲，该号码已经注册");
		}

	}

	#endregion

	#region 验证验证码

	public void CheckVerifyCode(CheckVerifyCode checkVerifyCode, UnityAction<string> call)
	{
		AuthorizationCall = call;
		// Same pattern as the SMS request: AuthorizationCall also receives network errors.
		LoadRequestManager.Instance.RequestLoadPost("https://api.service.example:6300/common-admin/customer/checkVerifyCode", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(checkVerifyCode), null, AuthorizationCall, CheckVerifyCodeResponseCompleted, LoadPriority.NORMAL);
	}

	private void CheckVerifyCodeResponseCompleted(LoadRequest request) 
	{
		Debug.Log (request.wwwObject.text);

		// Every reply answers the caller first (it closes its wait panel); the texts below then
		// explain the failure in a dialog on top.
		if (AuthorizationCall != null) {
			AuthorizationCall.Invoke ((JsonMapper.ToObject (request.wwwObject.text)) ["code"].ToString ());
		}
		if ((JsonMapper.ToObject (request.wwwObject.text) ["text"]).ToString ().Equals ("验证码错误")) {
			Debug.Log ("验证码错误");
			UIManager.Instance.OpenUIOnTop ("UI/MessageDialogPanel");
			UIManager.Instance.GetUIPanel<MessageDialogPanel> ("UI/MessageDialogPanel").SetDialog ("亲，验证码错误");
		} else if ((JsonMapper.ToObject (request.wwwObject.text) ["text"]).ToString ().Equals ("电话号码错误")) {
			Debug.Log ("电话号码错误");
			UIManager.Instance.OpenUIOnTop ("UI/MessageDialogPanel");
			UIManager.Instance.GetUIPanel<MessageDialogPanel> ("UI/MessageDialogPanel").SetDialog ("亲，电话号码错误,非绑定号码");
		}
	}

	#endregion

	public void DestroyResource()
	{
		
	}
}
