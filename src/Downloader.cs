using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues downloads and starts them one at a time, with a fixed number of frames between starts and
/// at most _maxNumberOfRequests counted as running at once. Failed downloads are retried until the
/// task's retry limit is reached.
/// </summary>
public static class Downloader
{
	private static List<CoroutineExtendBase> _downloads = new List<CoroutineExtendBase>();
	private static List<WWW> _wwwCalls = new List<WWW>();
	private static Queue<CoroutineRequest> _requestQueue = new Queue<CoroutineRequest>();

	private static bool _clearInactiveDownloads;
	private static bool _clearWWWCalls;
	private static bool _isRequestQueueRunning;

	private static int _currentNumberOfRequests = 0;
	private const int _frameCountBetweenRequests = 4;
	private const int _maxNumberOfRequests = 7;

	/// <summary>
	/// Fires the error handler for every download that is still running or has not started yet. It
	/// then drops the queue; requests already started free their slot when their end routine runs.
	/// </summary>
	public static void StopAllDownloads()
	{
		foreach (var download in _downloads)
		{
			if (download != null)
			{
				if (download.Running || !download.HasStarted)
				{
					download.Error();
				}
			}
		}
		_downloads.Clear();

		_requestQueue.Clear();
	}

	public static void DownloadVideo(DownloadVideoTask downloadTask)
	{
		// A null WWW means the URL was empty. HandleEmptyUrl has already reported the error to the
		// task, so nothing is queued.
		var createWWW = InitializeDownloadTask<byte[]>(downloadTask, false);
		if (createWWW == null)
		{
			return;
		}

		var coroutine = new CoroutineWWW<DownloadVideoTask>(IEDownloadVideo(createWWW, downloadTask), downloadTask, false);
		// OnError calls the finished handler, which the coroutine uses to report a forced stop
		// such as a timeout.
		coroutine.OnError += OnDownloadVideoFinished;
		HandleDownloadRequest(downloadTask, coroutine);
	}

	public static void DownloadBytes(DownloadBytesTask downloadTask)
	{
		var createWWW = InitializeDownloadTask<byte[]>(downloadTask, false);
		if (createWWW == null)
		{
			return;
		}

		var coroutine = new CoroutineWWW<DownloadBytesTask>(IEDownloadBytes(createWWW, downloadTask), downloadTask, false);
		coroutine.OnError += OnDownloadBytesFinished;
		HandleDownloadRequest(downloadTask, coroutine);
	}

	public static void DownloadImage(DownloadTextureTask downloadTask)
	{
		var createWWW = InitializeDownloadTask<Texture2D>(downloadTask, false);
		if (createWWW == null)
		{
			return;
		}

		var coroutine = new CoroutineWWW<DownloadTextureTask>(IEDownloadImage(createWWW, downloadTask), downloadTask, false);
		coroutine.OnError += OnDownloadImageFinished;
		HandleDownloadRequest(downloadTask, coroutine);
	}

	public static void DownloadAssetBundle(DownloadAssetBundleTask downloadTask)
	{
		var createWWW = InitializeDownloadTask<AssetBundle>(downloadTask, true);
		if (createWWW == null)
		{
			return;
		}

		var coroutine = new CoroutineWWW<DownloadAssetBundleTask>(IEDownloadAssetBundle(createWWW, downloadTask), downloadTask, false);
		coroutine.OnError += OnDownloadAssetBundleFinished;
		HandleDownloadRequest(downloadTask, coroutine);
	}

	public static IEnumerator IEDownloadVideo(System.Func<WWW> createWWW, DownloadVideoTask task)
	{
		yield return StaticCoroutine.Instance.StartCoroutine(IERunDownload(createWWW, task));

		OnDownloadVideoFinished(task, false);
	}

	public static IEnumerator IEDownloadBytes(System.Func<WWW> createWWW, DownloadBytesTask task)
	{
		yield return StaticCoroutine.Instance.StartCoroutine(IERunDownload(createWWW, task));

		OnDownloadBytesFinished(task, false);
	}

