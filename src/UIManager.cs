/*
 * Keeps a pool of UI panels loaded from Resources by path, plus a stack of the panels that are
 * open. A panel is instantiated under the UIRoot object the first time it is requested and is
 * hidden unless its type is NOTICE. Opening puts a panel one sorting layer above the current top
 * and records it by layer. Closing the top removes that record and makes the panel below it the
 * new top. Access goes through AppManager's shared instance, and every method reuses tempUIPanel
 * as scratch state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 注册UI 打开UI 关闭UI
/// </summary>
public class UIManager : ResourcesRecovery
{
    public static UIManager Instance
    {
        get
        {
            return AppManager.GetInstance<UIManager>();
        }
    }

    public UIBasePanel tempUIPanel;
    private Dictionary<string, UIBasePanel> uiPool;
    private Transform uiRoot;
    private GameObject tempUI;
    public string currTopUI = string.Empty;
    /// <summary>
    /// Layer of the top panel. -1 means no panel is open, and the first panel opened gets sorting
    /// order 0.
    /// </summary>
    public int currTopLayer = -1;
    /// <summary>
    /// Maps each stack layer to its panel path, so the panel below can be found when the top one
    /// closes.
    /// </summary>
    private Dictionary<int, string> uiRecord;//记录打开UI路径和顺序 


    /// <summary>
    /// 外部要获取UIRoot 的接口
    /// </summary>
    public Transform UIRoot
    {
        get { return uiRoot;}
    } 
    /// <summary>
    /// 外部要获取当前
    /// </summary>
    string CurrTopUI
    {
        get { return currTopUI; }
    }
    public UIManager()
    {
        // An object named UIRoot must exist when the manager is constructed, because every panel
        // is parented to it.
        uiRoot = GameObject.Find("UIRoot").transform;     
        uiPool = new Dictionary<string, UIBasePanel>();
        uiRecord = new Dictionary<int, string>();
    }
    /// <summary>
    /// 注册UI
    /// </summary>
    /// <param name="uiPath"></param>
    void RegisterUI(string uiPath)
    {
        // Registering the same path twice only logs a warning and keeps the first instance.
        if (uiPool.ContainsKey(uiPath))
        {
            Debug.LogWarning("Already exist the " + uiPath + " UI!");
            return;
        }
        tempUI = Resources.Load(uiPath) as GameObject;
        if (tempUI == null)
        {
            Debug.LogWarning("Not exist the UI Prefab ：" + uiPath);
            return;
        }
        tempUI = GameObject.Instantiate(tempUI) as GameObject;
        if (tempUI == null)
        {
            Debug.LogWarning("The " + uiPath + " UI 创建失败!");
            return;
        }
        //获取TempUIPanel
        tempUIPanel = null;
        tempUIPanel = tempUI.GetComponent<UIBasePanel>();
        if (tempUIPanel == null)
        {
            Debug.LogWarning("The " + uiPath + " UI 创建失败!");
            return;
        }
        // Instantiate appends "(Clone)" to the object's name, and this line strips that suffix, so
        // "AboutUsPanel(Clone)" becomes "AboutUsPanel".
        tempUI.name = tempUI.name.Remove(tempUI.name.Length - "(Clone)".Length);// 缩减名字长度
        tempUI.transform.SetParent(uiRoot, false);
        //添加进UI池子
        uiPool.Add(uiPath, tempUIPanel);
        if (tempUIPanel.uiTYPE != UITYPE.NOTICE)//不是常驻UI隐藏
        {
            tempUIPanel.ClosePanel();//加载后都应该先隐藏
        }
        tempUI = null;
        tempUIPanel = null;
    }
    /// <summary>
    /// 通过path返回UI
    /// </summary>
    /// <param name="uiPath"></param>
    /// <returns></returns>
    UIBasePanel GetUIPanel(string uiPath)
    {
        // A panel that destroyed itself (OtherLoginTip) is loaded again.
        if (uiPool.ContainsKey(uiPath) && uiPool[uiPath] == null)
        {
            uiPool.Remove(uiPath);
        }
        if (!uiPool.ContainsKey(uiPath))
        {
            RegisterUI(uiPath);

            // Any early return inside RegisterUI leaves the path unregistered, so callers get
            // null.
            if (!uiPool.ContainsKey(uiPath))
            {
                return null;
            }
        }
        return uiPool[uiPath];
    }
    /// <summary>
    /// 通过类型来获取
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uiPath"></param>
    /// <returns></returns>
    public T GetUIPanel<T>(string uiPath) where T : UIBasePanel
    {
        // Throws InvalidCastException when the panel under that path is not a T, while a null
        // panel passes through as null.
        return (T)GetUIPanel(uiPath);
    }
  
    /// <summary>
    /// 打开UI面板,打开就置顶 渐变动画
    /// </summary>
    public void OpenUIOnTop(string uiPath)
    {
        tempUIPanel = GetUIPanel(uiPath);
        if (null!=tempUIPanel)
        {
            Debug.Log("当前UI名字："+tempUIPanel.name);
        }
        // Panels that are already open and NOTICE panels are not pushed, so asking twice for an
        // open path does not stack it twice.
        if (tempUIPanel != null && tempUIPanel.uiTYPE != UITYPE.NOTICE && tempUIPanel.UIStatus == UISTATUS.CLOSE)
        {
            currTopUI = uiPath;
            currTopLayer += 1;
            tempUIPanel.GetComponent<Canvas>().sortingOrder = currTopLayer;//调整顺序
            tempUIPanel.gameObject.SetActive(true);
            tempUIPanel.OpenPanel();//显示动画，挂载后执行

            //记录顺序,UI池可能不是按顺序存储
            uiRecord.Add(currTopLayer, currTopUI);
        }
        Debug.Log(currTopUI+"::"+currTopLayer);       
    }
    /// <summary>
    /// 关闭顶层UI
    /// </summary>
    public void CloseTopUI()
    {
        Debug.Log("UI关闭");
        Debug.Log(currTopUI + "::" + currTopLayer);
        if (currTopUI == string.Empty && currTopLayer<0)
        {
            return;//没有打开UI不能关闭 也没有顶层UI可以关闭
        }
        // For example, after opening A and then B, the layers are 0 and 1. Closing the top removes
        // layer 1, the layer drops to 0 and A becomes the top again.
        tempUIPanel = GetUIPanel(currTopUI);
        if (tempUIPanel != null && tempUIPanel.uiTYPE != UITYPE.NOTICE && tempUIPanel.UIStatus == UISTATUS.OPEN)
        {
            tempUIPanel.ClosePanel();//先关闭渐变动画
            Debug.Log(tempUIPanel.name);
            //不移层，而是删掉记录
            uiRecord.Remove(currTopLayer);
            currTopLayer -= 1;
            if (currTopLayer<0)
            {
                currTopUI = string.Empty;
            }
            else
            {
                currTopUI = uiRecord[currTopLayer];
            }
            
        }
        Debug.Log(currTopUI + "::" + currTopLayer);
    }
    /// <summary>
    /// 关闭所有打开的UI
    /// </summary>
    public void CloseAllUI()
    {
        // Closes every recorded panel in one pass, then resets the stack to empty with layer -1.
        foreach (var uiPath in uiRecord.Values)
        {
            tempUIPanel = GetUIPanel(uiPath);
            tempUIPanel.ClosePanel();
        }
        uiRecord.Clear();
        currTopUI = string.Empty;
        currTopLayer = -1;
    }

    public void DestroyResource()
    {
        uiRecord.Clear();
        uiRecord = null;
        uiPool.Clear();
        uiPool = null;
    }
}
