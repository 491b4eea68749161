using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingDialogPanel : UIBasePanel
{
    public Button ensureBtn;
    public Button cancelBtn;
    public Text title;

    // Awake, not Start: the caller's SetDialog comes right after the panel opens, before Start,
    // and its RemoveAllListeners must find the default listener there, or that one would close the
    // panel the caller's action opens on top.
    private void Awake()
    {
        cancelBtn.onClick.AddListener(OnClickCancelBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
            OnClickCancelBtn();
        }
    }
    public void SetDialog(string msg, UnityAction action)
    {
        // Only one confirm action is kept at a time, so a reused dialog never fires a previous
        // caller's action.
        ensureBtn.onClick.RemoveAllListeners();
        title.text = msg;
        Debug.Log("设置弹窗信息%%%%"+msg);
        ensureBtn.onClick.AddListener(action);
    }

    private void OnClickEnsureBtn()
    {
        // When the message is the update prompt, the dialog stays open after opening the store
        // link instead of closing.
        if (title.text.Equals("立即更新"))
        {
            Application.OpenURL(AppManager.Instance.AppUrl);
            return;
        }
        UIManager.Instance.CloseTopUI();
    }
    //关闭
    public void OnClickCancelBtn()
    {
        // Clearing the confirm listeners here means the next SetDialog call starts from an empty
        // list.
        ensureBtn.onClick.RemoveAllListeners();
        UIManager.Instance.CloseTopUI();
    }
}
