/*
 * Shows one series' detail page with a row of recommended series. Start posts the stored TV id,
 * the account id and the series code held by the main UI manager to connect/getSeries.
 * CallBackFunSeries fills the type, introduction, score, faces, name and poster, then posts the
 * series' own code to connect/getRecommend. CallBackFun turns that reply into cells, at least six
 * when the list is not empty, and fills them with the same six-chain BornPicture scheme as the
 * list screen. LookTV starts playback of the shown series, and Back returns to whichever list
 * screen opened the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class RecentlyLookManagerSingle : MonoBehaviour {
    public GameObject clipPicture;
    public GameObject noContent;
    public Sprite[] happyFaceSprites;
    public Image[] happyFaceImages;
    public Text type;
    public Text introduce;
    public Text socre;
    public RawImage picture;
    public Text TVName;
    /// <summary>
    /// Poster path from the series reply, appended to the fixed base address by the parameterless
    /// LoadPicture.
    /// </summary>
    private string url;
    /// <summary>
    /// Series code from the series reply, sent as seriesCode in the recommendation request, so it
    /// must be set before LoadRecommendPictureInfo runs.
    /// </summary>
    private string TVcode;

    public Scrollbar scrollbar;
    public Transform picturePos;
    private int pictureNum;
    private int PictureIndex;
    private string TVUserId = string.Empty;
    /// <summary>
    /// Created in CallBackFunSeries just before the recommendation request is sent, so it exists by
    /// the time CallBackFun adds cells.
    /// </summary>
    private List<GameObject> pictureList;
    void Start () {

        // Sets the story flag to "true" while this page is open; Back clears it with an empty
        // string.
        MainScnenDataManager._instace.mainScnenUIManager.SetIsPlayStory("true");
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            clipPicture.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        }
        else if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("phone"))
            clipPicture.transform.localScale = Vector3.one;
        // The TV user id is sent as tvid in the series request.
        TVUserId = PlayerPrefs.GetString("userid");

        LoadTVSeries("connect/getSeries");
	}

	private void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
	}

    public void LookTV()
    {
        if (Application.isMobilePlatform)
        {

        }
        // Passes the shown series name to the scene through the action event string; the series plays
        // from its start, not from an episode asked for by voice before.
        MainScnenDataManager._instace.mainScnenUIManager.tvSets = "0";
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("TVScnenName#" + TVName.text);
    }

    /// <summary>
    /// Restarts speech, clears the story flag and reopens the list this page came from, judged by
    /// interfaceState: RecentlyLook for the recently-watched screen and Collectionfolder for the
    /// collection. Any other state reopens nothing.
    /// </summary>
    public void Back()
    {
        MainScnenDataManager._instace.mainScnenUIManager.StartSpeechAfterFinish_Unity();

        MainScnenDataManager._instace.mainScnenUIManager.SetIsPlayStory(string.Empty);
        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.TVRecentlyLook_Interface))
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CreatSecondInterface#RecentlyLook");

        }
        else if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Collection_Interface))
        {

            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CreatSecondInterface#Collectionfolder");
        }

    }

    /// <summary>
    /// Loads the series poster into picture and sets its colour fully white; on error it only logs
    /// and leaves the image as it was.
    /// </summary>
    public IEnumerator LoadPicture()
    {
        WWW www = new WWW("http://cdn.example/epg-v6.0/" + url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error + "加载出错");
        }
        else
        {
            picture.texture = www.texture;
            picture.color = new Color32(255, 255, 255, 255);
        }
        www.Dispose();
        www = null;
    }

    public void LoadRecommendPictureInfo(string _url)
    {
        WWWForm form = new WWWForm();
        form.AddField("seriesCode", TVcode);
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);

        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, form);
    }
    
    /// <summary>
    /// Returns early when seriesList is null. Fewer than six recommendations still give six cells:
    /// 2 items fill cells 0–1, and ChangePictureColour recolours cells 2–5. An empty list only
    /// shows noContent.
    /// </summary>
    public void CallBackFun(WWW www)
    {
        Debug.Log(www.text);
        if (JsonMapper.ToObject(www.text)["seriesList"] == null)
            return;
        if (JsonMapper.ToObject(www.text)["seriesList"].IsArray)
        {
            Debug.Log(JsonMapper.ToObject(www.text)["seriesList"].Count);
            pictureNum = JsonMapper.ToObject(www.text)["seriesList"].Count;
            if (pictureNum <= 0 || pictureNum.Equals(null))
            {
                noContent.SetActive(true);
            }
            if (pictureNum > 0)
            {
                if (pictureNum < 6)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        GameObject newPictrue = Instantiate(
                            Resources.Load("UI/main_interfaces/RecentlyPicture", typeof(GameObject)) as GameObject,
                            picturePos
                            );
                        pictureList.Add(newPictrue);
                    }
                    ChangePictureColour();
                }
                else
                {
                    for (int i = 0; i < pictureNum; i++)
                    {
                        GameObject newPictrue = Instantiate(
                            Resources.Load("UI/main_interfaces/RecentlyPicture", typeof(GameObject)) as GameObject,
                            picturePos
                            );
                        pictureList.Add(newPictrue);
                    }
                }
                StartCoroutine(LoadPicture(www.text));
            }
        }

    }

    /// <summary>
    /// Only recolours the padding cells; unlike the list screen, their buttons stay enabled.
    /// </summary>
    public void ChangePictureColour()
    {
        for (int i = pictureNum; i < 6; i++)
        {
            RecentlyPictureManager picManager = pictureList[i].GetComponent<RecentlyPictureManager>();
            picManager.pictureRawImage.color = new Color32(255, 255, 255, 255);
        }

    }
    /// <summary>
    /// Five loop calls claim cursor values 0–4 before each bump, and the sixth claims 5; each
    /// finished load then claims the next index.
    /// </summary>
    public IEnumerator LoadPicture(string resouseText)
    {
        yield return new WaitForSeconds(0.1f);
        scrollbar.value = 1;
        for (int i = 0; i < 5; i++)
        {
            StartCoroutine(BornPicture(resouseText));
            PictureIndex++;
        }
        StartCoroutine(BornPicture(resouseText));
    }

    /// <summary>
    /// Fills cell PictureIndex from seriesList entry PictureIndex, bumps the shared cursor after
    /// the download and restarts itself until the cursor reaches pictureNum.
    /// </summary>
    public IEnumerator BornPicture(string resouseText)
    {
        if (PictureIndex >= pictureNum)
            yield break;
        RecentlyPictureManager recentlyPictureManager = pictureList[PictureIndex].GetComponent<RecentlyPictureManager>();
        JsonData jsonDataCode = JsonMapper.ToObject(resouseText)["seriesList"][PictureIndex]["code"];
        JsonData jsonDatapictureUrl = JsonMapper.ToObject(resouseText)["seriesList"][PictureIndex]["thumbHD"];
        string code = jsonDataCode.ToString();
        JsonData jsonDatapictureName = JsonMapper.ToObject(resouseText)["seriesList"][PictureIndex]["name"];
        string name = jsonDatapictureName.ToString();
        string pictureUrl = jsonDatapictureUrl.ToString();
        recentlyPictureManager.code = code;
        recentlyPictureManager.pictureName.text = name;
        WWW www = new WWW("http://cdn.example/epg-v6.0/" + pictureUrl);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error + "加载出错");
        }
        else
        {
            recentlyPictureManager.pictureRawImage.texture = www.texture;
            recentlyPictureManager.pictureRawImage.color = new Color32(255, 255, 255, 255);
        }
        www.Dispose();
        www = null;

        PictureIndex++;
        if (PictureIndex >= pictureNum)
            yield break;
        StartCoroutine(BornPicture(resouseText));
    }

    public void LoadTVSeries(string _url)
    {
        WWWForm form = new WWWForm();
        form.AddField("tvid", TVUserId);
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);
        form.AddField("seriesCode", MainScnenDataManager._instace.mainScnenUIManager.TVcode);
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFunSeries, form);
    }
    /// <summary>
    /// Fills the detail fields, then resets the cursor and cell list before sending the
    /// recommendation request, so both are ready when CallBackFun runs.
    /// </summary>
    public void CallBackFunSeries(WWW www)
    {
        Debug.Log(www.text);

        JsonData jsondata = JsonMapper.ToObject(www.text);
        type.text = "类型：" + jsondata["tags"].ToString();
        // An introduction longer than 25 characters is cut to its first 10 plus "......". A
        // 30-character text shows 10 characters; 25 or fewer show in full.
        if (jsondata["introduction"].ToString().Length > 25)
        {
            introduce.text = "简介：" + jsondata["introduction"].ToString().Substring(0, 10) + "......";
        }
        else
        {
            introduce.text = "简介：" + jsondata["introduction"].ToString();
        }
        socre.text =jsondata["score"].ToString();
        // An empty score becomes "0" so HappyFaceView can parse it; at 0 no band matches and no
        // face changes.
        if (string.Empty.Equals(socre.text)||socre.text.Equals(null))
        {
            socre.text = "0";
        }
        HappyFaceView(socre.text);
        TVName.text = jsondata["seriesName"].ToString();
        url = jsondata["thumbHD"].ToString();
        TVcode = jsondata["seriesCode"].ToString();

        PictureIndex = 0;
        pictureList = new List<GameObject>();
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        LoadRecommendPictureInfo("connect/getRecommend");
        StartCoroutine(LoadPicture());
    }

    /// <summary>
    /// Maps the score onto five two-point bands, each tied to its own image slot: 7.5 falls in (6,
    /// 8] and sets image 3 to sprite 3. Only one image changes. A score of 0 or above 10 changes
    /// none, and a non-numeric score makes float.Parse throw.
    /// </summary>
    private void HappyFaceView(string _score)
    {
        if (float.Parse(_score) > 0 && float.Parse(_score) <= 2)
        {
            happyFaceImages[0].sprite = happyFaceSprites[0];
        }
        else if (float.Parse(_score) > 2 && float.Parse(_score) <= 4)
        {
            happyFaceImages[1].sprite = happyFaceSprites[1];
        }
        else if (float.Parse(_score) > 4 && float.Parse(_score) <= 6)
        {
            happyFaceImages[2].sprite = happyFaceSprites[2];
        }
        else if (float.Parse(_score) > 6 && float.Parse(_score) <= 8)
        {
            happyFaceImages[3].sprite = happyFaceSprites[3];
        }
        else if (float.Parse(_score) > 8 && float.Parse(_score) <= 10)
        {
            happyFaceImages[4].sprite = happyFaceSprites[4];
        }
    }

    /// <summary>
    /// Stops the chains and destroys the recommendation cells as the list screen does, then also
    /// destroys its own game object.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
        for (int i = 0; i < pictureNum; i++)
        {
            Destroy(pictureList[i]);
            pictureList[i] = null;
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        Debug.Log("销毁图片！！！");
        Destroy(this.gameObject);
    }
}
