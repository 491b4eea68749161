/*
 * Once, in Start, sizes this RectTransform from uiRoot's rect so that height is twice width,
 * unless the screen is exactly twice as tall as it is wide.
 */
using UnityEngine;

//根据屏幕宽高比调整UI根节点尺寸
public class UIAutoAspect : MonoBehaviour
{
    public RectTransform uiRoot;

    private void Start()
    {
        Vector2 size = uiRoot.rect.size;
        float ratio = (float)Screen.height / (float)Screen.width;
        if (ratio > 2f)
        {
            size.x = size.y / 2f;
        }
        else if (ratio < 2f)
        {
            size.y = size.x * 2f;
        }
        GetComponent<RectTransform>().sizeDelta = size;
    }
}
