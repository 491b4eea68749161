/// <summary>
/// Holds compile-time constants shared across the app, grouped as storage or message keys, notice
/// texts, scene names, UI prefab paths, and server roots with endpoint paths. Because every member
/// is const, each value is copied into the calling code when it compiles. Changing one therefore
/// means rebuilding every assembly that uses it.
/// </summary>
public class Constants
{
	#region MsgKey
	/// <summary>
	/// These are keys under which values are stored or passed. Some differ in case from their
	/// member name, so callers should use the constant rather than retype the name.
	/// </summary>
	public const string BindTVAccount = "BindTVAccount";
	public const string PlatformAddress = "platformAddress";    //平台号
	public const string type = "type";      //首次打开，type为new
	public const string userid = "userid"; //用户ID
	public const string channel= "channel";     //渠道号
	public const string room= "room";     //房间号
    public const string RestTime = "RestTime";  //休息时间
    public const string RestTimeDiff = "RestTimeDiff"; //时间差
    public const string SaveRestTime = "SaveRestTime"; //保存结束时间
    public const string firstEnterApp = "firstEnterApp";  //首次进入APP
    public const string firstEnterTVScene = "firstEnterTVScene";//首次进入TV场景
    /// <summary>
    /// This is the only non-string member of this group: a float duration used as a value rather
    /// than as a lookup key.
    /// </summary>
    public const float VerifyCodeValidTime =120f;//验证码有效时间
    public const string lochHostName= "lochHostName"; //本机IP
    #endregion
   
    #region  Common
    /// <summary>
    /// These are ready-made notice texts, not lookup keys.
    /// </summary>
    public const string NotNetwork = "亲，当前网络不可用！请连接网络重试！";
    public const string NotWIFI = "当前网络非Wifi，可能会产生流量费是否继续？";
	public const string NetworkInstability = "网络不稳定，加载超时！";
    public const string NetworkError = "网络中断或访问出错！";
	/// <summary>
	/// This is an absolute device path ending in a slash, so a file name can be appended to it
	/// directly.
	/// </summary>
	public const string CameraPath = "/mnt/sdcard/DCIM/Camera/";
    public const string test = "test1";
    #endregion

    #region Scene
    /// <summary>
    /// Loading a scene by name through SceneManager needs each of these values to match a scene in
    /// the build exactly.
    /// </summary>
    public const string VideoPre = "VideoPre";//欢迎动画视频
	public const string LaunchScene = "LaunchScene";//启动场景
	public const string AsyncLoadScene = "AsyncLoadScene";//加载场景
	public const string TempScene = "TempScene";//桥接场景：启动场景——>加载场景的过渡场景
	public const string MainScene = "MainScene";//入口场景
    public const string MiddleScene = "MiddleScene";//中间场
    public const string RestScene = "RestScene";//休息场景
    #endregion
    #region Assets Prefabs

    /// <summary>
    /// Unity appends this suffix to the name of an instantiated copy. Comparing against it tells a
    /// copy's name apart from the prefab's.
    /// </summary>
    public const string Clone = "(Clone)";
	/// <summary>
	/// These are prefab paths without file extensions, mostly under a UI folder. The last entry in
	/// this group sits under a Sound folder instead.
	/// </summary>
	public const string MessageNoticePanel = "UI/MessageNoticePanel";//提示消息面板
	public const string MessageDialogPanel = "UI/MessageDialogPanel";//对话框消息面板
	public const string RegisterAccountPanel = "UI/RegisterAccountPanel";//登录或注册面板
    public const string LoginPanel = "UI/LoginPanel"; //登录
    public const string LoadWaitPanel = "UI/LoadWaitPanel"; //等待
    public const string LoadWaitPanel_new = "UI/LoadWaitPanel_new"; //等待
    public const string AsyncLoadPanel = "UI/AsyncLoadPanel";//异步加载面板
	public const string MainPanel = "UI/MainPanel";//用户个人中心面板
    public const string OtherLoginTip = "UI/OtherLoginTip";//异地登录提示
    public const string NoNetTip = "UI/NoNetTip";//无网络提示
    public const string UserInfoPanel = "UI/UserInfoPanel";//用户信息
	public const string ParentsVerificationPanel = "UI/ParentsVerificationPanel";//家长扫码验证面板
	public const string SettingPanel = "UI/SettingPanel"; //设置面板
	public const string AccountPanel = "UI/AccountPanel";
	public const string AuthorizationSettingPanel = "UI/AuthorizationSettingPanel"; //授权微信面板
	public const string AboutUsPanel = "UI/AboutUsPanel";//关于我面板
	public const string BabyInfoPanel = "UI/BabyInfoPanel";//宝贝信息面板
	public const string SuggestionsPanel = "UI/SuggestionsPanel";//意见反馈面板
	public const string HelpPanel = "UI/HelpPanel";//帮助面板
	public const string SetHeadPanel = "UI/SetHeadPanel";//设置头像
	public const string SetBirthdayPanel = "UI/SetBirthdayPanel";//设置生日
	public const string AppUpdatePanel = "UI/AppUpdatePanel";//app更新面板
	public const string SetPasswordPanel = "UI/SetPasswordPanel";//设置密码面板
	/// <summary>
	/// The member name and the path differ here: RestPanel loads the asset named RestPanelone.
	/// </summary>
	public const string RestPanel = "UI/RestPanelone";//休息提示面板
	public const string SettingDialogPanel = "UI/SettingDialogPanel";//退出对话框面板
	public const string SetNickPanel = "UI/SetNickPanel";//设置昵称面板
	public const string SetUseTimePanel = "UI/SetUseTimePanel";//设置使用时长面板
	public const string GuideVideoInterface = "UI/GuideVideoInterface";//VR引导视频界面
	public const string SoundItem = "Sound/SoundItem";//音乐播放器面板
    #endregion

