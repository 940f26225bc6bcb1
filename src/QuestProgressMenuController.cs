/*
 * Shows the progress of up to three quests, using the previous and current values passed in as
 * menu parameters. On Initialize the content scales in and a merged wait starts, and a listener
 * closes the menu on a cancel message. A timer also closes the menu after five seconds.
 * UpdateQuestBoxes fills or hides the three quest boxes once that wait completes. Every
 * subscription goes into one CompositeDisposable, which is released when the object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UniRx;
using Zenject;
using TransformMessaging;

[RequireComponent(typeof(ObservableListener))]
public class QuestProgressMenuController : MonoBehaviour, IMenuControllerParameters, IMenuControllerInitialize
{
  [SerializeField]
  private RectTransform _contents;
  [SerializeField]
  private PrefabReference[] _questBoxes;
  [Inject]
  IQuestManager QuestManager;
  [Inject]
  IMenuStack MenuStack;
  [Inject]
  IFortressDataCache FortressDataCache;
  private readonly CompositeDisposable _disposables = new CompositeDisposable();

  /// <summary>
  /// Progress is keyed by quest id, and each value holds the Previous and Current counts that the
  /// box animates between; only the first three entries enumerated are shown.
  /// </summary>
  public class Parameters
  {
    public Dictionary<string, QuestProgressChange> Progress;
  }

  public object MenuParams { get; set; }

  /// <summary>
  /// The hard cast throws InvalidCastException if MenuParams holds anything other than a Parameters
  /// instance.
  /// </summary>
  private Parameters Params
  {
    get { return (Parameters)MenuParams; }
  }

  public void Initialize()
  {
    if (_contents.IsAlive())
    {
      // The content starts slightly shrunk and eases from 0.9 to 1.0 with a back-out curve, and
      // the alive check inside the callback stops writes after the transform is destroyed.
      _contents.SetLocalScale(0.9f);
      Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).Subscribe(f =>
      {
        if (_contents.IsAlive())
        {
          _contents.SetLocalScale(f);
        }
      }).AddTo(_disposables);
    }

    // Merge completes only after all three sources complete, and DoOnCompleted then fills the
    // boxes; Take(1) lets the instantiation stream complete after any one box reports its first
    // instance, rather than waiting on every box.
    Observable.Merge(
      FortressDataCache.WhenReady(),
      QuestManager.WhenReady(),
      Observable.Merge(_questBoxes.Select(questBox => questBox.Instantiated.AsUnitObservable())).Take(1)
    ).DoOnCompleted(UpdateQuestBoxes).Subscribe().AddTo(_disposables);


    var listener = this.RequireComponent<ObservableListener>();

    listener.ObserveMessage("cancel").Subscribe(_ => {
      if (_contents.IsAlive())
      {
        Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1.0f, 0.9f).Subscribe(f => {
          if (_contents.IsAlive())
          {
            _contents.SetLocalScale(f);
          }
          // The shrink runs from 1.0 down to 0.9, so the pop happens when the ease reaches its end
          // value.
          if (f <= 0.9f)
          {
            MenuStack.PopMenu();
          }
        }).AddTo(_disposables);
      }
      else
      {
        MenuStack.PopMenu();
      }
    }).AddTo(_disposables);

    // Closes the menu after five seconds even if the player never cancels.
    Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(5.0)).Subscribe(_ => {
      MenuStack.PopMenu();
    }).AddTo(_disposables);
  }

  /// <summary>
  /// Boxes are assigned in dictionary enumeration order, e.g. two entries fill boxes 0 and 1 and
  /// hide box 2, while with four entries the fourth is logged as an error and skipped.
  /// </summary>
  private void UpdateQuestBoxes()
  {
    var index = 0;
    foreach (var keyPair in Params.Progress)
    {
      if (index > 2)
      {
        Debug.LogError("Trying to show more than 3 progresses");
        continue;
      }
      var questId = keyPair.Key;
      var previous = keyPair.Value.Previous;
      var current = keyPair.Value.Current;
      UpdateQuest(index, questId, previous, current);
      index++;
    }
    while (index < 3)
    {
      HideQuest(index);
      ++index;
    }
  }

  private void UpdateQuest(int index, string questId, int previousProgress, int progress)
  {
    var questBox = _questBoxes[index];
    // Reads the box's current instance, which the wait in Initialize gives time to appear before
    // this runs.
    var go = questBox.Instantiated.Value;

    var questBoxController = go.GetComponent<QuestBoxController>();
    questBoxController.QuestId = questId;
    questBoxController.AnimateProgress(previousProgress, progress);
    questBoxController.IsProgressBox = true;
  }

  private void HideQuest(int index)
  {
    var questBox = _questBoxes[index];
    var go = questBox.Instantiated.Value;
    go.SetActive(false);
  }

  private void OnDestroy()
  {
    // Disposing stops the running eases, the cancel listener and the pending five-second close.
    _disposables.Dispose();
  }
}
