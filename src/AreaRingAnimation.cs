/*
 * Disposes the ring's subscription group and drops it each time the component is disabled.
 */
using UniRx;
using UnityEngine;

public class AreaRingAnimation : MonoBehaviour
{
	public float lifetime;

	private CompositeDisposable _disposables;

	private float outroDuration = 0.2f;

	private void OnDisable()
	{
		_disposables.Dispose();
		_disposables = null;
	}
}
