/*
 * Lets the user pick a birth date on three ScrollSelect wheels inside a dialog that slides in and
 * out. OnEnable parses the current birthday from BabyInfoPanel's label, names the year items
 * around that year and builds one day item per day of that month. The year wheel keeps a fixed
 * number of items and recycles one at each edge, staying between minYear and maxYear. Update
 * rebuilds the day items whenever the picked month or year differs from the stored one. The ensure
 * button rejects future dates and writes the date back to BabyInfoPanel. Cancel, ensure and Escape
 * slide the dialog back and close the top panel.
 */
using MileFen.ReadBirthday;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SetBirthdayPanel : UIBasePanel
{
    public Text yearText;
    public Text MonthText;

    public Text dayText;

    private Vector2 initPos = Vector2.zero;
    private Vector2 endPos = Vector2.zero;
    /// <summary>
    /// The Vector3 converts to a Vector2 of (0, 300); it is the content offset applied after the
    /// year items are relabelled or recycled and after the day items are trimmed or extended.
    /// </summary>
    private readonly Vector2 constantPos = new Vector3(0, 300);

    public RectTransform dialog;

    public Button cancelBtn;
    public Button ensureBtn;


    public ScrollSelect yearScroll;
    public ScrollSelect monthScroll;
    public ScrollSelect dayScroll;


    /// <summary>
    /// Maps each day number from 1 to dayNum to its item, so rebuilds reuse existing items and only
    /// create or destroy the difference.
    /// </summary>
    Dictionary<int, Transform> dayDict = new Dictionary<int, Transform>();

    float speed;

    int year;
    int month;
    int day;
    int dayNum;

    int maxYear;
    int minYear;
    DateTime birthdate;

    GameObject prefab;
    Coroutine displayCoroutine;

    void Awake()
    {
        prefab = Resources.Load("UI/Item") as GameObject;
        yearScroll.onTriggerEventMaxPosition = OnTriggerToYearScrollMaxPosition;
        yearScroll.onTriggerEventMinPosition = OnTriggerToYearScrollMinPosition;
        yearScroll.onChangedValue = OnChangeValueYear;
        monthScroll.onChangedValue = OnChangeValueMonth;
        dayScroll.onChangedValue = OnChangeValueDay;
        cancelBtn.onClick.AddListener(OnClickCancelBtn);
        ensureBtn.onClick.AddListener(OnClickEnsureBtn);
        initPos = dialog.anchoredPosition;
        // Speed is a fixed distance per frame taken from deltaTime at Awake: a 600 unit distance
        // with deltaTime 0.02 gives 600 / 0.2 * 0.02 = 60 units, so each slide takes ten frames
        // whatever the later frame rate.
        speed = Vector2.Distance(initPos, endPos) / 0.2f * Time.deltaTime;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
            OnClickCancelBtn();
        }

        // A new month or year (February of a leap year) can change the number of days.
        if (!monthScroll.IndexVaule.Equals(string.Empty) && month != int.Parse(monthScroll.IndexVaule)
            || !yearScroll.IndexVaule.Equals(string.Empty) && year != int.Parse(yearScroll.IndexVaule))
        {
            // RebuideDay copies the wheel values into year and month, so this condition stays
            // false on later frames until a wheel moves again.
            RebuideDay();
        }
    }

    void Start()
    {
        // Used only by the year edge handlers: the wheel cannot scroll below 18 years ago or above
        // next year.
        maxYear = DateTime.Now.Year + 1;
        minYear = DateTime.Now.Year - 18;
    }

    public override void OpenPanel()
    {
        base.OpenPanel();

        displayCoroutine = StartCoroutine(DisplayDialog());
    }

    void OnEnable()
    {
        // Convert.ToDateTime throws a FormatException if the label text is not a date.
        birthdate = Convert.ToDateTime(UIManager.Instance.GetUIPanel<BabyInfoPanel>("UI/BabyInfoPanel").birthdayLabel.text);
        year = birthdate.Year;
        month = birthdate.Month;
        day = birthdate.Day;
        dayNum = DateTime.DaysInMonth(year, month);
        string indexStr = string.Empty;
        for (int i = 0; i < yearScroll.content.childCount; i++)
        {
            // Child i shows year + i - 2, so with birth year Y the items read Y-2, Y-1, Y and
            // onwards.
            indexStr = (year + i - 2).ToString();
            yearScroll.content.GetChild(i).gameObject.name = indexStr;
            yearScroll.content.GetChild(i).GetComponent<ScrollElement>().SetText(indexStr);
        }
        // A top pivot makes the constantPos offset measure from the top edge of the content.
        yearScroll.content.pivot = new Vector2(0.5f, 1);
        yearScroll.SetContentAnchoredPosition(constantPos);
        StartCoroutine(ReBuildDayScroll(true));
    }


    void RebuideDay()
    {
        // An empty wheel value falls back to the matching part of the birthday read in OnEnable;
        // OnClickEnsureBtn uses the same fallback.
        if (yearScroll.IndexVaule.Equals(string.Empty))
            year = birthdate.Year;
        else
            year = int.Parse(yearScroll.IndexVaule);

        if (monthScroll.IndexVaule.Equals(string.Empty))
            month = birthdate.Month;
        else
            month = int.Parse(monthScroll.IndexVaule);

        if (dayScroll.IndexVaule.Equals(string.Empty))
            day = birthdate.Day;
        else
            day = int.Parse(dayScroll.IndexVaule);

        // For February this gives 29 in a leap year and 28 otherwise, and ReBuildDayScroll adds or
        // removes the difference.
        dayNum = DateTime.DaysInMonth(year, month);
        StartCoroutine(ReBuildDayScroll(true));
    }

    void OnClickCancelBtn()
    {
        StartCoroutine(CloseDialog());
    }

    void OnClickEnsureBtn()
    {
        if (yearScroll.IndexVaule.Equals(string.Empty))
            year = birthdate.Year;
        else
            year = int.Parse(yearScroll.IndexVaule);

        if (monthScroll.IndexVaule.Equals(string.Empty))
            month = birthdate.Month;
        else
            month = int.Parse(monthScroll.IndexVaule);

        if (dayScroll.IndexVaule.Equals(string.Empty))
            day = birthdate.Day;
        else
            day = int.Parse(dayScroll.IndexVaule);
        // A day picked in a longer month becomes the last day of the chosen month.
        day = Math.Min(day, DateTime.DaysInMonth(year, month));

        // Builds a zero-padded yyyy-MM-dd string, e.g. year Y, month 3, day 7 gives "Y-03-07". The
        // parsed date is at midnight, so today's date is never later than DateTime.Now and is
        // accepted.
        DateTime currentSelectDate = Convert.ToDateTime(year + "-" + ((month < 10) ? "0" + month : month.ToString()) + "-" + ((day < 10) ? "0" + day : day.ToString()));
        if (currentSelectDate>DateTime.Now)
        {
            Debug.Log("日期大于当前");
            UIManager.Instance.OpenUIOnTop("UI/MessageDialogPanel");
            UIManager.Instance.GetUIPanel<MessageDialogPanel>("UI/MessageDialogPanel").SetDialog("亲，您选的日期大于当前的日期");
        }
        else
        {
            // BabyInfoPanel gets the same zero-padded string that was checked above.
            UIManager.Instance.GetUIPanel<BabyInfoPanel>("UI/BabyInfoPanel").SetBirthday(year + "-" + ((month < 10) ? "0" + month : month.ToString()) + "-" + ((day < 10) ? "0" + day : day.ToString()));

            Debug.Log(year + "-" + ((month < 10) ? "0" + month : month.ToString()) + "-" + ((day < 10) ? "0" + day : day.ToString()));
            StartCoroutine(CloseDialog());
        }
    }

    /// <summary>
    /// Prepends the year before the first item and drops the last one, keeping the item count
    /// fixed: items Y-2 to Y+2 become Y-3 to Y+1, unless Y-3 is below minYear, when nothing
    /// changes.
    /// </summary>
    void OnTriggerToYearScrollMaxPosition() //触到顶部
    {
        string indexStr = yearScroll.content.GetChild(0).GetComponent<ScrollElement>().value;
        int prevYear = int.Parse(indexStr) - 1;
        if (prevYear < minYear) //限制
        {
            return;
        }
        indexStr = prevYear.ToString();
        GameObject go = Instantiate(prefab);
        go.name = indexStr;
        go.GetComponent<ScrollElement>().SetText(indexStr);
        go.GetComponent<Text>().fontSize = 32;
        go.transform.SetParent(yearScroll.content, false);
        // The new item was appended, so it is the last child until it is moved to the front.
        yearScroll.content.GetChild(yearScroll.content.childCount - 1).SetAsFirstSibling();//把尾部子集设置成首部子集
        // After the move the last child is the old bottom year; DestroyImmediate removes it now
        // rather than at the end of the frame, so childCount is already correct.
        DestroyImmediate(yearScroll.content.GetChild(yearScroll.content.childCount - 1).gameObject);
        yearScroll.SetContentAnchoredPosition(constantPos);
    }

    /// <summary>
    /// Mirrors the top edge: appends the year after the last item, drops the first, and stops past
    /// maxYear.
    /// </summary>
    void OnTriggerToYearScrollMinPosition() //触到底部
    {
        string indexStr = yearScroll.content.GetChild(yearScroll.content.childCount - 1).GetComponent<ScrollElement>().value;
        int nextYear = int.Parse(indexStr) + 1;
        if (nextYear > maxYear) //限制
        {
            return;
        }
        indexStr = nextYear.ToString();
        GameObject go = Instantiate(prefab);
        go.name = indexStr;
        go.GetComponent<ScrollElement>().SetText(indexStr);
        go.GetComponent<Text>().fontSize = 32;
        go.transform.SetParent(yearScroll.content, false);
        DestroyImmediate(yearScroll.content.GetChild(0).gameObject);
        // The offset is negated because the item was removed at the top rather than the bottom.
        yearScroll.SetContentAnchoredPosition(-constantPos);
    }

    void OnTriggerToDayScrollMaxPosition() //触到顶部
    {

    }

    void OnTriggerToDayScrollMinPosition() //触到底部
    {

    }

    void OnChangeValueYear(string value)
    {
    }

    void OnChangeValueMonth(string value)
    {
    }

    void OnChangeValueDay(string value)
    {
    }

    void ComputeCurrMonthDayNum()
    {
    }

    /// <summary>
    /// With isAllRebuild true, all day items are detached and re-added in order 1 to dayNum,
    /// creating missing ones and destroying extra ones, so sibling order matches day order. This
    /// branch ends without a yield and leaves the position as it was. The false branch destroys
    /// extra items from the end, or re-adds all in order with new ones last, then waits a frame
    /// before resetting the pivot and offset.
    /// </summary>
    IEnumerator ReBuildDayScroll(bool isAllRebuild)
    {
        if (isAllRebuild)
        {
            dayScroll.content.DetachChildren(); //取消父子级关系

            // With 28 existing items and dayNum 31, addDays is true and days 29 to 31 are created;
            // with 31 items and dayNum 30, day 31 is destroyed.
            bool addDays = dayNum > dayDict.Count;
            int len = addDays ? dayNum : dayDict.Count;
            for (int i = 1; i <= len; i++)
            {
                if (addDays)
                {
                    if (i > dayDict.Count)
                    {
                        string indexStr = string.Empty;
                        if (i < 10)
                        {
                            // Day labels and names are two digits, so 5 becomes "05".
                            indexStr = "0" + i;
                        }
                        else
                        {
                            indexStr = i.ToString();
                        }
                        GameObject go = Instantiate(prefab);
                        go.name = indexStr;
                        go.GetComponent<ScrollElement>().SetText(indexStr);
                        go.GetComponent<Text>().fontSize = 32;
                        go.transform.localScale = Vector3.one;
                        dayDict.Add(i, go.transform);
                    }
                    dayDict[i].SetParent(dayScroll.content, false);
                    dayDict[i].localScale = Vector3.one;
                }
                else
                {
                    if (i <= dayNum)
                    {
                        dayDict[i].SetParent(dayScroll.content, false);
                        dayDict[i].localScale = Vector3.one;
                    }
                    else
                    {
                        Transform go = dayDict[i];
                        dayDict.Remove(i);
                        DestroyImmediate(go.gameObject);
                    }
                }
            }
        }
        else //修改末尾日个数
        {
            if (dayNum < dayDict.Count) //移除
            {
                // The count is captured first because each Remove lowers dayDict.Count; with 31
                // items and dayNum 28 the loop removes 29, 30 and 31.
                int len = dayDict.Count;
                for (int i = dayNum + 1; i <= len; i++)
                {
                    Transform go = dayDict[i];
                    dayDict.Remove(i);
                    DestroyImmediate(go.gameObject);
                }
                // Waiting to the end of the frame lets the layout settle before the content is
                // re-anchored.
                yield return new WaitForEndOfFrame();
                dayScroll.content.pivot = new Vector2(0.5f, 1);
                dayScroll.SetContentAnchoredPosition(constantPos);
            }
            else if (dayNum > dayDict.Count) //新增
            {
                dayScroll.content.DetachChildren(); //取消父子级关系

                int len = dayNum;
                for (int i = 1; i <= len; i++)
                {
                    // dayDict.Count grows as items are added, but each new item matches the next
                    // i, so days beyond the original count are always created.
                    if (i <= dayDict.Count)
                    {
                        dayDict[i].SetParent(dayScroll.content, false);
                        dayDict[i].localScale = Vector3.one;
                    }
                    else
                    {
                        string indexStr = string.Empty;
                        if (i < 10)
                        {
                            indexStr = "0" + i;
                        }
                        else
                        {
                            indexStr = i.ToString();
                        }
                        GameObject go = Instantiate(prefab);
                        go.name = indexStr;
                        go.GetComponent<ScrollElement>().SetText(indexStr);
                        go.GetComponent<Text>().fontSize = 32;
                        go.transform.SetParent(dayScroll.content, false);
                        dayDict.Add(i, go.transform);
                    }
                }

                yield return new WaitForEndOfFrame();
                dayScroll.content.pivot = new Vector2(0.5f, 1);
                dayScroll.SetContentAnchoredPosition(constantPos);
            }
        }
    }

    IEnumerator DisplayDialog()
    {
        // MoveTowards lands exactly on the target, so the exact comparison does end the loop.
        while (dialog.anchoredPosition != endPos) //还未到达终点
        {
            // Yielding first means the first step happens on the next frame.
            yield return 0;
            dialog.anchoredPosition = Vector2.MoveTowards(dialog.anchoredPosition, endPos, speed);
        }
    }

    IEnumerator CloseDialog()
    {
        // An opening slide still running would move the dialog back each frame.
        if (displayCoroutine != null)
            StopCoroutine(displayCoroutine);
        // The slide back uses the same per-frame speed, and the top panel is closed only once the
        // dialog is back at initPos.
        while (dialog.anchoredPosition != initPos) //还未到达终点
        {
            yield return 0;
            dialog.anchoredPosition = Vector2.MoveTowards(dialog.anchoredPosition, initPos, speed);
        }
        //finish
        UIManager.Instance.CloseTopUI();
    }
    void OnDestroy()
    {
        // Only the dictionary is emptied; this does not destroy the day items it pointed to.
        CancelInvoke();
        dayDict.Clear();
        dayDict = null;
    }

}
