/*
 * Scrolls a content rectangle inside this object's rectangle along one axis by following the
 * pointer, and exposes the position as a 0 to 1 progress. Two Bounds mirror the geometry:
 * scrollBounds is fixed once in OnStart, and contentBounds is rebuilt from the content's
 * anchoredPosition and pivot after each move. UpdateContent must run after OnStart, because it
 * derives the clamp positions and maxlimitPos that MovementScroll and the ProgressValue setter
 * depend on. Subclasses hook in through OnAwake, OnStart and the virtual drag and move methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollBase : MonoBehaviour, IBeginDragHandler,IDragHandler,IEndDragHandler {
    #region 全局属性参数
    public RectTransform content;//滑动的内容
	public ScrollDirect scrollDirect;//滑动内容的方向
	public RectTransform viewPort;//可滑动的内容
	private RectTransform scroll;//Scroll的组建
    private float movevalue;//内容的偏移量
	/// <summary>
	/// 内容总共可以滑动的量
	/// </summary>
	protected float distance;
	/// <summary>
	/// 内容总共已滑动的量
	/// </summary>
	private float tempDistance;
    #region 边界
   protected Bounds contentBounds = new Bounds();//content的边界
   protected Bounds scrollBounds = new Bounds();//Scroll界面的边界
    #endregion
    #region 中间参数
    private Vector2 size = Vector2.zero;
    private Vector3 centerPos = Vector3.zero;
    /// <summary>
    /// 手指事件位置
    /// </summary>
    protected Vector2 lastPos = Vector2.zero;
    private Vector2 tempPos = Vector2.zero;
    #endregion
    #region 限制参数
    /// <summary>
    /// These are limits set by UpdateContent. maxPos is the anchoredPosition that puts the
    /// content's max edge on the view's max edge. minPos puts its min edge on the view's min edge.
    /// maxlimitPos is where the content's max edge lies in that second case.
    /// </summary>
    private Vector3 maxPos = Vector3.zero;
	private Vector3 minPos = Vector3.zero;
	private Vector2 maxlimitPos = Vector2.zero;
    /// <summary>
    /// 进度条值
    /// </summary>
	float progressValue = 0.5f;
	public float ProgressValue {
		get {
			return progressValue;
		}
		// Clamps the value to 0..1, places the content's max edge at maxlimitPos minus that share
		// of the scrollable distance, then converts the bounds back into an anchoredPosition.
		// Example: a view 300 wide centred at 0, content 900 wide and value 0.5 give maxlimit 750,
		// distance 600, max edge 450 and centre 0. With pivot 0.5, anchoredPosition.x is then 0.
		set {
            //获取进度条最终的参数
            if (value > 1)
                value = 1;
            else if (value < 0)
                value = 0;
            progressValue = value;
            //根据进度全局参数获得content的位置
			switch (scrollDirect) {
			case ScrollDirect.HORIZONTAL:
				distance = maxlimitPos.x - scrollBounds.max.x;
				tempDistance = distance * progressValue;
				tempPos = contentBounds.max;
				tempPos.x = maxlimitPos.x - tempDistance;
				contentBounds.max = tempPos;
				centerPos = contentBounds.center;
				centerPos.x = contentBounds.max.x -  content.rect.width / 2.0f;
				contentBounds.center = centerPos;
				break;
			case ScrollDirect.VERTICAL:
				distance = maxlimitPos.y - scrollBounds.max.y;
				tempDistance = distance * progressValue;
				tempPos = contentBounds.max;
				tempPos.y = maxlimitPos.y - tempDistance;
				contentBounds.max = tempPos;
				centerPos = contentBounds.center;
                centerPos.y = contentBounds.max.y - content.rect.height / 2.0f;			
				contentBounds.center = centerPos;			
				break;
			default:
				break;
			}
			// Setting Bounds.max above also changed the size, so the real content size is restored
			// before the centre is turned into an anchored position through the pivot.
			size.x = content.rect.width;
			size.y = content.rect.height;
			contentBounds.size = size;
			tempPos.x = contentBounds.center.x + (content.pivot.x - 0.5f) * contentBounds.size.x;
			tempPos.y = contentBounds.center.y + (content.pivot.y - 0.5f) * contentBounds.size.y;
			content.anchoredPosition = tempPos;
			ComputeMoveBounds ();
		}
	}
	#endregion
	#endregion
	#region 主要函数
    void Awake(){
        OnAwake();
    }
	protected virtual void OnAwake() {
		scroll = GetComponent<RectTransform>();
	}
    void Start(){
        OnStart();
    }
    /// <summary>
    /// 要素准备
    /// </summary>
    protected virtual void OnStart() {
		scrollBounds.center = scroll.anchoredPosition;
		scrollBounds.size = new Vector2(scroll.rect.width,scroll.rect.height);
	}
	#endregion
	#region 手势事件
	public virtual void OnBeginDrag(PointerEventData data) {
		lastPos = data.position;
    }
	public virtual void OnDrag(PointerEventData data) {
		MovementScroll(data.position);
    }
	public virtual void OnEndDrag(PointerEventData data) {
        
    }
    #endregion
    #region 手滑动
    public virtual void MovementScroll(Vector2 temp) {
		switch (scrollDirect) {
		case ScrollDirect.HORIZONTAL:
			movevalue = temp.x - lastPos.x;
			// Content moves only while it still hides something on the side being revealed. A
			// positive drag needs the content's min edge beyond the view's min edge; a negative
			// drag needs its max edge beyond the view's max edge.
			if (movevalue > 0 && contentBounds.min.x < scrollBounds.min.x || movevalue < 0 && contentBounds.max.x > scrollBounds.max.x) {
				tempPos = content.anchoredPosition;
				tempPos.x = tempPos.x + movevalue;
				// maxPos.x is the lower limit (the content's max edge at the view's max edge).
				if(tempPos.x < maxPos.x){
					tempPos.x = maxPos.x;
				}else if(tempPos.x > minPos.x){
					tempPos.x = minPos.x;
				}
                content.anchoredPosition  = tempPos;
				// lastPos advances only when the content actually moved, so a blocked drag keeps
				// measuring from the last accepted point.
				lastPos = temp;
                ComputeMoveBounds();
			}
			break;
		case ScrollDirect.VERTICAL:
			movevalue = temp.y - lastPos.y;
			if(movevalue > 0 && contentBounds.min.y < scrollBounds.min.y || movevalue < 0 && contentBounds.max.y > scrollBounds.max.y){
                tempPos = content.anchoredPosition;
				tempPos.y = tempPos.y + movevalue;
				// maxPos.y is the lower limit here too.
				if(tempPos.y < maxPos.y){
					tempPos.y = maxPos.y;
				}else if(tempPos.y > minPos.y){
					tempPos.y = minPos.y;
				}
                content.anchoredPosition = tempPos;
                lastPos = temp;
                ComputeMoveBounds();
            }
			break;
		default:
			break;
		}
    }

    #endregion
    #region 设置
    /// <summary>
    /// 设置动态内容
    /// </summary>
    public virtual void SetContentAnchoredPosition(Vector2 position) {
        //设置AnchoredPosition
        content.anchoredPosition = position;
    }
    public virtual void UpdateContent() {
        ComputeMoveBounds();
        // Example: horizontal, view min -150 and max 150, content 900 wide, pivot 0.5. Then
        // maxPos.x = 150 - 450 = -300, minPos.x = 450 - 150 = 300, and maxlimitPos.x = 750.
        maxPos.x = scrollBounds.max.x - (1 - content.pivot.x) * contentBounds.size.x;
        maxPos.y = scrollBounds.max.y - (1 - content.pivot.y) * contentBounds.size.y;

        minPos.x = content.pivot.x * contentBounds.size.x + scrollBounds.min.x;
		minPos.y = content.pivot.y * contentBounds.size.y + scrollBounds.min.y;

		maxlimitPos = scrollBounds.min + contentBounds.size;
		GetProgressValue ();
    }
    #endregion
    #region 附加参数处理
    private void ComputeMoveBounds() {
        size.x = content.rect.width;
        size.y = content.rect.height;
        contentBounds.size = size;
        // Converts an anchoredPosition at the pivot into the rectangle's centre. With pivot 1 and
        // width 400, an x of 200 gives a centre of 0.
        centerPos.x = content.anchoredPosition.x + (0.5f - content.pivot.x) * contentBounds.size.x;
        centerPos.y = content.anchoredPosition.y + (0.5f - content.pivot.y) * contentBounds.size.y;
        contentBounds.center = centerPos;
        GetProgressValue();
    }

    private void GetProgressValue(){
		switch (scrollDirect) {
		case ScrollDirect.HORIZONTAL:
			// Progress is how far the content's max edge has moved back from maxlimitPos, divided
			// by the content size minus the view size. It is 0 with the min edges aligned and 1
			// with the max edges aligned. Nothing clamps it here.
			distance = maxlimitPos.x - scrollBounds.max.x;
			tempDistance = maxlimitPos.x - contentBounds.max.x;
			progressValue = tempDistance / distance;
			break;
		case ScrollDirect.VERTICAL:
			distance = maxlimitPos.y - scrollBounds.max.y;
			tempDistance = maxlimitPos.y - contentBounds.max.y;
			progressValue = tempDistance / distance;
			break;
		default:
			break;
		}
	}
    #endregion
}
