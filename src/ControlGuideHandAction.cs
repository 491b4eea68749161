/*
 * Loops the gesture-guide hand: while enabled, guideHandImage alternates between the first two
 * sprites every half second, and disabling stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 手势指引界面，手部动画
/// </summary>
public class ControlGuideHandAction : MonoBehaviour
{

    public Sprite[] guideHandSprits;
    public Image guideHandImage;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        StartCoroutine(PlayGuideHandAciton());
    }

    
    private IEnumerator PlayGuideHandAciton()
    {
        guideHandImage.sprite = guideHandSprits[0];
        Debug.Log(guideHandImage.sprite.name);
        yield return new WaitForSeconds(0.5f);
        guideHandImage.sprite = guideHandSprits[1];
        yield return new WaitForSeconds(0.5f);
        // Each cycle starts a fresh coroutine and then ends, so only one loop runs at a time and
        // StopAllCoroutines in OnDisable ends it.
        StartCoroutine(PlayGuideHandAciton());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
