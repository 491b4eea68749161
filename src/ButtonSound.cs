/*
 * Plays the shared button sound through SoundCtrl on every press, but only while the attached
 * Button is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
//挂在需要按钮音效的按钮上面
public class ButtonSound : MonoBehaviour,IPointerDownHandler {
    private Button btn;
    void Start () {
        btn = GetComponent<Button>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if(btn.interactable)
        {
            SoundCtrl.CreateNewSound(SoundFilePath.ButtonSound);
        }
    }
}
