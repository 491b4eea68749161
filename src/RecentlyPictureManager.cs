/*
 * Holds one picture cell's label, image and series code; LoadTVSeries stores the code in the main
 * UI manager and opens the single-series page, which reads it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecentlyPictureManager : MonoBehaviour {
    public Text pictureName;
    public string code;
    public RawImage pictureRawImage;
	void Start () {
		
	}

	private void Update () {
		
	}

    public void LoadTVSeries(string _url)
    {
        MainScnenDataManager._instace.mainScnenUIManager.TVcode = code;
        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("CreatSecondInterface#RecentlyLookSingle");
    }
}
