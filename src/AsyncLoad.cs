/*
 * Starts a loading scene. On Start it frees unused assets, opens the loading panel on top and
 * begins the asynchronous scene load through ScenesManager. A separate path looks for a model
 * asset bundle under the persistent data folder. When the bundle is missing, that path downloads
 * it with WWW and saves it before starting the same scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AsyncLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // This runs before the loading panel opens, so memory held by assets from the previous
        // scene can be released first.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UIManager.Instance.OpenUIOnTop("UI/AsyncLoadPanel");
        ScenesManager.Instance.StartAsyncLoadScene();
    }

    /// <summary>
    /// 检查熊果模型是否本地存在,不存在则从服务器下载
    /// </summary>
    public void CheckXiongGuoModel()
    {
        if (System.IO.File.Exists (Application.persistentDataPath + "/Model/xiongguo.assetbundle"))
        {
            Debug.Log("熊果模型存在");
            ScenesManager.Instance.StartAsyncLoadScene();
        }
        else
        {
           Debug.Log("熊果模型不存在");
            StartCoroutine(LoadModelFromServer("http://ar.example/model/xiongguoModel/xiongguo.assetbundle"));
        }
    }
    /// <summary>
    /// 从服务器下载模型
    /// </summary>
    /// <param name="_url"></param>
    /// <returns></returns>
    public IEnumerator LoadModelFromServer(string _url)
    {
        WWW www = new WWW(_url);
        yield return www;
        // On a failed download only the error is logged, and this path never starts the scene
        // load.
        if (www.error != null)
        {
            #region 加载错误
            Debug.Log("加载出错" + www.error);
            #endregion
        }
        else
        {
            #region 加载正常
           
            string path = Application.persistentDataPath + "/Model/xiongguo.assetbundle";
            // CreateDirectory does nothing when the folder already exists, and WriteAllBytes
            // replaces any earlier file at the same path.
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Model");
            System.IO.File.WriteAllBytes(path, www.bytes);
            ScenesManager.Instance.StartAsyncLoadScene();
            #endregion
        }
        if (www.assetBundle != null)
            www.assetBundle.Unload(false);
        www = null;
    }
}
