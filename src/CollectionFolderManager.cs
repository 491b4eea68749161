/*
 * Shows the user's favourite pictures in a grid. Start sizes the template for pad or phone, sets
 * the interface state to Collection_Interface and posts the stored TV user id and account id to
 * "connect/favorites". CallBackFun reads pb.dataList from the reply and builds Picture prefabs
 * under picturePos. LoadPicture then downloads thumbnails through chained BornPicture coroutines
 * that share the PictureIndex counter. The delete button toggles the main manager's
 * canDeletePicture flag, and Back returns the main manager to the TV interface. OnDestroy stops
 * downloads and frees the pictures.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class CollectionFolderManager : MonoBehaviour
{

    public GameObject noContent;
    public GameObject pictureClip;
    public Sprite[] delteSprites;
    public Image delteImage;
    public Scrollbar scrollbar;
    /// <summary>
    /// Loaded from the PlayerPrefs key "userid" in Start and sent as "tvid"; it is empty if that
    /// key was never saved.
    /// </summary>
    private string TVUserId = string.Empty;
    private int pictureNum;
    /// <summary>
    /// Next dataList index to download; read and advanced by every running BornPicture coroutine.
    /// </summary>
    private int PictureIndex;
    /// <summary>
    /// Slots in grid order; slot i shows dataList[i] once its download finishes.
    /// </summary>
    private List<GameObject> pictureList;
    public Transform picturePos;

    void Start()
    {
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();

        // Device strings are compared exactly: "Pad" scales the template by 1.4, "phone" sets it
        // to 1, and any other value leaves its scale unchanged.
        if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("Pad"))
        {
            pictureClip.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
        }
        else
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.deviceIsPadOrPhone.Equals("phone"))
            { pictureClip.transform.localScale = Vector3.one; }
        }


        TVUserId = PlayerPrefs.GetString("userid");
        PictureIndex = 0;

        pictureList = new List<GameObject>();
        MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.Collection_Interface;
        LoadCollectionPictureInfo("connect/favorites");
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //退出键
            Debug.Log("退出键");
            Back();
        }
    }

    public void DeletChosePicture()
    {
        ClickDeleteImage();
    }

    //是否删除图片
    public void ClickDeleteImage()
    {
        // The first press enters delete mode and shows sprite 1. The next press leaves it, shows
        // sprite 0 and passes "deleMyself#" to the main manager's CallActionEventFun.
        if (MainScnenDataManager._instace.mainScnenUIManager.canDeletePicture == false)
        {
            delteImage.sprite = delteSprites[1];
            MainScnenDataManager._instace.mainScnenUIManager.canDeletePicture = true;
        }
        else
        {
            delteImage.sprite = delteSprites[0];
            MainScnenDataManager._instace.mainScnenUIManager.canDeletePicture = false;
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("deleMyself#");
        }

    }


    /// <summary>
    /// Restores speech and canvas scaling, sets the state back to TV_Interface and shows and
    /// repositions Xiongguo. It sends "DestroySecondInterface#" as the final step.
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

    //加载收藏的图片
    public void LoadCollectionPictureInfo(string _url)
    {
        WWWForm collectFrom = new WWWForm();

        collectFrom.AddField("tvid", TVUserId);
        collectFrom.AddField("userid", AccountManager.Instance.CurAccountInfo.id);
        MainScnenDataManager._instace.loadResources.LoadResouse(_url, CallBackFun, collectFrom);
    }

    public void CallBackFun(WWW www)
    {
        Debug.Log(www.text);

        // A reply whose pb.dataList is not an array builds nothing; an empty array only shows
        // noContent.
        if (JsonMapper.ToObject(www.text)["pb"]["dataList"].IsArray)
        {
            Debug.Log(JsonMapper.ToObject(www.text)["pb"]["dataList"].Count);
            pictureNum = JsonMapper.ToObject(www.text)["pb"]["dataList"].Count;
            if (pictureNum <= 0)
            {

                noContent.SetActive(true);
            }
            if (pictureNum > 0)
            {
                // With fewer than 12 entries the grid is still filled to 12 slots. For example, 5
                // entries give 12 slots, and ChangePictureColour makes slots 5 to 11 inactive.
                if (pictureNum < 12)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        GameObject instace = Instantiate(UnityEngine.Resources.Load("UI/main_interfaces/Picture", typeof(GameObject)) as GameObject, picturePos);
                        pictureList.Add(instace);
                    }
                    ChangePictureColour();
                }
                else
                {
                    for (int i = 0; i < pictureNum; i++)
                    {

                        GameObject instace = Instantiate(UnityEngine.Resources.Load("UI/main_interfaces/Picture", typeof(GameObject)) as GameObject, picturePos);
                        pictureList.Add(instace);
                    }
                }

                StartCoroutine(LoadPicture(www.text));

            }
        }

    }


    public void ChangePictureColour()
    {
        // Runs only after 12 slots exist. Slots from pictureNum to 11 have no data, so their image
        // is set to opaque white and their Button and ButtonAnimation are disabled.
        for (int i = pictureNum; i < 12; i++)
        {
            PictureCollectManager pictureCollectManager = pictureList[i].GetComponent<PictureCollectManager>();
            pictureCollectManager.pictureRawImage.color = new Color32(255, 255, 255, 255);
            pictureList[i].GetComponentInChildren<Button>().enabled = false;
            pictureList[i].GetComponentInChildren<ButtonAnimation>().enabled = false;
        }

    }


    public IEnumerator LoadPicture(string resouseText)
    {
        yield return new WaitForSeconds(0.1f);
        // Waits 0.1 s after the slots are built, then sets the scrollbar to value 1 before any
        // picture loads.
        scrollbar.value = 1;
        // Starts five downloads for indexes 0 to 4. Each BornPicture reads PictureIndex before its
        // first yield, so the increment that follows moves the next call to a new slot.
        for (int i = 0; i < 5; i++)
        {
            StartCoroutine(BornPicture(resouseText));
            PictureIndex++;
        }

        // A sixth download starts at index 5 without incrementing. From here each finished
        // download increments PictureIndex and starts the next, keeping up to six running. For
        // example, when any one finishes, PictureIndex goes from 5 to 6 and a new coroutine loads
        // slot 6.
        StartCoroutine(BornPicture(resouseText));
    }


    public IEnumerator BornPicture(string resouseText)
    {
        // Also ends the chain once every entry has been claimed. With pictureNum 3, the calls made
        // for indexes 3, 4 and 5 stop here.
        if (PictureIndex >= pictureNum)
            yield break;
        // The slot is taken before the download, so the texture reaches the right slot even though
        // PictureIndex changes while it waits.
        PictureCollectManager pictureCollectManager = pictureList[PictureIndex].GetComponent<PictureCollectManager>();
        JsonData jsonDataCode = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["code"];
        JsonData jsonDatapictureUrl = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["thumbHD"];
        string code = jsonDataCode.ToString();
        JsonData jsonDatapictureName = JsonMapper.ToObject(resouseText)["pb"]["dataList"][PictureIndex]["name"];
        string name = jsonDatapictureName.ToString();
        string pictureUrl = jsonDatapictureUrl.ToString();
        pictureCollectManager.code = code;
        pictureCollectManager.pictureName.text = name;
        WWW www = new WWW("http://media-cdn.example/ott-ggly-epg-v6.0/" + pictureUrl);
        yield return www;
        // A failed download leaves its slot without a texture but still moves on to the next
        // index.
        if (www.error != null)
        {
            Debug.Log(www.error + "加载出错");
        }
        else
        {
            pictureCollectManager.pictureRawImage.texture = www.texture;
            pictureCollectManager.pictureRawImage.color = new Color32(255, 255, 255, 255);
        }

        www.Dispose();
        www = null;
        PictureIndex++;
        if (PictureIndex >= pictureNum)
            yield break;

        StartCoroutine(BornPicture(resouseText));
    }

    private void OnDestroy()
    {
        // Downloads stop first so no coroutine writes into a destroyed slot. The first pictureNum
        // slots are then cleared and destroyed, and unused assets are unloaded to drop their
        // textures.
        StopAllCoroutines();
        for (int i = 0; i < pictureNum; i++)
        {
            pictureList[i].GetComponent<PictureCollectManager>().pictureRawImage.texture = null;
            Destroy(pictureList[i]);
            pictureList[i] = null;
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Debug.Log("销毁图片！！！");
    }
}