	public static IEnumerator IEDownloadImage(System.Func<WWW> createWWW, DownloadTextureTask task)
	{
		yield return StaticCoroutine.Instance.StartCoroutine(IERunDownload(createWWW, task));

		OnDownloadImageFinished(task, false);
	}

	public static IEnumerator IEDownloadAssetBundle(System.Func<WWW> createWWW, DownloadAssetBundleTask task)
	{
		yield return StaticCoroutine.Instance.StartCoroutine(IERunDownload(createWWW, task));

		OnDownloadAssetBundleFinished(task, false);
	}

	/// <summary>
	/// Creates the WWW, which starts the request, and stores it on the task so the finished
	/// handlers can read its result, error and retry state later.
	/// </summary>
	private static IEnumerator IERunDownload<T>(System.Func<WWW> createWWW, DownloadTask<T> task)
	{
		WWW www = createWWW();
		task.Args.WWW = www;

		float progress = 0f;
		while (!IsWWWFinished(www))
		{
			yield return null;

			// Update the download progress, but ONLY if it has changed. This prevents us from updating the download progress on EVERY frame, which is a waste
			if (www.progress > progress)
			{
				progress = www.progress;
				UpdateDownloadProgress(task.Args.Id, progress);
			}
		}

		// In any case, always make sure to update the progress as finished at the end of this method
		UpdateDownloadProgress(task.Args.Id, 1f);
	}

	private static void UpdateDownloadProgress(long id, float progress)
	{
		EventManager.Instance.SignalDownloadProgress(id, progress);
	}

	private static bool IsWWWFinished(WWW www)
	{
		// A null WWW counts as finished, so the progress loop cannot wait forever on it.
		return www == null || www.isDone;
	}

	private static void OnDownloadVideoFinished(DownloadVideoTask task, bool wasForceStopped)
	{
		HandleDownloadFinished(task, wasForceStopped, "video", GetBytes, DownloadVideo);
	}

	private static void OnDownloadBytesFinished(DownloadBytesTask task, bool wasForceStopped)
	{
		HandleDownloadFinished(task, wasForceStopped, "bytes", GetBytes, DownloadBytes);
	}

	private static void OnDownloadImageFinished(DownloadTextureTask task, bool wasForceStopped)
	{
		HandleDownloadFinished(task, wasForceStopped, "Texture2D", GetTexture, DownloadImage);
	}

	private static void OnDownloadAssetBundleFinished(DownloadAssetBundleTask task, bool wasForceStopped)
	{
		HandleDownloadFinished(task, wasForceStopped, "asset bundle", GetAssetBundle, DownloadAssetBundle);
	}

	/// <summary>
	/// There are three outcomes: a forced stop, a success, or a failure. A failure is retried while
	/// NumberOfRetrys is below TotalNumberOfRetrys. For example, with a total of 2 the task makes 3
	/// attempts in all.
	/// </summary>
	private static void HandleDownloadFinished<T1, T2>(T1 task, bool wasForceStopped, string messageText, System.Func<WWW, T2> getWWWData, System.Action<T1> retryFunction) where T1 : DownloadTask<T2>
	{
		if (wasForceStopped)
		{
			OnDownloadForceStopped(task, messageText);
			OnDownloadEnd(task);
			return;
		}

		var www = task.Args.WWW;
		if (WWWHelper.IsWWWSuccessful(www))
		{
			OnDownloadSuccessful(task, getWWWData(www));
			OnDownloadEnd(task);
		}
		else
		{
			if (task.Args.NumberOfRetrys < task.Args.TotalNumberOfRetrys)
			{
				Debug.LogWarning("Auto retrying download at Url: '" + task.Args.DownloadUrl + "' with error '" + www.error + "'");

				task.Args.NumberOfRetrys++;
				// The failed attempt's WWW is released here, as the retry makes a new one.
				www.Dispose();
				task.Args.WWW = null;
				// The old timeout is stopped so it cannot force-stop the new attempt.
				// retryFunction creates a fresh timeout.
				if (task.Args.TimeoutRoutine != null)
				{
					task.Args.TimeoutRoutine.Stop();
				}

				retryFunction(task);

				// In this case, don't trigger the OnFinished & OnStartedFlags, because that would hinder us from retrying this request again automatically
				// Don't forget to reset this flag, because now there is an additional request available again
				_currentNumberOfRequests--;
			}
			else
			{
				OnDownloadError(task, messageText, www);
				OnDownloadEnd(task);
			}
		}
	}

