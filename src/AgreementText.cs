/*
 * Each time the object is enabled, waits 0.1 seconds and then sets the scrollbar value to 1,
 * resetting where the agreement text is scrolled to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgreementText : MonoBehaviour
{
    public Scrollbar scrollbar;
    private void Start()
    {
        
    }

    void OnEnable()
    {
        StartCoroutine(DelayValue());
    }

    IEnumerator DelayValue()
    {
        yield return new WaitForSeconds(0.1f);

        scrollbar.value = 1;
    }

}
