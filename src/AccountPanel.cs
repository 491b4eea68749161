/*
 * Shows and edits how the current account can sign in, by bound phone and by bound chat account.
 * SetInfo fills the labels from AccountManager.Instance.CurAccountInfo and runs again whenever
 * UpdateUserInfoCall fires. Because of that, each result handler edits the shared account record
 * and invokes the event rather than setting labels itself. Phone changes are handed to
 * AuthorizationSettingPanel. Chat binding goes through a SettingDialogPanel confirmation, then
 * WechatManager authorization, a user-info fetch and AccountManager.SetWehcat; unbinding calls
 * SetWehcat directly.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

/*************************
 * 账号管理面板
 * ***************************/
public class AccountPanel : UIBasePanel
{
    public Button backBtn;
    public Button mobileSettingBtn;
    public Text mobileTip;
    public Text mobileMsg;
    public Button passwordSettingBtn;
    public Button wechatSettingBtn;
    public Text wechatMsg;

    /// <summary>
    /// Set when a chat authorization request goes out and cleared by either authorization callback;
    /// DelayViewNoWX shows its install hint only if the flag is still set after four seconds.
    /// </summary>
    private bool canViewNoWXTip=false;

    private void Awake()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        mobileSettingBtn.onClick.AddListener(OnClickMobileSettingBtn);
        passwordSettingBtn.onClick.AddListener(OnClickPasswordSettingBtn);
        wechatSettingBtn.onClick.AddListener(OnClickWechatSettingBtn);
    
    }

    private void Start()
    {
        SetInfo();

        // Subscribing here keeps the labels in step with edits made by this panel and by
        // AuthorizationSettingPanel, since both invoke this event after changing the account
        // record.
        AccountManager.Instance.UpdateUserInfoCall.AddListener(SetInfo);
    }

    private void OnEnable()
    {
        Debug.Log("检测微信是否安装");

    }
    /*******************
     * 设置用户消息
     * ***********************/
    private void SetInfo()
    {
        // A null phone and an empty phone both count as unbound: the button reads as bind and the
        // number label is cleared.
        if (AccountManager.Instance.CurAccountInfo.userInfo.phone != null
            && AccountManager.Instance.CurAccountInfo.userInfo.phone != string.Empty)
        {
            mobileTip.text = "解绑手机";
            mobileMsg.text =  AccountManager.Instance.CurAccountInfo.userInfo.phone;//mobile 已经绑定手机号码
            
        }
        else
        {
            mobileTip.text = "绑定手机";
            mobileMsg.text  = string.Empty;
        }

        // The chat binding is judged by userid alone; null or empty means not bound.
        if (AccountManager.Instance.CurAccountInfo.userInfo.userid == null || AccountManager.Instance.CurAccountInfo.userInfo.userid == string.Empty)
        {
            wechatMsg.text = "未绑定";
        }
        else
        {
            wechatMsg.text = "已绑定";
        }
    }
    /******************
     * 返回按钮
     * *******************/
    private void OnClickBackBtn()
    {
        // Passes false to the same EnterBingWX_IOS call that WechatFun passes true to when
        // authorization starts, then closes this panel.
        MainScnenDataManager._instace.mainScnenUIManager.EnterBingWX_IOS(false);

        UIManager.Instance.CloseTopUI();
    }

    /******************
     * 手机设置按钮
     * *******************/
    private void OnClickMobileSettingBtn()
    {
        if (AccountManager.Instance.CurAccountInfo.userInfo.phone != null
            && AccountManager.Instance.CurAccountInfo.userInfo.phone != string.Empty)
        {
            // One panel serves both cases: it is opened, then fetched and given UNBINDPHONE when a
            // number is bound or BINDPHONE otherwise, which also picks its title.
            UIManager.Instance.OpenUIOnTop("UI/AuthorizationSettingPanel");
            UIManager.Instance.GetUIPanel<AuthorizationSettingPanel>("UI/AuthorizationSettingPanel").SetPanel(AUTHORIZATION_TYPE.UNBINDPHONE);
        }
        else
        {
            UIManager.Instance.OpenUIOnTop("UI/AuthorizationSettingPanel");
            UIManager.Instance.GetUIPanel<AuthorizationSettingPanel>("UI/AuthorizationSettingPanel").SetPanel(AUTHORIZATION_TYPE.BINDPHONE);
        }
        
    }
    /**********************
     * 密码设置按钮
     * ***********************/
    private void OnClickPasswordSettingBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/AuthorizationSettingPanel");
        UIManager.Instance.GetUIPanel<AuthorizationSettingPanel>("UI/AuthorizationSettingPanel").SetPanel(AUTHORIZATION_TYPE.CHANGEPASSWORD);
    }

    /*********************
     * 微信设置按钮
     * ***************************/
    private void OnClickWechatSettingBtn()
    {
        // The dialog shows the unbind or the bind caption depending on userid, but both confirm
        // into WechatFun, which checks userid again to choose the action.
        UIManager.Instance.OpenUIOnTop("UI/SettingDialogPanel");
        if (AccountManager.Instance.CurAccountInfo.userInfo.userid != null
            && AccountManager.Instance.CurAccountInfo.userInfo.userid != string.Empty)
            UIManager.Instance.GetUIPanel<SettingDialogPanel>("UI/SettingDialogPanel").SetDialog("解除绑定", WechatFun);
        else
            UIManager.Instance.GetUIPanel<SettingDialogPanel>("UI/SettingDialogPanel").SetDialog("绑定微信", WechatFun);
    }

    private void WechatFun()   //绑定或解除绑定微信
    {
        if (AccountManager.Instance.CurAccountInfo.userInfo.userid != null
            && AccountManager.Instance.CurAccountInfo.userInfo.userid != string.Empty)
        {
            UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
            // Unbinding sends the stored userid with false; UnBindWechatResult closes the wait
            // panel opened just above.
            AccountManager.Instance.SetWehcat(AccountManager.Instance.CurAccountInfo.userInfo.userid, false, UnBindWechatResult);
        }
        else
        {
            if (Application.isMobilePlatform)
            {
                canViewNoWXTip = true;

                StartCoroutine(DelayViewNoWX());

                MainScnenDataManager._instace.mainScnenUIManager.EnterBingWX_IOS(true);

                // The callbacks are passed as this object's name and method names, so the public
                // WechatAuthSuccess and WechatAuthFailure must keep exactly these names. Off
                // mobile platforms, confirming a bind does nothing.
                WechatManager.Instance.SendAuth(AppManager.Instance.appId, this.gameObject.name, "WechatAuthSuccess", "WechatAuthFailure");
            }
        }
    }

    public void WechatAuthSuccess(string code)
    {
        canViewNoWXTip = false;

        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");

        MainScnenDataManager._instace.mainScnenUIManager.EnterBingWX_IOS(false);

        // BindWechat sends WechatManager.Instance.wechatUserInfo.unionid to SetWehcat with true,
        // so it relies on GetUserInfo having filled that record; BindWechatResult is handed to
        // both calls.
        WechatManager.Instance.GetUserInfo(AppManager.Instance.appId, AppManager.Instance.appSecret, code, BindWechat, BindWechatResult);
    }
    private void BindWechat()
    {
        AccountManager.Instance.SetWehcat(WechatManager.Instance.wechatUserInfo.unionid, true, BindWechatResult);
    }
    public void WechatAuthFailure(string errMsg)
    {
        // Clearing the flag stops the delayed install hint; the callback's error text is shown
        // unchanged for two seconds.
        canViewNoWXTip = false;

        UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice(errMsg, 2f);
    }

    private void BindWechatResult(string msg)  //绑定微信
    {
        Debug.Log("444444444444444444444444:::::" + msg);
        UIManager.Instance.CloseTopUI();
        // Only "0" counts as success; every other code is reported as the chat account already
        // being registered.
        if (msg == "0")
        {

            if (Application.isMobilePlatform)       //绑定微信
            {
                // Stores the unionid as userid, which SetInfo and the unbind path read; off mobile
                // the record is left as it was, but the event still fires.
                AccountManager.Instance.CurAccountInfo.userInfo.userid = WechatManager.Instance.wechatUserInfo.unionid;
            }
            AccountManager.Instance.UpdateUserInfoCall.Invoke();
                        
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("绑定成功", 2f);

            UIManager.Instance.GetUIPanel<SettingDialogPanel>("UI/SettingDialogPanel").OnClickCancelBtn();
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("该微信号已经注册过", 2f);
        }
    }

    public IEnumerator DelayViewNoWX()
    {
        yield return new WaitForSeconds(4.0f);

        // If neither authorization callback has cleared the flag after four seconds, a dialog asks
        // the user to check that the chat app is installed.
        if (canViewNoWXTip)
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，检查是否安装微信");
        }
    }

    private void UnBindWechatResult(string msg)//解绑微信
    {
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            // Clearing userid makes SetInfo show not bound and makes the next confirm start a
            // bind.
            AccountManager.Instance.CurAccountInfo.userInfo.userid = null;
            AccountManager.Instance.UpdateUserInfoCall.Invoke();

            
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("解绑成功", 2f);

            UIManager.Instance.GetUIPanel<SettingDialogPanel>("UI/SettingDialogPanel").OnClickCancelBtn();

            // With no phone and no chat login left the account has no way to sign in, so the user
            // is logged out; an empty-string phone counts as none, as in SetInfo.
            if (string.IsNullOrEmpty(AccountManager.Instance.CurAccountInfo.userInfo.phone))
                AppManager.Instance.LogoutEvent();
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("解绑失败", 2f);
        }
    }
}
