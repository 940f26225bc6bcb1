/*
 * Requests rewarded videos from the ad manager with an optional tag, which one variant reads from
 * an input field. Subscriptions are held until the component is destroyed. The #define makes this
 * file's conditional DebugLog calls compile in.
 */
#define DEBUG_LOG
using System.Diagnostics;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UIAdController : MonoBehaviour
{
	[SerializeField]
	private InputField _rewardInput;

	[Inject]
	private IAdManager AdManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public void ShowTestScreen()
	{
	}

	public void ShowRewardVideo()
	{
		// A null tag goes to the ad manager as is.
		ShowRewardVideo(null);
	}

	public void ShowRewardVideo(string tag)
	{
		ShowRewardVideo_Internal(tag);
	}

	public void ShowRewardVideoFromInput()
	{
		// With no input field assigned, no video is requested.
		if (_rewardInput.IsNull())
		{
			return;
		}
		ShowRewardVideo(_rewardInput.text);
	}

	private void ShowRewardVideo_Internal(string tag = null)
	{
		DebugLog("tag: " + tag);
		// Subscribing with no handlers only starts the request, and the subscription is kept so
		// OnDestroy can dispose it.
		AdManager.ShowRewardVideo(tag).Subscribe().AddTo(_disposables);
	}

	private void OnDestroy()
	{
		_disposables.Dispose();
	}

	[Conditional("DEBUG_LOG")]
	private static void DebugLog(object msg)
	{
		DebugEx.Log(msg);
	}
}
