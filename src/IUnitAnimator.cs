/*
 * Plays a unit's animation clips. Idle, walk, run and summon clips are set by path. Action clips
 * are registered under keys and can be played, interrupted or removed, and PlayActionClip returns
 * an observable.
 */
using UniRx;

public interface IUnitAnimator
{
	void InterruptActionClip();

	void AddActionClip(string actionClipKey, string clipPath);

	void RemoveActionClip(string actionClipKey);

	IObservable<Unit> PlayActionClip(string actionClipKey);

	void PlayActionClip_ReceivingSide(string actionClipKey);
	
	void SetIdleClip(string clipPath);

	void SetWalkClip(string clipPath);

	void SetRunClip(string clipPath);

	void SetSummonClip(string clipPath);
}
