/*
 * One-button dialog. Callers open it with OpenUIOnTop, then set its text with SetDialog. The OK
 * button closes the top UI, and ClosePanel clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialogPanel : UIBasePanel
{
    public Text content;
    public Button ensureBtn;
    private void Start()
    {
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
    }

    private void OnClickEnsureBtn()
    {
        UIManager.Instance.CloseTopUI();
    }

    public void SetDialog(string _content)
    {
        content.text = _content;
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        this.content.text = string.Empty;

    }
}
