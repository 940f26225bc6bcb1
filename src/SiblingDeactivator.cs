/*
 * Keeps this object's siblings in the opposite active state: they are hidden while it is active
 * and enabled and shown otherwise. Start records each sibling and sets its state once. A
 * per-update check then flips them all, but only when this object's state has changed since the
 * last check.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Zenject;

public class SiblingDeactivator : MonoBehaviour
{
    #region Zenject injection
    
    [Inject]
    private IUpdateManager UpdateManager;
    
    #endregion

    bool _prevActive;
	List<GameObject> _siblings;

	private System.IDisposable _disposable;

	// Use this for initialization
	void Start () 
	{
	    // A root object has no siblings, so no update subscription is made.
	    if (transform.parent == null)
	        return;

		_siblings = new List<GameObject>();

		foreach(Transform sibling in transform.parent)
		{
			// The match is by name, so this object and any sibling that shares its name are left
			// alone.
			if (sibling.name == name) continue;

			_siblings.Add(sibling.gameObject);
			sibling.gameObject.SetActive(!isActiveAndEnabled);
		}

		_prevActive = isActiveAndEnabled;
		
		_disposable = UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate());
	}
	
	void OnDestroy()
	{
	    if (_disposable != null)
	    {
	        _disposable.Dispose();
	        _disposable = null;
	    }
	}

    void OnUpdate()
	{
		if(isActiveAndEnabled == _prevActive)
			return;

        _prevActive = isActiveAndEnabled;
		
		foreach(var sibling in _siblings)
		{
			sibling.SetActive(!isActiveAndEnabled);
		}
	}
}
