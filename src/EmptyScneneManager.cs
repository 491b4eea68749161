using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Bootstrap component whose only job is to move to the splash scene.
/// </summary>
public class EmptyScneneManager :MonoBehaviour {
    // Use this for initialization
    void Start () {
        // The scene name is written inline rather than taken from Constants, and it must exist in
        // the build settings.
        SceneManager.LoadSceneAsync("SplashScene");
    }
}
