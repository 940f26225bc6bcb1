/*
 * Keeps the current page of a scroll snap and up to _cullingArea pages on each side active, and
 * deactivates the rest. It refreshes on enable, one frame after Start, when a selection change
 * ends, and when a change starts without a target page. On a jump to a screen, it uses the jump's
 * target page instead of the current one.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (HorizontalScrollSnap))]
public class ScrollSnapChildrenCuller : MonoBehaviour 
{
	[SerializeField]
	private ScrollSnapBase _target;

	[SerializeField]
	private int _cullingArea = 1;

	void Awake()
	{
		if (_target == null) {
			_target = gameObject.GetComponent<ScrollSnapBase> ();
		}
	}

	IEnumerator Start () 
	{
		// Culls again one frame after Start, so the page reported at that point is applied as
		// well.
		yield return null;

		ShowCurrentAndNeighbours (_cullingArea);
	}

	void OnEnable()
	{
		_target.OnSelectionChangeEndEvent.AddListener (OnSelectionChanged);
		_target.OnSelectionChangeStartEvent.AddListener (OnSelectionChangeStart);
		_target.OnGoToScreenEvent.AddListener (OnGoToScreen);

		ShowCurrentAndNeighbours (_cullingArea);
	}

	void OnDisable()
	{
		_target.OnSelectionChangeEndEvent.RemoveListener (OnSelectionChanged);
		_target.OnSelectionChangeStartEvent.RemoveListener (OnSelectionChangeStart);
	}

	void OnSelectionChangeStart(int? targetPage)
	{
		if (!targetPage.HasValue) { 
			ShowCurrentAndNeighbours (_cullingArea);
		}
	}

	void OnSelectionChanged(int page)
	{
		ShowCurrentAndNeighbours (_cullingArea);
	}

	void OnGoToScreen(int targetPage)
	{
		ShowPageAndNeighbours (targetPage, _cullingArea);
	}

	void ShowPageAndNeighbours(int page, int neighboursCount)
	{
		for (int i = 0; i < _target.ChildObjects.Length; i++) 
		{
			// With page 3 and neighboursCount 1, children 2, 3 and 4 are active and all others are
			// inactive.
			_target.ChildObjects [i].SetActive(Mathf.Abs(page - i) <= neighboursCount);		
		}
	}

	void ShowCurrentAndNeighbours(int neighboursCount)
	{
		ShowPageAndNeighbours (_target.CurrentPage, neighboursCount);
	}
}
