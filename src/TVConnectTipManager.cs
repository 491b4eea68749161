/*
 * Runs the TV connection panel. It shows the saved channel and can open QR scanning or
 * auto-connect. It can also unbind the account's TV by clearing the binding locally and posting
 * the user id to the server. Start subscribes ActionFun to the main scene's action event and
 * OnDestroy removes it. Incoming events only set flags, which Update applies on a later frame to
 * show the connect tip or hide the loading view. Pressing either button disables the other until
 * the press ends.
 */
using LitJson;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class TVConnectTipManager : MonoBehaviour {
    //LoadingInterface
    public GameObject loading;
    //连接电视机
    public Button connectButton;
    //解绑按钮
    public Button DeleteBingButton;
    //连接提示
    public GameObject AutonConnectTip;
    //解绑确认提示
    public GameObject conformUnbingTip;

    public GameObject sorryTip;
    //绑定或者未绑定的提示语句
    public Text bingContent;
    //连接情况
    public Text bingState;
    //连接频道
    public Text bingChannel;

    
	void Start () {
        
        // Loading starts hidden; OpenAutonConnectTip shows it and a later CloseLoading event hides
        // it.
        if (null != loading)
        {
            loading.SetActive(false);
        }
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        if(null != bingChannel)
        {
            // Both texts show the stored "channel" preference, which is an empty string if none
            // was saved.
            bingChannel.text = PlayerPrefs.GetString("channel");
        }
        if(null != bingContent)
        {
            bingContent.text = PlayerPrefs.GetString("channel");
        }
	}
    //显示解绑确认提示
    public void ViewconformUnbingTip()
    {
        conformUnbingTip.SetActive(true);
    }
    bool openConnectTip = false;
    bool closeLoading = false;
    private void Update()
    {
        // Each flag is reset as it is handled, so one event shows the tip or hides loading once.
        if(openConnectTip)
        {
            openConnectTip = false;
            if (null != AutonConnectTip)
            {
                AutonConnectTip.SetActive(true);
            }
        }
        if (closeLoading)
        {
            closeLoading = false;
            loading.SetActive(false);
        }
        
    }
    public void HowTOConnect()
    {
        UIManager.Instance.OpenUIOnTop("UI/HelpPanel");
    }
    //关闭电视机连接界面 
    public void CloseInterface()
    {
        // Closing sends the destroy event, then brings Xiongguo back, restarts speech, stops the
        // Android sound and plays the "speechFinishTV" action.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("DestroySecondInterface#");
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);

        MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();

        MainScnenDataManager._instace.mainScnenUIManager.CloseAndroidHCSound();
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("speechFinishTV");
    }
    //开启二维码扫描界面
    public void OpenScaneQRInterface()
    {
        // A non-empty bundindTV means a TV is already bound, so the sorry tip is shown instead of
        // scanning.
        if(!AccountManager.Instance.CurAccountInfo.bundindTV.Equals(string.Empty))
        {
            sorryTip.SetActive(true);
            return;
        }
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.QR_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);

        MainScnenDataManager._instace.mainScnenUIManager.LoadQRCodeScaneInterface();

    }
    //开启自动连接窗口
    public void OpenAutonConnectTip()
    {
        loading.SetActive(true);
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("AutoConnect#");
    }
    //真正解绑
    public void DeleteBing()
    {
        // The binding is cleared locally before the request is sent. CallBackFun clears it again
        // when any reply arrives, whatever its text says.
        AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
        DeleteBinging("connect/unbundling");
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("unbundling#");
        CloseInterface();
        Debug.Log("解绑成功，需要向服务器发送解绑信息");
    }
    public void DeleteBinging(string _url)
    {
        WWWForm _form = new WWWForm();
        // The request names only the user id; the route passed in decides what the server does.
        _form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, _form);
    }
    private void CallBackFun(WWW www)
    {
        Debug.Log(www.text);
        Debug.Log("解绑！！！！！！！");
        AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
    }
    public void ActionFun(string _type)
    {
        // Only the text before the first '#' selects a case, and unknown values are ignored.
        string[] _tempStr = _type.Split('#');
        switch (_tempStr[0])
        {
            case "OpenConnectTip":
                openConnectTip = true;
                break;
            case "CloseLoading":
                closeLoading = true;
                break;

        }
    }
    public void ConfirmButton()
    {
        // Unlike CloseInterface, this destroys the panel and shows Xiongguo without restarting
        // speech or playing an action.
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("DestroySecondInterface#");
    }
    public void ClickconnectButton()
    {
        // Disabled until ExitconnectButton runs, so the unbind button cannot react during a
        // connect press.
        DeleteBingButton.enabled = false;
    }
    public void ExitconnectButton()
    {
        DeleteBingButton.enabled = true;
    }
    public void ClickDeleteBingButton()
    {
        connectButton.enabled = false;
    }
    public void ExitDeleteBingButton()
    {
        connectButton.enabled = true;
    }
    private void OnDisable()
    {
        // Only the bound-state clone brings Xiongguo back when it is disabled.
        if (this.gameObject.name.Equals("TVConnectTip_HaveBing(Clone)"))
        {
              MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
        }

    }
    private void OnDestroy()
    {
        // Skips unsubscribing if the scene data manager no longer exists when this object is
        // destroyed.
        if (MainScnenDataManager._instace != null)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        }
    }
}
