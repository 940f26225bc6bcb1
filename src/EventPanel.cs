/*
 * Fills the event and news side panel either from live data or from fixed sample content, chosen
 * once at injection by a PlayerPrefs flag. In live mode it follows contest changes, requests an
 * available contest once GameSparks is ready, and builds one news card per News row of the event
 * table once the data cache is ready. Showcase mode writes hard-coded contest and news values
 * instead. Both news builders load prefabs from resource links, insert every new object at sibling
 * index 0, and schedule a layout rebuild on a zero-delay timer. All subscriptions share one
 * CompositeDisposable that OnDestroy releases.
 */
using UnityEngine;
using Zenject;
using System;
using System.Linq;
using UniRx;
using UnityEngine.UI;

public class EventPanel : MonoBehaviour
{
    /// <summary>
    /// These two objects are hidden by UpdateContest when the contest data is null or has an empty
    /// Id.
    /// </summary>
    [Header("Things to turn off when there is no event")]
    [SerializeField] GameObject _eventPanelHeader;
    [SerializeField] GameObject _eventPanelBody;

    [SerializeField] ContestEntryPanel _contestEntryPanel;

    /// <summary>
    /// A link with an empty path yields no prefab, and AddNewsPrefab then skips that piece of the
    /// news list.
    /// </summary>
    [SerializeField] ResourceLink _newsEntryLink;
    [SerializeField] ResourceLink _newsSeparatorTopLink;
    [SerializeField] ResourceLink _newsSeparatorLink;
    [SerializeField] ResourceLink _newsBottomLink;
    [SerializeField] Transform _newsContent;

    [Inject] private IGameSparksManager GameSparks;
    [Inject] private IContsetManager ContestManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private IFortressDataCache FortressDataCache;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private ITimerManager TimerManager;
    [Inject] private IUnityObjectManager UnityObjectManager;

    /// <summary>
    /// Holds every subscription made in OnInject; disposing it in OnDestroy stops callbacks into a
    /// destroyed panel.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Zenject calls this after the fields are injected, so every manager is available here.
    /// </summary>
    [Inject]
    private void OnInject()
    {
        // GetInt falls back to 0 when the key is absent, so live mode is used unless the key holds
        // a non-zero value.
        if (PlayerPrefs.GetInt("eventsStatic", 0) == 0)
        {
            // Registered before the lookup below, so any contest change that the lookup raises
            // reaches UpdateContest.
            ContestManager.ObserveContestChanged().Subscribe(UpdateContest).AddTo(_disposables);

            GameSparks.WhenReady().Subscribe(_ => ContestManager.FindAvailableEvent()).AddTo(_disposables);
            FortressDataCache.WhenReady().Subscribe(_ => UpdateNews()).AddTo(_disposables);
        }
        else
        {
            UpdateContest_Showcase();
            UpdateNews_Showcase();
        }
    }

    /// <summary>
    /// Hides header and body for a missing contest or empty Id; otherwise it hands the data to the
    /// entry panel and, while the contest is still running and not joined, schedules a new lookup
    /// for the moment it ends.
    /// </summary>
    void UpdateContest(ContestData data)
    {
        if (ObjectExtension.IsNull(data) || string.IsNullOrEmpty(data.Id))
        {
            _eventPanelHeader.SetActive(false);
            _eventPanelBody.SetActive(false);
            return;
        }
        _contestEntryPanel.ContestData = data;
        // Ended or joined contests get the data but schedule no later lookup.
        if(data.IsEnded() || data.IsParticipating ) { return; }
        var timespan = data.TillEnd();
        // TillEnd drives the delay: a contest with 90 seconds left calls InvokeAfterDelay(90f),
        // then FindAvailableEvent runs.
        TimerManager.InvokeAfterDelay((float)(timespan.TotalSeconds), () => { ContestManager.FindAvailableEvent(); });
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }

    /// <summary>
    /// Returns null for a missing prefab, so callers can pass optional separators without checking
    /// them first.
    /// </summary>
    GameObject AddNewsPrefab(GameObject prefab)
    {
        if (ObjectExtension.IsNull(prefab)) { return null; }

        var newsObject = UnityObjectManager.Instantiate(prefab, _newsContent);
        // Index 0 puts each new object above the earlier ones, so the visible order is the reverse
        // of the order of calls.
        newsObject.transform.SetSiblingIndex(0);

        newsObject.transform.Clear();

        return newsObject;
    }

    /// <summary>
    /// An empty path short-circuits to null before the resource manager is asked.
    /// </summary>
    GameObject TryLoadAsset(ResourceLink link)
    {
        if (string.IsNullOrEmpty(link.Path)) { return null; }

        return ResourceManager.LoadAsset<GameObject>(link.Path);
    }

    void UpdateContest_Showcase()
    {
        // The last two arguments are millisecond offsets from now to fixed Unix-millisecond
        // instants; they shrink as the clock advances and turn negative once an instant has
        // passed.
        _contestEntryPanel.UpdateContestData_Showcase(
            "contest_main"
            , "Helvia Is Calling!"
            , "She want you to defend her base. Join now!"
            , "Content/UI/Event/event_cog1"
            , 1539166210000 - DateTime.UtcNow.UnixTotalMiliseconds()
            , 1539266210000 - DateTime.UtcNow.UnixTotalMiliseconds()
        );
    }

