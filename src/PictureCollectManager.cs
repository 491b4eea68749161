using UnityEngine;
using UnityEngine.UI;

//图片收藏管理
//实现记录下播放过的故事或者音乐
public class PictureCollectManager : MonoBehaviour
{
    public GameObject deleteImage;                                      //删除小图片

    public string pictureIndex;                                         //歌曲或者故事播放的索引

    public RawImage pictureRawImage;                                    //图片

    public string code;

    public Text pictureName;

    void Awake()
    {
        //注册监听器
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionEvene;
    }

    void OnDestroy()
    {
        //注销监听器
        if (MainScnenDataManager._instace != null)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionEvene;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Outside delete mode a tap opens the item. In delete mode a tap toggles this tile's delete
    /// marker.
    /// </summary>
    public void ViewDeleteButton(string _url)
    {
        if (!MainScnenDataManager._instace.mainScnenUIManager.canDeletePicture)
        {
            LoadTVSeries(_url);
        }
        else
        {
            if (deleteImage.activeSelf)
            {
                deleteImage.SetActive(false);
            }
            else
            {
                deleteImage.SetActive(true);
            }
        }
    }

    public void LoadTVSeries(string _url)
    {
        // TVcode is set before the event so the second interface opens with this tile's code.
        MainScnenDataManager._instace.mainScnenUIManager.TVcode = code;
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CreatSecondInterface" + "#" + "RecentlyLookSingle");
    }

    public void DestroyMyself()
    {
        if (null!= deleteImage)
        {
            if (deleteImage.activeSelf)
            {
                //标识需要删除的图片，只要被点击删除则销毁本身
                Destroy(this.gameObject);
            }
        }                        
    }

    /// <summary>
    /// "deleMyself" reaches every live tile. A tile whose delete marker is showing appends its index
    /// with a '#' separator, e.g. "3#7#", and DestroyMyself removes it.
    /// </summary>
    public void ActionEvene(string _typeEvent)
    {
        //动作监听处理
        string[] act = _typeEvent.Split('#');
        switch (act[0])
        {
            case "deleMyself": //记录删除的图片及索引
                if (null != deleteImage && deleteImage.activeSelf)
                {
                    MainScnenDataManager._instace.mainScnenUIManager.deletePictureIndexs += pictureIndex + "#";
                }
                DestroyMyself();
                break;
            default:
                break;
        }
    }
}
