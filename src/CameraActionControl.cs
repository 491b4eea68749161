/*
 * Pans the object this script sits on sideways when one finger drags, but only while the main
 * scene is in the XiongGuo interface, no guide is running, camera movement is allowed and the UI
 * top layer is 0. Start stores the starting local position once, and ResetCamerPos puts the object
 * back there.
 */
using UnityEngine;

public class CameraActionControl : MonoBehaviour
{

    private float moveModelSpeed;

    private GameObject operationObject;
    private float chuPingDistence;
    private Vector2 touchPos_One;

    private Vector3 camerPos;

    void Start()
    {
        chuPingDistence = Screen.width * 0.12f;
        operationObject = this.gameObject;
        camerPos = operationObject.transform.localPosition;
        // The speed scales with screen width, so a drag across the full screen always moves 60
        // units. On a 1200 px screen the speed is 0.05, so an 80 px swipe moves 4 units.
        moveModelSpeed = 60f / Screen.width;
    }

    private void Update()
    {
        if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.XiongGuo_Interface))
        {
            if (MainScnenDataManager._instace.mainScnenUIManager.isEnterGuide)
            {
                return;
            }
            if (null == operationObject)
            {
                return;
            }
            MoveCamera();
        }
    }

	//移动摄像机观察模型
    public void MoveCamera()
    {
        // No touches, a blocked camera or another UI layer on top stops here. Two or more touches
        // also do nothing, because only the one-touch case below is handled.
        if (Input.touchCount.Equals(0) || !MainScnenDataManager._instace.mainScnenUIManager.camerCanMove||!UIManager.Instance.currTopLayer.Equals(0))
        {
            return;
        }
        if (Input.touchCount.Equals(1))
        {
            Touch touch_one = Input.GetTouch(0);
            // The delta is negated so the view moves against the finger, and only the object's own
            // x axis is translated.
            operationObject.transform.Translate(-touch_one.deltaPosition.x * moveModelSpeed, 0, 0, Space.Self);
            // Only localPosition.x is clamped, to the range from -max to max. With max 10 and x at
            // 12, x is set back to 10 while y and z keep their values.
            if (operationObject.transform.localPosition.x > MainScnenDataManager._instace.mainScnenUIManager.cameraMoveMaxDistance)
            {
                operationObject.transform.localPosition = new Vector3(MainScnenDataManager._instace.mainScnenUIManager.cameraMoveMaxDistance,
                                               operationObject.transform.localPosition.y, operationObject.transform.localPosition.z);
            }
            else if (operationObject.transform.localPosition.x < -MainScnenDataManager._instace.mainScnenUIManager.cameraMoveMaxDistance)
            {
                operationObject.transform.localPosition = new Vector3(-MainScnenDataManager._instace.mainScnenUIManager.cameraMoveMaxDistance,
                                                operationObject.transform.localPosition.y, operationObject.transform.localPosition.z);
            }
        }
    }

    //重置相机位置
    public void ResetCamerPos()
    {
        operationObject.transform.localPosition = camerPos;
    }
}
