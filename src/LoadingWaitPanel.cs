/*
 * Shows the same 2-degree-per-frame spinner as LoadWaitPanel. Nothing in this class starts
 * DelayClose, so it stays open until closed or started from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingWaitPanel : UIBasePanel
{
    public Transform loading;
    private void Start()
    {

    }
    private void OnEnable()
    {

    }
    private void Update()
    {
        loading.Rotate(Vector3.back * 2);
    }
    public IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(5f);
        UIManager.Instance.CloseTopUI();

        this.gameObject.SetActive(false);
    }

}
