/*
 * Runs the clothes screen. Start subscribes ActionFun to the main UI manager's CallActionEvent and
 * posts a page-access record for "clothesScnen" to "access/add". A clothing choice is passed to
 * the main UI manager as a "ChangeClothes#index" action. Leaving the screen, by Escape or by a
 * "BackMainScene" action, posts the same access record again and resets the main manager's
 * interface flags, sound and speech listening. OnDestroy removes the subscription, so ActionFun
 * only receives actions while this object exists.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClothesInterfaceManager : MonoBehaviour {
    public GameObject clickColthesHand;
    public GameObject backHand;

    private void Start()
    {
        // Subscribed first so a "BackMainScene" action raised anywhere through the main UI manager
        // can close this screen; OnDestroy removes it again.
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent += ActionFun;
        PageTJStruct pageTJStruct = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id,MainScnenDataManager._instace.launchPanel.deviceID,"clothesScnen");
        string jsonString = JsonMapper.ToJson(pageTJStruct);
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add",string.Empty,string.Empty,string.Empty,string.Empty,"jsonType",jsonString);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //退出键
            Debug.Log("退出键");
            BackMainScene();
        }
    }


    /// <summary>
    /// 返回主场景
    /// </summary>
    public void BackMainScene()
    {
        PageTJStruct pageTJStruct = new PageTJStruct(AccountManager.Instance.CurAccountInfo.id,MainScnenDataManager._instace.launchPanel.deviceID,"clothesScnen");
        string jsonString = JsonMapper.ToJson(pageTJStruct);
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("access/add",string.Empty,string.Empty,string.Empty,string.Empty,"jsonType",jsonString);
        // Re-allows other screens, turns off the TV and story modes, stops sound and turns speech
        // listening back on, in that order.
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = true;
        MainScnenDataManager._instace.mainScnenUIManager.EnterTVScenen_IOS(false);
        MainScnenDataManager._instace.mainScnenUIManager.EnterStoryScenen_IOS(false);
        MainScnenDataManager._instace.soundItem.CloseSound();
        MainScnenDataManager._instace.mainScnenUIManager.UnityToAndroid_canListenSpeech();
    }

    /// <summary>
    /// 切换衣服
    /// </summary>
    public void ChangeClothes(string _clothesIndex)
    {
        // Random.Range with int arguments excludes its upper bound, so musicIndex is 2 or 3.
        int musicIndex = Random.Range(2, 4);    //更换衣服音效
        // Index "0" changes clothes silently; every other index plays one of the two sounds.
        if (!_clothesIndex.Equals("0"))
            MainScnenDataManager._instace.soundItem.PlaySound(musicIndex);
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("ChangeClothes#" + _clothesIndex);
    }


    public void ActionFun(string _type)
    {
        // Only the text before the first '#' picks the action, and every action except
        // "BackMainScene" is ignored here.
        string[] splitArray = _type.Split(new char[1] { '#' });


        switch (splitArray[0])
        {
            case "BackMainScene":
                BackMainScene();
                break;

        }

    }

    void OnDestroy()
    {
        // The shared manager may already be gone when this object is torn down with the scene.
        if (MainScnenDataManager._instace != null)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEvent -= ActionFun;
        }
    }



}
