/*
 * Runs as a MonoBehaviour that survives scene loads and also serves as a registry of lazily
 * created services keyed by type. Each frame, Update adds to the run-time counter, sends the app
 * to the rest scene when the limit in minutes passes, and invokes InvokeFunc, whose listeners are
 * the parent-lock countdown and the life timer. A check every five seconds shows a no-network tip
 * or reports that the network is back. A coroutine started by CheckLoginStatus polls the login
 * state every ten seconds. LogoutEvent resets the UI, account services and timers in one pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class AppManager : MonoBehaviour
{
    public string appId;
    public string appSecret;
    public string AccountInfo;
    public GameObject notNetTip;

    public float parentLockTime = -300f;

    /// <summary>
    /// Seconds that a verification stays valid; the IsVerified setter loads it into
    /// parentLockTimer.
    /// </summary>
    public float validTime;
    private bool isVerified;
    private float parentLockTimer;

    private float lifeTime;

    /// <summary>
    /// Seconds counted up by Update, while SetAppRunTime is in minutes.
    /// </summary>
    public float AppRunTime = 0;
    public float SetAppRunTime = 60f;
    public bool bornRestInterface;
    public string phoneNum;
    private bool hasAppUpdate;

    public bool updateTipOnce;
    /// <summary>
    /// Invoked once per frame from Update. Its listeners count down with Time.deltaTime.
    /// </summary>
    [HideInInspector]
    public UnityEvent InvokeFunc;

    private static AppManager instance;
    /// <summary>
    /// One instance per type, created on first request and handed out until it is removed or
    /// OnDestroy clears the registry.
    /// </summary>
    private static Dictionary<System.Type, ResourcesRecovery> singletonInstance = new Dictionary<System.Type, ResourcesRecovery>();
    private string appUrl = string.Empty;

    public bool canLoopCheckUserLoginState = true;

    private Coroutine checkLoginCoroutine;

    public bool IsVerified
    {
        get { return isVerified;}
        set
        {
            // Only true is accepted; assigning false does nothing. Verification ends only when
            // CheckParentLock's countdown runs out or through Init.
            if (value)
            {
                isVerified = value;
                this.parentLockTimer = this.validTime;
                InvokeFunc.RemoveListener(CheckParentLock);
                // Removing before adding keeps a single listener. Setting true twice restarts the
                // countdown at validTime rather than counting down twice per frame.
                InvokeFunc.AddListener(CheckParentLock);
            }
        }
    }

    public bool HasAppUpdate
    {
        get
        {
            return this.hasAppUpdate;
        }
        set
        {
            this.hasAppUpdate = value;
        }
    }

    public string AppUrl
    {
        get { return this.appUrl; }
        set { this.appUrl = value; }
    }

    public static AppManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
        // The main scene's data manager must already exist here, because its UI manager's event is
        // subscribed without a null check.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        // Loads the local record before any other code reads AppLocalInfoManager's properties.
        AppLocalInfoManager.Instance.GetAppLocalInfo();
       
    }




    void Start()
    {
        // Reads the saved limit in minutes and falls back to 60, which is 3600 seconds of running.
        SetAppRunTime = PlayerPrefs.GetInt("setTime", 60);
        DontDestroyOnLoad(this.gameObject);
        // NetCheck first runs 5 seconds after Start and then every 5 seconds.
        this.InvokeRepeating("NetCheck", 5f, 5f);
    }

    public int GetCanvasCount()
    {
        // GetComponentsInChildren counts this object and its active children only.
        return this.gameObject.GetComponentsInChildren<Canvas>().Length;
    }

    public void NetCheck()
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("显示没有网络的UI");
            ActionFun("NoNetTip#");
        }
        else
        {
            if (null != MainScnenDataManager._instace)
                MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HaveNet#");
        }
    }

    public void ActionFun(string _type)
    {
        // Only the text before the first '#' chooses the command, and commands other than NoNetTip
        // are ignored here.
        string[] strs = _type.Split('#');
        switch (strs[0])
        {
            case "NoNetTip":
                if (!notNetTip.activeSelf)
                {
                    notNetTip.SetActive(true);
                }
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

        AppRunTime += Time.deltaTime;

        // With the default 60 this fires once AppRunTime passes 3600 seconds, and the counter
        // restarts at 0.
        if (AppRunTime > (this.SetAppRunTime * 60))
        {
            AppRunTime = 0;
            System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Stores the current Unix time in seconds plus 180 as the point at which the rest
            // period ends.
            long newTime = System.Convert.ToInt64(ts.TotalSeconds) +180;//3min
            PlayerPrefs.SetString("RestTime",newTime.ToString());
         
            UIManager.Instance.CloseAllUI();
            MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
            SceneManager.LoadSceneAsync("RestScene");
        }

        // Runs the InvokeFunc listeners after the rest check in every frame.
        this.Execute();
    }

    /// <summary>
    /// 开始计时器
    /// </summary>
    public void StartLifeTimer(float _lifeTime)
    {
        // A new call replaces any remaining time. The single listener opens the rest panel once
        // the time reaches zero.
        this.lifeTime = _lifeTime;
        InvokeFunc.RemoveListener(RepeatTimerForLifeTime);
        InvokeFunc.AddListener(RepeatTimerForLifeTime);
    }

    public void CheckLoginStatus()
    {
        Instance.canLoopCheckUserLoginState = true;

        // Stopping the previous coroutine keeps a single polling loop running.
        if (checkLoginCoroutine != null)
            StopCoroutine(checkLoginCoroutine);
        checkLoginCoroutine = StartCoroutine(RepeatCheckLoginStatus());
    }

    /// <summary>
    /// 显示登录按钮
    /// </summary>
    /// <returns></returns>
    public bool Login()
    {
        // Returns true and closes all UI when logged in; otherwise shows the login face, hides the
        // TV button and returns false.
        if (MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess)
        {
             UIManager.Instance.CloseAllUI();
            return true;
        }
        else
        {
            MainScnenDataManager._instace.mainScnenUIManager.loginFace.SetActive(true);
            MainScnenDataManager._instace.mainScnenUIManager.tvButton.SetActive(false);
            return false;
        }
    }

    public void LogoutEvent()
    {
        if (checkLoginCoroutine != null)
        {
            StopCoroutine(checkLoginCoroutine);
            checkLoginCoroutine = null;
        }

        UIManager.Instance.CloseAllUI();
        UIManager.Instance.OpenUIOnTop("UI/MainPanel");
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HideHeadAndHelpButton#");
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("LogoutAccount#");

        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("ChangeClothesFirst#");
        MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess = false;
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.loginFace.SetActive(true);
        MainScnenDataManager._instace.mainScnenUIManager.tvButton.SetActive(false);

        // Clears the account data and deletes its cached picture.
        AccountManager.Instance.Init();
        // Dropping these from the registry means the next access to their Instance builds new
        // objects.
        Remove<LoginManager>();
        Remove<WechatManager>();
        // Clears the stored login so the next launch does not reuse it.
        AppLocalInfoManager.Instance.ClearLocalAccountInfo();

        // Ends any verification and stops the life timer.
        this.Init();
    }

    public static T GetInstance<T>() where T : ResourcesRecovery
    {
        if (false == singletonInstance.ContainsKey(typeof(T)))
        {
            // Activator needs a public parameterless constructor on T.
            T instanceT = System.Activator.CreateInstance<T>();
            singletonInstance.Add(typeof(T), instanceT);
        }

        return (T)singletonInstance[typeof(T)];
    }

    public static bool Contains<T>() where T : class
    {
        // Checks the registry without creating an instance, unlike GetInstance.
        return singletonInstance.ContainsKey(typeof(T));
    }

    private void Remove<T>() where T : class
    {
        singletonInstance.Remove(typeof(T));
    }

    private void Init()
    {
        this.isVerified = false;
        this.parentLockTimer = 0f;
        this.InvokeFunc.RemoveListener(CheckParentLock);
        this.lifeTime = 0f;
        this.InvokeFunc.RemoveListener(RepeatTimerForLifeTime);
    }

    private void Execute()
    {
        this.InvokeFunc.Invoke();
    }

    private void CheckParentLock()
    {
        // Counts down once per frame through InvokeFunc; at zero the verification lapses and the
        // listener removes itself.
        this.parentLockTimer -= Time.deltaTime;
        if (this.parentLockTimer <= 0f)
        {
            this.isVerified = false;
            this.InvokeFunc.RemoveListener(CheckParentLock);
        }
    }

    public void BornRestInterface()
    {
        UIManager.Instance.OpenUIOnTop("UI/RestPanelone");

    }

    private void RepeatTimerForLifeTime()
    {
        // Counts down once per frame through InvokeFunc.
        this.lifeTime -= Time.deltaTime;
        if (this.lifeTime <= 0f)
        {
            UIManager.Instance.OpenUIOnTop("UI/RestPanelone");
            this.InvokeFunc.RemoveListener(RepeatTimerForLifeTime);
            // Speech is stopped only when the active scene is MainScene.
            if (SceneManager.GetActiveScene().name.Equals("MainScene"))
            {
                MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
            }
        }
    }

    private IEnumerator RepeatCheckLoginStatus()
    {
        while (true)
        {
            // The wait comes before each check, so the first check runs ten seconds after the
            // start.
            yield return new WaitForSeconds(10);
            {
                // Clearing this flag pauses checks without stopping the coroutine.
                if (canLoopCheckUserLoginState)
                    LoginManager.Instance.CheckLoginStatus();
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Logs the account out with no callback, only when quitting from MainScene.
        if (ScenesManager.Instance.CurrSceneName == "MainScene")
            LoginManager.Instance.LogoutAccount(null);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();

        // Gives every registered service its DestroyResource call before the registry is emptied.
        foreach (ResourcesRecovery item in singletonInstance.Values)
        {
           item.DestroyResource();
        }

        singletonInstance.Clear();
        // After this the registry is null, so no service can be fetched through GetInstance.
        singletonInstance = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
