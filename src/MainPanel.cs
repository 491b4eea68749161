/*
 * Main screen overlay holding the head icon, a user-centre button and a help button. The head icon
 * shows the account's image, or the default texture when there is no account. A handler on the
 * shared action event updates the icon, shows, dims or restores the buttons, and resets the icon
 * on logout. Both buttons do nothing while the guide is running. Otherwise they stop speech, play
 * an idle action, log the click with LaunchPanel's device id and switch the interface state. The
 * help button also dims both buttons until "EnableHeadAndHelpButton#" restores them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : UIBasePanel
{
    public RawImage headIcon;
    public Button centerBtn;
    public Button helpBtn;
    public Texture2D inconTexture;
    private void Awake()
    {
        // Wired in Awake, so each button gets its listener once per instance.
        centerBtn.onClick.AddListener(OnClickCenterBtn);
        helpBtn.onClick.AddListener(OnClickHelpBtn);
    }

    private void Start()
    {
        SetInfo();
        // Later account updates call SetInfo again.
        AccountManager.Instance.UpdateUserInfoCall.AddListener(SetInfo);
    }
    private void OnEnable()
    {
        // Removed first, so each enable leaves one handler; it stays while the panel is closed, so
        // a logout's events still reach it.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        // With no account, the default texture replaces any earlier head image.
        if (AccountManager.Instance.IsNullAccount)
        {
            headIcon.texture = inconTexture;
        }
    }

    private void Update()
    {
        if (null != MainScnenDataManager._instace)
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.ChangeHeadImage == true)
            {
                // While ChangeHeadImage is true the 200x200 file is reloaded every frame; nothing
                // in this class clears the flag.
                headIcon.texture = ImageUitl.LoadImageByIO(Application.persistentDataPath + "/headPic.jpg", 200, 200);
            }
        }
    }

    public void ActionFun(string _type)
    {
        string[] tempAction = _type.Split('#');
        switch (tempAction[0])
        {
            case "updateUserinfo":
            headIcon.texture = AccountManager.Instance.CurAccountInfo.HeadIcon;
                break;
            // Activates and enables both buttons but does not restore the alpha that
            // "HideHeadAndHelpButton" lowered.
            case "ViewHeadAndHelpButton":
            this.helpBtn.gameObject.SetActive(true);
            this.centerBtn.gameObject.SetActive(true);
            this.helpBtn.enabled = true;
            this.centerBtn.enabled = true;
                break;
            case "HideHeadAndHelpButton":
                this.helpBtn.enabled = false;
                this.centerBtn.enabled = false;
                // Alpha 0.2 dims the buttons. GetComponentsInChildren also returns components on
                // centerBtn itself, so the whole centre button fades.
                helpBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.2f);
                centerBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.2f);
                Image[] imgs = centerBtn.gameObject.GetComponentsInChildren<Image>();
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].color = new Vector4(1, 1, 1, 0.2f);
                }
                RawImage[] rimgs = centerBtn.gameObject.GetComponentsInChildren<RawImage>();
                for (int i = 0; i < rimgs.Length; i++)
                {
                    rimgs[i].color = new Vector4(1, 1, 1, 0.2f);
                }
                break;
            case "EnableHeadAndHelpButton":
                this.helpBtn.enabled = true;
                this.centerBtn.enabled = true;
                helpBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 1f);
                centerBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 1f);
                 // imgs and rimgs were declared in the previous case; a switch block is one scope,
                 // so they are only reassigned here.
                 imgs = centerBtn.gameObject.GetComponentsInChildren<Image>();
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].color = new Vector4(1, 1, 1, 1f);
                }
                 rimgs = centerBtn.gameObject.GetComponentsInChildren<RawImage>();
                for (int i = 0; i < rimgs.Length; i++)
                {
                    rimgs[i].color = new Vector4(1, 1, 1, 1f);
                }
                break;
                case "LogoutAccount":
                // Logging out resets the icon to the default texture.
                headIcon.texture = inconTexture;
                break;
        }
    }

    private void SetInfo()
    {
        // A null HeadIcon leaves the icon untouched, even when there is no account.
        if (null != AccountManager.Instance.CurAccountInfo.HeadIcon)
        {
            Debug.Log("当前账号" + AccountManager.Instance.IsNullAccount);
            if (AccountManager.Instance.IsNullAccount)
            {
                this.headIcon.texture = inconTexture;
            }
            else
            {
                this.headIcon.texture = AccountManager.Instance.CurAccountInfo.HeadIcon;
            }
        }
    }
    private void OnClickCenterBtn()
    {
        // Clicks are ignored while the guide is running.
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
        {
            return;
        }
        MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
        MainScnenDataManager._instace.mainScnenUIManager.tvButton.SetActive(false);
        // The click is logged with LaunchPanel's device id, which is empty until its device info
        // reply arrives.
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "openPersonCenter", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty, string.Empty);
        if (AccountManager.Instance.IsNullAccount)
        {
            MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = false;
            MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.UserCenter_interface;
            UIManager.Instance.OpenUIOnTop("UI/UserInfoPanel");
        }
        else
        {
            MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = false;
            MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.UserCenter_interface;
            UIManager.Instance.OpenUIOnTop("UI/UserInfoPanel");

        }
    }

    private void OnClickHelpBtn()
    {
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
        {
            return;
        }
        MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();

        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = false;
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.Help_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "openGuideVideo", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty, string.Empty);
        // Opens the guide video, then dims both buttons the same way "HideHeadAndHelpButton" does.
        MainScnenDataManager._instace.mainScnenUIManager.LoadMusicInterface("GuideVideoInterface");
        MainScnenDataManager._instace.mainScnenUIManager.tvButton.SetActive(false);
        helpBtn.enabled = false;
        centerBtn.enabled = false;
        helpBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.2f);
        centerBtn.gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 0.2f);
        Image[] imgs = centerBtn.gameObject.GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            imgs[i].color = new Vector4(1, 1, 1, 0.2f);
        }
        RawImage[] rimgs = centerBtn.gameObject.GetComponentsInChildren<RawImage>();
        for (int i = 0; i < rimgs.Length; i++)
        {
            rimgs[i].color = new Vector4(1, 1, 1, 0.2f);
        }
    }

    private void OnDestroy()
    {

    }




}
