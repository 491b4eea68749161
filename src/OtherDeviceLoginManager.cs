using UnityEngine;
using UnityEngine.Events;


public class OtherDeviceLoginManager : MonoBehaviour
{
    private bool isConfirmed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Sends the logout request, then resets the UI to the main panel with the wait panel on top
    /// and tells the play screen to return. The request's result arrives later in
    /// LogoutAccountResponse, which closes the wait panel.
    /// </summary>
    public void ConfirmButton()
    {
        isConfirmed = true;

        //发送登出请求
        LoginManager.Instance.LogoutAccount(LogoutAccountResponse);

        //关闭当前页面
        UIManager.Instance.CloseTopUI();

        //关闭其他所有界面
        UIManager.Instance.CloseAllUI();

        //打开主界面
        UIManager.Instance.OpenUIOnTop("UI/MainPanel");
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");

        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HideHeadAndHelpButton");

        //返回主界面
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("BackMainScene#");
        //销毁自己
        Destroy(this.gameObject);

        //清除Unable资源
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 退出当前账号回调
    /// </summary>
    /// <param name="msg"></param>
    void LogoutAccountResponse(string msg)
    {
        UIManager.Instance.CloseTopUI();

        // "1" means the logout succeeded. Any other text is shown to the user as a notice for 2
        // seconds.
        if (msg == "1")
        {
            AppManager.Instance.LogoutEvent();
        }
        else
        {
            MessageNoticePanel messageNoticePanel = UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel");
            messageNoticePanel.ShowNotice(msg, 2.0f);
        }
    }

    /// <summary>
    /// Disabling this dialog runs the same logout sequence as pressing confirm, unless confirm
    /// already runs it (it closes the dialog itself).
    /// </summary>
    private void OnDisable()
    {
        if (!isConfirmed)
            ConfirmButton();
    }
}
