/*
 * Shows one leaderboard row and lets the player spectate a listed player who is in battle. Setting
 * LeaderboardData fills in the rank and name, the score, the flag, the background colour and the
 * online status, and it enables the spectate button only for InBattle entries. A spectate click
 * asks the active leaderboard panel, found through LeaderboardPanelList, to refresh online
 * statuses. If the player is still in battle it shows a confirm popup; otherwise it shows an
 * offline notice. Confirming refreshes the statuses again before it requests the pending match and
 * pushes the battle intro menu.
 */
using System.Linq;
using UniRx;
using Zenject;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using Tacticsoft;

public class LeaderboardEntryPanel : TableViewCell, ILeaderboardEntryPanel {
    #region Data Members
    [Inject]
    private ILocalizationManager LocalizationManager;

    [Inject]
    private IPendingMatchManager PendingMatchManager;

    [Inject]
    private IGameSparksManager GameSparksManager;

    [Inject]
    private IResourceManager ResourceManager;

    [Inject]
    private IUpdateManager UpdateManager;

    /// <summary>
    /// Popups go to the stack bound under this Id, and full menus such as the battle intro go to
    /// the unnamed MenuStack.
    /// </summary>
    [Inject(Id = "PopupStack")]
    private IMenuStack PopupStack;

    [Inject]
    private IMenuStack MenuStack;

    [SerializeField]
    private TextMeshProUGUI _entryText;

    [SerializeField]
    private TextMeshProUGUI _scoreText;

    [SerializeField]
    private Image _flagIcon;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Color _playerColor;

    /// <summary>
    /// Rows that are not the player's alternate between the even and odd colours by rank parity.
    /// </summary>
    [SerializeField]
    private Color _nonPlayerColorEven;

    [SerializeField]
    private Color _nonPlayerColorOdd;

    [SerializeField]
    private Button _joinSpectatorButton;

    [SerializeField]
    private Image _joinSpectatorButtonImage;

    [SerializeField]
    private OnlineStatusView _onlineStatus;

    private LeaderboardData _leaderboardData;

    private LeaderboardPanelList _leaderboardPanelList;

    private CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// Captured at click time, so the later status callbacks look up the player that was clicked
    /// even if this reused cell has since been given other data.
    /// </summary>
    private string _selectedUserId = string.Empty;

    /// <summary>
    /// Set on click and cleared only once the popup stack is neither pushing nor popping, so rapid
    /// taps start at most one prompt.
    /// </summary>
    private bool _isJoinButtonClicked;

	#endregion // Data Members

    #region Properties
    public LeaderboardData LeaderboardData {
        get {
            return _leaderboardData;
        }

        set {
            _leaderboardData = value;
            UpdateEntry();
        }
    }

    /// <summary>
    /// Resolves the first active object in the panel list on every read and is not cached, so calls
    /// reach whichever leaderboard panel is shown at that moment.
    /// </summary>
    private ILeaderboardPanel LeaderboardPanel {
        get {
            var panelObject = _leaderboardPanelList.LeadeboardList.FirstOrDefault(item => item.activeSelf);
            var component = panelObject.GetComponent<ILeaderboardPanel>();
            return component;
        }
    }
    #endregion // Properties

    #region Event Handlers
    [Inject]
    private void OnInject() {
        // Always disable _flagIcon
        _flagIcon.gameObject.SetActive(false);
        if (_background.IsAlive()) {
            _background.color = _nonPlayerColorEven;
        }
        _joinSpectatorButton.OnClickAsObservable().Subscribe(_ => PromptJoin()).AddTo(_disposables);
        // Looked up once here; every LeaderboardPanel read depends on it.
        _leaderboardPanelList = Object.FindObjectOfType<LeaderboardPanelList>();
    }

    private void OnDestroy() {
        _disposables.Dispose();
    }
    #endregion // Event Handlers

