/*
 * Dialog for choosing a usage-time limit of 30, 60 or 120 with three toggles. It slides from its
 * scene position to the zero anchored position when opened, and back when closed. OnEnable sets
 * the toggles from the account's useTime, the toggles record a pending choice in useTime, and
 * Ensure sends a changed choice through AccountManager.UpdateUseTime. Response then saves the
 * value to the PlayerPrefs key setTime and to AppManager, or restores the toggles from the
 * account.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetUseTimePanel : UIBasePanel
{
    public RectTransform dialog;
    //关闭弹框
    public Button cancelBtn;
    //确认信息
    public Button ensureBtn;
    public Toggle useTimeToggle1;
    public Toggle useTimeToggle2;
    public Toggle useTimeToggle3;

    private float speed;
    /// <summary>
    /// Pending choice. It starts at 60 and is overwritten from the account each time SetUseTime
    /// runs.
    /// </summary>
    private int useTime = 60;
    private Vector2 initPos = Vector2.zero;
    private Vector2 endPos = Vector2.zero;
    private Coroutine displayCoroutine;

    private void Awake()
    {
        useTimeToggle1.onValueChanged.AddListener(OnChangeValue1);
        useTimeToggle2.onValueChanged.AddListener(OnChangeValue2);
        useTimeToggle3.onValueChanged.AddListener(OnChangeValue3);
        cancelBtn.onClick.AddListener(OnClickCancelBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
        initPos = dialog.anchoredPosition;

        // Per-frame step, sized so the slide takes about 0.2 seconds at the frame time seen in
        // Awake. With the dialog 800 units from zero and a deltaTime of 0.0167, each frame moves
        // about 67 units, so the slide takes about 12 frames.
        speed = Vector2.Distance(initPos, endPos) / 0.2f * Time.deltaTime;
    }

    private void Start()
    {

    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape sets the UI layer index back to 1, then runs the same close as the cancel
            // button.
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 1;
            OnClickCancelBtn();
        }
    }

    private void OnEnable()
    {
        // SetUseTime runs before the account value is replaced from PlayerPrefs, so the toggles
        // show what the account held before this enable; a missing key gives 60.
        SetUseTime();

        AccountManager.Instance.CurAccountInfo.userInfo.useTime = PlayerPrefs.GetInt("setTime", 60);
    }

    //设置单选框
    void SetUseTime()
    {

        useTime = AccountManager.Instance.CurAccountInfo.userInfo.useTime;

        // Any value other than 30, 60 or 120 leaves all three toggles as they were.
        switch (useTime)
        {
            case 30:
                useTimeToggle1.isOn = true;
                useTimeToggle2.isOn = false;
                useTimeToggle3.isOn = false;
                break;
            case 60:
                useTimeToggle1.isOn = false;
                useTimeToggle2.isOn = true;
                useTimeToggle3.isOn = false;
                break;
            case 120:
                useTimeToggle1.isOn = false;
                useTimeToggle2.isOn = false;
                useTimeToggle3.isOn = true;
                break;
            default:
                break;
        }
    }

    private void OnChangeValue1(bool isOn)
    {
        if(isOn)
        {
            // Picking a limit only marks it; Ensure sends it, and the server's answer saves it.
            useTime = 30;
        }
    }
    private void OnChangeValue2(bool isOn)
    {
        if(isOn)
        {
            useTime = 60;
        }
    }
    private void OnChangeValue3(bool isOn)
    {
        if(isOn)
        {
            useTime = 120;
        }
    }

    //关闭对话框
    void OnClickCancelBtn()
    {
        StartCoroutine(CloseDialog());
    }

    //确定保存
    void OnClickEnsureBtn()
    {
        // A limit other than the account's goes to the server.
        if (useTime != AccountManager.Instance.CurAccountInfo.userInfo.useTime)
        {
            UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
            AccountManager.Instance.UpdateUseTime(useTime, Response);
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 1;
        }
        // The dialog closes whether or not a request was sent; the reply arrives later in
        // Response.
        OnClickCancelBtn();
    }

    private void Response(string msg)
    {
        UIManager.Instance.CloseTopUI();
        // "0" means success (the account now holds the new limit, which is saved and applied with
        // the running time reset); on failure the toggles are reset from the account value.
        if (msg == "0")
        {
            PlayerPrefs.SetInt("setTime", useTime);
            AppManager.Instance.SetAppRunTime = useTime;
            AppManager.Instance.AppRunTime = 0;
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改成功",2.0f);
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改失败",2.0f);
            SetUseTime();
        }
    }
    //显示
    public override void OpenPanel()
    {
        base.OpenPanel();
        displayCoroutine = StartCoroutine(DisplayDialog());
    }
    //显示弹框
    IEnumerator DisplayDialog()
    {
        // Each step comes after a yield, so the first move happens on the frame after OpenPanel.
        // MoveTowards returns endPos exactly once it is within speed, which ends the loop.
        while(dialog.anchoredPosition != endPos)
        {
            yield return 0;
            dialog.anchoredPosition = Vector3.MoveTowards(dialog.anchoredPosition, endPos, speed);
        }
    }
    //隐藏弹框
    IEnumerator CloseDialog()
    {
        // An opening slide still running would move the dialog back each frame.
        if (displayCoroutine != null)
            StopCoroutine(displayCoroutine);
        while (dialog.anchoredPosition != initPos)
        {
            yield return 0;
            dialog.anchoredPosition = Vector3.MoveTowards(dialog.anchoredPosition, initPos, speed);
        }
        UIManager.Instance.CloseTopUI();
    }
}
