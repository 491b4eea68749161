/*
 * Extends ScrollRect with snapping to evenly spaced children. Start spreads one normalized target
 * per child from 0 to 1. During a drag, the current index moves to a neighbouring target once the
 * scrollbar value is nearer to it, and a flick that never changed the index still steps once in
 * its direction. Releasing starts the restoration, in which Update eases the scrollbar towards the
 * chosen target each frame, and OnChangedValue reports the index. The axis in use needs its
 * horizontalScrollbar or verticalScrollbar assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

/// <summary>
/// 自定义滑动控件
/// </summary>
public class ScrollSliderCtrl : ScrollRect
{

    private bool isStartRestoration = false;
    /// <summary>
    /// This is the share of the remaining gap closed each frame. With 0.2, a gap of 0.5 becomes
    /// 0.4, then 0.32.
    /// </summary>
    [SerializeField]
    private float movespeed = 0.2f;

    /// <summary>
    /// Holds one target per child, filled once in Start; children added or removed later are not
    /// reflected.
    /// </summary>
    private List<float> elementScrollValuelist = new List<float>();
    /// <summary>
    /// Set when a drag moved the index, so OnEndDrag skips the extra flick step.
    /// </summary>
    private bool isChange = false;
    private int currIndex;
    public int CurrUIIndex
    {
        get
        {
            return currIndex;
        }
        // Setting this only changes the target. The content moves there once IsStartRestoration is
        // true.
        set
        {
            currIndex = value;
        }
    }

    public bool IsStartRestoration
    {
        get
        {
            return isStartRestoration;
        }

        set
        {
            isStartRestoration = value;
        }
    }

    protected override void Start()
    {
        int count = content.childCount;
        // With no children no snap values are built; a single child has the one value 0.
        if (count < 1)
            return;
        for (int i = 0; i < count; i++)
        {
            // Example with 5 children: 0, 0.25, 0.5, 0.75 and 1.
            float value = count > 1 ? i * 1.0f / (count - 1) : 0;
            elementScrollValuelist.Add(value);
        }
    }

    private Vector2 lastMousePos = Vector2.zero;
    /// <summary>
    /// Measured in pixels between two successive drag events, not over the whole drag.
    /// </summary>
    private float movelimit = 2;//必须拖动达到一定像素才能使用
    private bool isDrag = false;
    private UIAnimType animType = UIAnimType.NONE;
    void Update()
    {
        if (isStartRestoration)
        {
            // horizontal is tested first, so with both axes enabled only the horizontal scrollbar
            // snaps.
            if (horizontal)
            {
                horizontalScrollbar.value = Mathf.Lerp(horizontalScrollbar.value, elementScrollValuelist[currIndex], movespeed);


                // Snapping finishes once the value is within 0.005 of the target.
                if (Mathf.Abs(horizontalScrollbar.value - elementScrollValuelist[currIndex]) < 0.005f)
                {
                    horizontalScrollbar.value = elementScrollValuelist[currIndex];
                    isStartRestoration = false;
                }
            }
            else if (vertical)
            {
                verticalScrollbar.value = Mathf.Lerp(verticalScrollbar.value, elementScrollValuelist[currIndex], movespeed);


                if (Mathf.Abs(verticalScrollbar.value - elementScrollValuelist[currIndex]) < 0.005f)
                {
                    verticalScrollbar.value = elementScrollValuelist[currIndex];
                    isStartRestoration = false;
                }
            }
        }
      
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        // A new drag cancels any snap in progress, so Update stops moving the content under the
        // finger.
        isStartRestoration = false;
        lastMousePos = eventData.position;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (horizontal)
        {
            // The direction comes only from the latest event. Moving more than movelimit to the
            // left marks LEFT, more to the right marks RIGHT, and anything smaller clears isDrag.
            if (lastMousePos.x - eventData.position.x > movelimit) {
                isDrag = true;
                animType = UIAnimType.LEFT;
            } else if (lastMousePos.x - eventData.position.x < -movelimit) {
                isDrag = true;
                animType = UIAnimType.RIGHT;
            } else {
                isDrag = false;
                animType = UIAnimType.NONE;
            }
            // The index moves at most one step per event: towards the neighbour on the drag side,
            // and only when the scrollbar value is nearer that neighbour's target than its own.
            if (lastMousePos.x < eventData.position.x)
            {
                if (currIndex > 0)
                {
                    if (Mathf.Abs(horizontalScrollbar.value - elementScrollValuelist[currIndex]) > Mathf.Abs(horizontalScrollbar.value - elementScrollValuelist[currIndex - 1]))
                    {
                         currIndex--;
                        isChange = true;
                      
                    }
                }

             }
            else if (lastMousePos.x > eventData.position.x)
            {
                if (currIndex < elementScrollValuelist.Count - 1)
                {
                    if (Mathf.Abs(horizontalScrollbar.value - elementScrollValuelist[currIndex]) > Mathf.Abs(horizontalScrollbar.value - elementScrollValuelist[currIndex + 1])) {
                        currIndex++;
                        isChange = true;
                       

                    }
                }
             }
        }
        else if (vertical)
        {
            if (lastMousePos.y - eventData.position.y > movelimit) {
                isDrag = true;
                animType = UIAnimType.DOWN;
            } else if (lastMousePos.y - eventData.position.y < -movelimit) {
                isDrag = true;
                animType = UIAnimType.UP;
            } else {
                isDrag = false;
                animType = UIAnimType.NONE;
            }
            if (lastMousePos.y < eventData.position.y)
            {
              
                if (currIndex < elementScrollValuelist.Count - 1)
                {
                    if (Mathf.Abs(verticalScrollbar.value - elementScrollValuelist[currIndex]) > Mathf.Abs(verticalScrollbar.value - elementScrollValuelist[currIndex + 1])) {
                        currIndex++;
                        isChange = true;
                       

                    }
                }
            }
            else if (lastMousePos.y > eventData.position.y)
            {
                
                if (currIndex > 0)
                {
                    if (Mathf.Abs(verticalScrollbar.value - elementScrollValuelist[currIndex]) > Mathf.Abs(verticalScrollbar.value - elementScrollValuelist[currIndex - 1]))
                    {
                        currIndex--;
                        isChange = true;
                       

                    }
                }
            }
        }
        lastMousePos = eventData.position;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        isStartRestoration = true;
        // A flick that passed movelimit on its last event but never moved the index steps one
        // child: LEFT to the next, RIGHT to the previous, both clamped to the list. Vertical
        // flicks add no step.
        if (!isChange && isDrag) {
            isDrag = false;
            switch (animType) {
            case UIAnimType.LEFT:
                currIndex++;
                if (currIndex >= elementScrollValuelist.Count) {
                    currIndex = elementScrollValuelist.Count - 1;
                }
                break;
            case UIAnimType.RIGHT:
                currIndex--;
                if (currIndex <= 0) {
                    currIndex = 0;
                }
                break;
            case UIAnimType.UP:
                break;
            case UIAnimType.DOWN:
                break;
            }
        }
        isChange = false;

        // This fires on every release, whether or not the index changed.
        if (OnChangedValue!=null) {
            OnChangedValue.Invoke(currIndex);
        }

    }

    public UnityEvent<int> OnChangedValue;
}
