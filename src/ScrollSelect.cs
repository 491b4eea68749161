/*
 * Turns the scroller into a picker over the content's children. Each child gets a target progress,
 * the current index follows the drag towards the nearest target, and on release the content snaps
 * to that child and reports its ScrollElement value. ComputeElementPosition builds the targets
 * after every UpdateContent, including the first one, scheduled half a second after Start.
 * Reaching an edge changes the content pivot and fires the boundary callbacks. With isLoop it also
 * moves a child from one end to the other and re-measures everything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ScrollSelect : ScrollBase {
    /// <summary>
    /// Holds the value string of the last child snapped to.
    /// </summary>
    public string IndexVaule = string.Empty;//当前选中第几个值
    private List<float> progressList = new List<float>();//每个子元素拖动的进度
    public bool isLoop = false;//是否可以无限循环
	private int currIndex = 0;//当前索引
    private int count;
    private Vector2 newLastPos = Vector2.zero;
    /// <summary>
    /// This pivot vector is reused; only the scrolled axis is overwritten, so the other axis stays
    /// at 0.5.
    /// </summary>
    private Vector2 contentPivat = new Vector2(0.5f, 0.5f);
    #region  返回值的参数

    /// <summary>
    /// Receives the chosen child's ScrollElement value on release, and also when a re-measure finds
    /// the progress exactly on an interior target.
    /// </summary>
    public UnityAction<string> onChangedValue;//触发返回值
    public UnityAction onTriggerEventMaxPosition;//触发最大边界回调
    public UnityAction onTriggerEventMinPosition;//触发最小边界回调
    #endregion
    #region  主要函数
    protected override void OnAwake() {
        base.OnAwake();
       
    }
    protected override void OnStart() {
        base.OnStart();
       // Invoke finds the method by name, so this string must keep matching UpdateContent.
       Invoke("UpdateContent", 0.5f);
    }
	#endregion
	#region 手势事件

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        
        newLastPos = eventData.position;
    }
    public override void OnDrag (PointerEventData eventData){
        // Until the delayed UpdateContent has measured the content (progressList filled), the
        // bounds are still empty and would flip the pivot: a drag does nothing.
        if (progressList.Count == 0)
            return;
		base.OnDrag(eventData);
        // base.OnDrag already runs CheckPostion through the MovementScroll override, so each drag
        // event is checked twice with the same position. newLastPos is updated only after both
        // checks.
        CheckPostion(eventData.position);
        newLastPos = eventData.position;    

    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // Snaps to the chosen entry; nothing is chosen before progressList is filled (the delayed
        // UpdateContent, at least three children).
        if (progressList.Count == 0)
            return;
        // Snapping goes through the ProgressValue setter, which moves the content and re-reads the
        // progress from it.
        ProgressValue = progressList[currIndex];
        // currIndex is a sibling index, so after loop moves it names whichever child now sits at
        // that position.
        if (onChangedValue != null)
            onChangedValue(content.GetChild(currIndex).GetComponent<ScrollElement>().value);
        if (!Application.isMobilePlatform)
        {
            Debug.Log(content.GetChild(currIndex).GetComponent<ScrollElement>().value);
        }
        IndexVaule = content.GetChild(currIndex).GetComponent<ScrollElement>().value;

    }
	public override void MovementScroll (Vector2 temp){
		base.MovementScroll(temp);
        CheckPostion(temp);
	}
	#endregion
	#region 处理事件
	private void CheckPostion(Vector2 temp) {
       
        switch (scrollDirect) {
		case ScrollDirect.HORIZONTAL:
			// Reaching the max edge sets the pivot x to 1. The boundary callback then fires on
			// every check for as long as the edge stays reached.
			if (contentBounds.max.x <= scrollBounds.max.x) {
                contentPivat.x = 1;
                content.pivot = contentPivat;
                if (onTriggerEventMaxPosition != null)
                    onTriggerEventMaxPosition();
                if (isLoop) {
					// With isLoop, the last child moves to the front and the content is set to a
					// fixed position. SetContentAnchoredPosition also re-measures the bounds and
					// rebuilds progressList.
					content.GetChild(content.childCount - 1).SetAsFirstSibling();
                   SetContentAnchoredPosition(new Vector2(300, 0));
                }
            }
			if (contentBounds.min.x >= scrollBounds.min.x) {
                contentPivat.x = 0;
                content.pivot = contentPivat;
                if (onTriggerEventMinPosition != null)
                    onTriggerEventMinPosition();
                if (isLoop) {
                    content.GetChild(0).SetAsLastSibling();
                    SetContentAnchoredPosition(new Vector2(-300, 0));
                }
            }
            
            // The index moves at most one step per check: to the neighbour on the drag side, and
            // only when the progress is nearer that neighbour's target than its own.
            if (newLastPos.x < temp.x) {
                if (currIndex > 0) {
                    if (Mathf.Abs(ProgressValue - progressList[currIndex]) > Mathf.Abs(ProgressValue - progressList[currIndex - 1]))
                        currIndex--;

                }
            } else if (newLastPos.x > temp.x) {
                if (currIndex < progressList.Count - 1) {
                    if (Mathf.Abs(ProgressValue - progressList[currIndex]) > Mathf.Abs(ProgressValue - progressList[currIndex + 1]))
                        currIndex++;

                }
            }
           
            break;
		case ScrollDirect.VERTICAL:
			if (contentBounds.max.y <= scrollBounds.max.y) {
                contentPivat.y = 1;
                content.pivot = contentPivat;
                if (onTriggerEventMaxPosition != null)
                    onTriggerEventMaxPosition();
                if (isLoop) {
					content.GetChild(content.childCount - 1).SetAsFirstSibling();
                    SetContentAnchoredPosition(new Vector2(0, 300));
                }
            }
			if (contentBounds.min.y >= scrollBounds.min.y) {
                contentPivat.y = 0;
                content.pivot = contentPivat;
                if (onTriggerEventMinPosition != null)
                    onTriggerEventMinPosition() ;
                if (isLoop) {
			
					content.GetChild(0).SetAsLastSibling();
                    SetContentAnchoredPosition(new Vector2(0, -300));
                }

            }
            // On this axis an upward drag steps the index up and a downward drag steps it down,
            // the reverse of the horizontal pairing.
            if (newLastPos.y < temp.y) {
                if (currIndex < progressList.Count - 1) {
                    if (Mathf.Abs(ProgressValue - progressList[currIndex]) > Mathf.Abs(ProgressValue - progressList[currIndex + 1]))
                    {
                        if (!Application.isMobilePlatform)
                        {
                            Debug.Log(currIndex + "向上");
                        }
                        currIndex++;
                    }

                }
            } else if (newLastPos.y > temp.y) {
                if (currIndex > 0) {
                    if (Mathf.Abs(ProgressValue - progressList[currIndex]) > Mathf.Abs(ProgressValue - progressList[currIndex - 1]))

                        currIndex--;

                }
            }

          
            break;
		default:
			break;
		}
	}




    #endregion
    #region 设置
    public override void SetContentAnchoredPosition(Vector2 position) {
		base.SetContentAnchoredPosition(position);
        UpdateContent();
    }
    public override void UpdateContent() {
        base.UpdateContent();
        ComputeElementPosition();
    }
    #endregion
    #region 附加参数处理
    /// <summary>
    /// 计算每个子元素的位置
    /// </summary>
    private void ComputeElementPosition() {
        
        // With fewer than three children, nothing is rebuilt and the previous list is kept.
        count = content.childCount;
        if (count < 3)
            return;
        progressList.Clear();
        for (int i = 0; i < count; i++)
        {
            if (i == 0 || i == count - 1)
            {
                //首尾
             
                progressList.Add(0);
            }
            else
            {
                // Interior entries run from 1 down to 0; with count 5, entries 1, 2 and 3 get 1,
                // 0.5 and 0. A single one (count 3) sits in the middle, at 0.5.
                progressList.Add(count == 3 ? 0.5f : 1.0f * (count - 2 - i) / (count - 3));
                //回调初始值
                if (ProgressValue == progressList[i])
                {
                    // This is reached only when ProgressValue equals an interior target exactly.
                    // The first and last children, both at 0, never match here, and a progress
                    // between targets leaves currIndex unchanged.
                    currIndex = i;
                    if (onChangedValue != null)
                        onChangedValue(content.GetChild(currIndex).GetComponent<ScrollElement>().value);
                }
            }
        }
    }
   
    #endregion
   

    private void OnDestroy()
    {
        progressList.Clear();
        progressList = null;
    }
}
