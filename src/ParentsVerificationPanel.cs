/*
 * Runs a digit check before the settings panel opens. Each time the panel is enabled, SetQuestion
 * draws one random digit from 0 to 9 for each question slot. It stores the digit in
 * currQuestionList and shows the arrayStr entry at that index. OnClickAnswer then checks taps in
 * slot order: a right tap tints that slot with rightColor, and a wrong tap draws a fresh set.
 * Three right taps close this panel and open UI/SettingPanel after half a second. The close button
 * instead restores the main scene's speech and interface state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParentsVerificationPanel : UIBasePanel
{
    public Button closeBtn;
    public Color initColor;
    public Color rightColor;
    public Text[] questions;
    public Image[] questionImages;

    string[] arrayStr = new string[]{ "零","壹","贰","叁","肆","伍","陆","柒","捌","玖"};

    List<int> currQuestionList = new List<int>();

    int currAnswerIndex = -1;

    void Start()
    {
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    void OnEnable()
    {
        SetQuestion();
    }

    void OnDisable()
    {
        ClearQuestion();
    }

    void SetQuestion()
    {
        for (int i = 0; i < questions.Length; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so each value is a valid
            // arrayStr index from 0 to 9.
            currQuestionList.Add(Random.Range(0,arrayStr.Length));
            questionImages[i].color = initColor;
            questions[i].text = arrayStr[currQuestionList[i]];
        }
    }

    void ClearQuestion()
    {
        currAnswerIndex = -1;
        currQuestionList.Clear();
    }

    void OnClickCloseBtn()
    {
        if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg)
        {
            MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        }
        UIManager.Instance.CloseTopUI();
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;
        MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.XiongGuo_Interface;
    }

    public void OnClickAnswer(int value)
    {
        // The index is advanced before the check, so starting from -1 the first tap is compared
        // with slot 0.
        currAnswerIndex++;
        if (currQuestionList[currAnswerIndex] == value)
        {
            questionImages[currAnswerIndex].color = rightColor;
            // Passing is tied to slot index 2, the third right answer.
            if (currAnswerIndex == 2)
            {
                StartCoroutine(DelayPass());
            }
        }
        else
        {
            // The list must be emptied first because SetQuestion appends and then reads
            // currQuestionList[i] by position.
            ClearQuestion();
            SetQuestion();
        }
    }

    IEnumerator DelayPass()
    {
        yield return new WaitForSeconds(0.5f);
        UIManager.Instance.CloseTopUI();
        UIManager.Instance.OpenUIOnTop("UI/SettingPanel");
    }
}
