/*
 * Runs the launch flow: it reads the device's unique identifier, posts a version check, and asks
 * the backend for a device id keyed by that identifier. It also logs in with whatever login was
 * saved locally. OnEnable either raises "NoNetTip#" or starts DelayExcute, which calls
 * LoginAccount and yields until a login callback sets loginFinish. Later "HaveNet#" or "Login#"
 * events on the shared action event start the same coroutine again. LoginSuccess opens MainPanel,
 * sets up the outfit, starts a one-hour life timer and queries the TV binding. hasLogin and
 * loginFinish are shared between the coroutine and the login callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using UnityEngine.Events;

public class LaunchPanel : MonoBehaviour
{
    public float delayTime;

    /// <summary>
    /// True only after LoginSuccess; ActionFun uses it to skip a relogin on "HaveNet".
    /// </summary>
    private bool hasLogin;

    /// <summary>
    /// Set true by every finished outcome of LoginAccount. Nothing in this class clears it, so on
    /// later runs the wait in DelayExcute ends at once.
    /// </summary>
    private bool loginFinish;
    public string deviceID_local = string.Empty;                //本地生成的设备ID
    /// <summary>
    /// CallBackFun writes this through the launchPanel reference; MainPanel sends it with its
    /// button logs.
    /// </summary>
    public string deviceID = string.Empty;                        //后台给予的设备ID

    /// <summary>
    /// The device id request runs after the version check is sent; the stored login is sent from
    /// OnEnable (or on "HaveNet#"), not from its reply.
    /// </summary>
    private void Start()
    {
        // Subscribed once here, so "HaveNet#" and "Login#" raised by any panel on the shared
        // manager reach ActionFun.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        deviceID_local = SystemInfo.deviceUniqueIdentifier;        //获取本地系统生成的设备ID
        CheckAppVersion();
        // The path is relative and LoadResouse resolves it; the reply goes to CallBackFun.
        GetDeviceInfo("customer/getDeviceInfo");
    }


    public void GetDeviceInfo(string _url)
    {
        WWWForm form = new WWWForm();
        // The local identifier travels in the "mac" form field.
        form.AddField("mac", deviceID_local);                                                                                                //获取本地生成的设备ID
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, form);
    }


    //获取后台的设备ID
    private void CallBackFun(WWW www)
    {
        Debug.Log(www.text);
        // Throws if the reply has no "deviceid" key.
        MainScnenDataManager._instace.launchPanel.deviceID = JsonMapper.ToObject(www.text)["deviceid"].ToString();
        Debug.Log("设备的ID是：" + MainScnenDataManager._instace.launchPanel.deviceID);
    }

    /// <summary>
    /// 监测是否有网络
    /// </summary>
    private void OnEnable()
    {
        // OnEnable runs before Start, so with a network present the stored login is sent here,
        // before the device id request (whose reply sends none).
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))    //没有网络
        {
            Debug.Log("显示没有网络的UI");
            // No login is attempted in this case; it waits for a later "HaveNet#" event to reach
            // ActionFun.
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("NoNetTip#");            //启动时没有网  
        }
        else                                                                               //有网
        {
            StartCoroutine(DelayExcute());
        }
    }


    /// <summary>
    /// 接受调用的函数
    /// </summary>
    /// <param name="_type"></param>
    public void ActionFun(string _type)
    {
        // Only the part before the first '#' picks the case. For example, "HaveNet#" splits into
        // "HaveNet" and an empty string, and a string with no '#' is used whole.
        string[] tempAction = _type.Split('#');
        switch (tempAction[0])
        {
            case "HaveNet":
                // Once logged in, regaining the network does not log in again.
                if (!hasLogin)
                {
                    StartCoroutine(DelayExcute());
                }
                break;
            case "Login":
                // Always reruns the stored login; LoginPanel raises this after it has saved new
                // credentials.
                StartCoroutine(DelayExcute());
                break;
        }
    }


    private void CheckAppVersion()
    {
        // The body is JSON with one version field, e.g. Application.version "1.2.0" is sent as
        // "V1.2.0".
        LoadRequestManager.Instance.RequestLoadPost("https://api.service.example:6300/common-admin/customer/checkVersion", REQUESTTYPE.POST, POSTTYPE.JSON, JsonMapper.ToJson(new AppVersionRequest("V" + Application.version)), null, null, CheckAppVersionResponseCompleted, LoadPriority.NORMAL);
    }
    private void CheckAppVersionResponseCompleted(LoadRequest request)
    {
        Debug.Log(request.wwwObject.text);
        // The code is compared as text, so a numeric 0 in the JSON also matches "0".
        if (JsonMapper.ToObject(request.wwwObject.text)["code"].ToString() == "0")
        {
            AppVersionResponse response = JsonMapper.ToObject<AppVersionResponse>(request.wwwObject.text);
            // A non-zero flag marks an available update, and apkSrc is kept as the download
            // address.
            if (response.flag != 0)
            {
                AppManager.Instance.HasAppUpdate = true;
                AppManager.Instance.AppUrl = response.apkSrc;
                // The update panel is opened only when updateTipOnce is false, but SetAppUpdate is
                // called on it either way.
                if (!AppManager.Instance.updateTipOnce)
                {
                    UIManager.Instance.OpenUIOnTop("UI/AppUpdatePanel");
                }
                UIManager.Instance.GetUIPanel<AppUpdatePanel>("UI/AppUpdatePanel").SetAppUpdate(response.apkSrc);
                
            }
        }
        else
        {
            //从后台获取
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(JsonMapper.ToObject(request.wwwObject.text)["text"].ToString(),2f);
        }
    }


    /// <summary>
    /// 登录游戏账号
    /// </summary>
    private void LoginAccount()
    {
        // An empty or null saved type means no stored login. The flags mark the attempt as
        // finished and not logged in, which ends the wait in DelayExcute.
        if (AppLocalInfoManager.Instance.LoginType == null || AppLocalInfoManager.Instance.LoginType == string.Empty)
        {
            MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess = false;
            hasLogin = false;
            loginFinish = true;
        }
        else
        {
            // A WeChat login sends the saved UserId with "false", while a phone login sends the
            // Mobile, an empty string and "true". Any other non-empty type sends nothing and
            // leaves the flags unchanged.
            if (AppLocalInfoManager.Instance.LoginType == "wx")
            {
                LoginManager.Instance.LoginAccount(new LoginRequest(AppLocalInfoManager.Instance.UserId, "false", AppLocalInfoManager.Instance.Mac, AppLocalInfoManager.Instance.LoginType, AppLocalInfoManager.Instance.Channel), LoginSuccess, LoginFailure);
            }
            else if (AppLocalInfoManager.Instance.LoginType == "phone")
            {
                LoginManager.Instance.LoginAccount(new LoginRequest(AppLocalInfoManager.Instance.Mobile, string.Empty, "true", AppLocalInfoManager.Instance.Mac, AppLocalInfoManager.Instance.LoginType, AppLocalInfoManager.Instance.Channel), LoginSuccess, LoginFailure);
            }
        }
    }


    /// <summary>
    /// 登录成功
    /// </summary>
    private void LoginSuccess()
    {
        hasLogin = true;
        loginFinish = true;

        if (hasLogin)
        {
            Debug.Log("登录成功！！！！！！！！！！！！！！！！！！休息倒计时开始");
            MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess = true;

            // With updateTipOnce set, the top panel is closed before MainPanel is opened over it.
            if (AppManager.Instance.updateTipOnce)
            {
                UIManager.Instance.CloseTopUI();
            }
            UIManager.Instance.OpenUIOnTop("UI/MainPanel");
            MainScnenDataManager._instace.mainScnenUIManager.loginFace.SetActive(false);

            // A loginCount of 2 is treated as a first login. The outfit index comes from
            // PlayerPrefs "clothesIndex", defaulting to "0", and int.Parse throws if the saved
            // text is not numeric.
            if (AccountManager.Instance.CurAccountInfo.loginCount.Equals(2))
            {
                string index = PlayerPrefs.GetString("clothesIndex", "0");
                int clothesIndex = int.Parse(index);
                Debug.Log("说明此账号是第一次登陆！！！！！！！！！！！！！！");
                AccountManager.Instance.UpdateBody(clothesIndex, UpdateClothIndexResult);
            }
            else
            {
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("ChangeClothesFirst#");
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("DefaultChangeClothes#");
            }

            // 3600 seconds gives a one-hour life timer.
            AppManager.Instance.StartLifeTimer(3600f);
            AppManager.Instance.CheckLoginStatus();

            MainScnenDataManager._instace.mainScnenUIManager.QueryUserBing("connect/getBundTVInfo");
        }
    }

    /// <summary>
    /// 登录失败
    /// </summary>
    /// <param name="msg"></param>
    private void LoginFailure(string msg)
    {
        hasLogin = false;
        loginFinish = true;
        MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess = false;
        // A message of "1" means the account is logged in elsewhere; any other message is shown as
        // it arrived, for 2 seconds.
        if (msg == "1")
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("该账号在其他地方有登录，请重新登录", 2);
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(msg, 2);
        }
    }

    /// <summary>
    /// Sends the login, then yields one frame at a time until a callback sets loginFinish. Nothing
    /// runs after the loop.
    /// </summary>
    IEnumerator DelayExcute()
    {
        LoginAccount();
        while (!loginFinish)
        {
            yield return null;
        }
    }

    //更新衣服的
    public void UpdateClothIndexResult(string _result)
    {
        // The outfit update result is only logged.
        Debug.Log(_result);
    }
}

//版本检测请求
public class AppVersionRequest
{
    /// <summary>
    /// JsonMapper.ToJson turns this into an object with a single "version" key.
    /// </summary>
    public string version;
    public AppVersionRequest(string _version)
    {
        this.version = _version;
    }
}

//检查是否有更新
public class AppVersionResponse
{
    /// <summary>
    /// Field names must match the reply's JSON keys for
    /// JsonMapper.ToObject&lt;AppVersionResponse&gt; to fill them; flag and apkSrc are the ones
    /// CheckAppVersionResponseCompleted reads.
    /// </summary>
    public int code;
    public string text;
    public string newVersion;
    public string description;
    public string apkSrc;
    public int flag;
}
