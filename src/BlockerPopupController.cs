/*
 * Menu controller for a blocking popup whose enter and exit complete at once. Its only option is
 * showing a loading spinner when the parameters ask for it.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class BlockerPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerEnter, IMenuControllerExit, IMenuControllerInitialize
{
  [SerializeField]
  UnityEngine.UI.Image _loadingIndicator;

  [InjectOptional]
  IHandheld Handheld;

  public void Initialize()
  {
    if (Params.ShowSpinner && _loadingIndicator != null)
    {
      _loadingIndicator.gameObject.SetActive(true);
    }
  }

  #region [MenuController]
  public object MenuParams { get; set; }

  public IObservable<Unit> Enter()
  {
    return Observable.ReturnUnit();
  }

  public IObservable<Unit> Exit()
  {
    return Observable.ReturnUnit();
  }
  #endregion

  #region [Internal]
  PopupParams Params
  {
    get
    {
      // When no parameters were supplied, a default instance with the spinner off is created and
      // stored, so Initialize can read ShowSpinner without a null check.
      if (MenuParams.IsNull())
        MenuParams = new PopupParams();

      return (PopupParams)MenuParams;
    }
  }
  #endregion

  #region [Popups]
  public class PopupParams { public bool ShowSpinner; }
  #endregion
}
