/*
 * Shows a grid of recently watched items for the TV user. Start reads the stored TV user id, marks
 * the UI as being on the recently-watched screen and posts to connect/history. CallBackFun counts
 * pb.dataList and spawns picture cells, padding to at least 12. LoadPicture then fills the cells
 * by starting six BornPicture chains that share the PictureIndex cursor; each chain loads one
 * thumbnail, advances the cursor and restarts itself until the list runs out. Back restores speech
 * and the main TV screen, and OnDestroy stops the loads and removes the cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class RecentlyLookManager : MonoBehaviour {
    public GameObject pictureClip;
    public GameObject noRecodeText;
    public Scrollbar scrollbar;
    public Transform picturePos;
	private int pictureNum;
	private int PictureIndex;
    private string TVUserId = string.Empty;
    /// <summary>
    /// Cells in spawn order: cell i shows dataList entry i, and cells at pictureNum or beyond are
    /// padding.
    /// </summary>
    private List<GameObject> pictureList;
    /// <summary>
    /// On "Pad" the cell template is scaled to 1.4; on "phone" it is scaled to 1; any other device
    /// string leaves its scale as set in the scene.
    /// </summary>
    void Start () {

        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            pictureClip.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        }
        else if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("phone"))
            pictureClip.transform.localScale = Vector3.one;
        TVUserId = PlayerPrefs.GetString("userid");
        PictureIndex = 0;
        pictureList = new List<GameObject>();
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TVRecentlyLook_Interface;
        LoadRecentlyLookPicutre("connect/history");
	}

	private void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
	}
    /// <summary>
    /// Returns to the TV screen by restoring speech, the canvas scale and the interface state, then
    /// asks the main UI manager to destroy this second interface through an action event string.
    /// </summary>
    public void Back()
    {
        MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.SetCanvaseScal_Expand();

        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TV_Interface;
        MainScnenDataManager._instace.mainScnenUIManager.Xiongguo.SetActive(true);
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#3");
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("speechFinishTV");
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("DestroySecondInterface#");
        
    }

    /// <summary>
    /// Posts the TV id and the account id as form fields; the reply arrives in CallBackFun.
    /// </summary>
    public void LoadRecentlyLookPicutre(string _url)
    {
        WWWForm form = new WWWForm();
        form.AddField("tvid", TVUserId);
        form.AddField("userid", AccountManager.Instance.CurAccountInfo.id);

        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, form);
    }

    /// <summary>
    /// Exits when pb has no dataList or it is null, and does nothing when dataList is not an array.
    /// With fewer than 12 entries it still spawns 12 cells: 5 entries give data cells 0–4, and
    /// ChangePictureColour turns cells 5–11 white and unclickable. With 12 or more entries it
    /// spawns one cell per entry.
    /// </summary>
    private void CallBackFun(WWW www)
    {
        Debug.Log(www.text);
        if (!JsonMapper.ToObject(www.text)["pb"].ContainsKey("dataList") || JsonMapper.ToObject(www.text)["pb"]["dataList"] == null)
            return;
        if (JsonMapper.ToObject(www.text)["pb"]["dataList"].IsArray)
        {
            Debug.Log(JsonMapper.ToObject(www.text)["pb"]["dataList"].Count);
            pictureNum = JsonMapper.ToObject(www.text)["pb"]["dataList"].Count;
            if (pictureNum <= 0)
            {
                noRecodeText.SetActive(true);
            }
            if (pictureNum > 0)
            {
                noRecodeText.SetActive(false);
                if (pictureNum < 12)
                {
                    for (int i = 0; i < 12; i++)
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
    /// Waits 0.1 s after the cells are spawned, then sets the scrollbar to 1. Each of the five loop
    /// calls runs BornPicture up to its download and reads the cursor before it is bumped, so they
    /// take indexes 0–4, and the sixth call takes 5.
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
    /// Starts a single BornPicture chain at the current cursor, using the object's string form as
    /// the reply text.
    /// </summary>
    public void LoadPicture(object _resouseText)
    {
        StartCoroutine(BornPicture(_resouseText.ToString()));
    }
    /// <summary>
    /// Runs only when there are fewer than 12 entries, so indexes pictureNum through 11 always
    /// exist here.
    /// </summary>
    public void ChangePictureColour()
    {
        for (int i = pictureNum; i < 12; i++)
        {
            RecentlyPictureManager picManager = pictureList[i].GetComponent<RecentlyPictureManager>();
            picManager.pictureRawImage.color = new Color32(255, 255, 255, 255);
            pictureList[i].GetComponentInChildren<Button>().enabled = false;
            pictureList[i].GetComponentInChildren<ButtonAnimation>().enabled = false;
        }
    }
    /// <summary>
    /// Labels the cell with the entry's name and code before its image arrives. After the download
    /// it bumps the shared cursor and starts the next chain. With 8 entries, the six first loads
    /// take 0–5, the next two completions start 6 and 7, and later completions stop once the cursor
    /// passes 7.
    /// </summary>
    public IEnumerator BornPicture(string resouseText)
    {
        if (PictureIndex >= pictureNum)
            yield break;
        RecentlyPictureManager recentlyPictureManager = pictureList[PictureIndex].GetComponent<RecentlyPictureManager>();

        JsonData jsonDataCode = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["code"];
        JsonData jsonDatapictureUrl = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["thumbHD"];
        string code = jsonDataCode.ToString();
        JsonData jsonDatapictureName = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["name"];
        string name = jsonDatapictureName.ToString();
        string pictureUrl = jsonDatapictureUrl.ToString();
        recentlyPictureManager.code = code;
        recentlyPictureManager.pictureName.text = name;

        WWW www = new WWW("http://cdn.example/epg-v6.0/" + pictureUrl);
        yield return www;
        // A failed download only logs; the cell keeps its label and code without a texture, and
        // the chain still moves on.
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
    /// <summary>
    /// Coroutines are stopped before the cells are destroyed, so no pending load writes to a
    /// destroyed cell.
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
    }
}
