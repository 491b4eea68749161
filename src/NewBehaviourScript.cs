using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewBehaviourScript : MonoBehaviour
{
    public Camera camera;
    public Rect rec;
    public RawImage rawimage;
    public RectTransform rectTransform;
    public CanvasScaler canvas;
    public GameObject operationObject;
    private bool canlarger = false;
    private bool largerMagnify = false;
    private float TwoPointsDistance = 0;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {      
        StartCoroutine(CaptureScreen(rec));
        }

        DetectUserAction();
        ObjectEnlagerNarrow();
    }
    /// <summary>
    /// 截图 保存
    /// </summary>
    /// <param name="c">要截取的摄像机</param>
    /// <param name="r">截取范围</param>
    /// <returns></returns>
    public Texture2D CaptureScreen(Camera c, Rect r)
    {
        rawimage.gameObject.SetActive(false);

        RenderTexture rt = new RenderTexture((int)r.width, (int)r.height, 0);
        // The camera renders once into a temporary target of the rect's size. ReadPixels then
        // copies from RenderTexture.active, so both must be set before the read.
        c.targetTexture = rt;
        c.Render();
        RenderTexture.active = rt;

        Texture2D screenShot = new Texture2D((int)r.width, (int)r.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(r, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素  
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示  
        c.targetTexture = null;
        // Both references are cleared before the texture is destroyed, so the camera draws to the
        // screen again and nothing points at freed memory.
        RenderTexture.active = null;
        GameObject.Destroy(rt);
        // 最后将这些纹理数据，成一个png图片文件  
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = Application.persistentDataPath + "/ScreenShot.png";
        System.IO.File.WriteAllBytes(filename, bytes);

        rawimage.gameObject.SetActive(true);

        return screenShot;
    }


    /// <summary>
    /// 协程截屏
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
	IEnumerator CaptureScreen(Rect rect)
    {
        // Hidden first so the previous screenshot shown in the RawImage is not captured in the new
        // one.
        rawimage.gameObject.SetActive(false);
        int width = Screen.width / 2;
        int height = Screen.height / 2;
        canvas.referenceResolution = new Vector2(Screen.width, Screen.height);

        // Reading pixels before the end of the frame would capture an unfinished back buffer, so
        // the read waits until rendering is complete.
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = new Texture2D(500, 500, TextureFormat.RGB24, false);
        // The square is centred on the screen. On a 1920×1080 screen it starts at (710, 290). The
        // screen must be at least 500 pixels on each side for the rect to stay inside it.
        screenShot.ReadPixels(new Rect(width - 250, height - 250, 500, 500), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        string filename = Application.persistentDataPath + "/ScreenShot.png";
        // The same file is overwritten on every capture, in the app's writable data folder (the
        // player's own data folder is read-only on a phone).
        System.IO.File.WriteAllBytes(filename, bytes);
        rawimage.gameObject.SetActive(true);
        rawimage.texture = screenShot;
    }

    /// <summary>
    /// 检测用户操作手机的手势行为
    /// </summary>
    public void DetectUserAction()
    {
        int touchTypeCount = Input.touchCount;

        if (Input.touchCount.Equals(0))
        {
            return;
        }

        // 双指操作， 放大缩小操作
        if (touchTypeCount == 2)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                TwoPointsDistance = Vector2.Distance(touch1.position, touch2.position);
            }

            // The distance stored when a finger landed is compared on the frames where a finger
            // moves. Opposite-sign deltas on either axis mean the fingers moved apart or together.
            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                float currentDistance = Vector2.Distance(touch1.position, touch2.position);

                if (touch1.deltaPosition.x * touch2.deltaPosition.x < 0 || touch1.deltaPosition.y * touch2.deltaPosition.y < 0)
                {
                    // 放大操作
                    if (currentDistance > TwoPointsDistance)
                    {
                        canlarger = true;
                        largerMagnify = true;
                    }

                    // 缩小操作
                    else if (TwoPointsDistance > currentDistance)
                    {
                        canlarger = true;
                        largerMagnify = false;
                    }
                }
                else
                {
                    canlarger = false;
                }

                TwoPointsDistance = currentDistance;
            }
            else
            {
                // Fingers held still scale nothing.
                canlarger = false;
            }

        }


    }

    /// <summary>
    /// Runs every frame while canlarger stays true, that is on each frame in which the two fingers
    /// move apart or together.
    /// </summary>
    public void ObjectEnlagerNarrow()
    {
        if (!canlarger)
        {
            return;
        }

        // 物体放大
        if (largerMagnify)
        {
            if (operationObject.transform.localScale.x < 2.0f)
            {
                float currentScale = operationObject.transform.localScale.x;
                // Grows 10% per frame and may overshoot once. For example, 1.9 × 1.1 gives 2.09,
                // and the next frame clamps it to 2.0.
                float magnifyScale = currentScale * 1.1f;
                operationObject.transform.localScale = new Vector3(magnifyScale, magnifyScale, magnifyScale);
            }
            else
            {
                operationObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            }
        }

        // 物体缩小
        else
        {
            if (operationObject.transform.localScale.x > 0.5f)
            {
                float currentScale = operationObject.transform.localScale.x;
                // Shrinks by 1.1 per frame. For example, 0.52 becomes about 0.47, and the next
                // frame clamps it to 0.5.
                float magnifyScale = currentScale / 1.1f;
                operationObject.transform.localScale = new Vector3(magnifyScale, magnifyScale, magnifyScale);
            }
            else
            {
                operationObject.transform.localScale = 0.5f * Vector3.one;
            }
        }
    }

}
