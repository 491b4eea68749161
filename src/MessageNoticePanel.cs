/*
 * Timed toast notice. ShowNotice sizes the frame to the message length, shows it and restarts a
 * close timer. When that notice is the other-device login message, it also closes all UI and opens
 * the OtherLoginTip panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MessageNoticePanel : UIBasePanel
{
    public RectTransform frame;
    public Text notice;
    private Vector2 size;
    private void Awake()
    {
        // The inspector's height is kept; only the width changes per message.
        size = this.frame.sizeDelta;
    }
    public void ShowNotice(string msg, float time)
    {
        if (msg == null || msg == string.Empty)
        {
            return;
        }
        // 30 units per character plus 20 padding; for example, a 10-character message gives a
        // width of 320.
        size.x = msg.Length * 30 + 20;
        this.frame.sizeDelta = this.size;
        this.notice.text = msg;
        // An earlier notice's close timer is stopped, so it cannot hide this one early.
        StopAllCoroutines();
        StartCoroutine(DelayClose(time));
    }


    IEnumerator DelayClose(float time)
    {
        yield return new WaitForSeconds(time);
        // The frame collapses to zero width to hide the notice.
        size.x = 0;
        this.frame.sizeDelta = size;
        // An exact text match triggers the forced return to the other-login tip and stops the
        // login-state checking loop.
        if (notice.text.Equals("当前账号正在其他设备上登录"))
        {
            notice.text = string.Empty;
            AppManager.Instance.canLoopCheckUserLoginState = false;
            Debug.Log("!!!!!!!!!!!!!!!!!!");
            UIManager.Instance.CloseAllUI();
            UIManager.Instance.OpenUIOnTop("UI/OtherLoginTip");
            MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();

        }
        notice.text = string.Empty;
    }
}
