/*
 * Signs a user in through WeChat. SendAuth asks the current Android activity to start the
 * authorization request. GetUserInfo then exchanges the returned code for an access token, checks
 * that token and fetches the user profile. Each step is a GET through LoadRequestManager whose
 * completion handler starts the next one. The success callback, the error callback and the URL
 * builder are shared fields, so a second GetUserInfo call before the chain finishes replaces the
 * first call's callbacks.
 */
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Events;


public class WechatManager : ResourcesRecovery
{
    public ResponseAccessToken responseAccessToken;
    private StringBuilder request_url = new StringBuilder();
    private UnityAction successGetUserInfoCall;
    private UnityAction<string> errorCall;
    public WXUserInfo wechatUserInfo;
    public static WechatManager Instance
    {
        get
        {
            return AppManager.GetInstance<WechatManager>();
        }
    }
    public bool SendAuth(string appid, string gameName, string method_success, string method_failure)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Calls a Java method on the current Unity Android activity. The method reports true
        // because nothing comes back from the call.
        jo.Call("SendWXAuthRequest", appid, gameName, method_success, method_failure);
        return true;
    }
    public bool SendAuth_IsInstall(string appid, string gameName, string method_success, string method_failure)
    {
        // Returns true without performing any check.
        return true;
    }

    public void GetUserInfo(string appId, string appSecret, string code, UnityAction _successGetUserInfoDelegate = null, UnityAction<string> _errorDelegate = null)
    {
        successGetUserInfoCall = _successGetUserInfoDelegate;
        errorCall = _errorDelegate;
        // Clears the shared builder so that no part of an earlier URL remains before the new one
        // is appended.
        request_url.Remove(0, request_url.Length);
        request_url.Append("https://api.weixin.qq.com/sns/oauth2/access_token?appid=");
        request_url.Append(appId);
        request_url.Append("&secret=");
        request_url.Append(appSecret);
        request_url.Append("&code=");
        request_url.Append(code);
        request_url.Append("&grant_type=authorization_code");
        LoadRequestManager.Instance.RequestLoadGet(request_url.ToString(), REQUESTTYPE.GET, null, errorCall, GetAccessTokenCompleted);
    }

    void GetAccessTokenCompleted(LoadRequest request)
    {
        // A reply counts as an error whenever its text contains "errcode" anywhere. Otherwise it
        // is parsed as the token response.
        if (!request.wwwObject.text.Contains("errcode"))
        {
            responseAccessToken = JsonMapper.ToObject<ResponseAccessToken>(request.wwwObject.text);
            request_url.Remove(0, request_url.Length);
            request_url.Append("https://api.weixin.qq.com/sns/auth?access_token=");
            request_url.Append(responseAccessToken.access_token);
            request_url.Append("&openid=");
            request_url.Append(responseAccessToken.openid);
            LoadRequestManager.Instance.RequestLoadGet(request_url.ToString(), REQUESTTYPE.GET, null, errorCall, CheckAccessTokenCompleted);
        }
        else if (errorCall != null)
        {
            errorCall(request.wwwObject.text);
            // Clearing the stored callback stops later steps of this chain from reporting through
            // it again.
            errorCall = null;
        }
    }

    void CheckAccessTokenCompleted(LoadRequest request)
    {
        // Here the reply is parsed as JSON, and only an errcode of "0" lets the chain continue to
        // the profile request.
        if (JsonMapper.ToObject(request.wwwObject.text)["errcode"].ToString() == "0")
        {
            request_url.Remove(0, request_url.Length);
            request_url.Append("https://api.weixin.qq.com/sns/userinfo?access_token=");
            request_url.Append(responseAccessToken.access_token);
            request_url.Append("&openid=");
            request_url.Append(responseAccessToken.openid);
            LoadRequestManager.Instance.RequestLoadGet(request_url.ToString(), REQUESTTYPE.GET, null, errorCall, GetUserInfoFromWX);
        }
        else if (errorCall != null)
        {
            errorCall(request.wwwObject.text);
            errorCall = null;
        }
    }

    void GetUserInfoFromWX(LoadRequest request)
    {
        if (!request.wwwObject.text.Contains("errcode"))
        {
            // The profile is stored in wechatUserInfo before the success callback runs, so the
            // callback can read it.
            wechatUserInfo = JsonMapper.ToObject<WXUserInfo>(request.wwwObject.text);
            if (successGetUserInfoCall != null)
            {
                successGetUserInfoCall();
                successGetUserInfoCall = null;
            }
        }
        else if (errorCall != null)
        {
            errorCall(request.wwwObject.text);
            errorCall = null;
        }
    }

    public void DestroyResource()
    {

    }
}

/// <summary>
/// The field names match the JSON keys, because JsonMapper fills public fields by name.
/// </summary>
public class ResponseAccessToken
{
    public string access_token;
    public int expires_in;
    public string refresh_token;
    public string openid;
    public string scope;
    public string unionid;
}
public class ResponseRefreshToken
{
    public string appid;
    public string grant_type;
    public string refresh_token;
}

public class WXUserInfo
{
    public string openid;
    public string nickname;
    public int sex;
    public string language;
    public string city;
    public string province;
    public string country;
    public string headimgurl;
    public string[] privilege;
    public string unionid;
}
