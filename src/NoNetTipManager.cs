using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//提示无网络
public class NoNetTipManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Must be run with StartCoroutine. It removes the tip object after five seconds.
    /// </summary>
    public IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(5f);//5秒后自动消失
        Destroy(gameObject);
    }
}
