/*
 * A busy spinner that turns its loading transform 2 degrees about -z every frame. Each time it is
 * enabled, it closes the top UI and deactivates itself 5 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadWaitPanel : UIBasePanel
{
    public Transform loading;
    private void Start()
    {

    }

    private void OnEnable()
    {
        StartCoroutine(DelayClose());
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
