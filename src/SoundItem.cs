/*
 * Central audio component for the main scene, with separate sources for button clicks, the close
 * button, idle sounds and music. PlayAudio starts music, PlayingMusic pauses or resumes it,
 * PlayProgress seeks and StopAudio stops it. Update watches for a non-looping clip to end and
 * then, depending on the main scene's interface state, asks for the next track or moves to the
 * next story. Pausing, resuming and loop changes also notify the main scene UI, so its buttons and
 * the character animation stay in step.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class SoundItem : MonoBehaviour
{
    ///按钮音频
    public AudioSource soundButtonAudioSource;
    ///退出按钮音频
    public AudioSource closeButtonAudioSource;
    ///idel音效音频
    public AudioSource idelAudioSource;
    ///音乐播放音频
    public AudioSource audioSource;
    ///接口获取完音乐播放结束的音频播放段赋值
    public UnityEvent<int> EndEvent;
    public AudioClip[] soundAudionClips;
    public AudioClip[] closeButton;
    public AudioClip[] clickXiongGuoActionSounds;
    public AudioClip walkSound;
    private bool startPlay = false;
    /// <summary>
    /// Set from outside to the current track's index. When a track ends, Update passes it as a
    /// string to QueryNextMusic.
    /// </summary>
    private int soundIndex;

    public int SoundIndex
    {
        get
        {
            return soundIndex;
        }
        set
        {
            soundIndex = value;
        }
    }
    
    void Update()
    {
        // No clip means nothing is loaded or the end has already been handled, because both end
        // branches clear the clip. Otherwise a clip counts as finished once the playback position
        // reaches its length.
        if (null == audioSource.clip) return;
        ///音频播放中的音频长度小于播放时间时
        if (audioSource.clip.length <= audioSource.time)
        {

            ///如果不是循环播放的状态
            if (!audioSource.loop)
            {

                ///如果当前音音频播放界面处于音乐播放界面
                if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Music_Interface))
                {
                    ///清空播放音频的缓存
                    audioSource.clip = null;
                    ///将播放时间设置为0
                    audioSource.time = 0;
                    MainScnenDataManager._instace.soundItem.StopAudio();
                    // StopAudio also clears the clip, so this branch runs only once for each
                    // finished track.
                    MainScnenDataManager._instace.loadResources.QueryNextMusic(MainScnenDataManager._instace.soundItem.SoundIndex.ToString());
                }
                ///如果当前音音频播放界面处于童话故事界面
                if (MainScnenDataManager._instace.mainScnenUIManager.interfaceState.Equals(InterfaceState.Story_Interface))
                {

                    ///清空播放音频的缓存
                    audioSource.clip = null;
                    ///将播放时间设置为0
                    audioSource.time = 0;
                    MainScnenDataManager._instace.soundItem.StopAudio();
                    MainScnenDataManager._instace.mainScnenUIManager.NextStory();
                }
            }
            Debug.Log("音乐播放完成！！！！！！！！！！！");


        }
    }
   /// <summary>
   /// 播放音乐
   /// </summary>
   /// <param name="audioClip"></param>
    public void PlayAudio(AudioClip audioClip)
    {
        Debug.Log("播放音乐！！！！！！！！！！");
        audioSource.clip = audioClip;
        // Playback starts three seconds into the clip rather than at its beginning.
        audioSource.time = 3;
        audioSource.Play();
    }
    /// <summary>
    /// 播放退出按钮音频
    /// </summary> 
    public void PlaySound(int _soundIndex)
    {
        closeButtonAudioSource.clip = closeButton[_soundIndex];
        closeButtonAudioSource.Play();
    }
    public void CloseSound()
    {
        // Stops the source only if it is playing, and the clip stays assigned.
        if (closeButtonAudioSource.isPlaying)
        {
            closeButtonAudioSource.Stop();
        }
    }
    /// <summary>
    /// 播放idel音效
    /// </summary>
    /// <param name="_soundIndex"></param>
    public void PlayIdelSound(int _soundIndex)
    {
        // While an idle sound is still playing, a new request is ignored, so idle sounds never
        // overlap or restart partway through.
        if (idelAudioSource.isPlaying)
        {
            return;
        }
        idelAudioSource.clip = closeButton[_soundIndex];
        idelAudioSource.Play();
    }
    public void CloseIdelSound()
    {
        if (idelAudioSource.isPlaying)
        {
            idelAudioSource.Stop();
            // The clip is cleared only when a sound was playing, so a finished idle clip stays
            // assigned.
            idelAudioSource.clip = null;
        }
    }
    /// <summary>
    /// 音乐播放完毕后停止播放
    /// </summary>
    public void StopAudio()
    {
        // After the null check, clearing the clip also makes Update skip this source until a new
        // clip is assigned.
        if (null != audioSource)
        {
            audioSource.Stop();
            audioSource.clip = null;
            audioSource.time = 0;
        }
        
    }
    /// <summary>
    /// 设置音乐播放的循环状态
    /// </summary>
    public void SetLoopModel()
    {
        // Toggles looping. Update's end-of-track handling is skipped while loop is set, so a
        // looping track never advances on its own.
        if (audioSource.loop)
        {
            audioSource.loop = false;
            //只设置按钮的显示而已不设置当前的循环播放状态
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicPlayModel#not");
        }
        else
        {
            audioSource.loop = true;
            //只设置按钮的显示而已不设置当前的循环播放状态
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicPlayModel#loop");
        }

    }
    /// <summary>
    /// 音乐播放暂停
    /// </summary>
    public void PlayingMusic()
    {
        // Acts as a toggle: it pauses when playing and resumes otherwise. Each way, it sends the
        // opposite button state and the matching character animation command.
        if (audioSource.isPlaying)
        {
            audioSource.Pause();
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicPlay#play");
            MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("StopXGAnimation");
        }
        else
        {
            audioSource.Play();
            MainScnenDataManager._instace.mainScnenUIManager.CallActionEventFun("musicPlay#not");
            MainScnenDataManager._instace.mainScnenUIManager.BeginPlayXiongGuoActionEvent("PlayXGAnimation");

        }
    }
    /// <summary>
    /// 设置音频播放的进度条
    /// </summary>
    /// <param name="_time"></param>
    public void PlayProgress(float _time)
    {
        // _time is a percentage of the clip. A 200 s clip gives 2 s per unit, so _time 25 seeks to
        // 50 s.
        float musicLenth = audioSource.clip.length / 100;
        audioSource.time = _time * musicLenth;
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
    /// <summary>
    /// 得到当前音频播放的时间
    /// </summary>
    /// <returns></returns>
    public float GetMusicTime()
    {
        if (null!=audioSource.clip)
        {
            return audioSource.time;
        }
            return 0;   
    }
    /// <summary>
    /// 得到当前音频的总时间
    /// </summary>
    /// <returns></returns>
    public int GetMusicTotalTime()
    {
        // The length is truncated to whole seconds, so a 183.7 s clip reports 183.
        if (null!= audioSource.clip)
        {
            return (int)audioSource.clip.length;
        }
        return 0;
    }
    /// <summary>
    /// 按下播放时的点击音效。
    /// </summary>
    /// <param name="_indexSound"></param>
    public void PlayButtonSound(int _indexSound)
    {
        // Button, character click and walk sounds share one source, so each new sound cuts off the
        // previous one.
        if (soundButtonAudioSource.isPlaying)
        {
            soundButtonAudioSource.Stop();
        }
        soundButtonAudioSource.clip = soundAudionClips[_indexSound];
        soundButtonAudioSource.Play();
    }
    /// <summary>
    /// 播放熊果的点击音效
    /// </summary>
    /// <param name="_indexSound"></param>
    public void PlayXiongGuoClickSound(int _indexSound)
    {
        if (soundButtonAudioSource.isPlaying)
        {
            soundButtonAudioSource.Stop();
        }
        soundButtonAudioSource.clip = clickXiongGuoActionSounds[_indexSound];
        soundButtonAudioSource.Play();
    }
    public void StopSoundButtonAudioSource()
	{
		soundButtonAudioSource.Stop();
	}
    /// <summary>
    ///播放熊果走路的音效 
    /// </summary>
    public void PlayXiongGuoWalkSound()
    {
        if (soundButtonAudioSource.isPlaying)
        {
            soundButtonAudioSource.Stop();
        }
        soundButtonAudioSource.clip = walkSound;
        soundButtonAudioSource.Play();
    }
}
