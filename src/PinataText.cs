using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Display health damage or healig floatingly.
/// </summary>
public class PinataText : MonoBehaviour, IPoolable
{
  [Inject]
  ITimerManager TimerManager;

  [Inject]
  IUnityObjectManager UnityObjectManager;

  [Inject]
  IDesignDataManager DesignDataManager;

  public IDisposable Disposable { private get; set; }

  public string Text { get { return TextComponent.text; } set { TextComponent.text = value; } }
  public Color Color
  {
    get { return _color; }
    set { _color = value; TextComponent.color = value; }
  }

  // Consts
  const string kDamageNumberDisplayTimeKey = "DamageNumber.DisplayTime";
  const string kDamageNumberEaseYKey = "DamageNumber.EaseY";
  const string kDamageNumberEaseFadeKey = "DamageNumber.EaseFade";

  // Cache
  Text _textComponent;

  // Var
  Color _color;
  readonly CompositeDisposable _disposables = new CompositeDisposable();

  /// <summary>
  /// Ends the overlay attachment and any local subscriptions before the pool takes the object back.
  /// </summary>
  public void BeforeReturn()
  {
    if (Disposable != null)
      Disposable.Dispose();

    // A CompositeDisposable stays disposed, so subscriptions added to it after the first return
    // are disposed at once.
    if (_disposables != null)
      _disposables.Dispose();
  }

  void OnDestroy()
  {
    // Runs the same cleanup on destroy, so the overlay link is also released when the object is
    // never returned to a pool.
    BeforeReturn();
  }
  #region [Provider]
  Text TextComponent
  {
    get
    {
      if (_textComponent == null)
        _textComponent = GetComponentInChildren<Text>();

      return _textComponent;
    }
  }
  #endregion

}
