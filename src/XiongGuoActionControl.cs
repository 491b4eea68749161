/*
 * Drives one animated character: it picks and loops animation clips, swaps outfits, walks its
 * parent object toward the camera's x position, and turns screen taps into actions. Start
 * subscribes PlayXiongGuoAction to the UI manager's CallXiongGuoActionEvent, so most behaviour
 * arrives as '#'-separated command strings, and OnDestroy removes that handler. Each animation
 * mode is a coroutine that restarts itself after its clip's length, and most mode switches call
 * StopAllCoroutines first so the new loop replaces the old one. Update runs walking and touch
 * handling every frame, while interfaceState, xiongGuoIsMoving and camerCanMove are shared with
 * the UI manager. The chosen outfit is stored in PlayerPrefs before login and in the account's
 * userInfo.body after login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XiongGuoActionControl : MonoBehaviour
{
    #region 检测熊果状态变化属性

    /// <summary>
    /// Extra objects switched on during some clips. Index 0 and 1 go together (click clip 3, rest
    /// clip 30), 2 goes with rest clip 29, 3 goes with rest clip 27, and 4 is left on by
    /// ResetXiongGuoPropertyHide, so the array needs at least five elements.
    /// </summary>
    public GameObject[] XiongGuoProperty;

    public GameObject xiongGuoXiaYaChi;

        /// <summary>
        /// 熊果有三种款式的衣服,按照款式添加进数组里面,根据不同的款式显示不同的游戏物体
        /// </summary>
    public GameObject[] xiongGuoClothes_One;

    public GameObject[] xiongGuoClothes_Two;

    public GameObject[] xiongGuoClothes_Three;

    /// <summary>
    /// Becomes key 0 of xiongGuoClothesAll. The logged-in default view hides only this set before
    /// showing the account's outfit, and the ChangeClothesFirst command shows only this set.
    /// </summary>
    public GameObject[] xiongGuoDefaultClothes;

    /// <summary>
    /// 需要把每一种款式的衣服都作为一个网格蒙皮添加到数组里面，以便在不同的情况下换装
    /// </summary>
    public Texture2D[] xiongGuoClothesTexture;

    /// <summary>
    /// 熊果身体部分
    /// </summary>
    public SkinnedMeshRenderer xiongGuoBody;

    /// <summary>
    /// Outfit key (0 to 3) mapped to that outfit's objects. The keys are contiguous from 0, so the
    /// loops over 0..Count-1 reach every set. It stays null until Start calls LoadXiongGuoClothes.
    /// </summary>
    public Dictionary<int, UnityEngine.GameObject[]> xiongGuoClothesAll;

    /// <summary>
    /// Fixed world positions for the parent object, looked up by XiongGuoResetPos. Key 3 is used
    /// when entering the TV interface and key 4 when entering the clothes interface.
    /// </summary>
    public Dictionary<int, Vector3> xiongGuoPoss;

    #endregion

    #region 检测熊果动作

    /// <summary>
    /// Overwritten in Start by GetComponent, so any inspector value is replaced.
    /// </summary>
    public Animation xiongguoAnimation;

    /// <summary>
    /// Backing field for XiongGuoCanMove. The setter's side effects run on every assignment, even
    /// when the value does not change.
    /// </summary>
    private bool xiongGuoCanMove = false;

    /// <summary>
    /// Setting true marks the character as moving and starts the walk loop. Setting false clears
    /// the flag before choosing an idle range, which is required because PlayIdelAnimation returns
    /// early while xiongGuoIsMoving is true. The idle range is 36–37 in the TV interface and 0–2
    /// elsewhere.
    /// </summary>
    public bool XiongGuoCanMove
    {
        get
        {
            return xiongGuoCanMove;
        }
        set
        {
            xiongGuoCanMove = value;
            if (xiongGuoCanMove)
            {
                //如果熊果开始走路，播放走路的动画
                MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving = true;
                XiongGuoWalk();
            }
            else
            {
                //如果熊果不再走路，播放待机的动画
                MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving = false;

                if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState == InterfaceState.TV_Interface)
                {
                    PlayIdelAnimation(36, 38);
                }
                else
                {
                    PlayIdelAnimation(0, 3);
                }
            }
        }
    }


    #endregion


    /// <summary>
    /// Addressed only by hard-coded indices up to 43, so at least 44 clips must be assigned in that
    /// order.
    /// </summary>
    public AnimationClip[] xiongguoAnimationClips;

    /// <summary>
    /// Largest horizontal drift in pixels for which a single touch still counts as a tap. It is set
    /// to 12% of screen width, for example 1080 × 0.12 = 129.6 pixels.
    /// </summary>
    private float touchDistence;

    /// <summary>
    /// Screen position where the current single touch began, compared against the release position
    /// in ClickAction.
    /// </summary>
    private Vector2 touchPos_One;

    public Vector3 xiongGuoPos;

    //控制熊果的影子
    public GameObject xiongGuoShadow;

    //控制熊果在摄像机跟前
    private Transform parentTransform;


    /// <summary>
    /// Order matters here. The Animation component must be fetched before PlayIdelAnimation uses
    /// it, and LoadXiongGuoClothes must build the dictionary before ViewXiongGuoClothes_Default
    /// indexes it. The object must also have a parent.
    /// </summary>
    void Start()
    {
        Application.runInBackground = true;
        // Commands raised before this subscription are not received. OnDestroy removes the
        // handler.
        MainScnenDataManager._instace.mainScnenUIManager.CallXiongGuoActionEvent += PlayXiongGuoAction;
        xiongguoAnimation = GetComponent<Animation>();
        // Movement, rotation and position resets all act on the parent, so everything under it
        // moves together.
        parentTransform = this.gameObject.transform.parent.gameObject.transform;//获取熊果的父物体
        xiongGuoPos = parentTransform.position;
        touchDistence = Screen.width * 0.12f;

        #region 熊果换装相关
        LoadXiongGuoClothes();
        ViewXiongGuoClothes_Default();
        XiongGuoPos();
        #endregion

        #region 默认熊果动画相关
        PlayIdelAnimation(0, 3);

        #endregion

    }

    #region 熊果换装部分

    /// <summary>
    /// 这一部分就是动态加载出熊果身上的衣服
    /// </summary>
    /// 
    public void LoadXiongGuoClothes()
    { 
        // The keys must stay 0..3 without gaps, because callers loop by Count and index directly
        // with outfit numbers.
        xiongGuoClothesAll = new Dictionary<int, GameObject[]>(){ { 0,xiongGuoDefaultClothes},{ 1, xiongGuoClothes_One} , {2,xiongGuoClothes_Two},{3, xiongGuoClothes_Three } };
    }

    public void XiongGuoPos()
    { 
        // Keys 0 to 4. Only x and y differ, and every position shares z = 45.92.
        xiongGuoPoss = new Dictionary<int, Vector3>() {
            { 0,new Vector3(0.19777f,-24.4f, 45.92f)},
            {1,new Vector3(1.1f,-27.48f,45.92f) },
            {2,new Vector3(0.1977f, -21.3f,45.92f) },
            {3,new Vector3(-1.6f,-28.2f,45.92f) },
            {4,new Vector3(0.19777f,-19.5f, 45.92f) }
        };
    }


    /// <summary>
    /// The Space key repeats the TV-button path from ClickAction, then walking and tap handling run
    /// every frame.
    /// </summary>
    void Update()
    {
            //执行热键，方便调试用
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("点击TV");
            //熊果返回原位
            MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
            // Any top UI layer other than 0 stops the TV switch here.
            if (!UIManager.Instance.currTopLayer.Equals(0))
            {
                return;
            }
            if (MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf == true)
            {
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
                return;
            }
            //停止熊果所有的语音
            MainScnenDataManager._instace.soundItem.CloseIdelSound();
            OpenTVScene();
            ResetXiongGuoPropertyHide();
        }

        XiongGuoMove();
        ClickAction();
    }

    /// <summary>
    /// 默认换装，应该第一个会调用到这个方法，根据PlayerPrefs里面的存储设置熊果衣服
    /// </summary>
    public void ViewXiongGuoClothes_Default()
    {
        // Before login the outfit comes from PlayerPrefs; after login it comes from the account's
        // userInfo.body.
        if (!MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess)
        {          
            if (PlayerPrefs.HasKey("clothesIndex") == true)
            {
                string clothesIndex = PlayerPrefs.GetString("clothesIndex");
                // int.Parse throws on a non-numeric value. The parsed index must also be a key 0–3
                // and a valid texture index. In this class only ChangeXiongGuoClothes writes this
                // key.
                int index = int.Parse(clothesIndex);           
                // Every set is hidden before the chosen one is shown, so exactly one outfit's
                // objects remain active.
                for (int i = 0; i < xiongGuoClothesAll.Count; i++)
                {
                    for (int m = 0; m < xiongGuoClothesAll[i].Length; m++)
                    {
                        xiongGuoClothesAll[i][m].SetActive(false);
                    }
                }

                xiongGuoBody.material.mainTexture = xiongGuoClothesTexture[index];
                for (int j = 0; j < xiongGuoClothesAll[index].Length; j++)
                {
                    xiongGuoClothesAll[index][j].SetActive(true);
                }
            }
        }
        else
        {
            try
            {
                if (AccountManager.Instance == null)
                {
                    return;
                }
                // A body value of 0 leaves the current objects as they are. For a non-zero value,
                // for example 2, set 0 is hidden, xiongGuoClothes_Two is shown and texture 2 is
                // applied.
                if(AccountManager.Instance.CurAccountInfo.userInfo.body.Equals(0)){
                    return;
                }
                // Only the default set is hidden, so sets 1–3 are expected to be off already at
                // this point.
                for (int i = 0; i < xiongGuoClothesAll[0].Length; i++)
                {
                    xiongGuoClothesAll[0][i].SetActive(false);
                }
                for (int i = 0; i < xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body].Length; i++)
                {
                    xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body][i].SetActive(true);
                }
                xiongGuoBody.material.mainTexture = xiongGuoClothesTexture[AccountManager.Instance.CurAccountInfo.userInfo.body];
            }
            catch (System.Exception ex)
            {
                // Any exception, such as a missing account field or a body value outside the
                // dictionary, is only logged, and whatever was already switched stays switched.
                Debug.Log(ex.ToString());
            }
               
        }

    }

    /// <summary>
    /// 主界面的换装装，传入每一个衣服按钮对应的键值
    /// </summary>
    /// <param name="_clothesIndex"></param>
    public void ChangeXiongGuoClothes(string _clothesIndex)
    {

        // Offline path: hide all sets, show the chosen one, then save the string so
        // ViewXiongGuoClothes_Default restores it on the next start.
        if (!MainScnenDataManager._instace.mainScnenUIManager.isLoginSuccess)
        {
            for (int i = 0; i < xiongGuoClothesAll.Count; i++)
            {
                for (int j = 0; j < xiongGuoClothesAll[i].Length; j++)
                {
                    xiongGuoClothesAll[i][j].SetActive(false);
                }
            }

            xiongGuoBody.material.mainTexture = xiongGuoClothesTexture[int.Parse(_clothesIndex)];
            for (int i = 0; i < xiongGuoClothesAll[int.Parse(_clothesIndex)].Length; i++)
            {
                xiongGuoClothesAll[int.Parse(_clothesIndex)][i].SetActive(true);
            }

            PlayerPrefs.SetString("clothesIndex", _clothesIndex);
        }
        else
        {
            // Logged-in path: choosing the current outfit does nothing. Otherwise the old set is
            // hidden, body is updated locally, the new set and texture are shown, and the server
            // is told. The reply is only logged, so the local change does not wait for it or
            // depend on it.
            if (int.Parse(_clothesIndex).Equals(AccountManager.Instance.CurAccountInfo.userInfo.body))
            {
                return;
            }
            for (int i = 0; i < xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body].Length; i++)
            {
                xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body][i].SetActive(false);
            }

            AccountManager.Instance.CurAccountInfo.userInfo.body = int.Parse(_clothesIndex);
            xiongGuoBody.material.mainTexture = xiongGuoClothesTexture[AccountManager.Instance.CurAccountInfo.userInfo.body];
            for (int i = 0; i < xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body].Length; i++)
            {
                xiongGuoClothesAll[AccountManager.Instance.CurAccountInfo.userInfo.body][i].SetActive(true);
            }
            AccountManager.Instance.UpdateBody(AccountManager.Instance.CurAccountInfo.userInfo.body, UpdateClothIndexResult);
        }
    }

    /// <summary>
    /// Callback for AccountManager.UpdateBody; it only logs the server reply.
    /// </summary>
    public void UpdateClothIndexResult(string _result)
    {
        Debug.Log(_result);
    }

    #endregion

    #region 唱歌和跳舞
    /// <summary>
    /// 停止掉熊果的所有协程
    /// </summary>
    public void StopAllCoroutines_XiongGuo()
    {
        // Public wrapper so the ClothesButton path and the StopAllCoroutines_XiongGuo command can
        // stop every loop on this component.
        StopAllCoroutines();
    }

    /// <summary>
    /// Running loops are stopped in every case, but the music loop starts only when loadType is
    /// Music; otherwise the current clip is left playing with no loop behind it.
    /// </summary>
    public void PlayMusicAnimation()
    {
        StopAllCoroutines();
        if (MainScnenDataManager._instace.mainScnenUIManager.loadType.Equals(LoadType.Music))
        {
            StartCoroutine(PlayMusicAnimation_Loop());
        }
    }

    public IEnumerator PlayMusicAnimation_Loop()
    {
        // The integer Random.Range excludes its upper bound, so clips 14 through 25 are picked,
        // with a new pick on each pass.
        int randomIndex = Random.Range(14, 26);
        xiongguoAnimation.clip = xiongguoAnimationClips[randomIndex];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[randomIndex].name, 1.0f);
        // Instead of looping the clip, the coroutine waits one clip length and starts a fresh copy
        // of itself. WaitForSeconds uses scaled time, so these loops pause while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(PlayMusicAnimation_Loop());
    }
    #endregion

    #region 熊果播放听语音动作

    public void PlayXiongGuoListningAction()
    {
        StopAllCoroutines();
        StartCoroutine(PlayListningAnimation_Loop());
    }

    public IEnumerator PlayListningAnimation_Loop()
    {
        // Clip 7 repeats until another mode stops the coroutines.
        xiongguoAnimation.clip = xiongguoAnimationClips[7];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[7].name, 1.0f);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(PlayListningAnimation_Loop());
    }

    #endregion



    #region 播放熊果待机动画

    /// <summary>
    /// Ignored while walking. The end index is exclusive, so (0,3) picks 0–2, (36,38) picks 36 or
    /// 37, and (42,43) always picks 42.
    /// </summary>
    public void PlayIdelAnimation(int beginIndex, int stopIndex)
    {
        if (MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving)
        {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(PlayIdelAnimation_loop(beginIndex, stopIndex));
    }

    public IEnumerator PlayIdelAnimation_loop(int beginIndex, int stopIndex)
    {
        int randomIndex = Random.Range(beginIndex, stopIndex);
        // Idle clips 0–2 unlock the camera and close idle sound on every pass, which undoes the
        // camera lock set by the click animation.
        if (randomIndex.Equals(0) || randomIndex.Equals(1) || randomIndex.Equals(2))
        {
            MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = true;
            MainScnenDataManager._instace.soundItem.CloseIdelSound();
        }

        xiongguoAnimation.clip = xiongguoAnimationClips[randomIndex];
        // Play switches clips immediately, whereas the other modes use CrossFade blends.
        xiongguoAnimation.Play(xiongguoAnimationClips[randomIndex].name);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(PlayIdelAnimation_loop(beginIndex, stopIndex));
    }

    #endregion

    #region 播放生气动作

    /// <summary>
    /// Taps are ignored while walking and outside the main XiongGuo interface. The camera stays
    /// locked until the idle loop reaches clips 0–2 again.
    /// </summary>
    public void PlayXiongGuoClickAnimation()
    {
        if (MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving)
        {
            return;
        }
        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
        {
            MainScnenDataManager._instace.soundItem.CloseIdelSound();
            StopAllCoroutines();
            MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
            MainScnenDataManager._instace.soundItem.CloseIdelSound();
            StartCoroutine(PlayXiongGuoClickAnimation_Loop());
        }

    }

    public IEnumerator PlayXiongGuoClickAnimation_Loop()
    {
       // Picks clip 3, 4 or 5, and randomIndex-3 maps it to click sound 0, 1 or 2. Only clip 3
       // shows objects 0 and 1, and it hides them again after the clip.
       int randomIndex = Random.Range(3, 6);
        Debug.Log(randomIndex);
        if (randomIndex.Equals(3))
        {
            XiongGuoProperty[0].SetActive(true);
            XiongGuoProperty[1].SetActive(true);
        }
        MainScnenDataManager._instace.soundItem.PlayXiongGuoClickSound(randomIndex-3);
        xiongguoAnimation.clip = xiongguoAnimationClips[randomIndex];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[randomIndex].name, 1.0f);

        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        if (randomIndex.Equals(3))
        {
            XiongGuoProperty[0].SetActive(false);
            XiongGuoProperty[1].SetActive(false);
        }
        // A click plays once rather than looping. Afterwards the character returns to idle 0–2,
        // clears the iOS click state set in ClickAction, and restarts speech when speechOpen is
        // set.
        PlayIdelAnimation(0, 3);
        MainScnenDataManager._instace.mainScnenUIManager.EnterClickXGAction_IOS(false);
        if (MainScnenDataManager._instace.mainScnenUIManager.speechOpen)
        {
            MainScnenDataManager._instace.mainScnenUIManager.StartSpeech();
        }

    }

    #endregion

    #region 熊果走动
    /// <summary>
    /// 控制熊果的走动
    /// </summary>
    public void XiongGuoMove()
    {
        // The UI manager's camera and character transforms are compared on x only. Walking starts
        // when the gap exceeds 10 and stops below 0.2, and gaps in between change nothing. For
        // example, with a still camera a gap of 10.5 shrinks by 0.2 per frame and stops after 52
        // frames at 0.1.
        if (Mathf.Abs(MainScnenDataManager._instace.mainScnenUIManager.camerPos.position.x - MainScnenDataManager._instace.mainScnenUIManager.xiongGuoPos.position.x) > 10f && XiongGuoCanMove == false)
        {
            // Assigning through the property also starts the walk animation and sets
            // xiongGuoIsMoving.
            XiongGuoCanMove = true;
            MainScnenDataManager._instace.soundItem.CloseIdelSound();
        }

        if (XiongGuoCanMove == false)
        {
            return;
        }
        if (Mathf.Abs(MainScnenDataManager._instace.mainScnenUIManager.camerPos.position.x - MainScnenDataManager._instace.mainScnenUIManager.xiongGuoPos.position.x) < 0.2f)
        {
            if (XiongGuoCanMove == true)
            {
                XiongGuoCanMove = false;
                Debug.Log("熊果停止走动！！！！！！");
                // Turns the parent back to a 180° yaw once it arrives.
                parentTransform.localEulerAngles = new Vector3(0, 180f, 0);
            }
        }
        else
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.camerPos.position.x > MainScnenDataManager._instace.mainScnenUIManager.xiongGuoPos.position.x)
            {
                // Yaw 90 faces +x while stepping right; the other branch uses -90 while stepping
                // left.
                parentTransform.localEulerAngles = new Vector3(0, 90, 0);
                // The yaw only turns the bear; the step is along world x, the axis the gap is
                // measured on, so each side steps toward the camera; the step is per frame, not
                // scaled by Time.deltaTime, so walking speed follows the frame rate.
                parentTransform.Translate(0.2f, 0, 0, Space.World);
            }
            else
            {
                parentTransform.localEulerAngles = new Vector3(0, -90, 0);
                parentTransform.Translate(-0.2f, 0, 0, Space.World);
            }
        }

    }

    /// <summary>
    /// 熊果走路，
    /// </summary>
    public void XiongGuoWalk()
    {
        // Walking replaces any running loop, such as speech, idle or music.
        StopAllCoroutines();
        StartCoroutine(XiongGuoWalk_Loop());
    }

    public IEnumerator XiongGuoWalk_Loop()
    {
        // Walk clip 26 and the walk sound restart together on every pass.
        xiongguoAnimation.clip = xiongguoAnimationClips[26];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[26].name, 0.5f);
        MainScnenDataManager._instace.soundItem.PlayXiongGuoWalkSound();
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoWalk_Loop());
    }
    #endregion

    #region 熊果说话

    /// <summary>
    /// 每当接收语音回答的时候调用
    /// </summary>
    public void XiongGuoSpeech()
    {
        // Ignored while walking. An intro clip 10 or 11 plays first, then XiongGuoSpeech_One
        // switches to the loop clip two indices higher, for example 11 then 13.
        if (MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving)
        {
            return;
        }
        StopAllCoroutines();
        int randomIndex = Random.Range(10, 12);
        xiongguoAnimation.clip = xiongguoAnimationClips[randomIndex];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[randomIndex].name, 0.5f);
        StartCoroutine(XiongGuoSpeech_One(randomIndex));
    }

    public IEnumerator XiongGuoSpeech_One(int randomIndex)
    {
        // The wait is computed when the coroutine starts, using the intro clip assigned just
        // before.
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoSpeech_Loop(randomIndex + 2));
    }

    public IEnumerator XiongGuoSpeech_Loop(int clipIndex)
    {
        xiongguoAnimation.clip = xiongguoAnimationClips[clipIndex];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[clipIndex].name, 0.5f);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoSpeech_Loop(clipIndex));
    }

    //TV
    public void XiongGuoSpeech_TV()
    {
        // TV speech plays intro clip 39, then loops clip 41 through XiongGuoSpeech_Loop.
        StopAllCoroutines();
        xiongguoAnimation.clip = xiongguoAnimationClips[39];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[39].name, 0.5f);
        StartCoroutine(XiongGuoSpeech_OneTV(39));
    }
    public IEnumerator XiongGuoSpeech_OneTV(int clipIndex)
    {
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoSpeech_Loop(clipIndex + 2));
    }



    //故事
    public void XiongGuoSpeech_Story()
    {
        // Story speech plays clip 33, then keeps looping clip 33 through XiongGuoSpeech_Loop.
        StopAllCoroutines();
        xiongguoAnimation.clip = xiongguoAnimationClips[33];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[33].name, 0.5f);
        StartCoroutine(XiongGuoSpeech_OneStory(34));
    }
    public IEnumerator XiongGuoSpeech_OneStory(int clipIndex)
    {
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoSpeech_Loop(33));
    }


    #endregion

    #region 熊果思考

    /// <summary>
    /// 在每次点击听语音图标，和点击关闭听语音图标的时候调用,熊果GetReady
    /// </summary>
    public void XiongGuoThinking()
    {
        // Ignored while walking. It stops all loops and crossfades to clip 8 without starting any
        // coroutine, so nothing follows that clip from here.
        if (MainScnenDataManager._instace.mainScnenUIManager.xiongGuoIsMoving)
        {
            return;
        }
        StopAllCoroutines();
        xiongguoAnimation.clip = xiongguoAnimationClips[8];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[8].name, 0.5f);
    }

    public IEnumerator XiongGuoThinking_One()
    {
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoThinking_Loop());
    }

    public IEnumerator XiongGuoThinking_Loop()
    {
        xiongguoAnimation.clip = xiongguoAnimationClips[9];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[9].name, 0.5f);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(XiongGuoThinking_Loop());
    }
    #endregion

    #region 停止和播放熊果动画

    /// <summary>
    /// Pauses the whole game clock, not only this character. Because the loops wait in scaled time,
    /// they stay frozen until StartXiongGuoAnimation restores a time scale of 1.
    /// </summary>
    public void StopXiongGuoAnimation()
    {
        if (!Time.timeScale.Equals(0))
        {
            Time.timeScale = 0;
        }
    }

    public void StartXiongGuoAnimation()
    {
        if (!Time.timeScale.Equals(1))
        {
            Time.timeScale = 1;
        }
    }
    #endregion

    #region 熊果动画整体播放方法
    /// <summary>
    /// The text before the first '#' selects the action, and later fields are arguments. For
    /// example, "idel#0#3" becomes PlayIdelAnimation(0, 3) and "xiongGuoResetPos#4" moves the
    /// parent to position 4. Unknown names are ignored. "idel" without two numeric fields throws,
    /// whereas the reset and clothes cases check Length first.
    /// </summary>
    public void PlayXiongGuoAction(string _eventType)
    {
        string[] eventTypes = _eventType.Split('#');
        switch(eventTypes[0]){
            case "speech":
                XiongGuoSpeech();
                break;
            case "speechTV":
                XiongGuoSpeech_TV();
                break;
            case "speechStory":
                XiongGuoSpeech_Story();
                break;
            case "thinking":
                XiongGuoThinking();
                break;
            case "speechFinish":
                PlayIdelAnimation(0, 3);
                break;
            case "speechFinishTV":
                PlayIdelAnimation(36, 38);
                break;
            case "speechFinishStory":
                // This case starts a coroutine without stopping the ones already running.
                StartCoroutine(PlayIdelAnimation_First());
                break;
            case "musicX":
                PlayMusicAnimation();
                break;
            case "idel":
                PlayIdelAnimation(int.Parse(eventTypes[1]), int.Parse(eventTypes[2]));
                break;
            case "StopXGAnimation":
                StopXiongGuoAnimation();
                break;
            case "PlayXGAnimation":
                StartXiongGuoAnimation();
                break;
            case "xiongGuoResetPos":
                if (eventTypes.Length > 1)
                {
                    XiongGuoResetPos(int.Parse(eventTypes[1]));
                }
                break;
            case "ChangeClothes":
                if (eventTypes.Length > 1)
                {
                    // Plays clip 43 once, then settles into idle clip 42 while the outfit
                    // switches.
                    XiongGuoAction_ActionToIdel(43);
                    ChangeXiongGuoClothes(eventTypes[1]);
                }
                break;
            case "openTV":
                Debug.Log("打开电视");
                // A return inside this switch leaves the whole method, so nothing after the switch
                // runs.
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
                if (!UIManager.Instance.currTopLayer.Equals(0))
                {
                    return;
                }
                //停止熊果所有的语音
                MainScnenDataManager._instace.soundItem.CloseIdelSound();
                OpenTVScene();
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("XiongGuoShadowHide");
                break;
            case "changeClothesScene":
                //找到位置，更换背景和界面切换
                if (!MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
                {
                    return;
                }
                MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
                MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#4");
                MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.Clothes_Interface;
                MainScnenDataManager._instace.mainScnenUIManager.ChangeBGTexture(0,3);
                MainScnenDataManager._instace.mainScnenUIManager.LoadClothesInterface();
                MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
                PlayIdelAnimation(42, 43);
                break;
            case "DefaultChangeClothes":
                ViewXiongGuoClothes_Default();
                break;
            case "XiongGuoShadowHide":
                XiongGuoShadowHide();
                break;
            case "XiongGuoShadowView":
                XiongGuoShadowView();
                break;
            case "PlayXiongGuoRestAction":
                PlayXiongGuoRestAnimation();
                break;
            case "ResetXiongGuoPropertyHide":
                ResetXiongGuoPropertyHide();
                break;
            case "StopAllCoroutines_XiongGuo":
                StopAllCoroutines_XiongGuo();
                break;
            case "ChangeClothesFirst":
                // Forces outfit 0 and texture 0 on screen without touching PlayerPrefs or the
                // account's body value.
                for (int i = 0; i < xiongGuoClothesAll.Count; i++)
                {
                    for (int m = 0; m < xiongGuoClothesAll[i].Length; m++)
                    {
                        xiongGuoClothesAll[i][m].SetActive(false);
                    }
                }

                xiongGuoBody.material.mainTexture = xiongGuoClothesTexture[0];
                for (int i = 0; i < xiongGuoClothesAll[0].Length; i++)
                {
                    xiongGuoClothesAll[0][i].SetActive(true);
                }
                break;
            case "PlayXiongGuoListningAction":
                PlayXiongGuoListningAction();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Plays clip 35 once, then moves to idle 31–32. That last step is skipped while walking,
    /// because PlayIdelAnimation returns early then.
    /// </summary>
    public IEnumerator PlayIdelAnimation_First()
    {
        xiongguoAnimation.clip = xiongguoAnimationClips[35];
        xiongguoAnimation.Play(xiongguoAnimationClips[35].name);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        PlayIdelAnimation(31, 33);
    }

    /// <summary>
    /// Hides the shadow object; XiongGuoShadowView shows it again.
    /// </summary>
    public void XiongGuoShadowHide()
    {
        xiongGuoShadow.SetActive(false);
    }

    public void XiongGuoShadowView()
    { 
        xiongGuoShadow.SetActive(true);
    }

    #endregion

    #region 鼠标事件射线
    /// <summary>
    /// Nothing happens during the guide or without touches. Any touch in the main interface resets
    /// xiongRestCountTime. Only a single touch counts as a tap: Began stores its position, Ended
    /// compares horizontal drift with touchDistence, and a tap raycasts to a tag.
    /// </summary>
    public void ClickAction()
    {
        //如果正在执行游戏指引
        if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
        {
            return;
        }

        if (Input.touchCount.Equals(0))
        {
            return;
        }

        if (Input.touchCount > 0 && MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
        {
            MainScnenDataManager._instace.mainScnenUIManager.xiongRestCountTime = Time.time;
        }

        if (Input.touchCount.Equals(1))
        {
            Touch touch1 = Input.GetTouch(0);//获取触摸点上的所有信息
            if (touch1.phase.Equals(TouchPhase.Began))
            {
                touchPos_One = touch1.position;
            }
            if (touch1.phase.Equals(TouchPhase.Ended))
            {
                // The same touch as touch1, since exactly one touch is active here.
                Vector2 touchPos_Two = Input.touches[0].position;
                if (Mathf.Abs(touchPos_One.x - touchPos_Two.x) < touchDistence)
                {
                    //使用触屏位置计算才能计算正确，不会出现跳变
                    switch (ScreenPointRay(touch1.position))
                    {
						case "xiongGuoMouth":
							Debug.Log("点击到熊果的嘴");
							break;
						case "xiongGuoBody":
							Debug.Log("点击到熊果的身体");
							// Objects are hidden before the interface checks, so a tap that is
							// then ignored still hides them.
							ResetXiongGuoPropertyHide();
							if (!MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
							{
								return;
							}
							if (!UIManager.Instance.currTopLayer.Equals(0))
							{
								return;
							}
							if (MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf == true)
							{
								return;
							}
                            // Speech recognition pauses for the click animation, which restarts it
                            // afterwards when speechOpen is set.
                            if (MainScnenDataManager._instace.mainScnenUIManager.speechRecg)
                            {
                                MainScnenDataManager._instace.mainScnenUIManager.EnterClickXGAction_IOS(true);
                                MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
                            }
							PlayXiongGuoClickAnimation();
							break;
                        case "TVButton":
                            Debug.Log("点击TV");
							//熊果返回原位
							MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
							if (!UIManager.Instance.currTopLayer.Equals(0))
							{
								return;
							}
							if (MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf == true)
							{
								MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("idel#0#3");
								return;
							}
							//停止熊果所有的语音
							MainScnenDataManager._instace.soundItem.CloseIdelSound();
							OpenTVScene();
							ResetXiongGuoPropertyHide();
                            break;
                        case "ClothesButton":
                            // Objects are hidden before the checks, just as in the body case.
                            ResetXiongGuoPropertyHide();
							if (!MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
							{
								return;
							}
							if (!UIManager.Instance.currTopLayer.Equals(0))
							{
								return;
							}
							if (MainScnenDataManager._instace.mainScnenUIManager.loginFace.activeSelf == true)
							{
								return;
							}
							//停止熊果所有的语音
							MainScnenDataManager._instace.soundItem.CloseIdelSound();
							MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();
							StopAllCoroutines_XiongGuo();
							MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = false;
							// Logs the button press with the device id; the two empty strings fill
							// the unused parameter pair.
							MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "clothesButton", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty,string.Empty);
							MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
							MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#4");
							MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.Clothes_Interface;
							MainScnenDataManager._instace.mainScnenUIManager.ChangeBGTexture(0, 3);
							MainScnenDataManager._instace.mainScnenUIManager.LoadClothesInterface();
							MainScnenDataManager._instace.mainScnenUIManager.StopSpeech();
							PlayIdelAnimation(42, 43);
							break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works only from the main XiongGuo interface. Without login it plays sound 8 and opens the
    /// MainPanel UI instead. Otherwise it stops loops, moves to position 3, switches to the TV
    /// interface, then starts idle 36–37 and loads the TV background and UI.
    /// </summary>
    public void OpenTVScene()
    {
        if (!MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
        {
            return;
        }
        MainScnenDataManager._instace.soundItem.StopSoundButtonAudioSource();
        if (!AppManager.Instance.Login())
        {
            MainScnenDataManager._instace.soundItem.PlaySound(8);
            UIManager.Instance.OpenUIOnTop("UI/MainPanel");
            return;
        }
        StopAllCoroutines_XiongGuo();
        MainScnenDataManager._instace.mainScnenUIManager.canEnterOtherInterface = false;
        MainScnenDataManager._instace.mainScnenUIManager.UpLoadTJData("log/addButtonLog", "buttonType", "TVButton", "deviceid", MainScnenDataManager._instace.launchPanel.deviceID, string.Empty, string.Empty);
        MainScnenDataManager._instace.mainScnenUIManager.CloseAndroidHCSound();
        MainScnenDataManager._instace.mainScnenUIManager.camerCanMove = false;
        MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("xiongGuoResetPos#3");
        // interfaceState is set to TV before the idle starts, so a later stop in walking also
        // picks TV idle clips 36–37.
        MainScnenDataManager._instace.mainScnenUIManager.interfaceState = InterfaceState.TV_Interface;
        PlayIdelAnimation(36, 38);
        MainScnenDataManager._instace.mainScnenUIManager.ChangeBGTexture(0, 0);
        MainScnenDataManager._instace.mainScnenUIManager.LoadTVInterface();
    }

    public IEnumerator deyal()
    {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Casts from the main camera through the touch point and returns the tag of the first collider
    /// hit, or an empty string when nothing is hit, which falls through to the default case.
    /// </summary>
    private string ScreenPointRay(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0.0f));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.collider.gameObject.tag;
        }
        return string.Empty;
    }

    /// <summary>
    /// Plays the given clip once, then the idle range (42,43), which always resolves to clip 42.
    /// </summary>
    public void XiongGuoAction_ActionToIdel(int _indexClip)
    {
        StopAllCoroutines();
        StartCoroutine(XiongGuoAction_ActionTOIdel_loop(_indexClip));
    }

    public IEnumerator XiongGuoAction_ActionTOIdel_loop(int _indexClip)
    {
        xiongguoAnimation.clip = xiongguoAnimationClips[_indexClip];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[_indexClip].name, 1.0f);
        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        PlayIdelAnimation(42, 43);
    }
    #endregion

    #region 休闲休闲动作

    /// <summary>
    /// Hides every object, then turns index 4 back on. With five elements, only object 4 is left
    /// visible.
    /// </summary>
    public void ResetXiongGuoPropertyHide()
    {
        for (int i = 0; i < XiongGuoProperty.Length; i++)
        {
            XiongGuoProperty[i].SetActive(false);
            if (i == 4)
            {
                XiongGuoProperty[i].SetActive(true);
            }


        }
    }

    /// <summary>
    /// Picks 27 to 30. Both 27 and 28 play clip 27 with object 3 and idle sound 4; 29 shows object
    /// 2, and 30 shows objects 0 and 1. The chosen clip repeats until another mode stops the
    /// coroutines.
    /// </summary>
    public void PlayXiongGuoRestAnimation()
    {
        ResetXiongGuoPropertyHide();
        StopAllCoroutines();

        int randomIndex = Random.Range(27, 31);
        if (randomIndex.Equals(27) || randomIndex.Equals(28))
        {
            XiongGuoProperty[3].SetActive(true);
            StartCoroutine(PlayXiongGuoRestAnimation_IEE(27));
        }
        else
        {
            StartCoroutine(PlayXiongGuoRestAnimation_IE(randomIndex));
        }
    }

    public IEnumerator PlayXiongGuoRestAnimation_IE(int _indexClip)
    {
        // Each pass refreshes xiongRestCountTime, which also holds the time of the last touch in
        // the main interface.
        MainScnenDataManager._instace.mainScnenUIManager.xiongRestCountTime = Time.time;
        if (_indexClip.Equals(29))
        {
            XiongGuoProperty[2].SetActive(true);
        }
        else if (_indexClip.Equals(30))
        {
            XiongGuoProperty[0].SetActive(true);
            XiongGuoProperty[1].SetActive(true);
        }

        MainScnenDataManager._instace.soundItem.CloseSound();
        xiongguoAnimation.clip = xiongguoAnimationClips[_indexClip];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[_indexClip].name, 1.0f);

        yield return new WaitForSeconds(xiongguoAnimation.clip.length);
        StartCoroutine(PlayXiongGuoRestAnimation_IE(_indexClip));
    }

    /// <summary>
    /// Shows object 4, hides it after 4.5 seconds, then shows it again after a further 4.51
    /// seconds.
    /// </summary>
    IEnumerator ViewPro()
    {
        XiongGuoProperty[4].SetActive(true);
        yield return new WaitForSeconds(4.5f);
        XiongGuoProperty[4].SetActive(false);
        yield return new WaitForSeconds(4.51f);
        XiongGuoProperty[4].SetActive(true);
    }

    public IEnumerator PlayXiongGuoRestAnimation_IEE(int _indexClip)
    {
        Debug.Log("播放语音");
        if (!XiongGuoProperty[3].activeSelf)
        {
            XiongGuoProperty[3].SetActive(true);
        }
        MainScnenDataManager._instace.mainScnenUIManager.xiongRestCountTime = Time.time;
        MainScnenDataManager._instace.soundItem.PlayIdelSound(4);
        xiongguoAnimation.clip = xiongguoAnimationClips[_indexClip];
        xiongguoAnimation.CrossFade(xiongguoAnimationClips[_indexClip].name, 1.0f);

        // One extra second of pause follows each pass before clip 27 and idle sound 4 start again.
        yield return new WaitForSeconds(xiongguoAnimation.clip.length+1);
        StartCoroutine(PlayXiongGuoRestAnimation_IEE(27));
    }
    #endregion

    #region 重置熊果位置
    /// <summary>
    /// Keys outside 0–4 throw KeyNotFoundException. It moves the parent, not this object.
    /// </summary>
    public void XiongGuoResetPos(int _posIndex)
    {
        parentTransform.position = xiongGuoPoss[_posIndex];
    }

    #endregion


    /// <summary>
    /// Unsubscribing is skipped when the MainScnenDataManager instance is null.
    /// </summary>
    void OnDestroy()
    {
        if (null != MainScnenDataManager._instace)
        {
            MainScnenDataManager._instace.mainScnenUIManager.CallXiongGuoActionEvent -= PlayXiongGuoAction;
        }
    }
}