	private static void OnDownloadSuccessful<T>(DownloadTask<T> task, T data)
	{
		task.ReturnData = data;
		task.OnSuccess();
	}

	private static void OnDownloadError<T>(DownloadTask<T> task, string messageText, WWW www)
	{
		task.GenerateError(www);
		HandleDownloadError(task, messageText, task.Args.Error);
	}

	private static void OnDownloadForceStopped<T>(DownloadTask<T> task, string messageText)
	{
		// 999 is the code given to forced stops. The message assumes the stop came from the
		// timeout.
		var error = new HttpError("An asset timed out when downloading. Please check your internet connection.", ServerErrorMessages.NoDataErrorCode);
		task.Args.Error = error;
		HandleDownloadError(task, messageText, error);
	}

	private static void HandleDownloadError<T>(DownloadTask<T> task, string messageText, HttpError error)
	{
		Debug.LogError("Failed to download " + messageText + " at url '" + task.Args.DownloadUrl + "' with error '" + error.ServerErrorMessage + "'");

		task.ReturnData = default(T);

		task.OnError();
	}
	
	private static void OnDownloadEnd<T>(DownloadTask<T> task)
	{
		StaticCoroutine.Instance.StartCoroutine(IEOnDownloadEnd(task));
	}

	/// <summary>
	/// Waits one frame before freeing the request slot and scheduling cleanup, so the callbacks run
	/// while the WWW is still usable.
	/// </summary>
	private static IEnumerator IEOnDownloadEnd<T>(DownloadTask<T> task)
	{
		yield return null;

		_currentNumberOfRequests--;

		// Delete unused downloads from list. We want to keep this list as clean as possible to avoid memory leaks
		if (!_clearInactiveDownloads)
		{
			_clearInactiveDownloads = true;
			StaticCoroutine.Instance.StartCoroutine(IEClearInactiveDownloads());
		}

		// Dispose of WWW. Otherwise memory leaks will accumulate over time
		// We cannot dispose right away, because we could be dealing with asset bundles that we want to keep using
		// For that reason, we will dispose them one by one as soon as possible
		var www = task.Args.WWW;
		if (www != null)
		{
			_wwwCalls.Add(www);
			if (!_clearWWWCalls)
			{
				_clearWWWCalls = true;
				StaticCoroutine.Instance.StartCoroutine(IEDisposeWWWCalls());
			}
		}
	}

	private static IEnumerator IEClearInactiveDownloads()
	{
		yield return null;

		// The flag is checked again because a single pass runs for every end that happened before
		// it. Only downloads that have started and finished are removed. Queued ones stay so
		// StopAllDownloads can still reach them.
		if (_clearInactiveDownloads)
		{
			_clearInactiveDownloads = false;

			// Iterate the list in reverse-order, so we can delete the entries while iterating the array
			for (int i = _downloads.Count - 1; i >= 0; i--)
			{
				if (!_downloads[i].Running && _downloads[i].HasStarted)
				{
					_downloads.RemoveAt(i);
				}
			}
		}
	}

	private static void AddRequestToQueue(CoroutineRequest request)
	{
		_requestQueue.Enqueue(request);

		// Only create a coroutine if we need to, we dont need multiple ones running at once
		if (!_isRequestQueueRunning)
		{
			StaticCoroutine.Instance.StartCoroutine(IEHandleRequestQueue());
		}
	}

	private static IEnumerator IEHandleRequestQueue()
	{
		_isRequestQueueRunning = true;
		yield return null;

		// Keep going while there are still requests in the queue that need to be handled
		while (_requestQueue.Count > 0)
		{
			// The trick here is (at least for now), that is waits 4 frames between each initial request, but allows a maximum of X running requests at once
			if (_currentNumberOfRequests >= _maxNumberOfRequests)
			{
				// Do not dequeue a request other than the right amount of frames passed, otherwise, only queue the next request if we are not over the max limit
				for (int i = 0; i < _frameCountBetweenRequests; i++)
				{
					yield return null;
				}
			}
			else
			{
				var request = _requestQueue.Dequeue();
				request.Start();
				_currentNumberOfRequests++;

				for (int i = 0; i < _frameCountBetweenRequests; i++)
				{
					yield return null;
				}
			}
		}

		// When the while loop exits, there are no more requests in the queue
		// At this time, stop this coroutine, since we dont need it anymore
		_isRequestQueueRunning = false;
	}

