/*
 * Help screen with separate pad and phone layouts, chosen in Start from
 * mainScnenUIManager.deviceIsPadOrPhone. Both back buttons and the Escape key close the top UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/**************** 帮助面板***************/
public class HelpPanel : UIBasePanel
{
    public Button backBtn;
    public Button backBtn_pad;
    public Scrollbar scrollbar;
    public GameObject pad_view,phone_view;
    // Use this for initialization
    void Start ()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        backBtn_pad.onClick.AddListener(OnClickBackBtn);
        // Only the exact string Pad selects the pad view; any other value shows the phone view.
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            phone_view.SetActive(false);
            pad_view.SetActive(true);
        }
        else
        {
            phone_view.SetActive(true);
            pad_view.SetActive(false);
        }
    }

    void OnEnable()
    {
        // In the TV and QR interface states, waits for the end of the frame and then sets the
        // scrollbar to a fixed value; in other states the scroll position is left as it was.
        if(MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.TV_Interface) || MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.QR_Interface))
        {
            StartCoroutine(DelayToValue());
        }
    }

    public IEnumerator DelayToValue()
    {
        yield return new WaitForEndOfFrame();
        scrollbar.value = 0.3743854f;
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.Instance.CloseTopUI();
        }
    }

    /**********************
    * 返回按钮
    * **************************/
    public void OnClickBackBtn()
    {
        Debug.Log("帮助返回！！！！！");
        UIManager.Instance.CloseTopUI();
    }
}
