/*
 * Shows a card's title and level-up stats in a popup, read from the Parameters object the menu
 * system places in MenuParams. Injection starts a scale-up intro of the content panel and
 * subscribes to taps. A tap plays a shrink animation and, when it reaches its end scale, plays a
 * sound and pops the popup stack. All subscriptions share one composite that is disposed on
 * destroy.
 */
using System;
using TMPro;
using UniRx;
using Zenject;
using UnityEngine;

public class CardInfoPopupController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
	[HeaderAttribute("UI")]
  [SerializeField]
  TextMeshProUGUI _title;

	[HeaderAttribute("Stat Panel")]
  [SerializeField]
  DisplayStatsPanel _displayStatsPanel;

  [SerializeField]
  RectTransform _contents;

	const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";

  #region [Injection]
  [Inject(Id = "PopupStack")]
  IMenuStack PopupStack;

  [Inject]
  IAudioManager AudioManager;
  #endregion

  #region [Internal]
  CompositeDisposable _disposables = new CompositeDisposable();
  #endregion

  #region [Menu]
  public object MenuParams { get; set; }

  public void Initialize()
  {
    if (_title != null)
      _title.text = Params.title;

    if(_displayStatsPanel != null)
    {
      // Stats are applied only after the panel signals ready, using the ids in the parameters at
      // that moment.
      _displayStatsPanel.WhenReady().Subscribe(_ =>
      {
        _displayStatsPanel.ShowLevelUpStats(Params.currentDisplayStatValueId, Params.nextDisplayStatValueId, false);
      }).AddTo(_disposables);
    }
  }
  #endregion

  #region [Injection]
  [Inject]
  void OnInject(ITouchInput TouchInput)
  {
    TouchInput.ObserveTap().Subscribe(_ =>
    {
      if (_contents.IsAlive())
      {
        Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
        {
          if (_contents.IsAlive())
          {
            _contents.SetLocalScale(f);
          }

          // The shrink eases from 1 down to 0.9, so this runs once the animation has reached its
          // final scale.
          if(f <= 0.9f)
					{
						AudioManager.PlaySFX(kAudioBlockPath);
						PopupStack.PopMenu();
					}
          
        }).AddTo(_disposables);
      }
      else
      {
        // Without a content panel there is nothing to animate, so the popup closes at once.
        PopupStack.PopMenu();
      }
    }).AddTo(_disposables);

    if (_contents.IsAlive())
    {
      _contents.SetLocalScale(0.9f);

      Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f).Subscribe(f =>
      {
        if (_contents.IsAlive())
        {
          _contents.SetLocalScale(f);
        }
      }).AddTo(_disposables);
    }
  }

  #region [Injection]
  void OnDestroy()
  {
    _disposables.Dispose();
  }
  #endregion
  #endregion

  #region [Internal]
  Parameters Params
  {
    // Direct cast: MenuParams must hold a Parameters instance before Initialize reads it.
    get { return (Parameters)MenuParams; }
  }
  #endregion

  #region [Popups]
  public class Parameters
  {
    public string title;
    public string currentDisplayStatValueId;
    public string nextDisplayStatValueId;
  }
  #endregion
}
