/*
 * Switches scenes through an intermediate scene: the target name is stored in currSceneName and
 * the intermediate scene loads first. After AsyncLoadScene, StartAsyncLoadScene must be called; it
 * loads the stored scene with activation held back and polls GetProgress each tick.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesManager : ResourcesRecovery
{
	private string currSceneName;
	public string CurrSceneName
	{
		get
		{
			return currSceneName;
		}
	}

	public ScenesManager()
	{
		currSceneName = "LaunchScene";
	}

	public static ScenesManager Instance
	{
		get
		{
			return AppManager.GetInstance<ScenesManager>();
		}
	}

	/// <summary>
	/// 进入场景
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void LoadScene(string sceneName)
	{
		currSceneName = sceneName;
		SceneManager.LoadScene("TempScene");
	}

	#region 异步加载

	private AsyncOperation async;
	private int progress;
	public float Progress
	{
		get
		{
			return progress / 100f;
		}
	}
	/// <summary>
	/// 异步加载
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	public void AsyncLoadScene(string sceneName)
	{
		progress = 0;
		currSceneName = sceneName;
		SceneManager.LoadScene("AsyncLoadScene");
		
	}

	public void StartAsyncLoadScene()
	{
		async = SceneManager.LoadSceneAsync(currSceneName);
		async.allowSceneActivation = false;
		AppManager.Instance.InvokeFunc.AddListener (GetProgress);
	}
	/// <summary>
	/// 异步加载中
	/// </summary>
	private void GetProgress()
	{
		// progress rises by one per tick, so Progress needs at least 100 ticks to reach 1;
		// activation then waits for Unity's 0.9, where a held-back load stops.
		if (progress == 100)
		{
			if (async.progress >= 0.9f)
			{
				AppManager.Instance.InvokeFunc.RemoveListener (GetProgress);
				async.allowSceneActivation = true;
			}
		}
		else 
		{
			progress++;
		}
	}
	#endregion


	public void DestroyResource()
	{
		
	}
}
