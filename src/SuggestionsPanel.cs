/*
 * Feedback form that takes a description and an optional picture and uploads them through
 * AccountManager.UploadUserSuggest, showing a wait panel until the reply arrives. PhotoControl
 * does the picking, and ViewRawImageButton and DeleteRawImage swap the pick button with the image
 * button. A reply of "0" clears the text and shows a success notice.
 */
using UnityEngine;
using UnityEngine.UI;

//意见反馈
public class SuggestionsPanel : UIBasePanel
{
    public Text descText;
    //未获得图片前所显示的图片  
    public Texture2D defaultTexture;
    public Button rawImageButton;
    //返回
    public Button backBtn;
    public InputField suggestionsInputField;
    //照片
    public Button picBtn;
    //确认
    public Button ensureBtn;
    public Texture2D texture;
    public PhotoControl photoControl;

    private void Start()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
        photoControl.ScneneCode = 1;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 1;
            UIManager.Instance.CloseTopUI();
        }
    }
    private void OnDisable()
    {
        // Disabling clears the text and the texture field, so a reopened form starts empty.
        suggestionsInputField.text = string.Empty;
        texture = null;
    }

    void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
    }
    /// <summary>
    /// 选择本地图片
    /// </summary>
    public void OnClickPicBtn()
    {
        photoControl.OpenPick();
    }
    /// <summary>
    /// 得到照片
    /// </summary>
    public void ViewRawImageButton()
    {

        picBtn.gameObject.SetActive(false);
        rawImageButton.gameObject.SetActive(true);
        Debug.Log("或得到");

    }
    public void DeleteRawImage()
    {
        picBtn.gameObject.SetActive(true);
        rawImageButton.gameObject.SetActive(false);
    }

    //上传数据
    void OnClickEnsureBtn()
    {
        // The texture is read from the RawImage only when the field is already set; a null field
        // stays null and no picture is sent.
        if (null == texture)
        {
        }
        else
        {
            texture = (Texture2D)rawImageButton.gameObject.GetComponent<RawImage>().texture;
        }
        // Empty text with no texture shows a prompt instead of uploading; text alone or a picture
        // alone is enough.
        if (suggestionsInputField.text == string.Empty && texture == null)
        {
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，请输入问题描述");
        }
        else
        {
            UIManager.Instance.OpenUIOnTop("UI/LoadWaitPanel");
            AccountManager.Instance.UploadUserSuggest(suggestionsInputField.text, texture, Result);
        }
    }
    //反馈结果
    void Result(string msg)
    {
        // Closes the wait panel opened before the upload.
        UIManager.Instance.CloseTopUI();
        if (msg == "0")
        {
            suggestionsInputField.text = string.Empty;
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("提交成功", 2.0f);
        }
        else
        {
            UIManager.Instance.GetUIPanel<MessageNoticePanel>("UI/MessageNoticePanel").ShowNotice("提交失败", 2.0f);
        }
    }
}
