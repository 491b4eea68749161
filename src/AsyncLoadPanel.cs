/*
 * Shows scene loading progress. Each frame the fill bar mirrors ScenesManager.Instance.Progress,
 * and while the panel is open a coroutine cycles through the sprites. Opening starts the
 * animation; closing stops it and resets the bar and sprite before the base close runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/*******************
 * 异步加载面板
 * ****************/
public class AsyncLoadPanel :UIBasePanel
{
    /// <summary>
    /// 进度条
    /// </summary>
    public Image progress;
    /// <summary>
    /// 动画
    /// </summary>
    public Image imageAnim;
    /// <summary>
    /// 精灵
    /// </summary>
    public Sprite[] sprites;

    private int index;
    private int startIndex;
    void Awake()
    {
        // Starting on the last sprite makes the first tick wrap to index 0; both this line and
        // Init need at least one sprite.
        startIndex = sprites.Length-1;
    }
    void Start()
    {
       
    }

    void Update()
    {
        progress.fillAmount = ScenesManager.Instance.Progress;
    }

    public override void OpenPanel()
    {
        base.OpenPanel();

        Play();
    }

    public override void ClosePanel()
    {
        Init();
        base.ClosePanel();
    }

    void Init()
    {
        progress.fillAmount = 0;

        StopAllCoroutines();
        index = startIndex;
        imageAnim.sprite = sprites[index];

    }

    void Play()
    {
        StartCoroutine(PlayAnim());
    }

    /// <summary>
    /// Steps every 0.1 seconds and holds the last sprite for an extra second. With 4 sprites the
    /// indices run 0, 1, 2, 3, then pause, then 0 again.
    /// </summary>
    IEnumerator PlayAnim()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            index++;
            if (index>=sprites.Length)
            {
                index = 0;
            }
            imageAnim.sprite = sprites[index];

            if (index==sprites.Length-1)
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
