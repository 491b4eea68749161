/*
 * Keeps the signed-in account's data in memory and sends changes to the server: profile edits,
 * head picture download and upload, feedback, phone and userid binding, and password changes. Each
 * public request method stores its callback in the shared requestCall field. It then hands
 * LoadRequestManager a payload and one of three completion handlers, which read the reply's code
 * and answer that callback. Profile edits reuse updateUserInfoRequest, whose id is set only by
 * SetAccountInfo, so SetAccountInfo must run before any Update method. The head picture is
 * mirrored in a JPG file under persistentDataPath, and Init deletes that file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using System.IO;

public class AccountManager : ResourcesRecovery
{

    /// <summary>
    /// Invoked after every profile update the server accepts, before the caller's own callback, so
    /// listeners see the new values first.
    /// </summary>
    public UnityEvent UpdateUserInfoCall;


    /// <summary>
    /// Init replaces this object, and IsNullAccount reads its id.
    /// </summary>
    public AccountInfo  CurAccountInfo;

    /// <summary>
    /// The one endpoint shared by all five profile update methods.
    /// </summary>
    private string updateUserInfoUrl = string.Empty;
  
    /// <summary>
    /// One request object reused by every profile update. Only SetAccountInfo sets its id; before
    /// each send, its other fields are refilled from CurAccountInfo.userInfo.
    /// </summary>
    private UpdateUserInfoRequest updateUserInfoRequest;

    /// <summary>
    /// The picture being uploaded. It becomes HeadIcon only once the server accepts it.
    /// </summary>
    private Texture2D tempTexture;

    /// <summary>
    /// A single slot shared by every request. Each call replaces it, and whichever completion runs
    /// next invokes the callback stored at that moment.
    /// </summary>
    private UnityAction<string> requestCall;

    private string localHeadImgPath = string.Empty;

    /// <summary>
    /// AppManager.GetInstance builds this through Activator.CreateInstance, so a public
    /// parameterless constructor is required.
    /// </summary>
    public AccountManager()
    {
        this.CurAccountInfo = new AccountInfo();
        this.updateUserInfoUrl = "http://api.kids-app.example:6300/common-admin/personCenter/addOrUpdate";
        this.UpdateUserInfoCall = new UnityEvent();
        this.updateUserInfoRequest = new UpdateUserInfoRequest();
        this.localHeadImgPath = Application.persistentDataPath + "/headPic.jpg";
    }

    public static AccountManager Instance
    {
        get { return AppManager.GetInstance<AccountManager>(); }
    }

    public bool IsNullAccount
    {
        get
        {
            // True after construction or Init, since AccountInfo starts with an empty id, and
            // stays true until an id is assigned.
            return this.CurAccountInfo.id.Equals(string.Empty);
        }
    }

    public void Init()
    {
        // Removes the cached picture so the next account does not start with the previous
        // account's head picture. The two new objects also clear the id held by the request.
        if (System.IO.File.Exists(localHeadImgPath))
        {
            System.IO.File.Delete(localHeadImgPath);
        }
    
        CurAccountInfo = null;
        this.CurAccountInfo = new AccountInfo();
        this.updateUserInfoRequest = null;
        this.updateUserInfoRequest = new UpdateUserInfoRequest();
    }

    public void SetAccountInfo(UserInfo _userInfo)
    {
        // AccountInfo.SetUserInfo may first overwrite the profile with defaults, and the request
        // copies from the result, so those defaults are what the next update sends.
        CurAccountInfo.SetUserInfo(_userInfo);
        updateUserInfoRequest.SetUserInfo(CurAccountInfo.id, CurAccountInfo.userInfo);
        
    }

    public void UpdateUserInfo(UnityAction<string> call)
    {
        this.requestCall = call;
        // Refilling from the stored profile discards values left in the request by an earlier
        // rejected update. For example, a rejected UpdateBody(3) leaves body 3 in the request
        // until this refill.
        updateUserInfoRequest.SetUserInfo(CurAccountInfo.userInfo);
        // The request is sent as JSON with its id and the nine profile fields.
        // UpdateUserInfoCompleted handles the reply.
        LoadRequestManager.Instance.RequestLoadPost(updateUserInfoUrl, REQUESTTYPE.POST, POSTTYPE.JSON,
            JsonMapper.ToJson(updateUserInfoRequest), null, requestCall, UpdateUserInfoCompleted);
    }

    /// <summary>
    /// The refill runs first and the three new values are set after it; in the other order, the
    /// refill would overwrite them.
    /// </summary>
    public void UpdateBadyInfo(string nickname, string sex, string birthday, UnityAction<string> call)
    {
        this.requestCall = call;
        this.updateUserInfoRequest.SetUserInfo(CurAccountInfo.userInfo);
        updateUserInfoRequest.nickname = nickname;
        updateUserInfoRequest.sex = sex;
        updateUserInfoRequest.birthday = birthday;
        LoadRequestManager.Instance.RequestLoadPost(updateUserInfoUrl, REQUESTTYPE.POST, POSTTYPE.JSON,
            JsonMapper.ToJson(updateUserInfoRequest), null, requestCall, UpdateUserInfoCompleted);
    }

    public void UpdateUseTime(int useTime, UnityAction<string> call)
    {
        this.requestCall = call;
        this.updateUserInfoRequest.SetUserInfo(CurAccountInfo.userInfo);
        // Same pattern as the other updates: refill first, then change only useTime.
        updateUserInfoRequest.useTime = useTime;
        LoadRequestManager.Instance.RequestLoadPost(updateUserInfoUrl, REQUESTTYPE.POST, POSTTYPE.JSON,
            JsonMapper.ToJson(updateUserInfoRequest), null, requestCall, UpdateUserInfoCompleted);
    }

    public void UpdateTVTime(string tvBegin,string tvEnd, UnityAction<string> call)
    {
        this.requestCall = call;
        this.updateUserInfoRequest.SetUserInfo(CurAccountInfo.userInfo);
        // Sends the new begin and end texts as given, with no format check here.
        updateUserInfoRequest.tvBegin = tvBegin;
        updateUserInfoRequest.tvEnd = tvEnd;
        LoadRequestManager.Instance.RequestLoadPost(updateUserInfoUrl, REQUESTTYPE.POST, POSTTYPE.JSON,
         JsonMapper.ToJson(updateUserInfoRequest), null, requestCall, UpdateUserInfoCompleted);
    }

    public void UpdateBody(int body, UnityAction<string> call)
    {
        this.requestCall = call;
        this.updateUserInfoRequest.SetUserInfo(CurAccountInfo.userInfo);
        // Same pattern: refill first, then change only body.
        updateUserInfoRequest.body = body;
        LoadRequestManager.Instance.RequestLoadPost(updateUserInfoUrl, REQUESTTYPE.POST, POSTTYPE.JSON,
            JsonMapper.ToJson(updateUserInfoRequest), null, requestCall, UpdateUserInfoCompleted);
    }

    private void UpdateUserInfoCompleted(LoadRequest request)
    {
        Debug.Log(request.wwwObject.text);
        // Only a reply whose code reads "0" counts as success. For example, {"code":0} commits the
        // change and answers "0", while any other code answers "1".
        if (JsonMapper.ToObject(request.wwwObject.text)["code"].ToString() == "0")
        {
            // Copies the nine profile fields from the request into the stored profile, so local
            // data changes only after the server accepts.
            CurAccountInfo.userInfo.SetUserInfo(updateUserInfoRequest);
            UpdateUserInfoCall.Invoke();

            if (requestCall != null)
            {
                this.requestCall.Invoke("0");
            }
        }
        else
        {
            // On failure the stored profile keeps its old values.
            if (requestCall != null)
            {
                this.requestCall.Invoke("1");
            }
        }
    }

    ///头像下载,上传
    public void GetHeadImg(UnityAction<string> call=null)
    {
        // With no icon path, the bundled default picture is cached on disk and uploaded, and the
        // upload's completion stores the server's icon path.
        if (CurAccountInfo.userInfo.iconSrc==null||CurAccountInfo.userInfo.iconSrc == string.Empty)
        {
            CurAccountInfo.HeadIcon = Resources.Load<Texture2D>("HeadIcon/headPicture");
            this.SaveHeadImg();
            this.UploadUserHeadIcon(CurAccountInfo.HeadIcon,call); 
        }
        else
        {
            if (System.IO.File.Exists(localHeadImgPath))
            {
                this.requestCall = call;
                // The caller is answered below from the file, so a failed download does not answer it.
                LoadRequestManager.Instance.RequestLoadGet("http://api.kids-app.example:6300/" + CurAccountInfo.userInfo.iconSrc,
                      REQUESTTYPE.GET, null, null, LoadHeadImagCompleted);
                // The cached file is shown at once, without waiting for the download that was just
                // started.
                CurAccountInfo.HeadIcon = ImageUitl.LoadImageByIO(localHeadImgPath, 200, 200);
                // Tells the main scene UI to refresh its user info display.
                MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("updateUserinfo#");

                if (requestCall != null)
                {
                    this.requestCall.Invoke("0");
                    // Answered once: the download's completion must not answer again.
                    this.requestCall = null;
                }
            }
            else
            {
                // Without a cached file, only LoadHeadImagCompleted answers the caller, after the
                // download finishes.
                this.requestCall = call;
                LoadRequestManager.Instance.RequestLoadGet("http://api.kids-app.example:6300/" + CurAccountInfo.userInfo.iconSrc,
                       REQUESTTYPE.GET, null, call, LoadHeadImagCompleted);
            }
        }
   
    }

    private void LoadHeadImagCompleted(LoadRequest request)
    {
        // Replaces HeadIcon with the downloaded texture and rewrites the cache, so later
        // GetHeadImg calls take the cached-file path.
        CurAccountInfo.HeadIcon = request.wwwObject.texture;
        this.SaveHeadImg();

        if (requestCall != null)
        {
            this.requestCall.Invoke("0");
        }
    }

    private void SaveHeadImg()
    {
        // The old file is deleted first. A write failure is only logged, so the file can be
        // missing while HeadIcon is still set in memory.
        if (System.IO.File.Exists(localHeadImgPath))
        {
            System.IO.File.Delete(localHeadImgPath);
        }

        try
        {
            System.IO.File.WriteAllBytes(localHeadImgPath, CurAccountInfo.HeadIcon.EncodeToJPG());
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
    }

    public void UploadUserHeadIcon(Texture2D texture2D,UnityAction<string> call)
    {
        // A null texture is answered with "1" at once. No request is sent and requestCall is left
        // as it was.
        if (texture2D == null)
        {
            if (call != null)
                call.Invoke("1");

            return;
        }
     
        this.requestCall = call;
        this.tempTexture = texture2D;

        WWWForm args = new WWWForm();
        args.headers.Add("enctype", "multipart/form-data");
        args.AddField("id", CurAccountInfo.id);
        // The picture goes as JPG bytes in the form field "photo", next to the account id.
        args.AddBinaryData("photo", texture2D.EncodeToJPG(), "headPicture.jpg", "image/jpg");

        LoadRequestManager.Instance.RequestLoadPost("http://api.kids-app.example:6300/common-admin/personCenter/uploadPhoto", REQUESTTYPE.POST, POSTTYPE.FORM, args
            , null, requestCall, UploadHeadPicCompleted);
    }

    private void UploadHeadPicCompleted(LoadRequest request)
    {
        Debug.Log(request.wwwObject.text);
        if (JsonMapper.ToObject(request.wwwObject.text)["code"].ToString() == "0")
        {
            // The reply's iconSrc replaces the stored icon path, so later GetHeadImg calls
            // download from it.
            CurAccountInfo.userInfo.iconSrc = JsonMapper.ToObject(request.wwwObject.text)["iconSrc"].ToString();

            // Only now does the uploaded texture become HeadIcon, and it is cached on disk.
            CurAccountInfo.HeadIcon = tempTexture;
            this.SaveHeadImg();

            if (requestCall != null)
            {
                this.requestCall.Invoke("0");
            }

        }
        else
        {
            if (requestCall != null)
            {
                this.requestCall.Invoke("1");
            }
        }
    }

    public void UploadUserSuggest(string issue, Texture2D texture2D, UnityAction<string> call)
    {
        this.requestCall = call;
        WWWForm args = new WWWForm();
        args.headers.Add("enctype", "multipart/form-data");
        args.AddField("id", CurAccountInfo.id);

        // The account field comes from the stored login type: userid for "wx", mobile for "phone".
        // Any other type sends no account field.
        if (AppLocalInfoManager.Instance.LoginType =="wx")
        {
            args.AddField("account", AppLocalInfoManager.Instance.UserId);
        }
        else if(AppLocalInfoManager.Instance.LoginType == "phone")
        {
            args.AddField("account", AppLocalInfoManager.Instance.Mobile);
        }

        args.AddField("issue", issue);
        // The picture is optional; without it, the form carries only id, account and issue.
        if (texture2D != null)
        {
            args.AddBinaryData("issueImg", texture2D.EncodeToJPG(), "issueImg.jpg", "image/jpg");
        }

        LoadRequestManager.Instance.RequestLoadPost("http://api.kids-app.example:6300/common-admin/customer/feedback", REQUESTTYPE.POST, POSTTYPE.FORM, args
            , null, requestCall, ResponseCompleted);
    }

    ///设置手机
    public void SetMobile(string _mobile,string verifyCode,bool isBind,UnityAction<string> call)
    {
        this.requestCall = call;
        WWWForm args = new WWWForm();
        args.AddField("id", CurAccountInfo.id);
        args.AddField("phone", _mobile);
        args.AddField("verifyCode", verifyCode);
        // isBind chooses between the bind and unbind endpoints, and both get the same form.
        if(isBind)
        { 
            LoadRequestManager.Instance.RequestLoadPost("https://api.kids-app.example:6300/common-admin/customer/bindPhone", REQUESTTYPE.POST, POSTTYPE.FORM, args
                , null, requestCall, ResponseCompleted);
        } 
        else
        {
            LoadRequestManager.Instance.RequestLoadPost("https://api.kids-app.example:6300/common-admin/customer/unbindPhone", REQUESTTYPE.POST, POSTTYPE.FORM, args
                , null, requestCall, ResponseCompleted);
        }
     
    }

    ///设置微信
    public void SetWehcat(string userid, bool isBind, UnityAction<string> call)
    {
        this.requestCall = call;
        WWWForm args = new WWWForm();
        args.AddField("id", CurAccountInfo.id);

        args.AddField("userid", userid);

        // Same choice as SetMobile, with the same form for bind and unbind.
        if (isBind)
        {
            LoadRequestManager.Instance.RequestLoadPost("http://api.kids-app.example:6300/common-admin/customer/bindWx", REQUESTTYPE.POST, POSTTYPE.FORM, args
                , null, requestCall, ResponseCompleted);
        }
        else
        {
            LoadRequestManager.Instance.RequestLoadPost("http://api.kids-app.example:6300/common-admin/customer/unbindWx", REQUESTTYPE.POST, POSTTYPE.FORM, args
                , null, requestCall, ResponseCompleted);
        }
    }

    public void SetPassword(string _password, string _phoneNum, UnityAction<string> call)
    {
        this.requestCall = call;
        WWWForm args = new WWWForm();
        args.AddField("id", CurAccountInfo.id);
        args.AddField("password", _password);
        args.AddField("phone", _phoneNum);

        LoadRequestManager.Instance.RequestLoadPost("https://api.kids-app.example:6300/common-admin/customer/changePassword", REQUESTTYPE.POST, POSTTYPE.FORM, args
            , null, requestCall, ResponseCompleted);
    }

    private void ResponseCompleted(LoadRequest request)
    {
        Debug.Log(request.wwwObject.text);
        // Every reply answers the caller first (it closes its wait panel); the texts below then
        // explain the failure in a dialog on top.
        if (requestCall != null)
        {
            // The server's code is passed on as it is, not mapped to "0" or "1" as the profile
            // handlers do.
            this.requestCall.Invoke(JsonMapper.ToObject(request.wwwObject.text)["code"].ToString());
        }
        // Only these three server texts open a dialog; any other text shows nothing more.
        if (JsonMapper.ToObject(request.wwwObject.text)["text"].ToString().Equals("该微信已绑定其他账号"))
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，该微信已绑定其他账号");
        }
        else if (JsonMapper.ToObject(request.wwwObject.text)["text"].ToString().Equals("验证码错误"))
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，验证码错误");
        }
        else if (JsonMapper.ToObject(request.wwwObject.text)["text"].ToString().Equals("非绑定手机"))
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("非绑定该账号的手机号");
        }
    }
    /// <summary>
    /// AppManager.OnDestroy calls this on every registered service. Here it does nothing, so the
    /// cached head picture stays on disk.
    /// </summary>
    public void DestroyResource()
    {
        
    }
}
