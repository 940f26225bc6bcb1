/*
 * Fetches a URL's text through UnityWebRequest, polling the request through the injected update
 * manager. DownloadFileAsObservable emits the body once the download handler is done. DownloadFile
 * hands the body to a callback instead, and it throws from the poll if the request reports an
 * error.
 */
using System;
using UniRx;
using UnityEngine.Networking;
using Zenject;

public class WebRequestManager : IWebRequestManager
{
	public IObservable<string> DownloadFileAsObservable(string url)
	{
		UnityWebRequest handle = null;
		return
			UpdateManager.WhenAsObservable(() =>
				{
					// The first poll starts the request. An error containing "SSL" is logged and
					// clears the handle, so the next poll starts a fresh request, while any other
					// error is thrown.
					if (handle == null)
					{
						handle = UnityWebRequest.Get(url);
						handle.Send();
					}
					else if (!string.IsNullOrEmpty(handle.error))
					{
						if (!handle.error.Contains("SSL"))
						throw new Exception(handle.error);
						else
						{
							UnityEngine.Debug.LogError("Exception while downloading file: "+handle.error);
							handle = null;
							return false;
						}
					}

					return handle.downloadHandler.isDone;
				})
				.Select(_ => handle.downloadHandler.text);
	}
	
	public void DownloadFile(string url, Action<string> callback)
	{
		if (callback == null)
		{
			throw new ArgumentNullException("callback");
		}

		UnityWebRequest handle = UnityWebRequest.Get(url);
		handle.Send();
		// Polled once per update; the error is checked once the download handler reports
		// done or the request reports an error.
		UpdateManager.When(() => handle.downloadHandler.isDone || !string.IsNullOrEmpty(handle.error), () =>
		{
			if (!string.IsNullOrEmpty(handle.error))
			{
				throw new Exception(handle.error);
			}

			callback.Invoke(handle.downloadHandler.text);
		});
	}


	[Inject]
	private IUpdateManager UpdateManager { get; set; }
}
