using UnityEngine;
using UniRx;

// The showing and hiding half of TutorialUI.
public partial class TutorialUI
{
	/// <summary>
	/// Shows or hides the group; a shown group with an image pulses kPulseCount times over kPulseTime.
	/// </summary>
	void Enable(bool enable)
	{
		gameObject.SetActive(enable);

		if (!enable || Image == null)
			return;

		var imageTransform = Image.transform;
		Easing.ObservableEase(Easing.Function.Linear, kPulseTime).Subscribe(p =>
		{
			var pulse = Easing.Interpolate(p * kPulseCount % 1f, Easing.Function.Pulse);
			imageTransform.localScale = Vector3.one * (1f + 0.1f * pulse);
		}).AddTo(_disposables);
	}
}
