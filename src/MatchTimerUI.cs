/*
 * Shows the time left in a match as minutes:seconds in a TextMeshPro label. Injection subscribes
 * it to every tick of the injected update manager. The label stays empty until the match timer
 * reports an elapsed time, and the tick subscription ends when the object is destroyed.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

public class MatchTimerUI : MonoBehaviour
{
	/// <summary>
	/// Holds the strings "0" through "59", built once, so per-tick formatting looks up both the
	/// minute and the second value instead of converting integers.
	/// </summary>
	private static string[] kTimerStrings;

	[Inject(Id=("FromComponent"))]
	private TextMeshProUGUI Text;

	[Inject]
	private IMatchTimer MatchTimer;

	private CompositeDisposable _disposables = new CompositeDisposable();

	static MatchTimerUI()
	{
		MatchTimerUI.kTimerStrings = new string[60];
		for (int i = 0; i < (int)MatchTimerUI.kTimerStrings.Length; i++)
		{
			MatchTimerUI.kTimerStrings[i] = i.ToString();
		}
	}

	public MatchTimerUI()
	{
	}

	private void OnDestroy()
	{
		this._disposables.Dispose();
	}

	[Inject]
	private void OnInject(IUpdateManager UpdateManager)
	{
		UpdateManager.UpdateAsObservable().Subscribe<Unit>((Unit _) => this.UpdateMatchTimer()).AddTo(this._disposables);
		this.Text.text = string.Empty;
	}

	private void UpdateMatchTimer()
	{
		if (!this.MatchTimer.TimeElapsed.HasValue)
		{
			return;
		}
		// MatchTime is scaled by 60 and TimeElapsed is subtracted as seconds. For example,
		// MatchTime 3 with 70.5 elapsed gives 109.5 left, so 1 minute and 49 seconds, shown as
		// "1:49". Max clamps the result at zero once time runs out.
		float single = Mathf.Max(0f, this.MatchTimer.MatchTime * 60f - this.MatchTimer.TimeElapsed.Value);
		int num = (int)(single / 60f);
		int num1 = (int)single % 60;
		// Seconds below 10 get a leading zero, so 65 seconds left shows "1:05".
		if (num1 < 10)
		{
			this.Text.text = string.Concat(MatchTimerUI.kTimerStrings[num], ":0", MatchTimerUI.kTimerStrings[num1]);
			return;
		}
		this.Text.text = string.Concat(MatchTimerUI.kTimerStrings[num], ":", MatchTimerUI.kTimerStrings[num1]);
	}
}
