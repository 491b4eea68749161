/*
 * Runs HTTP requests and local file reads as coroutines and hands the results to
 * MainScnenDataManager's UI manager and sound item. Music starts with a query by name or by the id
 * of the next track. The JSON reply gives musicName, musicId and musicSrc, the name is announced,
 * and LoadSound saves the track to persistentDataPath/sound.mp3. LoadMusicResFromLocal then reads
 * that file back as a streamed clip and plays it. Guide videos are saved under a Video folder
 * before PlayGuideVideo runs. LoadResouse, JsonTypeRequest and LoadResFromLocal pass a finished
 * WWW to a callback only on success, then dispose it. QueryNextMusic, LoadSound, LoadGuideVideo
 * and DestroyLoadWWWVideo call StopAllCoroutines, so any of them cancels every other load running
 * on this component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Events;
/// <summary>
/// HTTP请求
/// </summary>
public class LoadResources : MonoBehaviour
{

    /// <summary>
    /// wwwSound and wwwVideo are kept in fields so DestroySound and DestroyLoadWWWVideo can dispose
    /// them from outside their coroutines.
    /// </summary>
    private WWW wwwSound;
    public AudioClip audioClip;
    private WWW wwwVideo;

    private void OnEnable()
    {
        // Each time the component is enabled, ActionFun is added to the UI manager's action event.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
    }

    public void QueryNextMusic(string _nextName)
    {
        DestroySound();

        // This cancels every coroutine on this component, including video loads and callback
        // requests, not just music.
        StopAllCoroutines();

        // When there is no network, nothing starts and only a log line is written, so the caller
        // gets no callback.
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");
        }
        else
        {
            StartCoroutine(QueryNextMusic_RequestServer(_nextName));
        }
    }

    public IEnumerator QueryNextMusic_RequestServer(string _nextName)
    {
        WWWForm form = new WWWForm();
        form.AddField("musicId", _nextName);
        WWW www = new WWW("http://media-api.example:6300/common-admin/music/getNext", form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("查询地址出错！！！！！！！！");
        }
        else
        {
            Debug.Log(www.text);

            // The reply text is parsed again for each of the three fields.
            string _musicName = LitJson.JsonMapper.ToObject(www.text)["musicName"].ToString();
            Debug.Log("歌曲的名字" + _musicName);
            // The name goes out in the "key#value" shape that ActionFun splits on '#'.
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicName#" + _musicName);

            string _musicId = LitJson.JsonMapper.ToObject(www.text)["musicId"].ToString();
            // int.Parse throws FormatException if musicId is not an integer string.
            MainScnenDataManager._instace.soundItem.SoundIndex = int.Parse(_musicId);

            string _musicSrc = LitJson.JsonMapper.ToObject(www.text)["musicSrc"].ToString();

            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("即将为您播放" + _musicName);
            LoadSound(_musicSrc);
        }
    }

    public void QueryMusic(string _name)
    {
        DestroySound();
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");
        }
        else
        {
            StartCoroutine(QueryMusic_RequestServer(_name));
        }
    }

    private IEnumerator QueryMusic_RequestServer(string _name)
    {
        // This query waits one second before it sends the request, which the next-track query does
        // not do.
        yield return new WaitForSeconds(1f);
        WWWForm form = new WWWForm();
        form.AddField("musicName", _name);
        WWW www = new WWW("http://media-api.example:6300/common-admin/music/query", form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("查询地址出错！！！！！！！！");
        }
        else
        {
            Debug.Log(www.text);

            string _musicName = LitJson.JsonMapper.ToObject(www.text)["musicName"].ToString();
            Debug.Log("歌曲的名字是：" + _musicName);
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicName#" + _musicName);

            string _musicId = LitJson.JsonMapper.ToObject(www.text)["musicId"].ToString();
            MainScnenDataManager._instace.soundItem.SoundIndex = int.Parse(_musicId);

            string _musicSrc = LitJson.JsonMapper.ToObject(www.text)["musicSrc"].ToString();

            MainScnenDataManager._instace.mainScnenUIManager.SynthesisSpeech("即将为您播放" + _musicName);
            LoadSound(_musicSrc);
        }
    }

    public void LoadSound(string _url)
    {
        StopLoad();
        DestroySound();

        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");
        }
        else
        {
            StartCoroutine(LoadSound_ResquesServer(_url));
        }
    }

    public IEnumerator LoadSound_ResquesServer(string _url)
    {
        if (wwwSound != null)
        {
            wwwSound.Dispose();
            wwwSound = null;
        }
        wwwSound = new WWW(_url);
        yield return wwwSound;
        if (wwwSound.error == null)
        {
            //本地文件写入
            string Path = Application.persistentDataPath + "/sound.mp3";
            File.WriteAllBytes(Path, wwwSound.bytes);
            Debug.Log("下载完成！！！！！！！");
            StartCoroutine(LoadMusicResFromLocal());
        }
        else
        {
            Debug.Log(wwwSound.error);
            Debug.Log("网络发生异常！！！！！！！！");
        }
    }

    public IEnumerator LoadMusicResFromLocal()
    {      
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/sound.mp3");
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            // The arguments ask for a 3D clip that streams from the file.
            audioClip = www.GetAudioClip(true, true);
            // In Music load mode, it waits 5 seconds and fires the "musicX" action before playing.
            // In other modes it plays at once.
            if (MainScnenDataManager._instace.mainScnenUIManager.loadType.Equals(LoadType.Music))
            {
                yield return new WaitForSeconds(5);
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("musicX");
            }
            MainScnenDataManager._instace.mainScnenUIManager.loadState = LoadState.Load_Success;
            MainScnenDataManager._instace.soundItem.PlayAudio(audioClip);
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HideLoading");
            // The message ends right after '#', so its value part is empty.
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicTotalLength#");
        }
        // The WWW is disposed on success and on error alike, after audioClip has been taken from
        // it.
        www.Dispose();
        www = null;
    }

    public void StopLoad()
    {
        StopAllCoroutines();
    }

    public void LoadResouse(string _url, UnityAction<WWW>  CallBackFun  , WWWForm _wwwform=null)
    {
        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");
        }
        else
        {
            StartCoroutine(LoadResouse_RequestServer(_url,  CallBackFun,  _wwwform));
        }
    }

    private IEnumerator LoadResouse_RequestServer(string _url, UnityAction<WWW>  CallBackFun  ,WWWForm _wwwform)
    {
        // _url is added to a fixed common-admin base path, and _wwwform is passed on as given.
        WWW www = new WWW("http://media-api.example:6300/common-admin/" + _url , _wwwform);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("出错！！！" + www.error+_url);     
        }
        else
        {
            // The callback runs before Dispose, so it must take out any text or bytes it needs
            // before it returns.
            CallBackFun(www);            
        }
        www.Dispose();
        www = null;
    }

    public void LoadResFromLocal(string _path, UnityAction<WWW> CallBackFun)
    {
        StartCoroutine(LoadResFromLocal_IE(_path, CallBackFun));
    }
    private IEnumerator LoadResFromLocal_IE(string _path, UnityAction<WWW> CallBackFun)
    {
        // _path is relative to persistentDataPath.
        WWW www = new WWW("file:///" + Application.persistentDataPath + "/" + _path);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("加载出错" + www.error);
        }
        else
        {
            CallBackFun(www);
        }
        www.Dispose();
        www = null;
    }

    //请求视频
    public void LoadGuideVideo(string _videoName)
    {
        StopAllCoroutines();

        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            Debug.Log("没有网络！！！！");
        }
        else
        {
            StartCoroutine(LoadGuideVideo_FromServer(_videoName));
        }

    }

    //接收视频的方法
    public IEnumerator LoadGuideVideo_FromServer(string _videoName)
    {
        // The same _videoName plus ".mp4" names both the server file and the local copy.
        wwwVideo = new WWW("http://media-api.example:6300/resources/fileupload/video/" + _videoName + ".mp4");
        Debug.Log("http://media-api.example:6300/resources/fileupload/video/" + _videoName + ".mp4");
        yield return wwwVideo;
        if (wwwVideo.error != null)
        {
            Debug.Log("加载出错" + wwwVideo.error);
        }
        else
        {         
            // The Video folder is created the first time it is needed.
            if (!Directory.Exists(Application.persistentDataPath + "/Video"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Video");
            }
            //本地文件写入
            string Path = Application.persistentDataPath + "/Video/" + _videoName + ".mp4";
            // A later download with the same name overwrites the local file.
            File.WriteAllBytes(Path, wwwVideo.bytes);
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("HideLoadingUI#");
            MainScnenDataManager._instace.mainScnenUIManager.PlayGuideVideo(_videoName);
        }
    }

    //销毁视频下载缓存
    public void DestroyLoadWWWVideo()
    {
        StopAllCoroutines();
        if (wwwVideo != null)
        {
            wwwVideo.Dispose();
            wwwVideo = null;
        }
    }
    public void DestroySound()
    {
        if (wwwSound != null)
        {
            Debug.Log("销毁资源！！！！！！！！！！！");
            audioClip = null;
            wwwSound.Dispose();
            wwwSound = null;
            // Assets are unloaded only when a sound download was actually held.
            Resources.UnloadUnusedAssets();
        }
    }

    public void ActionFun(string _type)
    {
        // Only the part before the first '#' is matched, and any name other than
        // DestroyLoadWWWVideo is ignored.
        string[] temp = _type.Split('#');
        switch (temp[0])
        {
            case "DestroyLoadWWWVideo":
                DestroyLoadWWWVideo();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 发送JSON请求
    /// </summary>
    /// <param name="_url">请求的url地址</param>
    /// <param name="CallBackFun">回调方法</param>
    /// <param name="_customParam">Json字符串</param>
    public void JsonTypeRequest(string _url , UnityAction<WWW> CallBackFun,  string _customParam)
    {
        StartCoroutine(JsonTypeRequest_Server(_url, CallBackFun, _customParam));
    }


    IEnumerator JsonTypeRequest_Server(string _url, UnityAction<WWW> CallBackFun, string _customParam)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(_customParam);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("content-type", "application/json;charset=utf-8");
        WWW www = new WWW("http://media-api.example:6300/common-admin/" + _url , bytes , headers);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("出错" + www.error);
        }
        else
        {
            CallBackFun(www);
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Stops pending loads and disposes both held downloads when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
        DestroySound();
        DestroyLoadWWWVideo();
    }

}
