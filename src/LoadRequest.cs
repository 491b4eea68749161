using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LitJson;

//定义加载文件类型
public class LoadFileType
{
	/// <summary>
	/// DEFAULT and BINARY hold the same string, so the two cannot be told apart by value.
	/// </summary>
	public const string DEFAULT = "binary";
	public const string TXT = "txt";
	public const string Image = "image";
	public const string MODULE_RESOURCE = "moduleResource";
	public const string BINARY = "binary";
	public const string JSON = "json";
	public const string AUDIO = "audio";
	public const string FONT = "font";
	public const string BINARY_BG = "binary_bg";
	public const string UNITY3D = "unity3d";
	public const string ASSETBUNDLE = "assetbundle";
}

public class LoadParam
{
	/// <summary>
	/// text starts as an empty string rather than null.
	/// </summary>
	public string text = string.Empty;
	public string fileType;
	public string url;
	public object param;
	/*		
   * 二进制文件优先资源类型级数
    * byte[]
    * json
    * Texture2d
    * AssetBundle
    * jsonData
    * AudioClip
    * mainAsset
    * font
    * */

	public Texture2D texture2D;
	public AssetBundle assetBundle;
	public string jsonData;
	public byte[] byteArr;
	public AudioClip audioClip;
	public UnityEngine.Object mainAsset;
	public Font font;
}
public class LoadRequest
{
	public UnityAction<LoadRequest> completeFunction;
	public UnityAction<string> errorFunction;
	public UnityAction<float, int> progressFunction;
	/// <summary>
	/// This limit counts writes to LoadFrames that bring no progress, not seconds or milliseconds.
	/// </summary>
	private const int TIME_OUT_WAIT = 500;
    private int waitTime;
    private int curLoadFrames;
    private float currProgress;
    private bool isTimeOut;

	//请求地址
	public string requestURL;        

	//URL类型
	public REQUESTTYPE requestType;
    
	//请求的Post类型
	public POSTTYPE postType = POSTTYPE.FORM;

	//优先级
	public LoadPriority priority = LoadPriority.NORMAL;

	//WWW对象
	public WWW wwwObject;

	//自定义传参，例如text.jpg、short hei.mp3
	public object customParam;

	//当前下载状态
	public LoadStatus loadStatus;

    public int LoadFrames
    {
        get { return curLoadFrames; }
        // Progress is kept as a high-water mark, and any rise sets waitTime back to 0. If progress
        // sits at 0.4 for 501 writes in a row, waitTime reaches 501, which is above 500, so
        // isTimeOut becomes true. A write with a rise leaves isTimeOut as it was. The next write
        // without a rise recomputes it. Every write reads wwwObject, so StartLoad must have run
        // first.
        set   //value
        {
            curLoadFrames = value;
            if (currProgress < wwwObject.progress)
            {
                currProgress = wwwObject.progress;
                waitTime = 0;
            }
            else
            {
                waitTime++;
                isTimeOut = waitTime > TIME_OUT_WAIT ? true : false;
            }
        }
    }

    public bool IsTimeOut
    {
        get { return isTimeOut; }
    }

    /// <summary>
	/// 设置GET请求方式
	/// </summary>
	/// <param name="url">URL请求路径</param>
	/// <param name="rtype">URL请求类型</param>
	/// <param name="proFunc">进度回调</param>
	/// <param name="compFunc">完成回调</param>
	/// <param name="errFunc">失败回调</param>
    public void SetGetRequest(string url , REQUESTTYPE rtype , UnityAction<float , int> proFunc = null , UnityAction<string> errFunc = null , 
                              UnityAction<LoadRequest> compFunc = null)
    {
		this.requestURL = url;
        this.requestType = rtype;
        // A null argument keeps any callback already stored, so a reused request keeps its old
        // handlers unless new ones are passed.
        if (proFunc != null)
            this.progressFunction = proFunc;
        if (errFunc != null)
            this.errorFunction = errFunc;           
        if (compFunc != null)
            this.completeFunction = compFunc;
    }

	/// <summary>
	/// 设置POST请求方式
	/// </summary>
	/// <param name="url">URL请求路径</param>
	/// <param name="rtype">URL请求类型</param>
	/// <param name="ptype">URL POST类型</param>
	/// <param name="para">POST参数</param>
	/// <param name="proFunc">进度回调</param>
	/// <param name="compFunc">完成回调</param>
	/// <param name="errFunc">失败回调</param>
    public void SetPostRequest(string url , REQUESTTYPE rtype , POSTTYPE ptype , object para ,
							   UnityAction<float, int> proFunc = null, UnityAction<string> errFunc = null ,
							   UnityAction<LoadRequest> compFunc = null)
    {
        this.requestURL = url;
        this.requestType = rtype;
        this.postType = ptype;
        // A null para leaves the previous customParam in place.
        if (para != null)
            this.customParam = para;
        if (proFunc != null)
            this.progressFunction = proFunc;
        if (errFunc != null)
            this.errorFunction = errFunc;
        if (compFunc != null)
            this.completeFunction = compFunc;
    }

    //强制加载
    public void StartLoad()
    {
        // The constructor is chosen by requestType, then by postType. FORM casts customParam to
        // WWWForm. JSON casts it to string and sends it as UTF-8 bytes with a JSON content-type
        // header.
        switch (this.requestType)
        {
            case REQUESTTYPE.GET:
                this.wwwObject = new WWW(this.requestURL);
                break;
            case REQUESTTYPE.POST:
                switch (this.postType)
                {
                    case POSTTYPE.FORM:
                        this.wwwObject = new WWW(this.requestURL , (WWWForm)this.customParam);                     
                        break;
                    case POSTTYPE.JSON:
                        // If customParam is not a string, this cast throws InvalidCastException.
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes((string)customParam);
                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("content-type", "application/json;charset=utf-8");
                        this.wwwObject = new WWW(this.requestURL , bytes , headers);
                        break;
                    default:
                        break;
                }
                //获取资源使用 wwwObject字段进行接收
                //wwwObject.bytes   wwwObject.audioClip  wwwObject.movie  wwwObject.assetBundle    wwwObject.text
                break;
            default:
                break;
        }
        //https://docs.unity3d.com/ScriptReference/ThreadPriority.html
        wwwObject.threadPriority = ThreadPriority.Normal;
        // The status is set to LOADING as soon as the WWW has been created.
        this.loadStatus = LoadStatus.LOADING;
    }

	//初始化loadRequest对象，以便于资源复用
	public void Init()
	{
		// wwwObject must be set here, because Dispose is called on it before it is cleared.
		wwwObject.Dispose ();
		wwwObject = null;
		loadStatus = LoadStatus.NOTSTART;
		waitTime = 0;
        curLoadFrames = 0;
        currProgress = 0;
        isTimeOut = false;
    }
}