    #region  APIs Url
    /// <summary>
    /// These are server roots. BaseUrl ends with a slash and the endpoint paths below start without
    /// one, so appending a path to it yields a single separator.
    /// </summary>
    public const string LoadMusicAddress_tang = "http://ar.service.example";//加载音频
    public const string BaseUrl = "http://api.service.example:6300/common-admin/";////帐号系统的域名地址
    public const string BaseLoadUrl = "http://api.service.example:6300/";//帐号系统的根域名地址
    /// <summary>
    /// This is a host name with no scheme, paired with GateServerPort below.
    /// </summary>
    public const string GateServerIP = "gate.service.example";//ts域名解析后地址
    public const int GateServerPort = 2014;

    public const string PictureAddress = "http://cdn.service.example/ott-ggly-epg-v6.0/";//图片地址
    public const string GuideVideoAddress = "http://api.service.example:6300/resources/fileupload/video/";
    /// <summary>
    /// These endpoint paths are relative to a root above. None has a leading slash or a query
    /// string.
    /// </summary>
    public const string CheckVersionUrl = "customer/checkVersion";//检查软件版本更新
    public const string RegisterUrl = "customer/register";//注册
    public const string LoginUrl = "customer/login";//登录
    public const string LoginUrl_Verfiy = "customer/loginNew";//使用验证码登录接口
    public const string LogoutUrl = "customer/logout";//退出
    public const string CheckLoginStatusUrl = "customer/checkLoginStatus";//检查登录状态
    public const string SendSmsUrl = "customer/sendSms";//发送短信验证码
    public const string CheckVerifyCodeUrl = "customer/checkVerifyCode";//检验验证码
    public const string GetAccountUrl = "personCenter/getPersonCenter";//我的账户
    public const string UpdateUserInfoUrl = "personCenter/addOrUpdate";//更新个人信息
    public const string ChangePasswordUrl = "customer/changePassword";//修改密码
    public const string BindWechatUrl = "customer/bindWx";//绑定微信
    public const string UnbindWechatUrl = "customer/unbindWx";//解绑微信
    public const string BindMobileUrl = "customer/bindPhone";//绑定手机
    public const string UnbindMobileUrl = "customer/unbindPhone";//解绑手机
    public const string UploadPhotoUrl = "personCenter/uploadPhoto";//上传头像
    public const string SuggestUrl = "customer/feedback";//意见反馈
    public const string favorites = "connect/favorites";//添加收藏
    public const string getBundTVInfo = "connect/getBundTVInfo";//获取绑定状态
    public const string getSeries= "connect/getSeries";//获取电视界面根据书籍
    public const string getRecommend= "connect/getRecommend";  //LoFi获取指定ID推荐
    public const string historyRecorde= "connect/history";//lofi历史记录
    public const string unbundlingTV = "connect/unbundling";//解绑手机绑定TV
    public const string getSeriesByName = "connect/getSeriesByName";//获取同一个系列的图书
    public const string buttonDownLog = "log/addButtonLog";//专区点击按钮日志
    public const string SpeechInterfaceCount = "log/addInteractLog";//语音监控接口
    public const string pageType = "access/add";

    #endregion
}