    #region Methods
    private void UpdateEntry() {
        if(_scoreText.IsAlive()) {
            _scoreText.text = string.Format("{0}", LeaderboardData.Score);
        }
        if(_entryText.IsAlive()) {
            _entryText.text = string.Format("{0}. {1}", LeaderboardData.Rank, LeaderboardData.DisplayName);
        }
        if(_flagIcon.IsAlive()) {
            // Each country code maps to a sprite in this resource folder; the icon is shown only
            // when the load yields a live sprite.
            var imagePath = string.Format("Content/UI/Flags/{0}", LeaderboardData.CountryCode);
            ResourceManager.LoadAssetAsync<Sprite>(imagePath).Subscribe(asset => {
                if (asset.IsAlive()) {
                    _flagIcon.gameObject.SetActive(true);
                    _flagIcon.sprite = asset;
                } else {
                    _flagIcon.gameObject.SetActive(false);
                }
            }).AddTo(_disposables);
        }
        // The player's own row is highlighted and always shown as Online, whatever status was
        // fetched for it.
        if (_background.IsAlive() && LeaderboardData.UserId == GameSparksManager.UserId) {
            _background.color = _playerColor;
            _onlineStatus.DisplayStatus(OnlineStatus.Online);
        } else {
            // For example, rank 4 takes the even colour and rank 5 takes the odd colour.
            _background.color = LeaderboardData.Rank % 2 == 0 ? _nonPlayerColorEven : _nonPlayerColorOdd;
            _onlineStatus.DisplayStatus(_leaderboardData.OnlineStatus);
        }
        _joinSpectatorButton.interactable = _leaderboardData.OnlineStatus == OnlineStatus.InBattle;
        // An entry that cannot be spectated shows its button at half alpha.
        _joinSpectatorButtonImage.color = _leaderboardData.OnlineStatus == OnlineStatus.InBattle ? Color.white : new Color(1f, 1f, 1f, 0.5f);
    }

    private void PromptJoin() {
        if (!_isJoinButtonClicked) {
            _isJoinButtonClicked = true;
            _selectedUserId = _leaderboardData.UserId;
            // Statuses are refreshed before the decision, so the prompt relies on current data
            // rather than on what this cell last displayed.
            LeaderboardPanel.GetOnlineStatus(EntryUpdateBeforePromptJoin);
        }
    }

    private void Spectate() {
        // Runs as the confirm popup's yes callback and checks the status again, because the player
        // may have left battle while the popup was open.
        LeaderboardPanel.GetOnlineStatus(EntryUpdateAfterPromptJoin);
    }

    private void EntryUpdateAfterPromptJoin() {
        var selectedEntryData = LeaderboardPanel.GetItemDataByUserId(_selectedUserId);
        
        if (selectedEntryData != null && selectedEntryData.OnlineStatus == OnlineStatus.InBattle) {
            FindBattleAsSpectator(_selectedUserId);
        } else {
            // Any open popup is popped first. The offline notice waits until the pop has finished,
            // so the two stack operations do not overlap.
            if (PopupStack.Count > 0) {
                PopupStack.PopMenu(false);
            }
            UpdateManager.When(() => !PopupStack.Popping, ShowOfflineBattlePopup);
        }
    }

    private void EntryUpdateBeforePromptJoin() {
        var selectedEntryData = LeaderboardPanel.GetItemDataByUserId(_selectedUserId);
        
        if (selectedEntryData != null && selectedEntryData.OnlineStatus == OnlineStatus.InBattle) {
            var confirmParams = new ConfirmController.ConfirmParams() {
                Title = LocalizationManager.Localize("spectator_enterbattle_title"),
                Message = LocalizationManager.Localize("spectator_enterbattle_message"),
                YesCallback = Spectate,
                CloseByTap = false
            };
            
            PopupStack.PushMenu("Popups/ConfirmPopup", confirmParams, false);
            // The click lock is released once the push has settled.
            UpdateManager.When(() => !PopupStack.Popping && !PopupStack.Pushing, () => _isJoinButtonClicked = false);
        } else {
            ShowOfflineBattlePopup();
            UpdateManager.When(() => !PopupStack.Popping && !PopupStack.Pushing, () => _isJoinButtonClicked = false);
        }
    }

    private void FindBattleAsSpectator(string userId) {
        // The user id is passed as both arguments and the response value is not read; the intro
        // menu opens in spectator mode with otherwise default match parameters.
        PendingMatchManager.GetPendingMatch(userId, userId).Subscribe(response => {
            var matchParams = new BattleMatchParameters();
            matchParams.SpectatorMode = true;
            var intro = new BattleIntroController.Parameters() {
                BattleMatchParameters = matchParams
            };
            MenuStack.PushMenu("Menus/BattleIntroMenu", intro, false);
        }).AddTo(_disposables);
    }

    private void ShowOfflineBattlePopup() {
        var infoParams = new InfoController.InfoParams() {
            Title = LocalizationManager.Localize("spectator_player_offline_title"),
            Message = LocalizationManager.Localize("spectator_player_offline_message"),
            CloseByTap = true
        };

        PopupStack.PushMenu("Popups/InfoPopup", infoParams, true);
    }
    #endregion // Methods
}
