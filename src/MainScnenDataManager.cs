using UnityEngine;

public class MainScnenDataManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other scripts, such as GuidanceManager, reach
    /// mainScnenUIManager through this field.
    /// </summary>
    public static MainScnenDataManager _instace;
    public SoundItem soundItem;
    public MainScnenUIManager mainScnenUIManager;
    public LoadResources loadResources;
    public CameraActionControl cameraActionControl;

    public LaunchPanel launchPanel;

    void Awake()
    {
        _instace = this;
    }

    private void OnDestroy()
    {
        soundItem = null;
        mainScnenUIManager = null;
        loadResources = null;
        cameraActionControl = null;
        _instace = null;
    }   
}
