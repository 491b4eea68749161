/*
 * Passes this object's drag events on to other ScrollRects, so a drag that starts here can still
 * scroll outer or sibling lists. The begin and end of a drag go to every listed ScrollRect on both
 * axes. Each drag step goes to only one group: the horizontal ones when the pointer moved more in
 * x than in y since the previous event, the vertical ones otherwise. lastPos carries the pointer
 * position from one call to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class NestedScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Either array may be null or empty; every loop below checks for that first.
    /// </summary>
    public ScrollRect[] anotherHorizontalScrollRects;
    public ScrollRect[] anotherVerticalScrollRects;

    private Vector2 lastPos;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (anotherHorizontalScrollRects != null && anotherHorizontalScrollRects.Length > 0)
        {
            for (int i = 0; i < anotherHorizontalScrollRects.Length; i++)
            {
                anotherHorizontalScrollRects[i].OnBeginDrag(eventData);
            }
        }

        if (anotherVerticalScrollRects != null && anotherVerticalScrollRects.Length > 0)
        {
            for (int i = 0; i < anotherVerticalScrollRects.Length; i++)
            {
                anotherVerticalScrollRects[i].OnBeginDrag(eventData);
            }
        }
        lastPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A tie, including no movement at all, is routed to the vertical group.
        if (Mathf.Abs(lastPos.x - eventData.position.x) > Mathf.Abs(lastPos.y - eventData.position.y))
        {
            if (anotherHorizontalScrollRects != null && anotherHorizontalScrollRects.Length > 0)
            {
                for (int i = 0; i < anotherHorizontalScrollRects.Length; i++)
                {
                    anotherHorizontalScrollRects[i].OnDrag(eventData);
                }
            }
        }
        else
        {
            if (anotherVerticalScrollRects != null && anotherVerticalScrollRects.Length > 0)
            {
                for (int i = 0; i < anotherVerticalScrollRects.Length; i++)
                {
                    anotherVerticalScrollRects[i].OnDrag(eventData);
                }
            }
        }
        // This is updated on every step, so the axis follows the latest movement only and can
        // switch mid-drag.
        lastPos = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (anotherHorizontalScrollRects != null && anotherHorizontalScrollRects.Length > 0)
        {
            for (int i = 0; i < anotherHorizontalScrollRects.Length; i++)
            {
                anotherHorizontalScrollRects[i].OnEndDrag(eventData);
            }
        }

        if (anotherVerticalScrollRects != null && anotherVerticalScrollRects.Length > 0)
        {
            for (int i = 0; i < anotherVerticalScrollRects.Length; i++)
            {
                anotherVerticalScrollRects[i].OnEndDrag(eventData);
            }
        }
    }
}
