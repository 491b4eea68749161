/*
 * Runs a guide screen: child pictures fade in two per second when the object is enabled, then a
 * hand prompt appears, and a scrollbar pages between views marked by yellow dots. Commands arrive
 * as strings through the UI manager's CallActionEvent; a "ConnectPreview" command is stored as a
 * flag and acted on in the next Update, while "HideGuidance" tears the screen down at once. Paging
 * animations are serialized by isPlay, so DownSlider ignores input until DelayStopAnimator
 * finishes.
 */
using SimpleJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuidanceManager : MonoBehaviour
{

    [Header("Guidance")]
    public GameObject[] guidancePicture;
    public GameObject guidanceTotal;
    /// <summary>
    /// One dot per page; pictureIndex selects which single dot is lit.
    /// </summary>
    public GameObject[] yellowDots; //2020-12-22     进度后面的黄点

    /// <summary>
    /// 指导图动画
    /// </summary>
    Animator[] allAnimators;


    [Header("Hand")]
    public GameObject hand;
    public GameObject handTwo;
    public GameObject picture;

    private bool isViewPicture;

    [Header("ScrollBar")]
    public Scrollbar scrollbar;

    /// <summary>
    /// Current page, kept between 0 and yellowDots.Length - 1.
    /// </summary>
    private int pictureIndex = 0;
    /// <summary>
    /// True while DelayStopAnimator is moving the scrollbar; it is cleared on every exit path of
    /// that coroutine.
    /// </summary>
    private bool isPlay = false; //2020-12-24     必须展示完整时 执行一次  无需多线程   

    void Start()
    {
        // Reads the singleton, so MainScnenDataManager.Awake must already have run.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
    }

    private void OnEnable()
    {
        // Outside the TV interface the pictures are revealed in sequence; inside it the hand shows
        // at once.
        if (!MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.TV_Interface))
        {
            StartCoroutine(OrderViewPicture());
        }
        else
        {
            hand.SetActive(true);
        }
    }

    void Update()
    {
        // Consumed once per set, so a ConnectPreview command takes effect on the frame after it
        // arrives.
        if (isViewPicture)
        {
            isViewPicture = false;
            if (null != picture)
            {
                picture.SetActive(true);
            }

            //执行界面切换
            scrollbar.value = 0.03f;

            if (null != hand)
            {
                hand.SetActive(false);
            }

            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("");
        }
    }

    /// <summary>
    /// 顺序播放照片
    /// </summary>
    /// <returns></returns>
    public IEnumerator OrderViewPicture()
    {
        // Advances by two per pass, turning on a pair of pictures, then waits one second before
        // the next pair.
        for (int a = 0; a < guidancePicture.Length;)
        {
            guidancePicture[a].SetActive(true);
            a++;
            guidancePicture[a].SetActive(true);
            yield return new WaitForSeconds(1);
            a++;
        }

        if (null != hand)
        {
            // The hand appears four seconds after the last pair.
            yield return new WaitForSeconds(4);
            hand.SetActive(true);
        }

        allAnimators = GetComponentsInChildren<Animator>();
        Debug.Log(allAnimators);
    }

    /// <summary>
    /// 删除引导图
    /// </summary>
    public void HideGuidance()
    {
        for (int a = 0; a < guidancePicture.Length; a++)
        {
            // Returns before hiding anything if the reveal coroutine has not yet cached the
            // animators.
            if (null == allAnimators)
            {
                return;
            }
            allAnimators[a].Play(0);
            guidancePicture[a].SetActive(false);
            a++;
            // The second item of a pair is hidden, but its animation is skipped when it is the
            // last picture.
            if (a != guidancePicture.Length - 1)
            {
                allAnimators[a].Play(0);
            }
            guidancePicture[a].SetActive(false);
        }

        MainScnenDataManager._instace.mainScnenUIManager.EnterGuideScenen(false, 0); //2020-12-20     屏蔽开始、暂停按钮
        guidanceTotal.SetActive(false);

        if (null != handTwo)
        {
            hand.SetActive(false);
        }
    }

    /// <summary>
    /// 切换引导界面
    /// </summary>
    /// <param name="_Down"></param>
    public void DownSlider(bool _Down)
    {
        // Moving down from the last page, index 2, resets to page 0 and the 0.03 scroll position,
        // then opens the second interface.
        if (pictureIndex.Equals(2) && _Down)
        {
            YellowDotView(0);
            pictureIndex = 0;
            scrollbar.value = 0.03f;
            transform.GetComponentInParent<TVInterfacManager>().interfaceSecond.SetActive(true);
            handTwo.SetActive(true);
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("");
            picture.SetActive(false);
        }
        else
        {
            if (isPlay) return;   //2020-12-24     必须展示完整时 执行一次
            if (_Down)
            {
                pictureIndex++;
                // At the last dot the index is clamped and no animation starts.
                if (pictureIndex > (yellowDots.Length - 1))
                {
                    pictureIndex = yellowDots.Length - 1;
                }
                else
                {
                    isPlay = true; //2020-12-24     必须展示完整时 执行一次  无需多线程

                    // Over 100 steps, +0.005 each, the scrollbar moves by 0.5; for example, going
                    // from page 0 to page 1 takes it from 0.03 to about 0.53.
                    StartCoroutine(DelayStopAnimator(0.005f));
                }
            }
            else
            {
                pictureIndex--;
                if (pictureIndex < 0)
                {
                    pictureIndex = 0;
                }
                else
                {
                    isPlay = true; //2020-12-24     必须展示完整时 执行一次  无需多线程
                    StartCoroutine(DelayStopAnimator(-0.005f));
                }
            }
        }
    }

    /// <summary>
    /// 显示当前Bar党项
    /// </summary>
    /// <param name="_index"></param>
    public void YellowDotView(int _index)
    {
        for (int a = 0; a < yellowDots.Length; a++)
        {
            yellowDots[a].SetActive(false);
        }
        yellowDots[_index].SetActive(true);
    }

    /// <summary>
    /// 执行动画
    /// </summary>
    /// <param name="_step"></param>
    /// <returns></returns>
    public IEnumerator DelayStopAnimator(float _step)
    {
        if (pictureIndex.Equals(0))
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("");
        }
        else if (pictureIndex.Equals(1))
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("");
        }
        else if (pictureIndex.Equals(2))
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("");
        }

        // Moves the scrollbar one step every 0.01 s, giving a slide of at least one second.
        for (int a = 0; a < 100; a++)
        {
            scrollbar.value = scrollbar.value + _step;
            yield return new WaitForSeconds(0.01f);

            // When scrolling back, the bar stops at 0.03 instead of going lower and ends the slide
            // early.
            if (scrollbar.value < 0.03f)
            {
                scrollbar.value = 0.03f;
                isPlay = false; //2020-12-24     必须展示完整时 执行一次  无需多线程
                YellowDotView(pictureIndex);
                break;
            }

            if (a.Equals(99))
            {
                YellowDotView(pictureIndex);
                isPlay = false; //2020-12-24     必须展示完整时 执行一次  无需多线程
            }
        }
        isPlay = false; //2020-12-24     必须展示完整时 执行一次  无需多线程
    }

    public void ActionFun(string _type)
    {
        // Only the text before the first '#' selects the action.
        string[] _types = _type.Split('#');
        switch (_types[0])
        {
            case "ConnectPreview":  //请求预览成功 
                isViewPicture = true;

                break;
            case "HideGuidance": //关闭引导界面
                HideGuidance();
                break;

            default:

                break;
        }
    }
}
