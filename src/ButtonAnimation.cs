/*
 * Pointer handler for a Button. While it is pressed, it grows the button, or the button's parent
 * when hasParent is set, to 1.2 scale, and on release it returns it to 1. It also plays the click
 * sound chosen by soundIndex through the main scene's shared sound item. A press made while the
 * main scene is in guide mode neither scales the button nor plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
///按钮添加动画的类
/// </summary>
public class ButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Button btn;
    public bool hasParent = false;
    ///退出，初音模式，聊天模式，拍摄，摩卡音游戏音效枚举
    public int soundIndex = 0;
    /// <summary>
    /// 挂载该类的按钮为主页面按钮，点击按照顺序播放对应的音效
    /// </summary>
    void Start()
    {
        btn = GetComponent<Button>();
    }
    private void OnEnable()
    {
        // OnEnable runs before Start, so the button is already cached before the first pointer
        // event arrives.
        btn = GetComponent<Button>();
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 按钮按下以及松开时按钮缩放比例
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        //在引导中点击按钮不会响应任何操作
        if(null != MainScnenDataManager._instace && MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
        {
            return;
        }
        //点击剩余时间界面的返回和返回主界面按钮不会有一定的动画缩放效果
            if (!btn.enabled) return; 
        if (btn.interactable)
        {
            if (hasParent)
            {
                transform.parent.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            else
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
        //按下按钮播放对应音效
        if ( null != MainScnenDataManager._instace)
        {
            // The sound plays even for a non-interactable button, as long as the Button component
            // itself is enabled.
            MainScnenDataManager._instace.soundItem.PlayButtonSound(soundIndex);
        }   
    }
    public void OnPointerUp(PointerEventData eventData)
    {
            if (!btn.enabled) return;//点击剩余时间界面的返回和返回主界面按钮不会有一定的动画缩放效果
        if (btn.interactable)
        {
            if (hasParent)
            {
                transform.parent.gameObject.transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }


    }


  
   
}
