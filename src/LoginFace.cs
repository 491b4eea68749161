/*
 * Both buttons get their listeners in Awake: login opens UI/LoginPanel on top through
 * UIManager.Instance, and close asks the main scene's UI manager, reached through
 * MainScnenDataManager._instace, to hide this prompt.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主场景的登录提示界面（MainScnenUIManager.loginFace）：未登录时显示，
/// 登录按钮打开登录面板，关闭按钮收起提示
/// </summary>
public class LoginFace : MonoBehaviour
{
    public Button loginBtn;
    public Button closeBtn;

    void Awake()
    {
        loginBtn.onClick.AddListener(OnClickLoginBtn);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    //打开登录面板
    void OnClickLoginBtn()
    {
        UIManager.Instance.OpenUIOnTop("UI/LoginPanel");
    }

    //关闭登录提示
    void OnClickCloseBtn()
    {
        MainScnenDataManager._instace.mainScnenUIManager.CloseLoginFace();
    }
}
