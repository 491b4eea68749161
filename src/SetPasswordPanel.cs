/*
 * Changes the account password. The ensure button checks, in order, that the new password is not
 * empty, has at least 8 characters with no CheckSpechars match, equals the confirmation and
 * differs from the stored one, showing a dialog for the first failure. It then opens
 * UI/LoadWaitPanel and sends the new password with AppManager's phoneNum. SuccessCall closes the
 * wait panel and, on "0", saves the password locally and closes this panel. OnDisable empties both
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密码修改界面
/// </summary>
public class SetPasswordPanel : UIBasePanel
{
    public Button backBtn;
    public InputField newPasswordInputField;
    public InputField ensurePasswordInputField;
    public Button ensureBtn;
    

    void Awake()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
            OnClickBackBtn();
        }
    }
    
    void OnDisable()
    {
        newPasswordInputField.text = string.Empty;
        ensurePasswordInputField.text = string.Empty;
    }

    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
    }

    void OnClickEnsureBtn()
    {
        if (newPasswordInputField.text == string.Empty)
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，密码不能为空，请重新输入");
        }
        else
        {
            // Only the new-password field is cleared here; the confirmation keeps its text.
            if (newPasswordInputField.text.Length < 8 || MileFen.ReadBirthday.StringUitl.CheckSpechars(newPasswordInputField.text))
            {
                newPasswordInputField.text = string.Empty;
                UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
                UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，新密码错误少于8位或者有非法字符，请重新输入");
            }
            else
            {

                if (newPasswordInputField.text != ensurePasswordInputField.text)
                {
                    newPasswordInputField.text = string.Empty;
                    ensurePasswordInputField.text = string.Empty;
                    UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
                    UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，密码不一致，请重新输入");
                }
                else
                {
                    // The stored PassWord is compared with the hash of the new text, so a new
                    // password equal to the current one is refused without a request.
                    if (AppLocalInfoManager.Instance.HashPassword(newPasswordInputField.text) == AppLocalInfoManager.Instance.PassWord)
                    {
                        newPasswordInputField.text = string.Empty;
                        ensurePasswordInputField.text = string.Empty;
                        UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
                        UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，新密码与原密码一致，请重新输入");
                    }
                    else
                    {
                        UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
                        AccountManager.Instance.SetPassword(newPasswordInputField.text, AppManager.Instance.phoneNum, SuccessCall);
                    }
                }
            }
        }
    }

    void SuccessCall(string msg)
    {
        // The first close removes UI/LoadWaitPanel; the second, after a "0" reply, closes this
        // panel.
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            // Saved before the panel is closed; OnDisable empties newPasswordInputField, so the
            // value would be gone if the panel were disabled first.
            AppLocalInfoManager.Instance.SetPassword(newPasswordInputField.text);
            UIManager.Instance.CloseTopUI();
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改成功", 2);
        }
        else
        {
            // Any reply other than "0" shows a failure notice and leaves this panel open with its
            // fields.
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("修改密码失败", 2);
        }
    }
}
