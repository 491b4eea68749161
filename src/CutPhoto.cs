/*
 * Crops a head picture. The user drags and pinches operationObject, and the centred 500×500 pixel
 * square of the screen becomes the new avatar. While this object is enabled, the CanvasScaler
 * reference resolution equals the screen size; disabling, confirming or cancelling restores
 * 720×1440. Each frame, DetectUserAction sets the canlarger and largerMagnify flags from touches
 * before ObjectEnlagerNarrow applies them. ConfrimButtton captures the square after the frame
 * renders and shows it in rawimage. It then saves it as a JPEG under persistentDataPath and
 * uploads it through AccountManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.IO;
using LitJson;

public class CutPhoto : MonoBehaviour {
	public Image mengPlane;
	public Sprite[] cutSizeBG;
    public Rect rec;
	public RawImage rawimage;
	public RectTransform rectTransform;
	public CanvasScaler canvas;
		public GameObject operationObject;
	
	private bool canlarger;
	private bool  largerMagnify;
	private  float TwoPointsDistance;
	/// <summary>
	/// Scales touch deltas into movement. Set in Start to 1400/Screen.width, for example 2 on a
	/// screen 700 pixels wide.
	/// </summary>
	float moveModelSpeed;
	/// <summary>
	/// Side in pixels of the captured square; half of it (250, by integer division) is also the
	/// edge margin used to clamp rectTransform.
	/// </summary>
	private int cutScreenSize=500;

	void Start () 
	{
		// Screen may not be read in a field initializer.
		moveModelSpeed=1400f/Screen.width;
		// "Pad" takes background 0. An exact 9:16 width-to-height ratio, such as 1080×1920, takes
		// background 1. Any other screen takes background 2.
		if(MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
		{
			mengPlane.sprite=cutSizeBG[0];
		}
		else if(((float)Screen.width/(float)Screen.height)==0.5625f)
		{
			Debug.Log("一般的手机");
			mengPlane.sprite=cutSizeBG[1];
		}
		else{
			mengPlane.sprite=cutSizeBG[2];
		}
	}
    /// <summary>
    /// 设置分辨率
    /// </summary>
	private void OnEnable()
	{
		Debug.Log("执行分辨率的设置！！！！"+Screen.width+"::"+Screen.height);
		// With the reference resolution equal to the screen size, one canvas unit is one screen
		// pixel while cropping.
		canvas.referenceResolution=new Vector2(Screen.width,Screen.height);
	}
    /// <summary>
    /// 回复分辨率
    /// </summary>
	private void OnDisable()
	{
		Debug.Log("执行分辨率的恢复！！！！");
		canvas.referenceResolution=new Vector2(720f,1440f);

	}


	void Update () 
	{
        DetectUserAction();
        ObjectEnlagerNarrow();
	}


    /// <summary>
    /// 确定按钮
    /// </summary>
	public void ConfrimButtton()
	{
		
		// The reference resolution is restored before the capture starts; the capture reads screen
		// pixels, not canvas units.
		canvas.referenceResolution=new Vector2(720f,1440f);
		StartCoroutine(CaptureScreen());
	}
    /// <summary>
    /// 取消按钮
    /// </summary>
	public void CancelButton()
	{
		
		canvas.referenceResolution=new Vector2(720f,1440f);
		gameObject.SetActive(false);
    }



	IEnumerator CaptureScreen()
	{
		// Screen centre in pixels by integer division; a 1080×1920 screen gives 540 and 960.
		int width=Screen.width/2;
		int height=Screen.height/2;
		// ReadPixels has to run after the frame has been rendered.
		yield return new WaitForEndOfFrame();
		Texture2D screenShot=new Texture2D(cutScreenSize,cutScreenSize,TextureFormat.RGB24,false);
		// Reads the square centred on the screen; for 1080×1920 the rectangle starts at (290,
		// 710).
		screenShot.ReadPixels(new Rect(width-cutScreenSize/2,height-cutScreenSize/2,cutScreenSize,cutScreenSize),0,0);
		screenShot.Apply();
		rawimage.texture=screenShot;
        // When offline, the crop is shown in rawimage but not saved or uploaded, and the panel
        // stays open.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            yield break;
        }
		byte[] picture = UnityEngine.ImageConversion.EncodeToJPG(screenShot);
        string filePaht = Application.persistentDataPath+"/headPic.jpg";
        // Overwrites any earlier headPic.jpg before the upload call.
        File.WriteAllBytes(filePaht, picture);
		AccountManager.Instance.UploadUserHeadIcon(screenShot, null);
        gameObject.SetActive(false);
	}


    /// <summary>
    /// 检测玩家的操作
    /// </summary>
	public void DetectUserAction()
	{
		// If rectTransform's x, or failing that its y, is within 250 px of a screen edge, it is
		// clamped back inside and the touch does nothing else that frame. A drag only moves
		// operationObject when rectTransform is inside those bounds.
		if (Input.touchCount==1)
		{
            //moveImage
            if (rectTransform.position.x > Screen.width - cutScreenSize / 2 || rectTransform.position.x < cutScreenSize / 2)
            {
                if (rectTransform.position.x > Screen.width - cutScreenSize / 2)
                {
                    rectTransform.position = new Vector3(Screen.width - cutScreenSize / 2, rectTransform.position.y, 0);
                }


                if (rectTransform.position.x < cutScreenSize / 2)
                {
                    rectTransform.position = new Vector3(cutScreenSize / 2, rectTransform.position.y, 0);

                }
                return;
            }
            else if (rectTransform.position.y > Screen.height - cutScreenSize / 2 || rectTransform.position.y < cutScreenSize / 2)
            {

                if (rectTransform.position.y > Screen.height - cutScreenSize / 2)
                {
                    rectTransform.position = new Vector3(rectTransform.position.x, Screen.height - cutScreenSize / 2, 0);

                }

                if (rectTransform.position.y < cutScreenSize / 2)
                {
                    rectTransform.position = new Vector3(rectTransform.position.x, cutScreenSize / 2, 0);
                }
                return;
            }
            else
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Only Moved frames drag, by the touch delta times moveModelSpeed.
                    operationObject.transform.Translate(Input.GetTouch(0).deltaPosition.x * moveModelSpeed, Input.GetTouch(0).deltaPosition.y * moveModelSpeed, 0);
                }
            }
        }
		
		if (Input.touchCount==2)
		{
			
			
			Touch t1= Input.GetTouch(0);
			Touch t2=Input.GetTouch(1);
            //判断是要缩小还是放大
            if (t1.phase==TouchPhase.Began||t2.phase==TouchPhase.Began)
			{
                // A newly pressed finger resets the baseline distance for the pinch.
                TwoPointsDistance = Vector2.Distance(t1.position, t2.position);
            }
			
			// Lifting either finger stops scaling at once.
			if(t1.phase==TouchPhase.Ended||t2.phase==TouchPhase.Ended)
			{
				canlarger=false;
				return;
			}

			if (t1.phase==TouchPhase.Moved||t2.phase==TouchPhase.Moved)
			{
				float	TwoNewPointsDistance=Vector2.Distance(t1.position,t2.position);
				Debug.Log(TwoNewPointsDistance);
				// When the two finger deltas have the same sign on both axes, the fingers are
				// moving together, so the gesture is not treated as a pinch and nothing scales.
				if(t1.deltaPosition.x*t2.deltaPosition.x>=0 && t1.deltaPosition.y*t2.deltaPosition.y>=0)
				{
					canlarger=false;
				}
				else{

					// A growing distance zooms in and a shrinking one zooms out. An equal distance
					// keeps the flags from the previous frame.
					if (TwoNewPointsDistance>TwoPointsDistance)
					{
						
						canlarger=true;
						largerMagnify=true;
					}
					else if(TwoPointsDistance>TwoNewPointsDistance){
						
						canlarger=true;
						largerMagnify=false;
						
					}
					else if(TwoPointsDistance==TwoNewPointsDistance)
					{
						Debug.Log("距离相等");
					}
				}
				
				// Stored on every Moved frame, so each comparison is against the previous frame
				// rather than the start of the pinch.
				TwoPointsDistance=TwoNewPointsDistance;
				
			}		
			else
			{
				// Fingers held still scale nothing.
				canlarger=false;
			}
		}
		
	}
	/// <summary>
	/// 物体的放大的缩小
	/// </summary>
	public void ObjectEnlagerNarrow()
	{
		
		// While the flag holds, the scale changes by 5% every frame: 1.0 becomes 1.05, then
		// 1.1025. The else branches set it to 2 or 0.2 once it passes those limits.
		if(canlarger==false)
			return;
		
		if (largerMagnify==true)
		{
			//设置物体的大小
			if (operationObject.transform.localScale.x < 2f)
			{
				float  scale=operationObject.transform.localScale.x;
				scale*=1.05f;
				operationObject.transform.localScale = new Vector3(scale, scale,scale);
				
				
			}
			else
				operationObject.transform.localScale = new Vector3(2f, 2f,2f);
			
			
		}
		else
		{
			if (operationObject.transform.localScale.x > 0.2f)
			{
				float  scale=operationObject.transform.localScale.x;
				scale/=1.05f;
				operationObject.transform.localScale = new Vector3(scale, scale, scale);
				
				
			}
			else
				operationObject.transform.localScale = 0.2f * Vector3.one;
			
			
		}
		
	}
}
