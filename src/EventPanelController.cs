/*
 * Renders one news card and wires its button, either from an event-table row via the EventId
 * setter or from explicit showcase arguments. Each fill first replaces Disposables, whose setter
 * disposes the previous set, so click handlers and pending image loads from an earlier fill stop
 * before new ones are added. Texts come from localization keys, layout visibility from the row's
 * layout type, and the background from a web URL or else a local resource path. A click plays a
 * sound, sends an analytics log, then opens a URL or switches screen.
 */
using UnityEngine;
using Zenject;
using System;
using UniRx;
using UnityEngine.UI;
using TMPro;

public class EventPanelController : MonoBehaviour, IEventPanelController
{
    [SerializeField] Image _background;
    [Header("Title Top")]
    [SerializeField] Transform _titleTop;
    [SerializeField] TextMeshProUGUI _titleTopTitleText;
    [SerializeField] TextMeshProUGUI _titleTopDescText;
    [Header("Title Bottom")]
    [SerializeField] Transform _titleBottom;
    [SerializeField] TextMeshProUGUI _titleBottomTitleText;
    [SerializeField] TextMeshProUGUI _titleBottomDescText;
    [Header("Event Button")]
    [SerializeField] Button _eventButton;
    /// <summary>
    /// Added to the saved base position only when the row's layout is HeaderBottom.
    /// </summary>
    [SerializeField] Vector2 _eventButtonOffsetForBottomLayout;

    private string _eventId;
    private CompositeDisposable _disposables;
    private Vector2 _eventButtonBasePosition;
    /// <summary>
    /// Kept apart from the position itself so that a base position of zero still counts as
    /// captured.
    /// </summary>
    private bool _eventButtonBasePositionSaved;

    [Inject] IFortressDataCache FortressDataCache;
    [Inject] IFrontEndGameState FrontEndGameState;
    [Inject] private ILocalizationManager LocalizationManager;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private IWebImageManager WebImageManager;
    [Inject] private IAudioManager AudioManager;
    [Inject] private IGameSparksManager GameSparksManager;

    /// <summary>
    /// The setter always re-runs the fill, even when the same id is assigned again.
    /// </summary>
    public string EventId
    {
        get
        {
            return _eventId;
        }
        set
        {
            _eventId = value;
            UpdateEventId();
        }
    }

    /// <summary>
    /// Writes the given strings without localization and sets _eventId directly, so UpdateEventId
    /// and its table read are not triggered; on click the log still looks this id up and sends
    /// nothing when no row comes back.
    /// </summary>
    public void UpdateEvent_Showcase(
        string eventId
        , string bottomTitle
        , string topTitle
        , string bottomDesc
        , string topDesc
        , bool showBottomLayout
        , bool showTopLayout
        , string imagePath
        , string linkUrl
        , int linkTabIndex
    )
    {
        // Must come before the subscriptions below, because the swap disposes everything still
        // held.
        Disposables = new CompositeDisposable();

        _eventId = eventId;
        _titleBottomTitleText.text = bottomTitle;
        _titleTopTitleText.text = topTitle;
        _titleBottomDescText.text = bottomDesc;
        _titleTopDescText.text = topDesc;

        ShowOrHideLayout(_titleTop, showTopLayout);
        ShowOrHideLayout(_titleBottom, showBottomLayout);

        // Passing a null URL makes UpdateBackground use the resource path.
        UpdateBackground(null, imagePath);
        UpdateButton_Showcase(linkUrl, linkTabIndex);
    }

    void UpdateEventId()
    {
        Disposables = new CompositeDisposable();

        var eventData = FortressDataCache.GetTable<EventDataTable>().GetValue(EventId);
        // Top and bottom receive the same keys; layout type then shows at most one container, and
        // any other type hides both.
        AssignText(_titleBottomTitleText, eventData.titleLocKey);
        AssignText(_titleTopTitleText, eventData.titleLocKey);
        AssignText(_titleBottomDescText, eventData.descLocKey);
        AssignText(_titleTopDescText, eventData.descLocKey);

        var bottomLayout = eventData.layoutType == EventLayoutType.HeaderBottom;
        var topLayout = eventData.layoutType == EventLayoutType.HeaderTop;
        ShowOrHideLayout(_titleTop, topLayout);
        ShowOrHideLayout(_titleBottom, bottomLayout);

        UpdateBackground(eventData.backgroundUrl, eventData.backgroundImage);
        UpdateButton(eventData.linkUrl, eventData.linkTabIndex);
    }

    /// <summary>
    /// Unlike UpdateButton, it applies no bottom-layout offset.
    /// </summary>
    void UpdateButton_Showcase(string linkUrl, int linkTabIndex)
    {
        // A non-empty URL opens externally; otherwise the tab index is passed to ForceGoToScreen.
        if (!string.IsNullOrEmpty(linkUrl))
        {
            _eventButton.OnClickAsObservable().Subscribe(_ => {
                    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm");
                    SendNewsClickedLog(EventId);
                    Application.OpenURL(linkUrl);
                }).AddTo(Disposables);
        }
        else
        {
            _eventButton.OnClickAsObservable().Subscribe(_ => {
                    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm");
                    SendNewsClickedLog(EventId);
                    FrontEndGameState.ForceGoToScreen(linkTabIndex);
                }).AddTo(Disposables);
        }
    }

