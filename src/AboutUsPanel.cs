using UnityEngine;
using UnityEngine.UI;

public class AboutUsPanel:UIBasePanel
{
    public Button backBtn;
    //手机端的组件
    public Text version;
    //Pad端的组件
    public Text version_pad;

    public Text author;
    /// <summary>
    /// Pad端
    /// </summary>
    public GameObject pad_view;
    /// <summary>
    /// 手机端
    /// </summary>
    public GameObject phone_view;
    // Use this for initialization
    void Start ()
    {
        // This is an exact string match, so any value other than "Pad" falls through to the phone
        // layout.
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            phone_view.SetActive(false);
            pad_view.SetActive(true);
        }
        else
        {
            phone_view.SetActive(true);
            pad_view.SetActive(false);
        }
        backBtn.onClick.AddListener(OnClickBackBtn);
        version.text ="V"+ Application.version;
        version_pad.text = "V" + Application.version;
        author.text = "示例工作室 版权所有\nCopyright © 2017-" + System.DateTime.Now.Year.ToString() + " Sample Studio.\nAll Rights Reserved";
    }
    public void OnClickBackBtn()
    {
        UIManager.Instance.CloseTopUI();
    }
}
