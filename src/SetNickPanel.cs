/*
 * Edits the nickname: the ensure button refuses an empty field with a dialog, otherwise it hands
 * the text to BabyInfoPanel.SetNickName and closes the top panel. Back and Escape close without
 * saving, and delete only empties the field.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class SetNickPanel : UIBasePanel
{

    public Button backBtn;
    public InputField nickInputField;
    public Button deleteBtn;
    public Button ensureBtn;
    

    void Awake()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        deleteBtn.onClick.AddListener(OnClickDeleteBtn);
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

    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
    }

    void OnClickDeleteBtn()
    {
        nickInputField.text = string.Empty;
    }

    void OnClickEnsureBtn()
    {
        // Only the empty string is refused; a name made of spaces passes.
        if(nickInputField.text == string.Empty)
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，昵称不能为空");
        }
        else
        {
            UIManager.Instance.GetUIPanel<BabyInfoPanel>("UI/BabyInfoPanel").SetNickName(nickInputField.text);
            UIManager.Instance.CloseTopUI();
        }
    }

}
