/*
 * Queues and runs web requests keyed by their trimmed URL, letting at most MAX_REQUEST_COUNT run
 * at once and holding the rest in a wait list sorted by priority. RequestLoadGet and
 * RequestLoadPost do one of three things: add callbacks to a request already running or waiting
 * for the same URL, start a new request, or queue it. Once something is running, CheckQueue is
 * hooked onto AppManager's per-tick InvokeFunc. Each tick it reports progress, settles at most one
 * finished or failed request and promotes the head of the wait list. It unhooks itself when
 * nothing runs; StartLoad, PauseLoad and StopLoad drive the hook and the running set by hand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

using UnityEngine.Events;
using UnityEngine.Networking;

public class LoadRequestManager : ResourcesRecovery 
{
	/// <summary>
	/// 保存请求对象的字典
	/// </summary>
	private Dictionary<string, LoadRequest> loadDic = new Dictionary<string, LoadRequest>();

	/// <summary>
	/// 等待的下载字典
	/// </summary>
	private Dictionary<string, LoadRequest> waitDic = new Dictionary<string, LoadRequest>();

	/// <summary>
	/// 优先队列
	/// </summary>
	private List<string> priorityList = new List<string>();

	/// <summary>
	/// 是否正在加载
	/// </summary>
	private bool isLoading;

	/// <summary>
	/// 最大的下载量
	/// </summary>
	public int MAX_REQUEST_COUNT = 2;

	public LoadRequestManager()
	{
		// A global Unity setting, so it slows all background asset loading, not only this
		// manager's requests.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	}

	/// <summary>
	/// 是否正在下载
	/// </summary>
	/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
	public bool IsLoading 
	{
		get {
			return isLoading;
		}
	}

	public static LoadRequestManager Instance 
	{
		get 
		{
			return AppManager.GetInstance<LoadRequestManager>();
		}
	}

	#region Get请求
	/// <summary>
	/// 发送一个请求类型为Get的请求
	/// </summary>
	/// <param name="url">Url.</param>
	/// <param name="rtype">Request type. 请求类型</param>
	/// <param name="loadPriority">Load priority. 加载优先级</param>
	public void RequestLoadGet(string url, REQUESTTYPE rtype, UnityAction<float, int> proFunc = null, UnityAction<string> errFunc = null, UnityAction<LoadRequest> compFunc = null, LoadPriority loadPriority = LoadPriority.NORMAL)
	{
		// With no network the error callback gets an empty string and a notice is shown; nothing
		// is queued.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			if (errFunc != null)
			{
				errFunc (string.Empty);
			}
			UIManager.Instance.GetUIPanel<MessageNoticePanel> ("UI/MessageNoticePanel").ShowNotice ("亲，当前网络不可用！请连接网络重试！",2);
			return;
		}
		// The trimmed URL is the key, so URLs differing only in surrounding spaces share one
		// request.
		url = url.Trim();
		if (string.IsNullOrEmpty(url)) return;

		if (errFunc == null) 
		{
			// Because of this default, the errFunc checks below always pass.
			errFunc = LoadError;
		}

		// Same URL already running: the new callbacks join the existing delegates, so every caller
		// hears about the one download; this call's rtype and loadPriority are ignored.
		if (loadDic.ContainsKey(url))
		{
			if (proFunc != null)
			{
				loadDic[url].progressFunction += proFunc;
			}
			if (errFunc != null)
			{
				loadDic[url].errorFunction += errFunc;
			}
			if (compFunc != null)
			{
				loadDic[url].completeFunction += compFunc;
			}
		}
		else if (waitDic.ContainsKey(url))
		{
			if (proFunc != null)
			{
				waitDic[url].progressFunction += proFunc;
			}
			if (errFunc != null)
			{
				waitDic[url].errorFunction += errFunc;
			}
			if (compFunc != null)
			{
				waitDic[url].completeFunction += compFunc;
			}
		}
		else
		{
			LoadRequest loadRequest = new LoadRequest();
			loadRequest.SetGetRequest(url, rtype, proFunc, errFunc, compFunc);
			loadRequest.priority = loadPriority;

			if (loadDic.Count >= MAX_REQUEST_COUNT)
			{
				waitDic.Add(url, loadRequest);
				priorityList.Add(url);
				// OrderBy is a stable sort, so requests with equal priority keep their arrival
				// order.
				priorityList = priorityList.OrderBy(s => waitDic[s].priority).ToList();
			}
			else
			{
				loadDic.Add(url, loadRequest);
				loadRequest.StartLoad();
				if (!isLoading)
				{
					isLoading = true;
					AppManager.Instance.InvokeFunc.AddListener (CheckQueue);
				}
			}
		}
	}
	#endregion

	#region	Post请求
	/// <summary>
	/// 发送请求类型为Post的请求
	/// </summary>
	/// <param name="url">Url.</param>
	/// <param name="rtype">Request type.</param>
	/// <param name="ptype">Post type.</param>
	/// <param name="customParam">提交的参数</param>
	/// <param name="proFunc">Progress function.</param>
	/// <param name="errFunc">Error function.</param>
	/// <param name="compFunc">Comp function.</param>
	public void RequestLoadPost(string url, REQUESTTYPE rtype, POSTTYPE ptype,object customParam, UnityAction<float, int> proFunc = null, UnityAction<string> errFunc = null, UnityAction<LoadRequest> compFunc = null, LoadPriority loadPriority = LoadPriority.NORMAL)
	{
		// Unlike the Get path, no callback is called here; only the notice is shown.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			UIManager.Instance.GetUIPanel<MessageNoticePanel> ("UI/MessageNoticePanel").ShowNotice ("亲，当前网络不可用！请连接网络重试！",2);
			return;
		}
		url = url.Trim();
		if (string.IsNullOrEmpty(url)) return;
		
		if (errFunc == null) 
		{
			errFunc = LoadError;
		}

		if (loadDic.ContainsKey(url))
		{
			if (proFunc != null)
			{
				loadDic[url].progressFunction += proFunc;
			}
			if (errFunc != null)
			{
				loadDic[url].errorFunction += errFunc;
			}
			if (compFunc != null)
			{
				loadDic[url].completeFunction += compFunc;
			}
			if (customParam != null)
			{
				// The latest non-null customParam replaces the stored one.
				loadDic[url].customParam = customParam;
			}
		}
		else if (waitDic.ContainsKey(url))
		{
			if (proFunc != null)
			{
				waitDic[url].progressFunction += proFunc;
			}
			if (errFunc != null)
			{
				waitDic[url].errorFunction += errFunc;
			}
			if (compFunc != null)
			{
				waitDic[url].completeFunction += compFunc;
			}
			if (customParam != null)
			{
				waitDic[url].customParam = customParam;
			}
		}
		else
		{
			LoadRequest loadRequest = new LoadRequest();
			loadRequest.SetPostRequest(url, rtype, ptype,  customParam, proFunc, errFunc, compFunc);
			loadRequest.priority = loadPriority;

			if (loadDic.Count >= MAX_REQUEST_COUNT)
			{
				waitDic.Add(url, loadRequest);
				priorityList.Add(url);
				priorityList = priorityList.OrderBy(s => waitDic[s].priority).ToList();	
			}
			else
			{
				loadDic.Add(url, loadRequest);
				loadRequest.StartLoad();
				if (!isLoading)
				{
					isLoading = true;
					AppManager.Instance.InvokeFunc.AddListener (CheckQueue);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// 将一个请求从等待下载字典移动到下载字典
	/// </summary>
	private void MoveRequestFromWaitDictToLoadic()
	{
		// Starts at most one waiting request per call, the head of priorityList; CheckQueue calls
		// it right after removing a settled request, so a slot is free.
		if (waitDic.Count > 0)
		{
			if (loadDic.Count < MAX_REQUEST_COUNT)
			{
				if (waitDic.ContainsKey(priorityList[0]))
				{
					LoadRequest tempLr = waitDic[priorityList[0]];
					waitDic.Remove(priorityList[0]);
					loadDic.Add(priorityList[0], tempLr);
					priorityList.RemoveAt(0);
					tempLr.StartLoad();//启动请求
				}
				else
				{
					
					Debug.LogError("当前等待下载不包含该下载信息：" + priorityList[0]); 
				}
			}
			else
			{
				Debug.LogError("已经达到最大下载量！");
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// 处理Progress事件
	/// </summary>
	private void ProgressDelegateHandle(LoadRequest loadRequest)
	{
		if (loadRequest != null && loadRequest.progressFunction != null)
		{
			try
			{
				if (loadRequest.progressFunction != null)
				{
					// Exceptions from callbacks are logged so the tick loop keeps going.
					loadRequest.progressFunction(loadRequest.wwwObject.progress, loadRequest.wwwObject.bytesDownloaded);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("Exception:" + e.Message);
			}
		}
	}

	/// <summary>
	/// 处理Error事件
	/// </summary>
	private void ErrorDelegateHandle(LoadRequest loadRequest, string errMessage)
	{
		if (loadRequest != null && loadRequest.errorFunction != null)
		{
			try
			{
				Debug.Log("@@@@@@@@@@@@@@@@@@@" + errMessage);
				// The user sees the message before the callbacks run; if a callback throws, its
				// exception message is shown as another notice.
				UIManager.Instance.GetUIPanel<MessageNoticePanel> ("UI/MessageNoticePanel").ShowNotice (errMessage,2);
				if (loadRequest.errorFunction != null)
				{
					loadRequest.errorFunction(errMessage);
				}
				Debug.Log(loadRequest.wwwObject.error);
			}
			catch (System.Exception e)
			{
				Debug.LogError("Exception:" + e.Message);
				UIManager.Instance.GetUIPanel<MessageNoticePanel> ("UI/MessageNoticePanel").ShowNotice (e.Message,2);
			}
		}
	}

	/// <summary>
	/// 处理Complete事件
	/// </summary>
	private void CompleteDelegateHandle(LoadRequest loadRequest)
	{
		if (loadRequest != null && loadRequest.completeFunction != null)
		{
			try
			{
				if (loadRequest.completeFunction != null)
				{
					loadRequest.completeFunction(loadRequest);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("Exception:" + e.Message);
			}
		}
	}

	/// <summary>
	/// 检查队列，必须使用自动线程调用
	/// </summary>
	public void CheckQueue() 
	{
		// Recomputed each tick, so the hook removes itself on the first tick with nothing running.
		isLoading = loadDic.Count>0;
		if (!isLoading)
		{
			AppManager.Instance.InvokeFunc.RemoveListener (CheckQueue);
			return;
		}

		foreach (KeyValuePair<string, LoadRequest> item in loadDic)
		{
			LoadRequest lr = item.Value;
			if (lr.wwwObject!=null)
			{
				lr.LoadFrames++;
				if (lr.wwwObject.error != null || lr.IsTimeOut)
				{
					// A package download is not cut off by the stall timeout; a failed one is handled
					// like any other request.
					if(lr.wwwObject.error == null && (lr.requestURL.Contains(".apk")||lr.requestURL.Contains(".ipa")))
					{
						continue;
					}
					
					string errMsg = lr.IsTimeOut ? "网络不稳定，加载超时！" :  "网络中断或访问出错！";
					lr.loadStatus = LoadStatus.FAILURE;
					// Removed before its callbacks run, so a callback asking for the same URL gets
					// a fresh request, and the freed slot lets the promotion below start one
					// waiting request.
					loadDic.Remove(lr.requestURL);
					Debug.Log ("$$$$$$$$$$$$$$$$$$"+lr.requestURL);
					ErrorDelegateHandle(lr, errMsg);

					MoveRequestFromWaitDictToLoadic();//取出等待请求列表中的第一条放到下载请求队列中

					// The loop must stop after changing loadDic, since continuing a foreach over a
					// modified Dictionary throws; so at most one request is settled per tick.
					break;
				}
				else
				{
					if (lr.loadStatus == LoadStatus.LOADING)
					{
						ProgressDelegateHandle(lr);

						if (lr.wwwObject.isDone)
						{
							lr.loadStatus = LoadStatus.SUCCESS;
							loadDic.Remove(lr.requestURL);
							CompleteDelegateHandle(lr);
							MoveRequestFromWaitDictToLoadic();//取出等待请求列表中的第一条放到下载请求队列中

							break;
						}
					}
				}
			}
		}
	}

	private void LoadError(string errMsg)
	{
	}

	#region 控制
	/// <summary>
	/// 开始所有的加载项
	/// </summary>
	public void StartLoad()
	{
		// Re-hooks CheckQueue if needed, then restarts each running-set request not in LOADING
		// state; waiting requests still start only through promotion.
		if(!isLoading)
		{
			isLoading = true;
			AppManager.Instance.InvokeFunc.AddListener (CheckQueue);
		}

		foreach (LoadRequest lr in loadDic.Values)
		{
			if (lr.loadStatus != LoadStatus.LOADING)
			{
				lr.StartLoad();
			}
		}
	}

	/// <summary>
	/// 暂停所有的加载项
	/// </summary>
	public void PauseLoad()
	{
		// Unhooks the tick and calls Init on each running request but keeps them in loadDic, so
		// StartLoad can start them again.
		if (isLoading)
		{
			isLoading = false;
			Debug.Log("5555555555555555");

			AppManager.Instance.InvokeFunc.RemoveListener (CheckQueue);

			foreach (LoadRequest lr in loadDic.Values)
			{
				lr.Init();
			}
		}
	}

	/// <summary>
	/// 停止所有的加载项
	/// </summary>
	public void StopLoad()
	{
		// Drops every running and waiting request without calling any of their callbacks; acts
		// only while isLoading is true.
		if (isLoading)
		{
			isLoading = false;
			Debug.Log("666666666666666666");
			AppManager.Instance.InvokeFunc.RemoveListener (CheckQueue);
			waitDic.Clear();
			priorityList.Clear();
			loadDic.Clear();
		}
	}
	#endregion

	public void DestroyResource()
	{
		loadDic.Clear ();
		loadDic = null;
		waitDic.Clear ();
		waitDic = null;
		priorityList.Clear ();
		priorityList = null;
	}

}
