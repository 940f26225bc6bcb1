/*
 * Test component that starts or cancels a match search through the injected coordinator and keeps
 * the search subscription until the object is destroyed.
 */
using UniRx;
using UniRx.Diagnostics;
using UnityEngine;
using Zenject;

public class BattleMatchButtonTest : MonoBehaviour
{
	[Inject]
	private IBattleMatchCoordinator BattleMatchCoordinator;

	public void FindMatch()
	{
		BattleMatchCoordinator.UpdateCurrentMatchParameter(null);
		// With null parameters, FindMatch runs a regular, non-league search unless the
		// single-player flag is set.
		BattleMatchCoordinator.FindMatch(null).Debug("FindMatch").Subscribe<BattleFindStatus>().AddTo((System.Collections.Generic.ICollection<System.IDisposable>)_disposables);
	}

	public void CancelMatch()
	{
		BattleMatchCoordinator.CancelFindMatch();
	}

	private UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

	private void OnDestroy()
	{
		// Clearing disposes the search subscription so it cannot outlive the component.
		_disposables.Clear();
	}
}
