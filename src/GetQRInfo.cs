/*
 * Scans a QR code with the device camera. CallCamera asks for webcam permission, starts the first
 * camera, sizes the RawImage to the camera's aspect and sets a centred square scan zone. It then
 * polls OpenRecogniseQR once a second. Each poll copies the zone into QRcodeTexture2D and passes
 * its pixels to the ZXing BarcodeReader, whose ResultFound event calls OnResult. isCameraRun gates
 * polling: it becomes true when the camera is ready, false while a result is handled, and true
 * again when a code is rejected. OnResult stores the decoded fields in PlayerPrefs and hands
 * control to the main UI manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ZXing;
using LitJson;


/// <summary>
/// 打开相机识别二维码信息
/// </summary>
public class GetQRInfo : MonoBehaviour
{
    public GameObject rawImagePlane;
    public GameObject kuang;
    public Image mengPlane;
    public Sprite[] cutSizeBG;
    public Transform scan, waitForNet;
    public bool isCameraRun = false;
    //调用相机
    WebCamTexture webCamTexture;

    //解码器
    BarcodeReader barcodeReader;

    string deviceInfo;
    /// <summary>
    /// Lower-left corner, in camera pixels, of the square passed to the decoder; zoneLength is its
    /// side.
    /// </summary>
    Vector2 zonePos = Vector2.zero;
    int zoneLength;
    Texture2D QRcodeTexture2D;
    WebCamDevice[] devices;



    void Awake()
    {
        RectTransform imagePlaneRect = gameObject.GetComponent<RectTransform>();
        // Sets the plane's width so its aspect matches the screen; a height of 1440 on a 1080×1920
        // screen gives a width of 810.
        float width = (imagePlaneRect.sizeDelta.y * Screen.width) / Screen.height;
        imagePlaneRect.sizeDelta = new Vector2(width, imagePlaneRect.sizeDelta.y);
    }



    // Use this for initialization
    void Start()
    {

        if (Application.isMobilePlatform)
        {
            RectTransform imagePlaneRect = gameObject.GetComponent<RectTransform>();
            // On mobile, the plane's width and height are swapped and it is turned -90 degrees
            // about z. CallCamera later sets its height from the camera's aspect.
            imagePlaneRect.sizeDelta = new Vector2(imagePlaneRect.sizeDelta.y, imagePlaneRect.sizeDelta.x);
            imagePlaneRect.localEulerAngles = new Vector3(0, 0, -90);
        }

        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            kuang.transform.localScale = new Vector3(1.35f, 1.35f, 1f);
            mengPlane.gameObject.transform.localScale = new Vector3(1.35f, 1.35f, 1f);
        }
        else
        {
            kuang.transform.localScale = new Vector3(1f, 1f, 1f);
            mengPlane.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            // Only a screen exactly 1125 pixels wide gets the enlarged camera image.
            if (Screen.width.Equals(1125))
            {
                Debug.Log("苹果10");
                rawImagePlane.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            }
        }


        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        StartCoroutine(CallCamera());
        barcodeReader = new BarcodeReader();
        // With AutoRotate and TryHarder off, ZXing only tries the image as given, without
        // rotations or its slower search.
        barcodeReader.AutoRotate = false;
        barcodeReader.TryHarder = false;
        // ZXing raises ResultFound from inside Decode when a code is read, so OnResult runs during
        // the OpenRecogniseQR call.
        barcodeReader.ResultFound += OnResult;
        deviceInfo = SystemInfo.deviceModel;
    }

    // Update is called once per frame
    void Update()
    {
        //放置Android手机键
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While the help panel is on top, Escape does not leave this screen.
            if (UIManager.Instance.currTopUI.Equals("UI/HelpPanel"))
            {
                return;
            }

            Back();

        }
    }


    private void SetCameraFocus()
    {


    }


    public void OpenRecogniseQR()
    {
        // Skips polls until CallCamera has finished and while a result is being handled.
        if (!isCameraRun)
        {
            return;
        }

        try
        {
            barcodeReader.Decode(GetRealCamreaPixels(), zoneLength, zoneLength);
        }
        catch (Exception e)
        {
            Debug.Log(e);
            // A decode that throws leaves scanning on for the next tick.
            isCameraRun = true;
        }
    }

    void OnResult(Result result)
    {
        // Pauses polling so later ticks do not decode again while this result is handled.
        isCameraRun = false;
        Debug.Log("二维码信息是：" + result);
        // An accepted text looks like "base?userid=7&channel=c&room=r&type=binding". The
        // parameters are read by position, not by key name, and each value is the text after its
        // first '='.
        if (!result.ToString().Contains("?") || !result.ToString().Contains("&"))
        {
            Debug.Log("二维码信息错误");
            isCameraRun = true;
            return;
        }

        // Only the text before the first '?' and the text between the first and second '?' are
        // used.
        string[] messageStr = result.ToString().Split('?');

        string[] peramsStrs = messageStr[1].Split('&');

        // Fewer than four parameters rejects the code and resumes scanning.
        if (peramsStrs.Length >= 4)
        {
            PlayerPrefs.SetString("platformAddress", messageStr[0]);

            string[] useridStr = peramsStrs[0].Split('=');
            PlayerPrefs.SetString("userid", useridStr[1]);

            string[] channelStr = peramsStrs[1].Split('=');
            PlayerPrefs.SetString("channel", channelStr[1]);

            string[] roomStr = peramsStrs[2].Split('=');
            PlayerPrefs.SetString("room", roomStr[1]);

            string[] typeStr = peramsStrs[3].Split('=');
            PlayerPrefs.SetString("type", typeStr[1]);

            Debug.Log(typeStr[1] + "###################");
            MainScnenDataManager._instace.mainScnenUIManager.isQRScenenEntery = true;

            // "binding" clears userType and only uploads the binding. Any other type is stored as
            // userType, uploaded, and the TV interface is loaded right away.
            switch (PlayerPrefs.GetString("type"))
            {
                case "binding":
                    MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TV_Interface;
                    MainScnenDataManager._instace.mainScnenUIManager.UpLoadUserBingInfo("connect/connectTV", null);
                    MainScnenDataManager._instace.mainScnenUIManager.userType = string.Empty;
                    break;
                default:

                    MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TV_Interface;
                    MainScnenDataManager._instace.mainScnenUIManager.userType = typeStr[1];
                    MainScnenDataManager._instace.mainScnenUIManager.UpLoadUserBingInfo("connect/connectTV", null);
                    MainScnenDataManager._instace.mainScnenUIManager.LoadTVInterface();
                    break;
            }


        }
        else
        {
            Debug.Log("二维码信息错误");
            isCameraRun = true;
        }
    }



    public void HowToConnect()
    {
        // Switches the state to Help_Interface and opens the help panel above this screen.
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.Help_Interface;
        UIManager.Instance.OpenUIOnTop("UI/HelpPanel");
    }


    IEnumerator CallCamera()
    {
        // Waits for the permission request. If permission is refused, the camera never starts and
        // isCameraRun stays false, so polling never begins.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            // Always uses the first listed camera.
            string devicename = WebCamTexture.devices[0].name;
            RectTransform imagePlaneRect = gameObject.GetComponent<RectTransform>();
            float length = 0.0f;
            if (Application.isMobilePlatform)
            {
                webCamTexture = new WebCamTexture(devicename);
                webCamTexture.Play();
                if (null == webCamTexture)
                {
                    yield break;
                }
                //等第一帧到了才有相机的实际大小
                while (webCamTexture.width <= 16)
                {
                    yield return null;
                }
                // Mobile keeps the plane's width and sets its height from the camera aspect; a
                // width of 810 with a 1280×720 feed gives 455.625.
                length = (imagePlaneRect.sizeDelta.x * (float)webCamTexture.height) / (float)webCamTexture.width;
                imagePlaneRect.sizeDelta = new Vector2(imagePlaneRect.sizeDelta.x, length);
            }
            else
            {
                // Requests 1920×1080 at 25 fps, but the real size is read only after the first
                // frame arrives, because the camera may deliver a different size.
                webCamTexture = new WebCamTexture(devicename, 1920, 1080, 25);
                webCamTexture.Play();
                if (null == webCamTexture)
                {
                    yield break;
                }
                while (webCamTexture.width <= 16)
                {
                    yield return null;
                }
                //计算屏幕实际大小
                length = (imagePlaneRect.sizeDelta.y * (float)webCamTexture.width) / (float)webCamTexture.height;
                // Desktop keeps the plane's height and scales its width instead.
                imagePlaneRect.sizeDelta = new Vector2(length, imagePlaneRect.sizeDelta.y);
            }
            // The zone side scales with the camera width using integer math: 600 for 1280, 900 for
            // 1920.
            zoneLength = (600 * webCamTexture.width) / 1280;
            QRcodeTexture2D = new Texture2D(zoneLength, zoneLength);
            // Centres the zone; a 1280×720 feed gives zoneLength 600 and zonePos (340, 60).
            zonePos.x = (webCamTexture.width - zoneLength) / 2;
            zonePos.y = (webCamTexture.height - zoneLength) / 2;
            RawImage image = gameObject.GetComponent<RawImage>();
            image.texture = webCamTexture;
            image.color = Color.white;
            isCameraRun = true;
            // The first poll runs at once, then one every second until CancelInvoke in OnDestroy.
            InvokeRepeating("OpenRecogniseQR", 0.0f, 1f);

        }
    }



    Color32[] GetRealCamreaPixels()
    {
        // Reads only the zone. QRcodeTexture2D has the same side length, so SetPixels fills it
        // exactly.
        Color[] color = webCamTexture.GetPixels((int)zonePos.x, (int)zonePos.y, zoneLength, zoneLength);
        QRcodeTexture2D.SetPixels(color);
        QRcodeTexture2D.Apply();
        return QRcodeTexture2D.GetPixels32();
    }


    private void GetDeviceInfo()
    {
        print(SystemInfo.deviceName);
    }

    private void OnDisable()
    {
        // Releases the camera whenever this object is disabled; re-enabling does not restart it,
        // since CallCamera only runs from Start.
        if (null != webCamTexture)
        {
            webCamTexture.Stop();
            webCamTexture = null;
        }

    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        // Unsubscribes OnResult before dropping the reader.
        barcodeReader.ResultFound -= OnResult;
        barcodeReader = null;
        QRcodeTexture2D = null;
        if (null != webCamTexture)
        {
            webCamTexture.Stop();
            webCamTexture = null;
        }
        // Stops the once-a-second OpenRecogniseQR polling started in CallCamera.
        CancelInvoke();
        if (deviceInfo.Equals("A5100") || deviceInfo.Equals("SM-G7509") || deviceInfo.Equals("G6000") || deviceInfo.Equals("SM-J5108") || deviceInfo.Equals("Nexus 5") || deviceInfo.Equals("L39h") || deviceInfo.Equals("Nexus 6") || deviceInfo.Equals("MT2-L05") || deviceInfo.Equals("SM-E7009"))
        {
            if (webCamTexture != null)
            {
                webCamTexture.Stop();
                webCamTexture = null;
            }
        }
    }


    public void Back()
    {
        // Makes the same state change and TV-interface load as a successful non-binding scan,
        // without uploading anything.
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TV_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.LoadTVInterface();
    }
}
