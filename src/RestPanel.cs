/*
 * Shows a rest countdown as mm:ss. OpenPanel fires RestNoticeCall, and Update lowers restTimer by
 * the frame time. At zero the panel restarts the app's life timer with the user's useTime times 60
 * and closes the top panel. In MainScene on the XiongGuo or TV interface it also restarts speech.
 * ClosePanel refills the timer from restTime and fires DisRestNoticeCall.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class RestPanel : UIBasePanel
{
    public Text restTimeLabel;
    public float restTime;
    private float restTimer;
    private int second;
    private int minute;

    public UnityEvent RestNoticeCall;
    public UnityEvent DisRestNoticeCall;


    void Start()
    {
        restTimer = restTime;
    }
    

    void Update()
    {
        Timer();
    }

    public override void OpenPanel()
    {
        base.OpenPanel();
        RestNoticeCall.Invoke();
    }

    public override void ClosePanel()
    {
        restTimer = restTime;
        DisRestNoticeCall.Invoke();
        base.ClosePanel();
    }

    void Timer()
    {
        restTimer -= Time.deltaTime;
        if (restTimer <= 0)
        {
            // Clamped so the last label shows 00:00 rather than a negative time.
            restTimer = 0;
            showTime();
            AppManager.Instance.StartLifeTimer(AccountManager.Instance.CurAccountInfo.userInfo.useTime * 60);
            UIManager.Instance.CloseTopUI();
            if (SceneManager.GetActiveScene().name.Equals("MainScene"))
            {
                if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface)
                    || MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.TV_Interface))
                {
                    MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
                }
            }
            
        }
        else
        {
            showTime();
        }
    }

    void showTime()
    {
        // 125.4 seconds truncates to 125, giving minute 2 and second 5, shown as "02:05".
        minute = (int)restTimer / 60;
        second = (int)restTimer % 60;
        restTimeLabel.text = (minute < 10 ? "0"+ minute: minute.ToString()) + ":" + (second < 10 ? "0" + second : second.ToString());
    }
}
