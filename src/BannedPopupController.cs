/*
 * Fills the user-ID label once authentication reports ready and plays a scale-up intro on the
 * content panel, both started from the injection callback. Every subscription goes into one
 * composite that is disposed when the object is destroyed.
 */
using System;
using UniRx;
using Zenject;
using UnityEngine;
using TMPro;

public class BannedPopupController : MonoBehaviour {

  [SerializeField]
  TextMeshProUGUI _userId;

  [SerializeField]
  RectTransform _contents;

  CompositeDisposable _disposables = new CompositeDisposable();
  
	[Inject]
	void OnInject(IAuthentication Authentication, IExceptionHandler ExceptionHandler, ITouchInput TouchInput)
	{
    if(_userId.IsAlive())
    {
      // Cleared first so no old text shows before the ready signal arrives.
      _userId.text = string.Empty;
      Authentication.WhenReady().Subscribe(_ =>
      {
        _userId.text = "User ID:\n" + Authentication.ReadableUserId;
      }).AddTo(_disposables);
    }
    
    if (_contents.IsAlive())
    {
      _contents.SetLocalScale(0.9f);
      Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
      {
        if (_contents.IsAlive())
          _contents.SetLocalScale(f);
      }).AddTo(_disposables);
    }
	}

	#region [Injection]
	void OnDestroy()
  {
    _disposables.Dispose();
  }
  #endregion
}
