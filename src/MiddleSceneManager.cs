using UnityEngine;
using UnityEngine.SceneManagement;

public class MiddleSceneManager : MonoBehaviour {
    
    public MiddleSceneManager() { }
    // Use this for initialization
    void Start () {
        SwitchScene();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// 异步切换场景
    /// </summary>
    public void SwitchScene()
    {
        // The returned operation is not kept, so MainScene activates as soon as it has loaded.
        SceneManager.LoadSceneAsync("MainScene");
    }
}
