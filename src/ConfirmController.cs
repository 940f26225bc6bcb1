/*
 * Yes/no confirmation popup configured from a ConfirmParams object in MenuParams. Initialize shows
 * or hides the title, message and no button from those fields, and wires each button to run its
 * callback and then close. Close plays a sound and shrinks the content panel. At the end of the
 * shrink it pops the popup stack and then raises the parameters' continue event, so
 * ObserveContinue observers run after the popup is gone. A tap also closes it unless CloseByTap is
 * false.
 */
using System;

using UniRx;

using TMPro;

using UnityEngine;
using Zenject;
using UnityEngine.UI;

public class ConfirmController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
  [SerializeField]
  TextMeshProUGUI _title;

  [SerializeField]
  TextMeshProUGUI _message;

  [SerializeField]
  GameObject _titlePanel;

  [SerializeField]
  GameObject _messagePanel;

  [SerializeField]
  GameObject _buttonPanel;

  [HeaderAttribute("Buttons")]
  [SerializeField]
  Button _noButton;

  [SerializeField]
  Button _yesButton;

  [SerializeField]
  RectTransform _contents;

  const string kAudioBlockPath = "Audio/AudioBlocks/ui/ui_focusLoss";

  [Inject]
  IAudioManager AudioManager;

  [Inject(Id = "PopupStack")]
  IMenuStack PopupStack;

  readonly CompositeDisposable _disposables = new CompositeDisposable();

  bool _isClosing;

  #region [Menu]
  public object MenuParams { get; set; }

  public void Initialize()
  {
    // This runs before the null-guarded blocks below, so _noButton must be assigned.
    _noButton.gameObject.SetActive(Params.ShowNoButton);

    if (_titlePanel.IsAlive())
    {
      var isActive = !string.IsNullOrEmpty(Params.Title);
      _titlePanel.gameObject.SetActive(isActive);
    }

    if (_title.IsAlive())
    {
      _title.text = Params.Title;
    }

    if (_messagePanel.IsAlive())
    {
      var isActive = !string.IsNullOrEmpty(Params.Message);
      _messagePanel.gameObject.SetActive(isActive);
    }

    if (_message.IsAlive())
    {
      _message.text = Params.Message;
    }

    if (_noButton.IsAlive())
    {
      // The callback runs before Close, so it executes while the popup is still on the stack.
      _noButton.onClick.AsObservable().Subscribe(_ => {
        Functional.SafeEvaluate(Params.NoCallback);
        Close();
      }).AddTo(_disposables);
    }

    if (_yesButton.IsAlive())
    {
      _yesButton.onClick.AsObservable().Subscribe(_ => {
        Functional.SafeEvaluate(Params.YesCallback);
        Close();
      }).AddTo(_disposables);
    }
  }
  #endregion

  #region [Public]
  public void ChangeMessage(string messageText)
  {
    if(_message.IsAlive())
    {
      _message.text = messageText;
    }
  }

  public class ConfirmParams
  {
    public string Title;
    public string Message;
    public Action YesCallback;
    public Action NoCallback;
    public bool ShowNoButton = true;
    public bool CloseByTap = true;

    /// <summary>
    /// Does not block, useful for popups that return results
    /// </summary>
    /// <returns>fires when a result from the user has been obtained directly after the panel has finished closing</returns>
    public IObservable<Unit> ObserveContinue
    { get { return Observable.FromEvent(e => _onContinue += e, e => _onContinue -= e); } }
    public event Action _onContinue;
    public void Continue_Internal()
    {
      Functional.SafeEvaluate(_onContinue);
    }

  }
  #endregion

  #region [Popup]

  public void Close()
  {
    // Stops a button press plus a tap, or two taps, from each starting a shrink and popping the
    // stack twice.
    if (_isClosing)
    {
      return;
    }
    _isClosing = true;

    AudioManager.PlaySFX(kAudioBlockPath);

    if (_contents.IsAlive())
    {
      Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
      {
        if (_contents.IsAlive())
        {
          _contents.SetLocalScale(f);
        }

        // The ease runs from 1 to 0.9, so this is its final step; popping before Continue_Internal
        // lets observers see the stack without this popup.
        if (f <= 0.9f)
        {
          PopupStack.PopMenu();
          Params.Continue_Internal();
        }
      }).AddTo(_disposables);
    }
    else
    {
      PopupStack.PopMenu();
      Params.Continue_Internal();
    }
  }
  #endregion

  #region [Injection]
  [Inject]
  void OnInject(ITouchInput TouchInput)
  {
    TouchInput.ObserveTap().Subscribe(_ =>
    {
      // With CloseByTap false, only the buttons close the popup.
      if (Params.CloseByTap == true)
        Close();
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

  /// <summary>
  /// Each frame forces a layout rebuild on every RectTransform under this popup, so text changes
  /// such as ChangeMessage resize the panels at once.
  /// </summary>
  void Update()
  {
    var childrenRects = transform.GetComponentsInChildren<RectTransform>();
    foreach (var childRect in childrenRects)
    {
      LayoutRebuilder.ForceRebuildLayoutImmediate(childRect);
    }
  }

  void OnDestroy()
  {
    _disposables.Dispose();
  }
  #endregion

  #region [Internal]
  ConfirmParams Params
  {
    get
    {
      // Direct cast: every read, including the tap and button handlers, expects MenuParams to hold
      // a ConfirmParams.
      return (ConfirmParams)MenuParams;
    }
  }
  #endregion
}
