/*
 * Offers an app update. SetAppUpdate stores the address that the update button opens, and the
 * later button sets AppManager.updateTipOnce and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/*******************
 * app更新面板
 * ****************/
public class AppUpdatePanel : UIBasePanel
{

    /// <summary>
    /// 下次提醒
    /// </summary>
    public Button nextTimeBtn;
    /// <summary>
    /// 马上更新
    /// </summary>
    public Button updateBtn;

    public float delayQuitTime;

    /// <summary>
    /// Must be set through SetAppUpdate before the update button is pressed.
    /// </summary>
    private string updateUrl;
    private string updateContent;

    void Start()
    {
        nextTimeBtn.onClick.AddListener(OnClickNextTimeBtn);
        updateBtn.onClick.AddListener(OnClickUpdateBtn);
    }
    public void SetAppUpdate(string _url)
    {
        updateUrl = _url;
    }

    /***********************
     * 下次提醒按钮
     * ************************/
    void OnClickNextTimeBtn()
    {
        // Records on the shared AppManager that the reminder was put off, then closes this panel.
        AppManager.Instance.updateTipOnce = true;
        UIManager.Instance.CloseTopUI();
    }
    /*********************
     * 马上更新按钮
     * *****************************/
    void OnClickUpdateBtn()
    {
        Application.OpenURL(updateUrl);
    }

    IEnumerator DelayQuit()
    {
        yield return new WaitForSeconds(delayQuitTime);

        Application.OpenURL(AppManager.Instance.AppUrl);
    }
}
