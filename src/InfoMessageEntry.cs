/*
 * Shows one inbox message as a reusable table cell. Setting Message fills in the title, the send
 * time, the summary, the mark button (shown only while the message is unread) and the cover image.
 * The mark button is wired once after injection: a click asks the inbox manager to mark the
 * message's type as read, and the cell redraws on each result. Cover loads are held in a serial
 * disposable, so a reused cell drops any pending load before it starts a new one. Every
 * subscription is disposed when the object is destroyed.
 */
using System;
using UniRx;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameSparks.Core;
using Tacticsoft;

public class InfoMessageEntry : TableViewCell, IInfoMessageEntry {
    #region Data Member
    [Inject]
    private IInboxManager InboxManager;

    [Inject]
    private IWebImageManager WebImageManager;

    [Inject]
    private IResourceManager ResourceManager;

    [Inject]
    private ILocalizationManager LocalizationManager;

    [SerializeField]
    private TextMeshProUGUI _titleText;

    [SerializeField]
    private TextMeshProUGUI _dateText;

    [SerializeField]
    private TextMeshProUGUI _descriptionText;

    [SerializeField]
    private Button _markButton;

    [SerializeField]
    private Image _eventCoverImage;
    
    /// <summary>
    /// Null until Message is assigned; UpdateData does nothing while it is null.
    /// </summary>
    private InfoMessage _message;
    #endregion // Data Member

    #region Resources
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Holds only the latest cover load; assigning a new value disposes the previous one, so a late
    /// image for an earlier message cannot replace the current cover.
    /// </summary>
    private readonly SerialDisposable _coverLoad = new SerialDisposable();
    #endregion // Resources

    #region Properties
    public InfoMessage Message {
        get {
            return _message;
        }

        set {
            // Every assignment redraws the cell, even when the same instance is set again.
            _message = value;
            UpdateData();
        }
    }
    #endregion // Properties

    #region Event Handlers
    [Inject]
    private void OnInject() {
        // Subscribed once per injection and released with the other subscriptions in OnDestroy.
        _markButton.OnClickAsObservable().Subscribe(_ => OnMarkClick()).AddTo(_disposables);
    }

    public void OnMarkClick() {
        // Marks the message's type rather than this instance, then redraws from whatever _message
        // holds when the result arrives.
        InboxManager.MarkAsRead(_message.MessageType).Subscribe(_ => UpdateData()).AddTo(_disposables);
    }
    #endregion // Event Handlers

    #region Functions
    private void UpdateData() {

        if (_message == null) {
            return;
        }

        if (_message.IsRead) {
            _markButton.gameObject.SetActive(false);
        } else {
            _markButton.gameObject.SetActive(true);
        }

        _titleText.SetText(LocalizationManager.Localize(_message.Title));
        // SendTime is read as Unix milliseconds; the "g" format gives the short date and short
        // time pattern of the current culture.
        _dateText.SetText(DateTimeExtentions.FromUnixMiliseconds(_message.SendTime).ToString("g"));
        _descriptionText.SetText(LocalizationManager.Localize(_message.Summary));
        AssignCover();
    }

    private void AssignCover() {
        if (_eventCoverImage.IsNull()) {
            return;
        }

        // A web image URL takes precedence over a local resource path; with neither, the cover
        // is left empty.
        _coverLoad.Disposable = null;
        // Clearing the sprite first keeps the previous message's cover from showing while the new
        // one loads, and leaves the cover empty when there is no source.
        _eventCoverImage.sprite = null;
        if (!string.IsNullOrEmpty(Message.ImageUrl)) {
            _coverLoad.Disposable = WebImageManager.GetImage(Message.ImageUrl).Subscribe(
                texture => {
                    var targetSize = _eventCoverImage.gameObject.GetRectTransform().rect;
                    // Crops from the texture's bottom-left corner to at most the image rect's
                    // size, so a 512x512 texture in a 300x200 rect becomes a 300x200 sprite, while
                    // a smaller texture is used whole.
                    var sourceRect = new Rect(0f, 0f, Mathf.Min(texture.width, targetSize.size.x), Mathf.Min(texture.height, targetSize.size.y));
                    _eventCoverImage.sprite = Sprite.Create(texture, sourceRect, Vector2.zero);
                }
            );
        } else if (!string.IsNullOrEmpty(Message.ImagePath)) {
            _coverLoad.Disposable = ResourceManager.LoadAssetAsync<Sprite>(Message.ImagePath).Subscribe(sprite => {
                _eventCoverImage.sprite = sprite;
            });
        }
    }

    #endregion // Functions

    #region Unity Methods
    private void OnDestroy() {
        if (_disposables != null) {
            _disposables.Dispose();
        }
        // Also cancels any cover load still in flight.
        _coverLoad.Dispose();
    }
    #endregion // Unity Methods
}