    /// <summary>
    /// Builds four fixed cards with the same placement rules as UpdateNews, with the switch
    /// supplying each card's texts, image and link.
    /// </summary>
    void UpdateNews_Showcase()
    {
        var entryPrefab = TryLoadAsset(_newsEntryLink);
        var midSeparatorPrefab = TryLoadAsset(_newsSeparatorLink);
        var topSeparatorPrefab = TryLoadAsset(_newsSeparatorTopLink);
        var bottomPrefab = TryLoadAsset(_newsBottomLink);

        // Counts down 3..0 so card 0 is added last and, after the index-0 inserts, shows at the
        // top.
        for (int i = 3; i >= 0; i--)
        {
            if (i == 3)
            {
                AddNewsPrefab(topSeparatorPrefab);
            }

            var prefab = AddNewsPrefab(entryPrefab);
            // A null entry prefab gives a null object, so the card text is skipped while
            // separators are still placed.
            if (ObjectExtension.IsAlive(prefab))
            {
                switch (i)
                {
                    case 3:
                        prefab.GetComponent<IEventPanelController>().UpdateEvent_Showcase(
                            "news_3"
                            , string.Empty
                            , "Soft Launch Is Coming!"
                            , string.Empty
                            , "Visit Northgate Media to hear more about what's going on."
                            , showBottomLayout: false
                            , showTopLayout: true
                            , imagePath: "Content/UI/Event/news_cog2"
                            , linkUrl: "https://northgate.example/"
                            , linkTabIndex: 0
                        );
                        break;
                    case 2:
                        prefab.GetComponent<IEventPanelController>().UpdateEvent_Showcase(
                            "news_2"
                            , string.Empty
                            , "Visit Brightwell Games"
                            , string.Empty
                            , "This is the main development headquarter of Call of Guardians."
                            , showBottomLayout: false
                            , showTopLayout: true
                            , imagePath: "Content/UI/Event/event_cog2"
                            , linkUrl: "https://news.example/brightwell-games-to-build-mobile-game/"
                            , linkTabIndex: 0
                        );
                        break;
                    case 1:
                        prefab.GetComponent<IEventPanelController>().UpdateEvent_Showcase(
                            "news_1"
                            , string.Empty
                            , "Official Trailer Is Finally Out!"
                            , string.Empty
                            , "This is the official site of Call Of Guardians."
                            , showBottomLayout: false
                            , showTopLayout: true
                            , imagePath: "Content/UI/Event/event_cog1"
                            , linkUrl: "https://game.example/"
                            , linkTabIndex: 0
                        );
                        break;
                    case 0:
                        prefab.GetComponent<IEventPanelController>().UpdateEvent_Showcase(
                            "news_0"
                            , string.Empty
                            , "Need More Gems?"
                            , string.Empty
                            , "Visit our store to buy some!"
                            , showBottomLayout: false
                            , showTopLayout: true
                            , imagePath: "Content/UI/Event/event_cog3"
                            , linkUrl: string.Empty
                            , linkTabIndex: 0
                        );
                        break;
                }
            }

            // Every card except the last one added is followed by a middle separator.
            if (i != 0)
            {
                AddNewsPrefab(midSeparatorPrefab);
            }

            // Added right after card 1's separator, so in the final order it sits directly below
            // card 0.
            if (i == 1)
            {
                AddNewsPrefab(bottomPrefab);
            }
        }

        // The rebuild runs through the timer instead of inline, and covers every child
        // RectTransform, the panel's own included.
        TimerManager.InvokeAfterDelay(0.0f, () =>
        {
            var rects = GetComponentsInChildren<RectTransform>();
            foreach (var rect in rects)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
        });
    }

    /// <summary>
    /// Builds one card per News row, letting each card load its own data through EventId. With
    /// three rows, additions go top separator, q2, mid, q1, mid, bottom, q0, so the panel reads top
    /// to bottom: q0, bottom, mid, q1, mid, q2, top separator.
    /// </summary>
    void UpdateNews()
    {
        // Keys of News rows ordered by descending index: indices 5, 2, 9 give keys ordered 9, 5,
        // 2, so queue[0] is the highest index.
        var queue = FortressDataCache.GetTable<EventDataTable>()
            .Where(kvp => kvp.Value.eventType == EventDataType.News)
            .OrderBy(kvp => -kvp.Value.index)
            .Select(kvp => kvp.Key)
            .ToArray();

        var entryPrefab = TryLoadAsset(_newsEntryLink);
        var midSeparatorPrefab = TryLoadAsset(_newsSeparatorLink);
        var topSeparatorPrefab = TryLoadAsset(_newsSeparatorTopLink);
        var bottomPrefab = TryLoadAsset(_newsBottomLink);

        // An empty table gives iMax = -1, so the loop never runs and only the layout rebuild is
        // scheduled.
        var iMax = queue.Count() - 1;
        var iMin = 0;

        for (int i = iMax; i >= iMin; i--)
        {
            var id = queue[i];

            // The first pass adds the top separator before any card, which leaves it lowest after
            // all the inserts.
            if (i == iMax)
            {
                AddNewsPrefab(topSeparatorPrefab);
            }

            var prefab = AddNewsPrefab(entryPrefab);
            if (ObjectExtension.IsAlive(prefab))
            {
                // Assigning EventId makes the card read its row and fill itself.
                prefab.GetComponent<IEventPanelController>().EventId = id;
            }

            if (i != iMin)
            {
                AddNewsPrefab(midSeparatorPrefab);
            }

            // With one row iMin + 1 is never reached, so the bottom piece and middle separators
            // are left out.
            if (i == iMin + 1)
            {
                AddNewsPrefab(bottomPrefab);
            }
        }

        TimerManager.InvokeAfterDelay(0.0f, () =>
        {
            var rects = GetComponentsInChildren<RectTransform>();
            foreach (var rect in rects)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
        });
    }
}
