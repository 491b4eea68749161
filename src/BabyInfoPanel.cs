/*
 * Edits the baby profile of the current account: nickname, sex, birthday and head picture.
 * OnEnable loads the labels and toggles from AccountManager.Instance.CurAccountInfo, and other
 * panels push edits back through SetHeadIcon, SetNickName and SetBirthday. Confirming chains two
 * requests, the head picture upload and then UpdateBadyInfo with the label texts and the chosen
 * sex. Each request reports its result with a notice.
 */
using UnityEngine;
using UnityEngine.UI;

/***************************
 * 宝宝信息面板
 * ******************************/

public class BabyInfoPanel : UIBasePanel
{
    public Text nickLabel;
    public Text birthdayLabel;
    public Button backBtn;
    public Button headSettingBtn;
    public Button nickSettingBtn;
    public Toggle boyToggle;
    public Toggle girlToggle;
    public Button birthdaySettingBtn;
    public Button ensureBtn;

    /// <summary>
    /// On confirm this is replaced by the picture read from headPic.jpg in persistentDataPath,
    /// which is what gets uploaded.
    /// </summary>
    Texture2D texture2D;

    //性别
    string sex = string.Empty;

    void Awake()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        headSettingBtn.onClick.AddListener(OnClickHeadSettingBtn);
        nickSettingBtn.onClick.AddListener(OnClickNickSettingBtn);
        boyToggle.onValueChanged.AddListener(OnValueChangedBoy);
        girlToggle.onValueChanged.AddListener(OnValueChangeGirl);
        birthdaySettingBtn.onClick.AddListener(OnClickBirthdaySettingBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
    }

    void OnEnable()
    {
        SetInfo();
    }

    /***********************
     * 设置信息
     * **************************/
    void SetInfo()
    {
        //头像
        texture2D = AccountManager.Instance.CurAccountInfo.HeadIcon;
        //昵称
        nickLabel.text = AccountManager.Instance.CurAccountInfo.userInfo.nickname;
        //生日 如果为空
        if (AccountManager.Instance.CurAccountInfo.userInfo.birthday == null)
        {
            // A null birthday shows a default date; an empty one leaves whatever the label already
            // shows.
            birthdayLabel.text = "2010-01-01";
            Debug.Log("当前用户生日为空");
        }
        else if (!AccountManager.Instance.CurAccountInfo.userInfo.birthday.Equals(string.Empty))
        {
            Debug.Log("当前用户生日为不为空" + AccountManager.Instance.CurAccountInfo.userInfo.birthday);
            birthdayLabel.text = AccountManager.Instance.CurAccountInfo.userInfo.birthday;
        }
        // Only the exact boy label selects the boy toggle; any other or missing value falls back
        // to the girl choice.
        if (AccountManager.Instance.CurAccountInfo.userInfo.sex == "小王子")
        {
            boyToggle.isOn = true;
            girlToggle.isOn = false;
            sex = "小王子";
        }
        else
        {
            girlToggle.isOn = true;
            boyToggle.isOn = false;
            sex = "小公主";
        }
    }
    /***********************
     * 设置头像
     * **************************/
    public void SetHeadIcon(Texture2D texture)
    {
        texture2D = texture;
    }
    /***********************
     * 设置昵称
     * **************************/
    public void SetNickName(string name)
    {
        nickLabel.text = name;
    }
    /***********************
     * 设置生日
     * **************************/
    public void SetBirthday(string birthday)
    {
        Debug.Log(birthday);
        birthdayLabel.text = birthday;
    }

    /*************************
    * 返回按钮
    * ***************************/
    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/SettingPanel");
    }
    /*************************
     * 头像设置按钮
     * ***************************/
    void OnClickHeadSettingBtn()
    {
        // The nickname and birthday editors open above this panel, but the head editor replaces
        // it.
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/SetHeadPanel");
    }
    /*************************
     * 昵称设置按钮
     * ***************************/
    void OnClickNickSettingBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/SetNickPanel");
    }
    /*************************
    * 男按钮
    * ***************************/
    void OnValueChangedBoy(bool value)
    {
        // Only a toggle turning on changes sex, so the choice follows whichever toggle was last
        // switched on.
        if(value)
        {
            sex = "小王子";
        }
    }
    /*************************
    * 女按钮
    * ***************************/
    void OnValueChangeGirl(bool value)
    {
        if(value)
        {
            sex = "小公主";
        }
    }
    /*************************
     * 生日设置按钮
     * ***************************/
    void OnClickBirthdaySettingBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/SetBirthdayPanel");
    }
    /*************************
     * 确认按钮
     * ***************************/
    void OnClickEnsureBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
        // The uploaded picture is read from the saved file at 200 by 200, overwriting the texture
        // held in texture2D.
        texture2D = ImageUitl.LoadImageByIO(Application.persistentDataPath + "/headPic.jpg",200,200);
        AccountManager.Instance.UploadUserHeadIcon(texture2D, UploadHeadResult);
    }

    /*************************
     * 上传头像返回结果
     * ***************************/
    void UploadHeadResult(string msg)
    {
        if (msg=="0")
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改成功",2f);
            
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改失败", 2f);
        }

        // The profile update runs whatever the upload result was, so a failed upload still sends
        // the text fields and leads to a second notice.
        AccountManager.Instance.UpdateBadyInfo(nickLabel.text,sex,birthdayLabel.text,Result);
        
    }
    private void Result(string msg)
    {
        // The first close removes the wait panel opened in OnClickEnsureBtn; the second closes the
        // next panel on top.
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改成功", 2f);
             
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改失败", 2f);
        }
        UIManager.Instance.CloseTopUI();
    }
}
