/*
 * Shows the detail menu for one card. The menu stack hands in a card id through MenuParams, which
 * fills every widget from the card and hero data tables and the decks manager, and keeps them
 * current when that card changes. OnInject, run by Zenject, plays a scale-in and wires two
 * ObservableListener messages: "cancel" scales the panel out and then pops the menu, and "use"
 * equips a hero or weapon or opens the use-card menu for a deck card. All subscriptions collect in
 * one CompositeDisposable, which OnDestroy disposes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using TransformMessaging;
using Zenject;

/// <summary>
/// The listener fetched in OnInject delivers the "cancel" and "use" messages that this menu reacts
/// to.
/// </summary>
[RequireComponent( typeof( ObservableListener ) )]
public class HeroInfoController : MonoBehaviour, IMenuControllerParameters
{
    [SerializeField] TextMeshProUGUI _titleText;

    // -------------------

    [Header( "Hero UI" )]
    [SerializeField] Image _heroImage;
    [SerializeField] Image _countImage;
    [SerializeField] TextMeshProUGUI _countText;
    [SerializeField] TextMeshProUGUI _levelText;
    [SerializeField] Image _completeBox;

    // -------------------

    [Header( "Description" )]
    [SerializeField] TextMeshProUGUI _flavorText;

    // -------------------
    [Header("Stat Panel")]
    [SerializeField] DisplayStatsPanel _displayStatsPanel;


    // -------------------
    [Header( "Buttons" )]
    [SerializeField] Button _useButton;

    // -------------------
    [Header("Button Substitute")]
    [SerializeField] TextMeshProUGUI _substituteText;
    // -------------------

    [Header( "Main Panel" )]
    [SerializeField] RectTransform _contents;
    /// <summary>
    /// Backgrounds for the Image on _contents, picked in UpdateCard by whether the card's faction
    /// contains "wld" or "spd"; any other faction gets _dedSourceImage.
    /// </summary>
    [Header( "Source Images" )]
    [SerializeField] Sprite _wldSourceImage;
    [SerializeField] Sprite _spdSourceImage;
    [SerializeField] Sprite _dedSourceImage;

    // -------------------
    [Header( "To Hide On Complete" )]
    [SerializeField] GameObject[] _objectsToHideOnComplete;

    /// <summary>
    /// Resource path handed to MenuStack.ReplaceMenu when a Deck card is used, with CardId as that
    /// menu's parameters.
    /// </summary>
    const string kUseCardPrefab = "Menus/UseCardMenu";

    [Inject] IAudioManager AudioManager;
    [Inject] ICardUtility CardUtility;
    [Inject] DecksManagersFactory DecksManagersFactory;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] ILocalizationManager LocalizationManager;
    [Inject] IMenuStack MenuStack;
    [Inject] IResourceManager ResourceManager;
    [Inject] IPlayerLevelManager PlayerLevelManager;

    [Inject( Id = "PopupStack" )] IMenuStack PopupStack;

    /// <summary>
    /// Set only through MenuParams; CardId and the CardData lookup read it, so nothing here works
    /// before it is assigned.
    /// </summary>
    string _cardId;
    const int kRenderTextureSize = 512;

    /// <summary>
    /// Holds the easing, message, stats-ready and card-change subscriptions so that OnDestroy ends
    /// them all at once.
    /// </summary>
    CompositeDisposable _disposables = new CompositeDisposable();

    public object MenuParams
    {
        get {
            return _cardId;
        }
        set {
            // Stores the id before UpdateCard runs, because UpdateCard reads it through CardId;
            // the cast throws InvalidCastException for a non-string value.
            _cardId = (string)value;
            UpdateCard();
            
            var decksManager                        = DecksManagersFactory.Create();
            // Re-runs UpdateCard whenever the decks manager reports a change to this card.
            decksManager.ObserveCardChanged( _cardId ).Subscribe( (u) => UpdateCard() ).AddTo( _disposables );
        }
    }

    public string CardId
    {
        get {
            return _cardId;
        }
    }

    [Inject]
    void OnInject() {

        var listener                                = gameObject.RequireComponent<ObservableListener>();

        if ( _contents.IsAlive() )
        {
            // Starts the panel at 0.9 scale, then eases it up to 1 over 0.2 with a back ease-out.
            _contents.SetLocalScale( 0.9f );
            Easing.ObservableEase( Easing.Function.BackEaseOut, 0.2f, 0.9f, 1f ).Subscribe( (f) => {
                if ( _contents.IsAlive() )
                {
                    _contents.SetLocalScale( f );
                }
            } ).AddTo( _disposables );
        }

        // On "cancel" the panel eases from 1 back to 0.9, and the menu is popped once the eased
        // value reaches 0.9, the end value; if _contents is gone, the menu pops at once.
        listener.ObserveMessage( "cancel" ).Subscribe( ( unit ) => {
            if ( _contents.IsAlive() )
            {
                Easing.ObservableEase( Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f ).Subscribe( (f) => {
                    if ( _contents.IsAlive() )
                    {
                        _contents.SetLocalScale( f );
                    }
                    if ( f <= 0.9f )
                    {
                        MenuStack.PopMenu();
                    }
                } ).AddTo( _disposables );
            }
            else
            {
                MenuStack.PopMenu();
            }
        } ).AddTo( _disposables );

        // On "use" the card type decides the action: a Hero becomes the selected hero and a Weapon
        // the weapon card, each closing this menu, while a Deck card swaps this menu for the
        // use-card menu on the same id.
        listener.ObserveMessage( "use" ).Subscribe( (u) => {
            var decksManager                    = DecksManagersFactory.Create();

            if ( CardData.cardType == CardType.Hero )
            {
                decksManager.SetSelectedHero( CardId, false );
                MenuStack.PopMenu();
            }
            else if ( CardData.cardType == CardType.Deck )
            {
                MenuStack.ReplaceMenu( kUseCardPrefab, CardId );
            }
            else if ( CardData.cardType == CardType.Weapon )
            {
                decksManager.SetWeaponCardId( CardId );
                MenuStack.PopMenu();
            }
            else
            {
                // Any other card type is an error, thrown from inside the message subscription.
                throw new System.NotSupportedException( "CardData.cardType " + CardData.cardType + " invalid" );
            }
        } ).AddTo( _disposables );
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    /// <summary>
    /// Rebuilds every widget from CardId, using the card and hero table rows, the level and loyalty
    /// from CardUtility, and the owned count and completion from a factory-made decks manager. Each
    /// widget block is guarded by IsAlive or a null check, so an unassigned reference skips only
    /// its own block.
    /// </summary>
    private void UpdateCard()
    {
        var decksManager                            = DecksManagersFactory.Create();
        var level                                   = CardUtility.GetLevel( CardId );
        var isLoyal                                 = CardUtility.HasLoyaltyBonus( CardId );


        // Only a Hero card that is already the selected hero swaps the use button for the
        // localized "equipped" text.
        var heroSelected                            = CardData.cardType == CardType.Hero && decksManager.GetSelectedHero() == CardId;

        if ( heroSelected )
        {
            _useButton.gameObject.SetActive( false );
            _substituteText.gameObject.SetActive( true );
            _substituteText.text = LocalizationManager.Localize( "cardPanel_equipped" );
        }

        // Update Card Data
        var cardData                                = FortressDataCache.GetTable<CardDataTable>().GetValue( CardId );
        var heroData                                = FortressDataCache.GetTable<HeroDataTable>().GetValue( CardId );

        if ( _contents.IsAlive() )
        {
            // Matching uses Contains, so any faction value that holds "wld" picks the wld sprite;
            // the sprite goes onto an Image on _contents itself, if it has one.
            if ( cardData.faction.Contains( "wld" ) )
            {
                var heroContainer                           = _contents.transform.GetComponent<Image>();
                if ( heroContainer != null )
                {
                    heroContainer.sprite                    = _wldSourceImage;
                }
            }
            else if ( cardData.faction.Contains( "spd" ) )
            {
                var heroContainer                           = _contents.transform.GetComponent<Image>();
                if ( heroContainer != null )
                {
                    heroContainer.sprite                    = _spdSourceImage;
                }
            }
            else
            {
                var heroContainer                           = _contents.transform.GetComponent<Image>();
                if ( heroContainer != null )
                {
                    heroContainer.sprite                    = _dedSourceImage;
                }
            }
        }

        if ( _heroImage.IsAlive() )
        {
            // The portrait path comes from the HeroDataTable row for the same CardId.
            _heroImage.sprite                               = ResourceManager.LoadAsset<Sprite>( heroData.heroInfoMenuImagePath );
        }

        if ( _titleText.IsAlive() )
        {
            var count                                       = CardUtility.GetLevelString( CardId );
            var name                                        = LocalizationManager.Localize( CardData.locTitle );
            // The title template receives the level string and then the localized card name.
            _titleText.text                                 = LocalizationManager.Localize( "cardinfopanel_title", count, name  );
        }

        if ( _levelText.IsAlive() )
        {
            var count                                       = CardUtility.GetLevelString( CardId );
            _levelText.text                                 = LocalizationManager.Localize( "cardpanel_level", count );
        }

        if ( _flavorText.IsAlive() )
        {
            _flavorText.text                                = LocalizationManager.Localize( cardData.flavorText );
        }

        // Set Card Count
        var ownedCount                                      = decksManager.GetOwnedCardCount( CardId );
        if ( _countText.IsAlive() )
        {
            var suffix                                      = CardUtility.CardCountToUpgradeText( CardId, level );
            // The count text joins the owned count with CardUtility's upgrade text for the current
            // level, and the fill image shows CardUtility's ratio for the same card.
            _countText.text                                 = CardUtility.FormatCountText( ownedCount, suffix );
        }
        if ( _countImage.IsAlive() )
        {
            _countImage.fillAmount                          = CardUtility.GetCountRatio( CardId );       
        }
        if ( _completeBox != null )
        {
            if ( decksManager.IsCardComplete( CardId ) )
            {
                _completeBox.gameObject.SetActive( true );
                // The label must be a TextMeshProUGUI on the box's first child; a box without
                // children makes GetChild(0) throw.
                _completeBox.transform.GetChild( 0 ).GetComponent<TextMeshProUGUI>().SetText( LocalizationManager.Localize( "cardPanel_complete" ) );

                // Null entries in the hide list are skipped.
                foreach( var obj in _objectsToHideOnComplete )
                {
                    if ( null != obj )
                    {
                        obj.SetActive( false );
                    }
                }
            }
            else
            {
                _completeBox.gameObject.SetActive( false );
            }
        }

        if ( _displayStatsPanel.IsAlive() )
        {
            // Stats wait until the panel reports ready. The value id is the entry of
            // displayStatValueId at the player's current level (level 3 reads index 3), and the
            // loyalty flag is passed along with it.
            _displayStatsPanel.WhenReady().Subscribe( ( _ ) => {
                var playerLevel                         = PlayerLevelManager.Level.Value;
                var statValueId                         = cardData.displayStatValueId[ playerLevel ];
                _displayStatsPanel.ShowStats( statValueId, true, isLoyal );
            } ).AddTo( _disposables );
        }
    }

    CardData CardData
    {
        get {
            // Looks the row up again on every read, so each CardData use in OnInject and
            // UpdateCard queries the table.
            return FortressDataCache.GetTable<CardDataTable>().GetValue( CardId );
        }
    }



}
