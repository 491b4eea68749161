using UnityEngine;

/// <summary>
/// 临时场景切换，按下主页切回MainScene
/// </summary>
public class TempScene : MonoBehaviour {

    /// <summary>
    /// 用于切换场景后打开UI界面
    /// </summary>
    static string openUI=string.Empty;
    public static string OpenUIName
    {
        set
        {
            openUI = value;
        }
    }
    // Use this for initialization
    void Start () {
        // The previous top panel is closed first. openUI must be set through OpenUIName before
        // this scene starts, or the path is empty.
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop(openUI);
    }
}
