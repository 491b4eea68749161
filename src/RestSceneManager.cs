/*
 * Rest countdown screen. It reads a stored end time, in Unix seconds, from PlayerPrefs, counts the
 * remaining seconds down each frame and shows them as mm:ss. When the count reaches zero it
 * deletes the stored rest keys, resets the app run time and loads the main scene. Regaining focus
 * recomputes the remaining time from the clock, so time spent in the background is counted.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RestSceneManager : MonoBehaviour {

    /// <summary>
    /// 显示剩余时间
    /// </summary>
    public Text restTimeLabel;
    /// <summary>
    /// 剩余时间
    /// </summary>
    public long restTime = 0;
    private float restTimer = 0;
    private int second;
    private int minute;
    /// <summary>
    /// 超时后调用
    /// </summary>
    public UnityEvent RestNoticeCall;
    /// <summary>
    /// 取消休息后调用（登录成功）
    /// </summary>
    public UnityEvent DisRestNoticeCall;
    /// <summary>
    /// Guards the expiry branch, so the key cleanup and the scene load run on only one frame.
    /// </summary>
    private bool restTimeOK = true;

    // Use this for initialization
    void Start () {
        #region 时间
        string restStrTime = PlayerPrefs.GetString("RestTime");
        // Expects "RestTime" to hold a whole number of seconds, because long.Parse throws on
        // anything else.
        long restLongTime = long.Parse(restStrTime);
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);

        // Remaining seconds are the stored end time minus the current time. For example, an end
        // time 125 s ahead gives restTimer 125.
        var restTimeDiff = restLongTime - Convert.ToInt64(ts.TotalSeconds);
        restTimer = restTimeDiff;
        #endregion 
    }
    /// <summary>
    /// 失去焦点后后再检测
    /// </summary>
    /// <param name="focus"></param>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            string restStrTime = PlayerPrefs.GetString("RestTime");
            long restLongTime = long.Parse(restStrTime);
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            var restTimeDiff = restLongTime - Convert.ToInt64(ts.TotalSeconds);
            restTimer = restTimeDiff;
        }
    }

    // Update is called once per frame
    void Update () {
        Timer();
    }
    /// <summary>
    /// 计时器
    /// </summary>
    void Timer()
    {
        restTimer -= Time.deltaTime;
        if (restTimer <= 0 && restTimeOK)
        {
            Debug.Log("活跃超时");

            restTimeOK = false;
            restTimer = 0;
            showTime();
            //已解锁

            if (PlayerPrefs.HasKey("RestTimeDiff"))
            {
                PlayerPrefs.DeleteKey("RestTimeDiff");
            }
            if (PlayerPrefs.HasKey("RestTime"))
            {
                PlayerPrefs.DeleteKey("RestTime");
            }
            if (null!= AppManager.Instance)
            {
                AppManager.Instance.AppRunTime = 0;
            }
            SceneManager.LoadScene("MainScene");

        }
        else
        {
            showTime();
        }

    }
    /// <summary>
    /// 显示时间
    /// </summary>
    void showTime()
    {
        // Integer division and remainder split the seconds: 125 gives minute 2 and second 5, and
        // each part is zero-padded to show 02:05.
        minute = (int)restTimer / 60;
        second = (int)restTimer % 60;

        //中文格式
        restTimeLabel.text = (minute < 10 ? "0" + minute : minute.ToString()) + ":" + (second < 10 ? "0" + second : second.ToString());
    }
    private void OnDestroy()
    {
    }
}
