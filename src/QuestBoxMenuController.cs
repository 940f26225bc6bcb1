/*
 * Shows the quest box menu. On injection it scales the contents in, then waits in sequence for the
 * fortress cache, the quest manager, the quests-updated flag and every quest box prefab to be
 * instantiated; only then does it watch each slot's quest id and fill all boxes. A "cancel"
 * message closes the menu, shrinking it first, but only when it is the sole menu and no popup is
 * open. UpdateQuest needs the box at that index already instantiated, which the waiting chain
 * provides.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;
using System.Linq;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class QuestBoxMenuController : MonoBehaviour
{
    /// <summary>
    /// Box i shows the quest in slot i.
    /// </summary>
    [SerializeField]
    private PrefabReference[] _questBoxes;

    [SerializeField]
    private RectTransform _contents;

    [Inject]
    private IQuestManager QuestManager;

    [Inject]
    private IMenuStack MenuStack;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private IUpdateManager UpdateManager;

    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;
    
    private readonly CompositeDisposable _disposables = new CompositeDisposable();

    
	[Inject]
    void OnInject()
    {
        if(_contents.IsAlive())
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

        (this.FortressDataCache.WhenReady()).Concat((this.QuestManager.WhenReady())).Concat(
            this.UpdateManager.WhenAsObservable(() => { return this.QuestManager.QuestsUpdated; }))
          .Concat(
            _questBoxes.Select(questBox => questBox.Instantiated.Where(instance => instance != null).Take(1).AsUnitObservable()).Merge()
          ).DoOnCompleted(() =>
            {
                // Runs once, after Concat has completed each stage in turn; the box stage
                // completes when every box has produced one non-null instance. index is copied so
                // each callback keeps its own slot.
                for(int i = 0; i < _questBoxes.Length; i++)
                {
                    int index = i;
                    QuestManager.QuestInSlot(i).Subscribe(questId =>
                    {
                        UpdateQuest(index, questId);
                    }).AddTo(_disposables);
                }

                // Fills every box directly from the current slot values.
                UpdateQuestBoxes();
            }).Subscribe().AddTo(_disposables);

        TransformMessaging.ObservableListener listener = this.RequireComponent<TransformMessaging.ObservableListener>();

        listener.ObserveMessage("cancel")
            .Subscribe(_ => 
            {
                    // Closes only when this is the only menu and no popup is open, so a cancel
                    // meant for a popup leaves it alone.
                    if(MenuStack.Count == 1 && PopupStack.Count == 0)
                    {
                        if (_contents.IsAlive())
                        {
                            Easing.ObservableEase(Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f).Subscribe(f =>
                            {
                                if (_contents.IsAlive())
                                {
                                    _contents.SetLocalScale(f);
                                }
                                // The ease ends exactly at 0.9, so the pop happens on its final
                                // frame.
                                if(f <= 0.9f)
                                {
                                    MenuStack.PopMenu();
                                }
                            }).AddTo(_disposables);
                        }
                        else
                        {
                            MenuStack.PopMenu();
                        }
                    }
            })
            .AddTo(_disposables);
    }

    void UpdateQuestBoxes()
    {
        for(int i = 0; i < _questBoxes.Length; i++)
        {
            // Uses the slot's current Value rather than waiting for a change.
            UpdateQuest(i, QuestManager.QuestInSlot(i).Value); 
        }
    }
    
    void UpdateQuest(int index, string questId)
    {
        PrefabReference questBoxReference = _questBoxes[index];
        // Instantiated.Value must already be set; calls only come after the chain above has seen
        // each box instantiated.
        GameObject questBox = questBoxReference.Instantiated.Value;
        QuestBoxController questBoxController = questBox.GetComponent<QuestBoxController>();
        questBoxController.QuestId = questId;
    }

    void OnDestroy()
    {
        // Ends the slot watchers, the cancel listener and any running ease.
        _disposables.Dispose();
    }
}
