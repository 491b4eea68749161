/*
 * Fire-and-forget sound playback. Each call creates a new GameObject named "sound" with its own
 * AudioSource, loads the clip from Resources by path, plays it and schedules the object to be
 * destroyed after the clip's length. SoundFilePath holds the Resources paths that callers pass in.
 */
using UnityEngine;

/// <summary>
/// The path must name an AudioClip under Resources. Otherwise the loaded clip is null and the call
/// fails when it reads the clip's length.
/// </summary>
public class SoundCtrl
{
    /// <summary>
    /// 通过文件路径播放音效
    /// </summary>
    /// <param name="path"></param>
    public static void CreateNewSound(string path)
    {
        //创造空物体，作为发声体
        GameObject go = new GameObject();
        go.name = "sound";
        //在发声体上挂AudioSource的类
        AudioSource audio = go.AddComponent<AudioSource>();
        //将播放的音乐文件添加进去
        audio.clip = Resources.Load<AudioClip>(path);
        //播放动作
        audio.Play();
        //播放完毕后销毁发声体
        Object.Destroy(go, audio.clip.length);
    }
}
///音效统一注册表
public class SoundFilePath
{
    public const string SoundPrefab = "SoundPrefab/Sound";
    public const string ButtonSound = "SoundPrefab/Common/ButtonSound";
    public const string ShowSound = "SoundPrefab/Common/ShowSound";
    public const string RightSound = "SoundPrefab/Common/RightSound";
    public const string FaultSound = "SoundPrefab/Common/FaultSound";
    public const string FlashSound = "SoundPrefab/Common/FlashSound";
    public const string GameOver = "SoundPrefab/Common/GameOver";
}