	private static IEnumerator IEDisposeWWWCalls()
	{
		yield return null;

		if (_clearWWWCalls)
		{
			while (_wwwCalls.Count > 0)
			{
				// Search the WWW calls list from the last index, until the first item (start of the list), which we return
				// We need to clear it one by one, because this has to be done on different frames
				int lastIndex = _wwwCalls.Count - 1;
				var www = _wwwCalls[lastIndex];
				if (www != null)
				{
					// For asset bundles, we want to fully dispose of the WWW results.
					// We will dispose of our own asset bundle results at a later time, such as when switching scenes or when the app exits
					// For textures and other assets, we can just dispose of them right away as they are instantly loaded into memory
					yield return www;
					www.Dispose();
					_wwwCalls.RemoveAt(lastIndex);
					yield return null;
				}
			}
			_clearWWWCalls = false;
		}
	}

	/// <summary>
	/// A WWW starts its request when it is made, so this gives the way to make it, and the queue
	/// makes it when it starts the download.
	/// </summary>
	private static System.Func<WWW> InitializeDownloadTask<T1>(DownloadTask<T1> task, bool isAssetBundle)
	{
		// Make sure the download url is set
		if (HandleEmptyUrl(task))
		{
			return null;
		}

		System.Func<WWW> createWWW;
		if (isAssetBundle)
		{
			createWWW = () => WWWHelper.CreateAssetBundleWWW(task.Args.DownloadUrl, task.Args.UrlParameters, task.Args.Headers, task.Args.Version);
		}
		else
		{
			createWWW = () => WWWHelper.CreateGetWWW(task.Args.DownloadUrl, task.Args.UrlParameters, task.Args.Headers);
		}
		
		return createWWW;
	}

	private static void HandleDownloadRequest<T1, T2>(DownloadTask<T1> downloadTask, CoroutineWWW<T2> coroutine)
	{
		var downloadRequest = new CoroutineRequest();
		downloadRequest.AddRequest(coroutine);

		// The timeout coroutine is started together with the download, so its countdown begins
		// when the queue starts the request, not when it was queued.
		if (downloadTask.Args.UseTimeout)
		{
			var timeoutTask = CoroutineUtils.CreateTimeoutRequest(coroutine, downloadTask.Args.TimeoutSeconds);
			downloadRequest.AddRequest(timeoutTask);
			downloadTask.Args.TimeoutRoutine = timeoutTask;
		}

		_downloads.Add(coroutine);

		AddRequestToQueue(downloadRequest);
	}

	private static bool HandleEmptyUrl<T>(DownloadTask<T> task)
	{
		if (string.IsNullOrEmpty(task.Args.DownloadUrl))
		{
			task.Args.Error = new HttpError("Download url was null", 1);
			task.ReturnData = default(T);
			task.OnError();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Groups the download coroutine and its optional timeout so both start on the same dequeue.
	/// </summary>
	private class CoroutineRequest
	{
		private List<CoroutineExtendBase> Requests = new List<CoroutineExtendBase>();

		public void AddRequest(CoroutineExtendBase request)
		{
			Requests.Add(request);
		}

		public void Start()
		{
			foreach (var request in Requests)
			{
				request.Start();
			}
		}
	}

	// Overload the return data for every type, such as byte[], AssetBundle etc, so we can return both the result data + www data, and only send it via the callback
	private static byte[] GetBytes(WWW www)
	{
		return www.bytes;
	}

	private static Texture2D GetTexture(WWW www)
	{
		return www.texture;
	}

	private static AssetBundle GetAssetBundle(WWW www)
	{
		return www.assetBundle;
	}
}
