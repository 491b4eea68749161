/*
 * Defines the panel status and animation-type enums and the base class for UI panels. OpenPanel
 * marks a panel open, and ClosePanel marks it closed and deactivates it. Subclasses such as
 * SetUseTimePanel override OpenPanel and call the base first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public enum UISTATUS
{
    CLOSE,
    OPEN
}
public enum UITYPE
{
    NULL,
    JUSTSCALE,
    JUSTALPHA,
    MOVEUP,
    MOVEDOWN,
    MOVELEFT,
    MOVERIGHT,
    MOVETOCENTERFROMLEFT,
    NOTICE
}
public enum UIAnimType
{
    NULL = 0,
    JUSTALPHA = 1,
    JUSTSCALE = 2,
    SCALEANDALPHA =3,
    MOVETOCENTERFROMLEFT = 4,
    MOVETOCENTERFROMRIGHT = 5,
    MOVETOCENTERFROMUP = 6,
    MOVETOCENTERFROMDOWN = 7,
    MOVELEFT = 8,
    MOVERIGHT = 9,
    MOVEUP = 10,
    MOVEDOWN = 11
}
public class UIBasePanel : MonoBehaviour
{
    /// <summary>
    /// 背景遮罩图片
    /// </summary>
    public Image RootPanel;
    /// <summary>
    /// 动画类型
    /// </summary>
    public UITYPE uiTYPE;
    /// <summary>
    /// 动画类型
    /// </summary>
    public UIAnimType uiAnimType;
    [SerializeField]
    private float duration = 0.25f;
    /// <summary>
    ///当前UI状态
    /// </summary>
    UISTATUS uiStatus = UISTATUS.OPEN;
    /// <summary>
    /// Status starts as OPEN, so a panel counts as open before OpenPanel is ever called.
    /// </summary>
    public UISTATUS UIStatus { get { return uiStatus; }set { uiStatus = value; } }

    /// <summary>
    /// 打开界面
    /// </summary>
    public virtual void OpenPanel()
    {
        uiStatus = UISTATUS.OPEN;
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public virtual void ClosePanel()
    {

        uiStatus = UISTATUS.CLOSE;
        // Deactivation triggers subclasses' OnDisable, such as SuggestionsPanel clearing its form
        // and UserInfoPanel calling OpenTVButton.
        gameObject.SetActive(false);
    }
    IEnumerator OpenUIPanelAnim()
    {
        yield return null;
    }
    IEnumerator CloseUIPanelAnim()
    {
        yield return null;
    }

}
