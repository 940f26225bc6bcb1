/*
 * Floating number or text drawn over the game view. PinataTextManager sets Text, Color and the
 * overlay handle in Disposable, and BeforeRent starts a rise-and-fade animation whose timing and
 * easing come from design data. After the display time, ReturnToPool destroys the object.
 * BeforeReturn, also run from OnDestroy, cancels that timer, disposes the overlay handle and
 * clears the animation subscriptions.
 */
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
    // The base colour is kept separately because the fade writes a scaled alpha into the
    // component; a base alpha of 0.8 at fade value 0.5 shows 0.4.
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
  /// Floats the text up by its own height while it fades out over the display time, then hands it
  /// back to the pool.
  /// </summary>
  public void BeforeRent()
  {
    var displayTime = DesignDataManager.GetCachedValue<float>(kDamageNumberDisplayTimeKey);
    var easeY = DesignDataManager.GetCachedValue<Easing.Function>(kDamageNumberEaseYKey);
    var easeFade = DesignDataManager.GetCachedValue<Easing.Function>(kDamageNumberEaseFadeKey);
    var textTransform = TextComponent.rectTransform;
    var startPosition = textTransform.anchoredPosition;
    // Start position and height are captured once, so the rise is measured from where the text
    // stood when rented.
    var height = textTransform.rect.height;

    // The eased value multiplies one text height, so at a value of 1 the text sits one height
    // above its start.
    Easing.ObservableEase(easeY, displayTime).Subscribe(t => textTransform.anchoredPosition = startPosition + Vector2.up * height * t).AddTo(_disposables);
    Easing.ObservableEase(easeFade, displayTime, 1f, 0f).Subscribe(a => TextComponent.color = new Color(_color.r, _color.g, _color.b, _color.a * a)).AddTo(_disposables);
    TimerManager.InvokeAfterDelay(displayTime, ReturnToPool);
  }

  public void BeforeReturn()
  {
    TimerManager.Cancel(ReturnToPool);

    if (Disposable != null)
      Disposable.Dispose();

    // Cleared rather than disposed, so the next rent's subscriptions live.
    if (_disposables != null)
      _disposables.Clear();
  }

  void ReturnToPool()
  {
    UnityObjectManager.Destroy(gameObject);
  }

  void OnDestroy()
  {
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
