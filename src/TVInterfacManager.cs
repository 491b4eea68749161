/*
 * Runs a phone-side scene that binds the account to a television account and sends it play
 * commands over a Pomelo connection. Start reads the stored TV id, room and bind type, then asks
 * an HTTP endpoint whether the account is bound. QueryBingCallBackFun routes through
 * CheckIsBindTVAcctount, which shows the speech guide or a bind prompt, or starts ConnectTV.
 * ConnectTV starts a chain of callbacks: a gate query, a reconnect to the returned connector, then
 * enter, login, a getUserInfo check on the TV id, and a room join when that user is offline.
 * Several callbacks only set flags (loginSuccess, autoConnectSuccess, isTVUserOnline), which
 * Update polls every frame to change the UI, and voice commands arrive as '#'-separated strings
 * through ActionFun. The static pc client is shared by all of these steps; OnDisable, OnDestroy,
 * OnApplicationQuit and the AutoConnect action disconnect it and set it to null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pomelo.DotNetClient;
using System;
using SimpleJson;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using UnityEngine.Video;


/// <summary>
/// Every Unity callback here reaches into MainScnenDataManager._instace and
/// AccountManager.Instance.CurAccountInfo directly, so both must already exist before this
/// component is enabled or started.
/// </summary>
public class TVInterfacManager : MonoBehaviour
{

    //注册场景Awake
    public Button beginConnectButton_Guide;
    public Button nextConnectButton_Guide;

    //测试文本
    public Text testText;

    //语音对话
    public AudioClip[] speechGuideAudioClips;
    //语音对话人物
    public GameObject speechGuideFace;
    //左右活动的图片
    public GameObject pictureClip;
    //是否可以移动图片
    public bool canMovepictureClip;
    //黄点
    public GameObject[] yellowdots;
    //当前的黄点
    public int moveIndex;

    public bool isFirstTVScene = false;

    public GameObject guideFirst;
    public GameObject guideSecond;
    public Sprite[] TVSplashs;
    public Image TVSplashsImage;
    public Image TVImage;
    /// <summary>
    /// Index 0 is the offline icon and index 1 the online icon, so the array needs at least two
    /// sprites. ConnectServerSuccessPictureView reassigns the icon from isTVUserOnline on every
    /// frame.
    /// </summary>
    public Sprite[] TVSprites;

    /// <summary>
    /// TVButtonClick turns this on, and DelayCloseDisconnect turns it off again after 1.5 seconds.
    /// </summary>
    public GameObject disconnectTip;
        
    /// <summary>
    /// BornInterfaca uses this as the parent of the panels it builds; BornTip does not.
    /// </summary>
    public Transform interfacePos;
    /// <summary>
    /// Holds the single popup panel that is currently open. Other code identifies the panel by its
    /// instance name, for example "LoadWaitPanel(Clone)", because Unity adds "(Clone)" to the names
    /// of instantiated copies.
    /// </summary>
    public GameObject interfaceSecond;
    /// <summary>
    /// IsJoinRoom sets this when the TV user already reports online. ConnectPomeloServerSuccess
    /// reads it once on the next frame and clears it.
    /// </summary>
    bool loginSuccess = false;

    /// <summary>
    /// Holds the isOnline result from the last getUserInfo reply for TVUserId, or the value set
    /// locally by TVButtonClick, an unbundling push or the unbundling action. It gates QueryTV and
    /// chooses the TV icon.
    /// </summary>
    bool isTVUserOnline = false;
    /// <summary>
    /// Stays true while a reconnect started by the AutoConnect action is running. While it is true,
    /// CheckIsBindTVAcctount shows no loading panel and ConnectPomeloServerSuccess skips
    /// DestroyInterface. IsJoinRoom or ConnectPomeloServerSuccess clears it.
    /// </summary>
    bool isAutoConnect = false;
    /// <summary>
    /// Set when the TV user is found online. ClickAutoConnectServer reads it on the next frame and
    /// closes the panel only when that panel is the TVConnectTip_HaveBing prompt.
    /// </summary>
    bool autoConnectSuccess = false;

    /// <summary>
    /// Start reads this from PlayerPrefs "userid". Only the visitor case of QueryBingCallBackFun
    /// ('bind' == "1") replaces it in memory.
    /// </summary>
    string TVUserId = string.Empty;
    /// <summary>
    /// Comes from PlayerPrefs "room". IsJoinRoom passes it to JoinRoom when the TV user is offline.
    /// </summary>
    string userRoomID =  string.Empty;
    /// <summary>
    /// Comes from PlayerPrefs "type". The value "binding" makes the join steps send the bind
    /// content to the TV.
    /// </summary>
    string bingType = string.Empty;

    //是否接收语音命令
    bool receiveSpeech = true;

    //播放语音提示的一次
    bool canHCEnterySound = false;
    /// <summary>
    /// CanHCSound speaks the welcome prompt only when this flag and canHCEnterySound are both true.
    /// Nothing in this class sets this flag back to true, so the prompt plays at most once per
    /// component instance.
    /// </summary>
    bool canHCEnterySoundOnce = true;
    bool canChangeTVImage = false;
    public bool CanChangeTVImage
    {
         get { return canChangeTVImage;  }
         set { }
    }

    //连接成功联网合成语音
    bool canBornSuccessTip = false;
    /// <summary>
    /// GetUserInfoCallBack sets this to true when the TV user is online; nothing in this class
    /// clears it.
    /// </summary>
    public bool CanBornSuccessTip { get { return canBornSuccessTip; } set { canBornSuccessTip = value; } }


    /// <summary>
    /// Holds the name of the series last requested. CallBackFun replaces it with the name the
    /// server returns before speaking it.
    /// </summary>
    string TVName = string.Empty;

    int testcishu = 0;

    //锁每次只能发送一条消息
    bool canSendMessageToServer = true;
    bool sendSuccess = false;
    /// <summary>
    /// Holds the Time.time of the last voice query, the last S-key query or the last OnEnable.
    /// CanSendMessagePomelo and the S key both measure their 4-second wait from it.
    /// </summary>
    float canSendMessageToServerTime=0;


    //临时移动图片的方向
    string sliderdirction;



    string isQRCode = string.Empty;

    /// <summary>
    /// This field is static, so all instances of this component share one client. The client
    /// outlives a single instance until one of the teardown paths disconnects it and sets it to
    /// null.
    /// </summary>
    public static PomeloClient pc;
   
    /// <summary>
    /// OnDestroy removes the ActionFun subscription added here. The bind query sent at the end of
    /// Start is what eventually leads to a connection, through QueryBingCallBackFun.
    /// </summary>
    void Start()
    {

        canSendMessageToServer = true;
        //注册语音点击事件
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += new MainScnenUIManager.CallAction(ActionFun);

        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);


   
        // This call pairs with EnterTVScenen(false) in OnDisable, and both run only on mobile
        // platforms.
        if (Application.isMobilePlatform)
        {
            MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen(true);
        }
        
        
        // A missing PlayerPrefs key yields an empty string, and the later requests send that
        // string as it is.
        TVUserId  = PlayerPrefs.GetString("userid");
        userRoomID = PlayerPrefs.GetString("room");
        bingType = PlayerPrefs.GetString("type");
        Debug.Log(TVUserId);

    
       
        QueryUserBing_TV("connect/getBundTVInfo");

        // CheckInternetState first runs after 10 seconds and then every 4 seconds. InvokeRepeating
        // finds the method by its name string, and CancelInvoke in OnDestroy stops it.
        InvokeRepeating("CheckInternetState",10,4);


        // Uploads a page-visit record; BackMainScene uploads the same record again on the way out.
        PageTJStruct page = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "TVScnen");
        string jsonType = LitJson.JsonMapper.ToJson(page);
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty, string.Empty, string.Empty, string.Empty, "jsonType", jsonType);
    }
    
    /// <summary>
    /// 网络状态检测
    /// </summary>
    public void CheckInternetState()
    {
        if(Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("网络断开，请连接网络");
        }
        else
        {
            // If the loading panel is still open while the network is reachable, it is replaced by
            // a new ConnectTV attempt. ConnectTV does not show the panel again and interfaceSecond
            // is set to null here, so each loading panel leads to at most one retry.
            if (interfaceSecond != null && interfaceSecond.name.Equals("LoadWaitPanel(Clone)"))
            {
                Destroy(interfaceSecond);
                interfaceSecond = null;
                StartCoroutine(ConnectTV());
            }

            // This unload runs on every reachable tick, not only after a panel has been destroyed.
            Resources.UnloadUnusedAssets();
        }
    }



    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While any popup panel is open, the Escape key (the Android back button in Unity)
            // does nothing.
            if (interfaceSecond != null == true)
            {
                return;
            }
            Debug.Log("退出键");
            BackMainScene();
        }


        if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.Log(Time.time - canSendMessageToServerTime);
            // The S key sends a fixed series query for debugging. It shares the 4-second timestamp
            // with voice queries but does not touch canSendMessageToServer.
            if( Time.time - canSendMessageToServerTime  > 4)
            {
                canSendMessageToServerTime = Time.time;
                GetUserInfo(TVUserId);
                QueryTV("connect/getSeriesByName", "我想学跳舞");
            }
            
        }


   
        //连接柚子服务器成功进入
        ConnectPomeloServerSuccess();
        //连接服务器是否完成展示图片
        ConnectServerSuccessPictureView();
        //自动重连服务器成功进入
        ClickAutoConnectServer();


        //延时允许发送消息
        CanSendMessagePomelo();

        //播放一次补充播放错误
        CanHCSound();


        // The L and R keys start the same page slide that the MoveGuidePicture action starts.
        if (Input.GetKeyDown(KeyCode.L))
        {
            canMovepictureClip = true;
            sliderdirction = "Left";
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            canMovepictureClip = true;
            sliderdirction = "Right";
        }

        // This runs every frame but does nothing until canMovepictureClip is true. It then moves
        // the picture a little each frame until it reaches the next page.
        MoveSpeechGuidePicture(sliderdirction);

    }


    /// <summary>
    /// 链接柚子服务器成功
    /// </summary>
    public void ConnectPomeloServerSuccess()
    {
        if (loginSuccess)
        {
            // The flag is cleared first, so the rest of this block runs once per login. A manual
            // connect closes the loading panel here; an automatic reconnect leaves closing the
            // panel to ClickAutoConnectServer.
            loginSuccess = false;

 

            if (!isAutoConnect == true)
            {
                DestroyInterface();
            }
            isAutoConnect = false;

        }
    }


    /// <summary>
    /// 连接状态更新
    /// </summary>
    public void ConnectServerSuccessPictureView()
    {
        // Because this runs every frame, any sprite assigned elsewhere is replaced on the next
        // frame with the one that matches isTVUserOnline.
        if (isTVUserOnline == true)
        {
            TVImage.sprite = TVSprites[1];
        }
        else
        {
           TVImage.sprite = TVSprites[0];
        }
    }


    /// <summary>
    /// 自动重新连接TV界面弹出
    /// </summary>
    public void ClickAutoConnectServer()
    {
        if (autoConnectSuccess)
        {
            // The flag is cleared before the null check, so an online reply that arrives while no
            // panel is open has no further effect.
            autoConnectSuccess = false;


            if(interfaceSecond == null)
            {
                return;
            }

            // Only the TVConnectTip_HaveBing prompt is closed here. Closing it also restarts
            // speech, resets the character's position and closes the loading indicator through the
            // UI manager.
            if (interfaceSecond.name.Equals("TVConnectTip_HaveBing(Clone)"))
            {
                MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
                MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();


                MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#3");


                MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CloseLoading#");
                DestroyInterface();
            }
          


        }
    }


    /// <summary>
    /// 最长延时4秒允许发送消息
    /// </summary>
    public void CanSendMessagePomelo()
    {
        // In this class, only this method, Start and OnEnable set the lock back to true. For
        // example, a query at 10.0 s closes the lock, and it reopens on the first frame after 14.0
        // s.
        if (!canSendMessageToServer && Time.time - canSendMessageToServerTime > 4)
        {
            canSendMessageToServer = true;
        }
    }


    /// <summary>
    /// 播放一次欢迎语
    /// </summary>
    public void CanHCSound()
    {
        // Clearing both flags before speaking means a later online reply cannot trigger the prompt
        // again.
        if (canHCEnterySound && canHCEnterySoundOnce)
        {
            canHCEnterySoundOnce = false;
            canHCEnterySound = false;
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech_Inner("请告诉我你想看的动画名称");
        }
    }






    /// <summary>
    /// 按返回
    /// </summary>
    public void BackMainScene()
    {
       
        // This method loads no scene itself. It uploads the visit record, makes sure the character
        // is visible and calls UnityToAndroid_canListenSpeech.
        PageTJStruct page = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id, MainScnenDataManager._instace.launchPanel.deviceID, "TVScnen");
        string jsonType = LitJson.JsonMapper.ToJson(page);
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add", string.Empty, string.Empty, string.Empty, string.Empty, "jsonType", jsonType);
        if (MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.activeSelf == false)
        {
            MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
        }
        MainScnenDataManager._instace.mainScnenUIManager.UnityToAndroid_canListenSpeech();
    }



    /// <summary>
    /// 关闭后台语音监听服务
    /// </summary>
    public void CloseHCSound()
    {
        MainScnenDataManager._instace.mainScnenUIManager.CloseAndroidHCSound();
    }







    /// <summary>
    /// 绑定TV界面语音点击确定
    /// </summary>
    public void CheckIsBindTVAcctount()
    {
    

        // When userType is "login", ConnectTV runs whatever the bundindTV value is. Other user
        // types connect only when bundindTV is non-empty. Otherwise they see the speech guide the
        // first time, tracked by a PlayerPrefs key, and the no-bind prompt on later visits.
        if (MainScnenDataManager._instace.mainScnenUIManager.userType.Equals("login"))
        {
            Debug.Log("这是临时！！！！！！！！！！！！！");
            StartCoroutine(ConnectTV());
            BornTip("UI/LoadWaitPanel");
        }
        else
        {
            if (!(AccountManager.Instance.CurAccountInfo.bundindTV.Equals(string.Empty)))
            {
                Debug.Log("BingTV");
                StartCoroutine(ConnectTV());

                // During an AutoConnect the loading panel is skipped, so the reconnect happens
                // without a popup.
                if (!isAutoConnect)
                {
                    BornTip("UI/LoadWaitPanel");
                }
                
            }
            else
            {
                //弹出绑定TV言界面
                //弹出语音帮助界面
                if (!PlayerPrefs.HasKey("firstEnterTVScene"))
                {
                    Debug.Log("第一次进TV场景！！！！");
                    OpenSpeechGuideFace();
                    // Only whether the key exists matters; its value is never read.
                    PlayerPrefs.SetString("firstEnterTVScene", "firstEnterTVScene");
                }
                else
                {

                    Debug.Log("显示绑定界面");
                    MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);
                    BornInterfaca("TVConnectingTip_NoBing");
                 
                }               
            }
        }

    }



    /// <summary>
    /// 绑定立刻TV
    /// </summary>
    public void SpeechBingRightaway()
    {
        // Leaving the guide turns receiveSpeech back on after OnOpenSpeechGuideFace turned it off,
        // then opens the prompt that matches whether a TV is bound.
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);
        MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide = false;
        MainScnenDataManager._instace.soundItem.CloseSound();
        receiveSpeech = true;
        if (string.Empty != AccountManager.Instance.CurAccountInfo.bundindTV)
        {
            BornInterfaca("TVConnectTip_HaveBing");
        }
        else
        {
            BornInterfaca("TVConnectingTip_NoBing");
        }

        CloseSpeechGuideFace();
    }




    /// <summary>
    /// 播放下一部故事
    /// </summary>
    public void PlayNextStory()
    {
        MainScnenDataManager._instace.mainScnenUIManager.NextStory();
    }






    /// <summary>
    /// 弹出不同提示
    /// </summary>
    /// <param name="_path"></param>
    public void BornTip(string _path)
    {
        // Any open panel is destroyed first, so interfaceSecond refers only to the newest panel.
        DestroyInterface();


        // Unlike BornInterfaca, this takes a full Resources path and gives no parent, so the panel
        // is created at the root of the scene.
        interfaceSecond = Instantiate(Resources.Load(_path, typeof(GameObject)) as GameObject);

    }



    /// <summary>
    /// 弹出二维码扫描界面
    /// </summary>
    public void BornQRCodeScan()
    {
      
        MainScnenDataManager._instace.mainScnenUIManager.LoadQRCodeScaneInterface();

    }



    public void ConnectTVTerminal()
    {
        // When no network is reachable, this only writes a log line and shows nothing to the user.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");

        }
        else
        {
            StartCoroutine(ConnectTV());
        }
    }



    /// <summary>
    /// 通过按钮动态连接TV
    /// </summary>
    IEnumerator ConnectTV()
    {
        // The one-second wait runs while the loading panel that CheckIsBindTVAcctount shows right
        // after starting this coroutine is already on screen.
        yield return new WaitForSeconds(1);
        // From this call on, every step of the connection happens inside Pomelo callbacks.
        ConnectGateServer("epg.tv-gateway.example", 2014);

    }



  
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="_result"></param>
    public void  CallBack(JsonObject _result)
    {
        Debug.Log(_result);
    }


    void OnDestroy()
    {
        // Removing the subscription stops the shared UI manager from calling ActionFun on a
        // destroyed component. The rest of this method closes the guide, allows other panels
        // again, stops the repeating network check and releases the shared client.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        CloseSpeechGuideFace();
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);

        CancelInvoke();
        //斷開連接
        if (pc != null)
        {

            pc.disconnect();
            pc = null;
        }
    }


    void OnApplicationQuit()
    {
        //斷開連接
        if (pc != null)
        {

            pc.disconnect();
            pc = null;
        }
    }



    /// <summary>
    /// 通过host和port连接gate服务器
    /// </summary>
    /// <param name="_host"></param>
    /// <param name="_port"></param>
    public void ConnectGateServer(string _host, int _port)
    {
        // The state-logging handler is added only when the client is created here, so calling this
        // again with an existing client adds no second handler.
        if (pc == null)
        {
            pc = new PomeloClient();
    
            pc.NetWorkStateChangedEvent += delegate(NetWorkState state)
            {
                Debug.Log(state);
           

        
            };
        }
        // initClient and connect both complete through callbacks. Once connected, the gate is
        // asked for a connector entry keyed by the account id, and OnQuery continues from there.
        pc.initClient(_host, _port, delegate
        {
      
            Debug.Log("初始化！！！！！！！！！");
            pc.connect(null, data =>
            {
                Debug.Log("初始化！！！！！！！！！");
                JsonObject msg = new JsonObject();
                msg["uid"] = AccountManager.Instance.CurAccountInfo.id;
                pc.request("gate.gateHandler.queryEntry", msg, OnQuery);
            });    
        });
    }



    /// <summary>
    /// 链接servange服务器
    /// </summary>
    /// <param name="_host"></param>
    /// <param name="_port"></param>
    public void ConnectConnectorServe(string _host = null, int _port = 0)
    {
        // Reuses the shared client when one exists and, once connected, goes straight to Entry
        // without a gate query.
        if (pc == null)
        {
            pc = new PomeloClient();
        }
        pc.initClient(_host, _port, delegate
        {
    

            pc.connect(null, data =>
            {
                Entry();
            });
        });
    }


    /// <summary>
    /// 连接gate服务器的请求返回
    /// </summary>
    /// <param name="result"></param>
    void OnQuery(JsonObject result)
    {
        Debug.Log("得到gate路由的连接地址" +  result);
        // Only a reply code of 200 continues the chain; any other code leaves the gate client as
        // it is.
        if(Convert.ToInt32(result["code"]) == 200)
        {
        
        
            // The gate connection is closed and a new client replaces pc. Handlers attached to the
            // old client, such as the state logger, do not carry over to the new one.
            pc.disconnect();
            string host = (string)result["host"];
            int port = Convert.ToInt32(result["port"]);

        
            pc = new PomeloClient();
            pc.initClient(host, port, delegate
            {


                pc.connect(null, data =>
                {
                    Entry();
                });
            });

        }

    }


    /// <summary>
    /// 收到消息
    /// </summary>
    /// <param name="_message"></param>
    public void AcceiveMessage(JsonObject _message)
    {
        Debug.Log(_message);
    }



    /// <summary>
    /// Holds the last reply to the enter request; like pc, it is static and shared.
    /// </summary>
    public static JsonObject users = null;
    void Entry()
    {
        //开始请求柚子服务器
        JsonObject user = new JsonObject();
        // The enter request and the later login both use the account id from AccountManager.
        user.Add("uuid", AccountManager.Instance.CurAccountInfo.id);
        // The enter reply triggers LoginAccount. That leads to LoginCallBack, and from there to
        // the check on the TV user.
        if (pc != null)
            pc.request("connector.connectorHandler.enter", user, delegate (JsonObject data)
            {
                users = data;
                Debug.Log(data);
            
                //登录登錄userid/pwd
                LoginAccount(AccountManager.Instance.CurAccountInfo.id , "123");
            });


        //收到消息做何反应
        pc.on("onUserSendMessage", delegate (JsonObject data)
        {
            // The push is parsed again with LitJson, and only a message.type of "unbundling" is
            // acted on. That case marks the TV offline, clears the bound id and disconnects, but
            // pc itself keeps its value.
            Debug.Log(data);
            string str = data.ToString();


            if (JsonMapper.ToObject(str)["message"]["type"] != null)
            {
               
                if (JsonMapper.ToObject(str)["message"]["type"].ToString().Equals("unbundling"))
                {
                    Debug.Log("TV端发来解绑的消息");
                    if (pc != null)
                    {
                        isTVUserOnline = false;
                        AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
                        pc.disconnect();
                    }
                }
            }
        });


        // Records the connector state so that regaining focus runs the bind query again when the
        // last reported state is DISCONNECTED.
        pc.NetWorkStateChangedEvent += delegate (NetWorkState state)
        {
            Debug.Log("当前连接柚子框架状态：" + state);
            netWorkState = state;
        };

    }



    /// <summary>
    /// The field starts as CONNECTED, so a focus change before any connection never starts a
    /// reconnect.
    /// </summary>
    NetWorkState netWorkState = NetWorkState.CONNECTED;
    /// <summary>
    /// 从home回到游戏时重连tv
    /// </summary>
    /// <param name="focus"></param>
    void OnApplicationFocus(bool focus)
    {
        if (focus && netWorkState.Equals(NetWorkState.DISCONNECTED))
        {
            QueryUserBing_TV("connect/getBundTVInfo");
        }
    }


    /// <summary>
    /// 链接后台服务器
    /// </summary>
    /// <param name="_uid"></param>
    void LoginAccount(string _uid, string pwd = "123")
    {

        // All chat requests use the route chat.chatHandler.request and are told apart by the "cmd"
        // field, with their arguments under "data". Login, getUserInfo, joinRoom and sendMessage
        // all follow this shape.
        JsonObject user = new JsonObject();
        user.Add("uid", _uid);
        user.Add("pwd", pwd);

        JsonObject request = new JsonObject();
        request.Add("data", user);
        request.Add("cmd", "login");

        pc.request("chat.chatHandler.request", request, LoginCallBack);
    }




    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="_result"></param>
    public void LoginCallBack(JsonObject _result)
    {
        // The chain moves on to checkUserIsJoinRoom with the TV id whatever the login reply
        // contains.
        Debug.Log(_result);
        //加入房间
        checkUserIsJoinRoom(TVUserId);

    }



    /// <summary>
    /// 加入房间
    /// </summary>
    /// <param name="_result"></param>
    public void JoinRoomCallBack(JsonObject _result)
    {
        // After a join, a QR-scan entry with bind type "binding" sends the bind content to the TV.
        // IsJoinRoom's online branch holds the same send, and clearing isQRScenenEntery lets only
        // one of the two paths send it.
        Debug.Log(_result);


        //扫描二维码重新绑定
        if (bingType.Equals("binding"))
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.isQRScenenEntery)
            {
                MainScnenDataManager._instace.mainScnenUIManager.isQRScenenEntery = false;//避免网络断开情况下重新给TV发消息
                SendMessageToServer(GetJsonObjectBindContent(), TVUserId, bingType);
            }
           
        }

    }

  



    /// <summary>
    /// 检查自己是否加入房间
    /// </summary>
    public void checkUserIsJoinRoom(string _uid)
    {
        // This sends getUserInfo for the given uid, and IsJoinRoom then reads that user's isOnline
        // value.
        JsonObject request = new JsonObject();
        request.Add("cmd", "getUserInfo");

        JsonObject user = new JsonObject();
        user.Add("uid", _uid);
        request.Add("data", user);

        pc.request("chat.chatHandler.request", request, IsJoinRoom);


    }



    /// <summary>
    /// 查询当前人状态
    /// </summary>
    /// <param name="_result"></param>
    public void IsJoinRoom(JsonObject _result)
    {
        Debug.Log(_result);


        string replyText = _result.ToString();

        // isOnline is compared as text. LitJson turns a JSON boolean false into the string
        // "False".
        string isJoin = JsonMapper.ToObject(replyText)["isOnline"].ToString();
        Debug.Log(isJoin);

        if (isJoin.Equals("False"))
        {
            Debug.Log("创建房间");
            // In this branch loginSuccess is not set, so ConnectPomeloServerSuccess does nothing
            // for this connect. GetUserInfo is sent again only during an AutoConnect, and
            // isAutoConnect is cleared at the same time.
            JoinRoom(userRoomID);

            if (isAutoConnect)
            {
                isAutoConnect = false;
                GetUserInfo(TVUserId);
            }
            
         
        }
        else
        {
            Debug.Log("已经加入房间");
            Debug.Log(bingType);
            //扫描二维码重新绑定
            if (bingType.Equals("binding"))
            {
                if (MainScnenDataManager._instace.mainScnenUIManager.isQRScenenEntery)
                {
                    MainScnenDataManager._instace.mainScnenUIManager.isQRScenenEntery = false;//避免网络断开情况下重新给TV发消息
                    SendMessageToServer(GetJsonObjectBindContent(), TVUserId, bingType);
                }
               
            }


            // Setting loginSuccess lets Update close the loading panel on the next frame.
            // GetUserInfo then reads the online state again to set the remaining flags.
            loginSuccess = true;
            GetUserInfo(TVUserId);
        }
        
    }





    

    /// <summary>
    /// 获取用户信息
    /// </summary>
    public void GetUserInfo(string _userID, UnityAction<JsonObject> callBack = null)
    {
        JsonObject request = new JsonObject();

        JsonObject userInfo = new JsonObject();
        userInfo.Add("uid", _userID);

        request.Add("data", userInfo);
        request.Add("cmd", "getUserInfo");

        // The reply always goes to GetUserInfoCallBack. When no client exists, the request is
        // dropped with only a log line.
        if (pc == null)
        {
            Debug.Log("pc为空 不能发消息！！！！！！！！！！");
            return;
        }
        pc.request("chat.chatHandler.request", request, GetUserInfoCallBack);
    }


    /// <summary>
    /// 查找用户是否在线
    /// </summary>
    public void GetUserInfoCallBack(JsonObject _result)
    {
        Debug.Log(_result);

        string replyText = _result.ToString();
        string isOnline = JsonMapper.ToObject(replyText)["isOnline"].ToString();
        Debug.Log(isOnline);

        //不在线
        if (isOnline.Equals("False"))
        {
            // When the TV user is offline, the UI manager's action strings show the connect tip
            // and close the loading indicator.
            Debug.Log("对方不在线");
            isTVUserOnline = false;

            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("OpenConnectTip#");
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CloseLoading#");

        }
        else
        {
            // When the TV user is online, this turns on the one-time welcome prompt, the close of
            // the reconnect panel and voice queries.
            canHCEnterySound = true;
            Debug.Log("对方在线");

            autoConnectSuccess = true;
        
            CanBornSuccessTip = true;
            isTVUserOnline = true;
            receiveSpeech = true;
        }
    }


    /// <summary>
    /// A click has three outcomes. With no bound TV, it opens the no-bind prompt. With an online
    /// TV, it marks the TV offline locally without closing the Pomelo connection, shows the
    /// disconnect tip and turns off voice queries. With an offline bound TV, it opens the HaveBing
    /// connect prompt.
    /// </summary>
    public void TVButtonClick()
    {
        //判断是否绑定TV还有游客状态是没有绑定状态
        if (AccountManager.Instance.CurAccountInfo.bundindTV.Equals(string.Empty))
        {
            MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);
            BornInterfaca("TVConnectingTip_NoBing");
            return;
        }

        //在线状态
        if (isTVUserOnline == true)
        {
            Debug.Log("断开TV连接！！！！！！！！！！！！");
            isTVUserOnline = false;




            TVImage.sprite = TVSprites[0];

            StartCoroutine(DelayCloseDisconnect());

            receiveSpeech = false;
        }
        else
        {
            Debug.Log("出现连接TV的提示 ,打开手机端绑定的那个TV");
            MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);
            BornInterfaca("TVConnectTip_HaveBing");

        }
    
   


    }


    /// <summary>
    /// 断开连接提示的消失
    /// </summary>
    /// <returns></returns>
    public IEnumerator DelayCloseDisconnect()
    {
        disconnectTip.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        disconnectTip.SetActive(false);
    }



    public void JoinRoom(string _roomId = null)
    {

        // The room id is the userRoomID read from PlayerPrefs; "source" is a fixed label.
        JsonObject msg = new JsonObject();
        msg.Add("rid", _roomId);
        msg.Add("source", "直接查找");

        JsonObject request = new JsonObject();
        request.Add("data", msg);
        request.Add("cmd", "joinRoom");

        pc.request("chat.chatHandler.request", request, JoinRoomCallBack);

    }




    /// <summary>
    /// 向服务器发送消息
    /// </summary>
    /// <param name="_message"></param>
    /// <param name="_uid"></param>
    public void SendMessageToServer(JsonObject _message, string _uid, string _type)
    {

        // The message is addressed to "@" followed by the uid, so uid "abc" becomes the target
        // "@abc". With no client, the request is dropped without any log.
        JsonObject request = new JsonObject();
        request.Add("cmd", "sendMessage");

        JsonObject tempMessage = new JsonObject();
        tempMessage.Add("content", _message);
        tempMessage.Add("type", _type);

        JsonObject userInfo = new JsonObject();
        userInfo.Add("target", "@" + _uid);

        userInfo.Add("message", tempMessage);

        request.Add("data", userInfo);


        Debug.Log( request.ToString());

        if (pc != null)
        {
            pc.request("chat.chatHandler.request", request, sendMessageCallBack);
        }

    }




    /// <summary>
    /// 得到绑定TV时发送的关于自己的信息
    /// </summary>
    /// <returns></returns>
    public JsonObject GetJsonObjectBindContent()
    {
        JsonObject content = new JsonObject();
     

        //内容为空最好不传
        content.Add("openId", AccountManager.Instance.CurAccountInfo.id);
        content.Add("nickName", AccountManager.Instance.CurAccountInfo.userInfo.nickname);


        // gender is "1" only when the profile's sex text equals this literal, and "0" for any
        // other value.
        if (AccountManager.Instance.CurAccountInfo.userInfo.sex.Equals("小王子"))
        {
            content.Add("gender", "1");
        }
        else
        {
            content.Add("gender", "0");
        }


        // The age is the difference between calendar years only, with a minimum of 1. A birthday
        // late in one year checked early in the next year gives 1, and so do a birthday in the
        // current year (0) or a future one. Text that cannot be parsed makes Convert.ToDateTime
        // throw.
        DateTime birthday = Convert.ToDateTime(AccountManager.Instance.CurAccountInfo.userInfo.birthday);
        DateTime now = System.DateTime.Now;
        int year = now.Year - birthday.Year;
        if(year <=1)
        {
            content.Add("year", "1");
        }
        else
        {
            content.Add("year", year.ToString());
        }

     
        content.Add("headImage", AccountManager.Instance.CurAccountInfo.userInfo.iconSrc);
        return content;

    }



    /// <summary>
    /// 发送消息成功回调
    /// </summary>
    /// <param name="_result"></param>
    public void sendMessageCallBack(JsonObject _result)
    {
        sendSuccess = true;
        Debug.Log(_result);
    }




    /// <summary>
    /// 查询TV内容
    /// </summary>
    public void QueryTV(string _url,string _TVName = "西游记")
    {

        // ActionFun sends GetUserInfo just before calling this method, but that reply arrives
        // later. So this check uses the online state from before the query.
        if(!isTVUserOnline)
        {
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("tvid", TVUserId);
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);


        form.AddField("name",  _TVName);

        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, form);

    }



    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="www"></param>
    void CallBackFun(WWW www)
    {
        Debug.Log(www.text);




        // A null "data" value means no series matched, and a spoken notice is played. Otherwise
        // the code, name and episode count are all read from "data".
        if(JsonMapper.ToObject(www.text)["data"] == null)
        {
             Debug.Log("没有该电视剧！！！！！！！");
             MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech_Inner("没有找到这个内容,请换一个试试吧");
             return;
        }

        string code = JsonMapper.ToObject(www.text)["data"]["code"].ToString();



        TVName =JsonMapper.ToObject(www.text)["data"]["name"].ToString();
        string tvFenNumber = JsonMapper.ToObject(www.text)["data"]["episodes"].ToString();


        //集数不对
        if(int.Parse(tvFenNumber) < int.Parse(MainScnenDataManager._instace.mainScnenUIManager.tvSets))
        {
            // If the series has fewer episodes than the requested tvSets, the episode is reset to
            // "0". For example, 20 episodes with tvSets "25" becomes "0". Both values go through
            // int.Parse.
            MainScnenDataManager._instace.mainScnenUIManager.tvSets = "0";
        }

        // The online state is checked a second time because the getUserInfo sent alongside the
        // query may have answered by now.
        if (!isTVUserOnline)
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech_Inner("目前电视端不在线，请打开果果乐园电视端");
            return;
        }



        // tvSets "0" means no specific episode, so the spoken text leaves out the episode part.
        if(MainScnenDataManager._instace.mainScnenUIManager.tvSets.Equals("0"))
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech_Inner("请欣赏影片："+ TVName);
        }
        else
        {
            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech_Inner("请欣赏影片：" + TVName+"第" + MainScnenDataManager._instace.mainScnenUIManager.tvSets +"集");
        }
        
        //发送TV消息



        SendMessageToServer(GetJsonObjectSendTV(code), TVUserId, "playSeries");
     

     
    }



    /// <summary>
    /// 发送播放影片
    /// </summary>
    /// <returns></returns>
    public JsonObject GetJsonObjectSendTV(string _code)
    {
        JsonObject content = new JsonObject();

        //内容为空最好不传
        content.Add("seriesCode", _code);
        // idx sends tvSets as text, after CallBackFun may already have reset it to "0".
        content.Add("idx", MainScnenDataManager._instace.mainScnenUIManager.tvSets);


        return content;



    }






    /// <summary>
    /// Action触发的内容
    /// </summary>
    /// <param name="_type"></param>
    public void ActionFun(string _type)
    {

        // Commands are "name#arg" strings. Only the part before the first '#' selects a case, and
        // cases that read subStringArray[1] need an argument. For example, "TVScnenName#xyz"
        // queries the series "xyz".
        string[] subStringArray = _type.Split(new char[]{'#'});
        switch (subStringArray[0])
        {

            //播放语音
            case "TVScnenName":
                {

                    // A query needs both the 4-second send lock and receiveSpeech to be open. The
                    // lock closes here, and CanSendMessagePomelo reopens it.
                    if (canSendMessageToServer && receiveSpeech)
                    {
                        canSendMessageToServer = false;
                        canSendMessageToServerTime = Time.time;
                        GetUserInfo(TVUserId);

                        TVName = subStringArray[1];
                        QueryTV("connect/getSeriesByName", subStringArray[1]);
                    }
                    
                   


                }
                break;


            //弹出绑定TV连接言界面
            case "CreatSecondInterface":
                {
                    BornInterfaca(subStringArray[1]);
                }
                break;

 
            //摧毁绑定TV界面
            case "DestroySecondInterface":
                {
                    DestroyInterface();
                }
                break;


                //自动重新链接TV
            case "AutoConnect":
                {
                    // AutoConnect drops the shared client and starts again from the bind query
                    // with isAutoConnect set, so CheckIsBindTVAcctount reconnects without showing
                    // a loading panel.
                    if (pc != null)
                    {
                        pc.disconnect();
                        pc = null;
                        loginSuccess = false;
                    }
                    isAutoConnect = true;
                    QueryUserBing_TV("connect/getBundTVInfo");
                }
                break;


                //电视解绑发送消息
            case "unbundling":
                {
                    // Tells the TV to unbind, then stops voice queries and marks the TV offline
                    // locally. bundindTV is left as it is; UnbundlingParameterReset is what clears
                    // it.
                    Debug.Log("在线发给TV解绑消息");
                    SendMessageToServer(UnbindingTV(), TVUserId, "unbinding");
                    receiveSpeech = false;
     
                    isTVUserOnline = false;
                }
                break;


            //成功连接后播放一次合成
            case "BornConnectSuccessTip":
                {
                }
                break;


            //检查是否有绑定TV账号
            case "CheckIsBindTVAcctount":
                {
                    CheckIsBindTVAcctount();
                }
                break;


            //移动图片
            case "MoveGuidePicture":
                {
                    // Stores the direction for MoveSpeechGuidePicture, which Update calls every
                    // frame.
                    if(!canMovepictureClip)
                    {
                        canMovepictureClip = true;
                    }
           
                    sliderdirction = subStringArray[1];
                }
                break;


            //返回到主场景
            case "BackMainScene":
                {
                   
                    BackMainScene();
                }
                break;



            default:
                break;
        }


    }


    /// <summary>
    /// 重置绑定的TV参数
    /// </summary>
    public void UnbundlingParameterReset()
    {
        AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
    }



    /// <summary>
    /// 向TV发送解绑消息
    /// </summary>
    /// <returns></returns>
    public JsonObject UnbindingTV()
    {
        JsonObject content = new JsonObject();


        //内容为空最好不传
        content.Add("openId", AccountManager.Instance.CurAccountInfo.id);//宝宝账号
        content.Add("userId", TVUserId);//TV账号


        return content;
    }



    /// <summary>
    /// 创建界面
    /// </summary>
    /// <param name="_pathName"></param>
    public void BornInterfaca(string _pathName)
    {
        Debug.Log(_pathName);

        DestroyInterface();
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);

        // When no TV is bound, the RecentlyLook and Collectionfolder panels are replaced by
        // TVConnectingTip_templeVistor.
        if (_pathName.Equals("RecentlyLook") || _pathName.Equals("Collectionfolder"))
        {
            if (AccountManager.Instance.CurAccountInfo.bundindTV.Equals(string.Empty))
            {
                 _pathName = "TVConnectingTip_templeVistor";
            }
   
        }



        // Prefabs load from Resources under UI/main_interfaces and are parented to interfacePos.
        interfaceSecond = Instantiate(Resources.Load("UI/main_interfaces/" + _pathName, typeof(GameObject)) as GameObject, interfacePos);
    }


    /// <summary>
    /// 摧毁页面
    /// </summary>
    public void DestroyInterface()
    {
        // Does nothing when no panel is open; otherwise it destroys the panel and unloads unused
        // assets.
        if (interfaceSecond != null == true)
        {
            Destroy(interfaceSecond);
            interfaceSecond = null;
            Resources.UnloadUnusedAssets();
        }
    }




    void OnDisable()
    {
        StopCoroutine("PlayNextGuideSound");
        if (Application.isMobilePlatform)
        {
            MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen(false);
        }

        // Disabling also disconnects the shared client and sets it to null. After OnEnable nothing
        // is connected until one of the connect paths runs again.
        if (pc != null)
        {
            pc.disconnect();
            pc = null;
        }
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("XiongGuoShadowView#");
    }




    private void OnEnable()
    {
        //IOS需要更新状态码
        canSendMessageToServer = true;
        // Opens the send lock so a voice query is accepted right away. Setting the timestamp to
        // now also delays the S-key query by 4 seconds.
        canSendMessageToServerTime = Time.time;


        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();

        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#3");

        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("XiongGuoShadowHide#");


    }


    /// <summary>
    /// 查询是否绑定TV
    /// </summary>
    /// <returns></returns>
    public void QueryUserBing_TV(string _url)
    {
        WWWForm form = new WWWForm();
        // Posts the account id, and QueryBingCallBackFun handles the reply.
        form.AddField("userId",AccountManager.Instance.CurAccountInfo.id);//宝宝账号

        MainScnenDataManager._instace.loadResources.LoadResouse(_url, QueryBingCallBackFun, form);

    }

    /// <summary>
    /// A 'bind' of "2" means not bound, "1" means a visitor with a tv id, and "0" means bound; any
    /// other value changes nothing. In the bound case the TV id goes to PlayerPrefs and bundindTV
    /// but not to TVUserId, which keeps the value read in Start. Every branch ends by calling
    /// CheckIsBindTVAcctount.
    /// </summary>
    public void QueryBingCallBackFun(WWW www)
    {
        Debug.Log(www.text);

        //没有绑定TV账号
        if ("2" == JsonMapper.ToObject(www.text)["bind"].ToString())
        {
            Debug.Log("此账号没有绑定TV");
            AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
        }
        //游客状态即临客
        else if ("1" == JsonMapper.ToObject(www.text)["bind"].ToString())
        {

            Debug.Log("游客状态即临客");
            AccountManager.Instance.CurAccountInfo.bundindTV = string.Empty;
            TVUserId = JsonMapper.ToObject(www.text)["tvid"].ToString();
            PlayerPrefs.SetString("userid",TVUserId);

        }

        //绑定了TV账号
        else if ("0" == JsonMapper.ToObject(www.text)["bind"].ToString())
        {
            Debug.Log("此账号绑定了TV");


            string tvId = JsonMapper.ToObject(www.text)["tvid"].ToString();

            string channel = JsonMapper.ToObject(www.text)["channel"].ToString();

            PlayerPrefs.SetString("userid", tvId);
            AccountManager.Instance.CurAccountInfo.bundindTV = tvId;
            PlayerPrefs.SetString("channel",channel);
            

        }

        CheckIsBindTVAcctount();

    }






    //==========语音帮助界面
    //打开语音指南界面
    public void OpenSpeechGuideFace()
    {
        // While the guide plays its own audio, voice queries and the background speech service are
        // turned off. SpeechBingRightaway turns receiveSpeech back on.
        receiveSpeech = false;
        MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide = true;

        CloseHCSound();

        speechGuideFace.SetActive(true);

            HideGuideSecond();
            PlayGuideFaceSound(0);


       
    }



    /// <summary>
    /// 播放语音指南声音
    /// </summary>
    /// <param name="soundIndex"></param>
    public void PlayGuideFaceSound(int soundIndex)
    {
        // Guide audio plays through soundItem's closeButtonAudioSource. StopAllCoroutines cancels
        // any pending auto-advance, but also every other coroutine on this component, such as a
        // waiting ConnectTV or the disconnect tip.
        MainScnenDataManager._instace.soundItem.closeButtonAudioSource.clip = speechGuideAudioClips[soundIndex];
        if(MainScnenDataManager._instace.soundItem.closeButtonAudioSource.isPlaying == true)
        {
            MainScnenDataManager._instace.soundItem.closeButtonAudioSource.Stop();
        }

        MainScnenDataManager._instace.soundItem.closeButtonAudioSource.Play();

        StopAllCoroutines();

        // An auto-advance is scheduled only when the second guide page is active, and it fires
        // once the clip has finished.
        if (guideSecond.activeSelf == true)
        {
            StartCoroutine(PlayNextGuideSound(MainScnenDataManager._instace.soundItem.closeButtonAudioSource.clip.length));
        }
        
    }


    /// <summary>
    /// 延时播放下一个语音介绍人物滑动
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayNextGuideSound(float _time)
    {
        yield return new WaitForSeconds(_time);
        // The next page is reached by sending "MoveGuidePicture#Left" through CallActionEventFun,
        // not by calling MoveSpeechGuidePicture directly.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("MoveGuidePicture#Left");
    }





    //关闭语音指南面板
    public void CloseSpeechGuideFace()
    {

        MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide = false;
        // StopAllCoroutines here stops every coroutine on this component, just as in
        // PlayGuideFaceSound.
        StopAllCoroutines();
        speechGuideFace.SetActive(false);
        MainScnenDataManager._instace.soundItem.closeButtonAudioSource.Stop();
    }




    //移动语音指南界面
    public void MoveSpeechGuidePicture(string _dirction)
    {

        // Page n sits at x = -56 * n, for n from 0 to 3. The picture moves 3 units per frame
        // toward the next page and snaps to it once it passes. For example, moving left from page
        // 1 targets x = -112: x drops by 3 each frame until it is below -112, then snaps there.
        // moveIndex becomes 2, dot 2 lights up and clip 3 plays. That means speechGuideAudioClips
        // needs at least five entries.
        if (canMovepictureClip == false)
            return;


        // Moving right decreases moveIndex, and page 0 is the first page.
        if (_dirction.Equals("Right"))
        {
            if(moveIndex.Equals(0))
            {
                return;
            }


            if (pictureClip.transform.position.x > -56 * (moveIndex - 1))
            {

                pictureClip.transform.position = new Vector3( -56 * (moveIndex - 1), pictureClip.transform.position.y,
                    pictureClip.transform.position.z);
                moveIndex--;
                ViewYellowDot(moveIndex);

                canMovepictureClip = false;

                PlayGuideFaceSound(moveIndex + 1);
            }
            else
            {
                pictureClip.transform.Translate(3, 0, 0);
            }


        }
        else//向左移动
        {
            // Page 3 is the last page, so moving left stops there.
            if (moveIndex.Equals(3))
            {
                return;
            }

            if (pictureClip.transform.position.x < -56 * (moveIndex + 1))
            {
                canMovepictureClip = false;
                pictureClip.transform.position = new Vector3(-56 * (moveIndex + 1), pictureClip.transform.position.y,
                    pictureClip.transform.position.z);
                moveIndex++;
                ViewYellowDot(moveIndex);

                PlayGuideFaceSound(moveIndex + 1);
            }
            else
            {
                pictureClip.transform.Translate(-3, 0, 0);
            }
        }
    }

    /// <summary>
    /// With a valid index, exactly one dot is left active. Pages 0 to 3 need at least four dots.
    /// </summary>
    public void ViewYellowDot(int _yellowDotIndex)
    {
        for(int i = 0;i<yellowdots.Length;i++)
        {
            yellowdots[i].SetActive(false);
        }

        yellowdots[_yellowDotIndex].SetActive(true);
    }




    /// <summary>
    /// 查看语音界面第二个界面
    /// </summary>
    public void ViewGuideSecond()
    {
        // Resets to page 0 and plays clip 1, the same clip a move back to page 0 plays, so page n
        // pairs with clip n + 1 on both paths. guideSecond is activated before PlayGuideFaceSound
        // runs, which is what lets it schedule the auto-advance.
        canMovepictureClip = false;

        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(false);
        StopAllCoroutines();
        moveIndex = 0;
        ViewYellowDot(0);
        guideSecond.SetActive(true);

        PlayGuideFaceSound(1);

        guideFirst.SetActive(false);
    }




    /// <summary>
    /// 隐藏语音指南界面的第二个界面
    /// </summary>
    public void HideGuideSecond()
    {
        // Because guideSecond is turned off here, the PlayGuideFaceSound(0) call that follows in
        // OpenSpeechGuideFace schedules no auto-advance.
        guideFirst.SetActive(true);
        guideSecond.SetActive(false);
        canMovepictureClip = false;
    }




    /// <summary>
    /// 第一语音界面的开始连接按钮按下
    /// </summary>
    public void BeginButton_GuideDown()
    {
        Debug.Log("开始连接按下");
        // While the begin button is held down, the next button is disabled so the two cannot be
        // pressed together. BeginButton_GuideUp enables it again.
        nextConnectButton_Guide.enabled = false;
    }

    /// <summary>
    /// 第一语音界面的开始连接按钮抬起
    /// </summary>
    public void BeginButton_GuideUp()
    {
        Debug.Log("开始连接抬起");
        nextConnectButton_Guide.enabled = true;
    }


    /// <summary>
    ///  //第二语音界面的下一步
    /// </summary>
    public void NextButton_GuideDown()
    {
       
        // The begin button is disabled while the next button is held down, and NextButton_GuideUp
        // enables it again.
        beginConnectButton_Guide.enabled = false;
    }


    public void NextButton_GuideUp()
    {
        beginConnectButton_Guide.enabled = true;
    }



}
