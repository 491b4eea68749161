/*
 * Asks the Android activity to open the gallery, naming this object and GetImagePath as the
 * receiver; the path that comes back is loaded into a texture and shown on the enclosing
 * SuggestionsPanel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 从手机相册选取图片：OpenPick 让原生代码打开相册，选好后原生代码以
/// UnitySendMessage(本物体名, "GetImagePath", 图片路径) 回传
/// </summary>
public class PhotoControl : MonoBehaviour
{
    /// <summary>
    /// 选图的界面：1 为意见反馈界面
    /// </summary>
    public int ScneneCode;

    public void OpenPick()
    {
        // Off mobile nothing is opened, so GetImagePath runs only when something else sends it.
        if (Application.isMobilePlatform)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("OpenGallery", gameObject.name, "GetImagePath");
        }
    }

    /// <summary>
    /// 原生代码回调：选中的图片路径
    /// </summary>
    public void GetImagePath(string _path)
    {
        Texture2D texture = ImageUitl.LoadImageByIO(_path, 200, 200);
        // For any other code the texture is loaded and then dropped.
        if (ScneneCode == 1)
        {
            SuggestionsPanel suggestionsPanel = GetComponentInParent<SuggestionsPanel>();
            suggestionsPanel.texture = texture;
            suggestionsPanel.rawImageButton.GetComponent<RawImage>().texture = texture;
            suggestionsPanel.ViewRawImageButton();
        }
    }
}
