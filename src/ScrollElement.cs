/*
 * Shows a string value in this object's own Text. Awake also names the object after the value, and
 * SetText later does not update that name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollElement : MonoBehaviour {
    #region 主要部分
    public Text text;//显示的文本参数
    public string value = "0";//文本
    #endregion
    #region 主要函数
    private void Awake() {
        text = GetComponent<Text>();
        gameObject.name = value;
    }
    void Start () {
        text.text = value;
    }
    #endregion
    #region 设置
    public void SetText(string s) {
        value = s;
        text.text = value;
    }
    #endregion
}
