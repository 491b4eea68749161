/*
 * Turns a single-finger horizontal swipe into a "MoveGuidePicture#Right" or
 * "MoveGuidePicture#Left" action sent through the main UI manager.
 */
using UnityEngine;
using System;

public class ControlObjectMove : MonoBehaviour {
	Vector2 figterPosBegin,figterPosEnd;
	float touchDistence;
	// Use this for initialization
	void Start () {
	// The swipe threshold is 15% of the screen width, for example 162 px on a screen 1080 pixels
	// wide.
	touchDistence=Screen.width*0.15f;
	}
	
	// Update is called once per frame
	void Update () {
		JudgeFiguterMoveDicrection();
	}
	

	public void JudgeFiguterMoveDicrection(){
		// Only one-finger touches count. Vertical movement is ignored, and a swipe shorter than
		// the threshold sends nothing.
		if (Input.touchCount.Equals(1)) {
			Touch touch = Input.GetTouch(0);

		switch (touch.phase) {
		case TouchPhase.Began:figterPosBegin=touch.position;
			
			break;
		case TouchPhase.Ended:figterPosEnd=touch.position;

			if (Mathf.Abs(figterPosBegin.x - figterPosEnd.x) > touchDistence) {
			
				if(figterPosEnd.x-figterPosBegin.x>(float)0.0)
				{
					Debug.Log("手指右划");
                        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("MoveGuidePicture#Right");
                }
				else{
                        MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("MoveGuidePicture#Left");
						Debug.Log("手指左滑");
				}
				
			}
			
			break;
			
		}
		}
		
	}

}
