/*
 * Shows a device camera on this object's RawImage and resizes its RectTransform to the frame
 * shape. Awake sizes the rect from the screen aspect and turns it -90 degrees on mobile. Start
 * records a front and a rear device name, then opens the rear camera if isAutoOpen is set. Play
 * reuses the texture when the asked-for side is already current; otherwise it destroys the texture
 * and reopens through OpenWebCamera. OpenWebCamera asks for permission, waits for a real frame,
 * fits the rect and invokes OpenCameraCall. Stop clears the image to black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WebCamManagerUI : MonoBehaviour {

	public UnityEvent OpenCameraCall;

	private WebCamTexture webcam;

	public bool isAutoOpen = true;

    private string curDeviceName = string.Empty;  //当前使用的摄像头设备

    private string behindDeviceName = string.Empty;  //后摄像头设备

	private string frontDeviceName = string.Empty;  //前摄像头设备
               
    public string CurDeviceName
    {
        get { return curDeviceName; }
    }

    public WebCamTexture WebCam
    {
        get { return webcam; }
    }


    private void Awake()
    {
		RectTransform rectTransform = this.GetComponent<RectTransform>();
		// A rect 400 high on a 1920x1080 screen gives 400*1920/1080 ≈ 711. Mobile gets (400, 711)
		// and desktop gets (711, 400).
		float height = rectTransform.sizeDelta.y * Screen.width / Screen.height;
        if (Application.isMobilePlatform)
        {
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y,height);
			rectTransform.localEulerAngles = new Vector3 (0,0,-90f);
        }
        else
        {
			rectTransform.sizeDelta = new Vector2(height, rectTransform.sizeDelta.y);
        }
    }

    void Start () {

		// When several devices face the same way, the last one listed wins. With no front camera,
		// frontDeviceName stays empty.
		foreach (var device in WebCamTexture.devices)
		{
			if(device.isFrontFacing){
				frontDeviceName = device.name;
			}else{
				behindDeviceName = device.name;
			}
		}
		if(isAutoOpen){
			this.Play ();
		}
    }

	#region 播放摄像头相关

	//注意没有授权 玩玩1不会做什么处理

	public void Play(bool isFrontDevice = false)
	{
		// webcam stays null until permission is granted and the texture is created, so each Play
		// call before then starts another opening coroutine.
		if (webcam == null)
		{
            StartCoroutine(OpenWebCamera(isFrontDevice));
		}
		else{
			if(isFrontDevice){
				//前落像头打开
				if(curDeviceName == frontDeviceName){
					if(!webcam.isPlaying){
						webcam.Play();
					}
				}else{
					// Switching sides stops and destroys the running texture first so the old
					// device is released before the new one opens.
					webcam.Stop();
					Destroy(webcam);
                    StartCoroutine(OpenWebCamera(isFrontDevice));
				}
			}else{
				if(curDeviceName == behindDeviceName){
					if(!webcam.isPlaying){
						webcam.Play();
					}
				}else{
					webcam.Stop();
					Destroy(webcam);
                    StartCoroutine(OpenWebCamera(isFrontDevice));
				}
			}
		}
	}

    private IEnumerator OpenWebCamera(bool isFrontDevice = false)
    {
        // If permission is refused, nothing is assigned and OpenCameraCall is not raised.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            if(isFrontDevice){
                curDeviceName = frontDeviceName;
            }else{
                curDeviceName = behindDeviceName;
            }
                    
            RectTransform rectTransform = this.GetComponent<RectTransform>();
            if (Application.isMobilePlatform)
            {
                webcam = new WebCamTexture(curDeviceName);
                webcam.Play();
                if (webcam == null)
                {
                    yield break;
                }
                // Until its first frame the texture reports a 16x16 placeholder size.
                while (webcam.width <= 16)
                {
                    yield return null;
                }
                // Fits the rect height to the frame aspect from the texture's reported size.
                float width = rectTransform.sizeDelta.x * webcam.height / webcam.width;
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, width);
            }
            else
            {
                // The requested 1920x1080 at 30 fps may not be what the device delivers, so the
                // rect is fitted to the size the texture reports. A rect 1080 high showing
                // 1280x720 becomes 1920 wide.
                webcam = new WebCamTexture(curDeviceName , 1920 , 1080 , 30);
				webcam.Play();
                if (webcam == null)
                {
                    yield break;
                }
                while (webcam.width <= 16)
                {
                    yield return null;
                }
                float height = rectTransform.sizeDelta.y * webcam.width / webcam.height;
                rectTransform.sizeDelta = new Vector2(height, rectTransform.sizeDelta.y);
            }
            RawImage rawImage = this.GetComponent<RawImage>();
            rawImage.texture = webcam;
            // White lets the camera image show without tint, while Stop sets the color to black.
            rawImage.color = Color.white;
			OpenCameraCall.Invoke ();
        }
    }

    public void Pause()
    {
        // Pause keeps the texture assigned, so a later Play on the same side resumes it with
        // webcam.Play.
        if (webcam.isPlaying)
        {
            webcam.Pause();
        }
    }

    public void Stop()
    {
        RawImage rawImage = this.GetComponent<RawImage>();
        rawImage.texture = null;
        rawImage.color = Color.black;
        if (webcam != null)
        {
            webcam.Stop();
        }
        // Once webcam is null, the next Play goes through the permission request and opens a new
        // texture.
        webcam = null;
    }
    #endregion

    //页面销毁关闭摄像头
    void OnDestroy()
    {
        // Destroying the component stops the camera but leaves the RawImage as it is.
        if (webcam != null)
        {
            webcam.Stop();
        }
        webcam = null;
    }
}