    /// <summary>
    /// Same click wiring as the showcase version, plus positioning the button for the row's layout.
    /// </summary>
    void UpdateButton(string linkUrl, int linkTabIndex)
    {
        if (!string.IsNullOrEmpty(linkUrl))
        {
            _eventButton.OnClickAsObservable().Subscribe(_ => {
                    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm");
                    SendNewsClickedLog(EventId);
                    Application.OpenURL(linkUrl);
                }).AddTo(Disposables);
        }
        else
        {
            _eventButton.OnClickAsObservable().Subscribe(_ => {
                    AudioManager.PlaySFX("Audio/AudioBlocks/ui/ui_clickConfirm");
                    SendNewsClickedLog(EventId);
                    FrontEndGameState.ForceGoToScreen(linkTabIndex);
                }).AddTo(Disposables);
        }

        // The base is captured on the first call and restored each time, so the offset is never
        // applied twice.
        var buttonRect = _eventButton.GetRectTransform();
        if (!_eventButtonBasePositionSaved)
        {
            _eventButtonBasePosition = buttonRect.anchoredPosition;
            _eventButtonBasePositionSaved = true;
        }
        buttonRect.anchoredPosition = _eventButtonBasePosition;

        var eventData = FortressDataCache.GetTable<EventDataTable>().GetValue(EventId);
        // The offset is added to the button's original position, so repeated calls on the
        // same card place the button in the same spot.
        if (eventData.layoutType == EventLayoutType.HeaderBottom)
        {
            buttonRect.anchoredPosition += _eventButtonOffsetForBottomLayout;
        }
    }

    /// <summary>
    /// A URL wins over a resource path, and neither leaves the sprite unchanged. The downloaded
    /// sprite is cropped to the smaller of texture and background size: a 1024x512 texture in an
    /// 800x600 background gives an 800x512 rect from the bottom-left with pivot zero.
    /// </summary>
    void UpdateBackground(string url, string imagePath)
    {
        if (ObjectExtension.IsNull(_background)) { return; }

        if (!string.IsNullOrEmpty(url))
        {
            // Cleared first so the earlier image is not shown while the download is pending.
            _background.sprite = null;
            WebImageManager.GetImage(url).Subscribe(texture => {
                var parentRect = _background.gameObject.GetRectTransform().rect;
                var rect = new Rect(0.0f, 0.0f, Mathf.Min(texture.width, parentRect.size.x), Mathf.Min(texture.height, parentRect.size.y));
                _background.sprite = Sprite.Create(texture, rect, Vector2.zero);
            }).AddTo(Disposables);
        }
        else if (!string.IsNullOrEmpty(imagePath))
        {
            ResourceManager.LoadAssetAsync<Sprite>(imagePath).Subscribe(sprite => {
                _background.sprite = sprite;
            }).AddTo(Disposables);
        }

    }

    void ShowOrHideLayout(Transform layout, bool visible)
    {
        if (ObjectExtension.IsNull(layout)) { return ; }

        layout.gameObject.SetActive(visible);
    }

    /// <summary>
    /// An empty key hides the text object instead of writing empty text; a non-empty key is
    /// localized.
    /// </summary>
    void AssignText(TextMeshProUGUI text, string locKey)
    {
        if (ObjectExtension.IsNull(text)) { return; }

        if (string.IsNullOrEmpty(locKey)) {
            text.gameObject.SetActive(false);
            return;
        }

        text.text = Localize(locKey);
    }

    string Localize(string locKey)
    {
        return LocalizationManager.Localize(locKey);
    }

    /// <summary>
    /// Looks up the row again to send its id, title key, link and index; empty fields are sent as
    /// empty strings, and nothing is sent unless GameSparks is both authenticated and available.
    /// Any exception is logged instead of escaping the click handler.
    /// </summary>
    void SendNewsClickedLog(string eventId)
    {
        try
        {
            var data = FortressDataCache.GetTable<EventDataTable>().GetValue(eventId);
            if(data == null) { return; }

            var linkUrl = string.IsNullOrEmpty(data.linkUrl) ? string.Empty : data.linkUrl;
            var title = string.IsNullOrEmpty(data.titleLocKey) ? string.Empty : data.titleLocKey;

            if (GameSparks.Core.GS.Authenticated && GameSparks.Core.GS.Available)
            {
                GameSparksManager.SendRequest("AnalyticsManager", "NewsClickedLog",
                    (result, response) => {
                        Debug.LogFormat("SendNewsClickedLog: {0}", response);
                    },
                    "eventId", eventId,
                    "title", title,
                    "linkUrl", linkUrl,
                    "index", data.index
                );
            }
        }
        catch (Exception e)
        {
            Debug.LogFormat("SendNewsClickedLog - exception: {0}:{1}\nStack Trace: {2}", e.Source, e.Message, e.StackTrace);
        }
    }

    void OnDestroy()
    {
        // Going through the setter disposes the current set, ending subscriptions tied to this
        // card.
        Disposables = null;
    }

    /// <summary>
    /// The setter disposes the previous set before storing the new one; a null previous set is
    /// skipped.
    /// </summary>
    CompositeDisposable Disposables {
        set {
            if (ObjectExtension.IsAlive(_disposables))
            {
                _disposables.Dispose();
            }
            _disposables = value;
        }
        get { return _disposables; }
    }
}
