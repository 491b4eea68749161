/*
 * Shows the stored head picture and, on leaving, refreshes the user's head image. OnEnable loads
 * headPic.jpg from persistentDataPath at 200 by 200. The back button or Escape asks AccountManager
 * for the head image, sends "updateUserinfo#" to the main scene, sets ChangeHeadImage and closes
 * the top panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetHeadPanel : UIBasePanel
{
    public Button backBtn;
    public RawImage photo;
    public Button takePhotoBtn;
    public Button choosePhotoBtn;

    void Start()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainScnenDataManager._instace.mainScnenUIManager.UILayerIndex = 2;
            OnClickBackBtn();
        }
    }

    void OnEnable()
    {
        // The image is loaded once to check that encoding it yields bytes, then loaded again for
        // display.
        byte[] headBytes = ImageUitl.LoadImageByIO(Application.persistentDataPath + "/headPic.jpg", 200, 200).EncodeToJPG();
        if (headBytes.Length>0)
        {
            photo.texture = ImageUitl.LoadImageByIO(Application.persistentDataPath + "/headPic.jpg", 200, 200);
        }
    }
    void OnClickBackBtn()
    {
        // The reply handler only writes a log line.
        AccountManager.Instance.GetHeadImg(UploadImageResponse);
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("updateUserinfo#");
        MainScnenDataManager._instace.mainScnenUIManager.ChangeHeadImage = true;

        UIManager.Instance.CloseTopUI();
    }

    void UploadImageResponse(string msg)
    {
        Debug.Log("@@@@@@@@@@@@@@@");
    }

}
