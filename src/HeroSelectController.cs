/*
 * Runs the hero-selection screen: a grid of HeroSelectButtons on a select panel, a hero info
 * panel, and a large hero cutout that cross-fades when the choice changes. OnInject hides the
 * object and wires listener messages and decks-manager events; Refresh then registers each grid
 * button by hero id and, the first time, signals WhenReady. Open_Superficial shows the screen on
 * the currently selected hero, buttons call SetActiveHero and SwapToInfo, and the "use_card"
 * message commits the choice, closes the screen and fires ObserveHeroSelected once. The flags
 * _isChangingHero, _isClosing and _isInfoOpen coordinate the cutout coroutine, closing and the
 * close message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using Zenject;
using TransformMessaging;
using UnityEngine.UI;

[RequireComponent( typeof( ObservableListener ) )]
public class HeroSelectController : MonoBehaviour
{
    // Main Panels
    [Header( "Main Panels" )]
    [SerializeField] RectTransform _grid;
    [SerializeField] RectTransform _heroSelectPanel;
    [SerializeField] RectTransform _heroInfoPanel;

    //Stats Panel
    [Header( "Stats Panel" )]
    [SerializeField] DisplayStatsPanel_PreTut _displayStatsPanel;
    [SerializeField] TextMeshProUGUI _xpText;
    [SerializeField] TextMeshProUGUI _heroName;
    [SerializeField] TextMeshProUGUI _levelText;
    [SerializeField] TextMeshProUGUI _flavorText;
    [SerializeField] Image _xpBar;

    // Cutout
    [Header( "Cutout" )]
    [SerializeField] GameObject _heroCutout;
    [SerializeField] Image _heroCutoutShade;
    [SerializeField] GameObject _wldInfoBackdrop;
    [SerializeField] GameObject _spdInfoBackdrop;
    [SerializeField] GameObject _dedInfoBackdrop;

    //Visual Settings
    [Header( "Visual Settings" )]
    [SerializeField] private float _heroButtonDeselectedScale;

    /// <summary>
    /// Hidden during tutorial selection while the select panel is up, and shown whenever the info
    /// panel opens.
    /// </summary>
    [SerializeField] private GameObject _CloseButton;

    /// <summary>
    /// Pause, counted in Time.deltaTime, between the fade to opaque and the fade back while the
    /// cutout is swapped.
    /// </summary>
    [SerializeField]
    float waitTime                                      = 0.15f;

    /// <summary>
    /// Length of each shade fade; alpha moves by deltaTime / fadeTime per frame.
    /// </summary>
    [SerializeField]
    float fadeTime                                      = 0.15f;

    /// <summary>
    /// The cutout child currently shown; it is hidden before the next one is activated.
    /// </summary>
    GameObject _activeCutout;
    /// <summary>
    /// Hero most recently passed to SetActiveHero; the cutout coroutine compares against it to
    /// catch changes made while it ran.
    /// </summary>
    string _currentHeroId;

    /// <summary>
    /// True while SetActiveHeroCoroutine runs; it keeps a second coroutine from starting and makes
    /// Close_Superficial wait.
    /// </summary>
    bool _isChangingHero;
    bool _isInfoOpen;
    /// <summary>
    /// Set when a close starts, so repeated close requests and "use_card" are ignored until
    /// Open_Superficial clears it.
    /// </summary>
    bool _isClosing;

    /// <summary>
    /// Buttons keyed by hero id and filled by Refresh; Open_Superficial and UnselectAllButtons read
    /// it, so a Refresh must come before opening.
    /// </summary>
    Dictionary<string, HeroSelectButton> _heroSelectButtons;

    /* INJECT BEGIN */
    [Inject] IInstanceProvider InstanceProvider;
    [Inject] IMenuStack MenuStack;
    [Inject] IResourceManager ResourceManager;
    [Inject] ICardUtility CardUtility;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] ILocalizationManager LocalizationManager;
    [Inject] ITutorialStepManager TutorialStepManager;
    [Inject] IPlayerLevelManager PlayerLevelManager;

    IDecksManager DecksManager;
    /* INJECT END */

    CompositeDisposable _disposables            = new CompositeDisposable();

    /// <summary>
    /// Set by SetupForLeagues when the decks manager is a LeaguesDeckManager; closing then only
    /// hides the object and does not pop the menu.
    /// </summary>
    bool _isForLeagues;

    /// <summary>
    /// Turns true after the first Refresh and is never reset.
    /// </summary>
    bool _isReady;

    // "Public" Interface

    public IObservable<Unit> WhenReady()
    {
        // Once ready, subscribers get a single value at once; before that they wait for _onReady,
        // which Refresh raises one time.
        if ( _isReady )
        {
            return Observable.ReturnUnit();
        }
        else
        {
            return Observable.FromEvent( ( e ) =>
            {
                _onReady += e;
            }, ( e ) =>
            {
                _onReady -= e;
            } )
                .Take( 1 );
        }
    }

    public IObservable<Unit> ObserveHeroSelected()
    {
        // Each subscription receives one value, the next time "use_card" commits a hero; the event
        // is cleared after it fires, so only subscribers present at that moment are notified.
        return Observable.FromEvent( ( e ) =>
        {
            _onHeroSelected += e;
        }, ( e ) =>
        {
            _onHeroSelected -= e;
        } )
            .Take( 1 );
    }

    public void Open_Superficial()
    {
        // Make gameobject active
        gameObject.SetActive( true );

        // Setup
        _isClosing = false;
        _isChangingHero = false;
        UnselectAllButtons();
        // SetActiveHero starts the cutout coroutine, which sets _isChangingHero before its first
        // yield; the select() call below calls SetActiveHero again, and that call then only
        // refreshes the texts.
        SetActiveHero( DecksManager.GetSelectedHero() );
        
        if ( !isTutorialSelect() )
        {
            // The dictionary indexer throws KeyNotFoundException if Refresh has not registered a
            // button for the selected hero.
            var selectedButton      = _heroSelectButtons[ DecksManager.GetSelectedHero() ];
            if ( !selectedButton.IsNull() )
            {
                selectedButton.select();
                selectedButton.transform.SetLocalScale( 1f );
            }
        }

        // Animate Panels
        if ( _heroSelectPanel.IsAlive() )
        {
            // Snaps the select panel into place with a zero-length swap, then eases its scale from
            // 0.4 up to 1 over 0.2.
            _heroSelectPanel.SetLocalScale( 0.9f );
            SwapActivePanels( _heroSelectPanel, _heroInfoPanel, 0f );

            Easing.ObservableEase( Easing.Function.BackEaseOut, 0.2f, 0.4f, 1f ).Subscribe( (f) => {
                if ( _heroSelectPanel.IsAlive() )
                {
                    _heroSelectPanel.SetLocalScale( f );
                }
            } ).AddTo( _disposables );
        }
    }

    public void Close_Superficial()
    {
        // A close during a cutout change is deferred to CloseWhenAble, which retries once the
        // coroutine ends.
        if ( _isChangingHero )
        {
            StartCoroutine( CloseWhenAble() );
            return;
        }

        if ( _isClosing )
        {
            return;
        }

        // Close requests do nothing during the two tutorial selection steps.
        if ( isTutorialSelect() )
        {
            return;
        }

        // Set before the animation, so a repeated request returns early above.
        _isClosing = true;
        UnselectAllButtons();

        // In leagues mode the panel scales down and the object is hidden, but the menu stack is
        // left alone.
        if ( _isForLeagues )
        {
            Easing.ObservableEase( Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f ).Subscribe( (f) => {
                if ( _heroSelectPanel.IsAlive() )
                {
                    _heroSelectPanel.SetLocalScale( f );
                }
                if ( f <= 0.9f )
                {
                    gameObject.SetActive( false );
                }
            } ).AddTo( _disposables );

            return;
        }

        if ( _heroSelectPanel.IsAlive() )
        {
            // Otherwise the object is hidden and the menu popped when the eased scale reaches 0.9,
            // the end value, or at once if the panel is gone.
            Easing.ObservableEase( Easing.Function.BackEaseIn, 0.2f, 1f, 0.9f ).Subscribe( (f) => {
                if ( _heroSelectPanel.IsAlive() )
                {
                    _heroSelectPanel.SetLocalScale( f );
                }
                if ( f <= 0.9f )
                {
                    gameObject.SetActive( false );
                    MenuStack.PopMenu();
                }
            } ).AddTo( _disposables );
        }
        else
        {
            gameObject.SetActive( false );
            MenuStack.PopMenu();
        }
    }

    private System.Collections.IEnumerator CloseWhenAble()
    {
        // Polls each frame; stopping when _isClosing turns true keeps a close that already started
        // elsewhere from running twice.
        while ( _isChangingHero && !_isClosing )
        {
            yield return null;
        }

        if ( !_isClosing )  Close_Superficial();
    }

    public void SetActiveHero( string heroId )
    {
        var heroData = FortressDataCache.GetTable<CardDataTable>().GetValue( heroId );
        _currentHeroId = heroId;

        _heroName.text = LocalizationManager.Localize( heroData.locTitle );
        _levelText.text = CardUtility.GetLevelString( heroId );
        _xpBar.fillAmount = CardUtility.GetCountRatio( heroId );
        // The XP text reads owned count, a slash, then the upgrade text: with three cards owned
        // and CardUtility returning "10" for the owned level, it shows "3/10".
        _xpText.text = string.Format( "{0}/{1}", DecksManager.GetOwnedCardCount( heroId ), CardUtility.CardCountToUpgradeText( heroId, DecksManager.GetOwnedCardLevel( heroId ) ) );

        // Texts update at once, but the cutout changes only through the coroutine, and a running
        // coroutine restarts itself at its end if _currentHeroId has moved on.
        if ( !_isChangingHero )
        {
            StartCoroutine( SetActiveHeroCoroutine() );
        }
    }

    public void UnselectAllButtons()
    {
        foreach ( var button in _heroSelectButtons.Values )
        {
            button.onUnselected();
        }
    }

    // "Private" Interface

    System.Collections.IEnumerator SetActiveHeroCoroutine()
    {
        var alpha = 0f;
        _isChangingHero = true;

        // FADE OUT

        while ( alpha < 1f )
        {
            // Alpha rises from 0 by deltaTime / fadeTime each frame; with fadeTime 0.15 at 60
            // frames per second that is about 0.111 per frame, so the shade is opaque after about
            // 9 frames.
            alpha += Time.deltaTime / fadeTime;

            alpha = Mathf.Min( alpha, 1f );

            _heroCutoutShade.color = _heroCutoutShade.color.WithA( alpha );
            yield return null;
        }

        if ( _activeCutout )
        {
            _activeCutout.SetActive( false );
        }

        // Snapshots the hero shown now, so a later SetActiveHero call is detected at the end.
        string heroActive = _currentHeroId;

        // The cutout is the child of _heroCutout named heroId + "_cutout"; if it is missing, an
        // error is logged and no cutout is active.
        var cutoutForId = _heroCutout.transform.FindInChildren( _currentHeroId + "_cutout" );

        if ( !cutoutForId.IsNull() )
        {
            _activeCutout = cutoutForId.gameObject;
            _activeCutout.SetActive( true );
        }
        else
        {
            Debug.LogError( "No cutout for id: " + _currentHeroId );
        }

        // The faction is the second '_'-separated part of the id, so "hero_spd_x" gives "spd". An
        // id with no '_' makes ElementAt(1) throw, and a faction other than the three shows no
        // backdrop.
        string factionKey = heroActive.Split( '_' ).ElementAt( 1 );
        _wldInfoBackdrop.SetActive( factionKey.Equals( "wld" ) );
        _spdInfoBackdrop.SetActive( factionKey.Equals( "spd" ) );
        _dedInfoBackdrop.SetActive( factionKey.Equals( "ded" ) );
        float timeWaited = 0f;

        // WAIT
        while ( timeWaited < waitTime )
        {
            // The wait counts Time.deltaTime, so it lasts at least waitTime and ends on the first
            // frame past it.
            timeWaited += Time.deltaTime;
            yield return null;
        }
        
        // FADE IN
        while ( alpha > 0 )
        {
            // Fades back from the alpha left by the first loop, which is clamped to exactly 1.
            alpha -= Time.deltaTime / fadeTime;

            alpha = Mathf.Max( alpha, 0f );

            _heroCutoutShade.color = _heroCutoutShade.color.WithA( alpha );

            yield return null;
        }

        _isChangingHero = false;

        if ( _currentHeroId != heroActive )
        {
            // The hero changed while the coroutine was running. Show the new one
            StartCoroutine( SetActiveHeroCoroutine() );
        }

    }

    public void SwapToInfo()
    {
        var heroData = FortressDataCache.GetTable<CardDataTable>().GetValue( _currentHeroId );

        // Stats come from displayStatValueId at the player's level, with loyalty always false
        // here.
        var level = PlayerLevelManager.Level.Value;
        var statValueId = heroData.displayStatValueId[level];
        _displayStatsPanel.ShowStats( statValueId, true, false );

        _flavorText.text = LocalizationManager.Localize( heroData.flavorText );

        // Slides the info panel in over 0.3 while the select panel slides out.
        SwapActivePanels( _heroInfoPanel, _heroSelectPanel, 0.3f );

        _CloseButton.SetActive( true );

        _isInfoOpen = true;
    }

    public void SwapToSelect()
    {
        SwapActivePanels( _heroSelectPanel, _heroInfoPanel, 0.3f );
        // Tutorial selection keeps the close button hidden on the select panel.
        if ( isTutorialSelect() ) _CloseButton.SetActive( false );

        _isInfoOpen = false;
    }

    /* MESSAGES BEGIN */
    private event Action _onHeroSelected;
    private event Action _onReady;
    /* MESSAGES END */

    private void Refresh()
    {
        foreach ( var child in _grid.transform.Children() )
        {
            // Each grid child with an IHeroCardController is activated and its hero id reassigned
            // with its own value; a HeroSelectButton on it is wired to this controller.
            var heroCard                                    = child.GetComponent<IHeroCardController>();
            if ( !heroCard.IsNull() )
            {
                var heroId                                  = heroCard.HeroId;
                child.gameObject.SetActive( true );
                heroCard.HeroId                             = heroId;
                var button                                  = child.GetComponent<HeroSelectButton>();
                if ( !button.IsNull() )
                {
                    button.SetHeroSelect( this );
                    button.SetHeroId( heroId );
                    button.SetDeselectedScale( _heroButtonDeselectedScale );
                    // Re-running Refresh replaces the entry for an id, so the last button found
                    // for an id wins.
                    if ( !_heroSelectButtons.ContainsKey( heroId ) )
                    {
                        _heroSelectButtons.Add( heroId, button );
                    }
                    else
                    {
                        _heroSelectButtons[ heroId ]            = button;
                    }
                }
            }
            if ( !_isInfoOpen && isTutorialSelect()) _CloseButton.SetActive( false );
        }

        // Raises _onReady and clears it so that WhenReady waiters fire once; later calls skip this
        // block.
        if ( !_isReady )
        {
            Functional.SafeEvaluate( _onReady );
            _onReady                                        = null;
            _isReady                                        = true;
        }
    }

    private void RefreshTooltipOnly( string heroId )
    {
        var cardControllers                                 = this.transform.GetComponentsInChildren<ICardController>();

        foreach( var card in cardControllers )
        {
            if ( card.CardId == heroId )
            {
                (card as CardController)._tooltipUse.gameObject.SetActive( false );
            }
            else
            {
                (card as CardController)._tooltipUse.gameObject.SetActive( true );
            }
        }
    }

    private void SwapActivePanels( RectTransform newActive, RectTransform newInactive, float duration )
    {
        // t runs from 0 to 1: the incoming panel moves from one panel-height below up to 0, and
        // the outgoing one from 0 down to its height below. With a height of 800 at t = 0.5, both
        // sit at -400.
        Easing.ObservableEase(Easing.Function.QuadraticEaseInOut, duration, 0f, 1f)
            .Subscribe( (t) => {
                if ( newActive.IsAlive()  && newInactive.IsAlive() )
                {
                    var newActiveLocation = Mathf.Lerp( -newActive.GetHeight(), 0f, t );
                    var newInactiveLocation = Mathf.Lerp( 0f, -newInactive.GetHeight(), t );

                    // The incoming panel takes its X and Z from the outgoing panel's position and
                    // only its Y from the lerp.
                    newActive.anchoredPosition3D = newInactive.anchoredPosition3D.WithY( newActiveLocation );
                    newInactive.anchoredPosition3D = newInactive.anchoredPosition3D.WithY( newInactiveLocation );
                }
            } ).AddTo( _disposables );
    }

    private bool isTutorialSelect()
    {
        // Tutorial selection covers exactly the "step_guardianSelect" and "step_newAccount" steps.
        return TutorialStepManager.CurrentStep.Equals( "step_guardianSelect" ) || TutorialStepManager.CurrentStep.Equals( "step_newAccount" );
    }

    /* INJECT BEGIN */
    [Inject]
    public void OnInject( DecksManagersFactory decksManagersFactory )
    {
        // Starts hidden; Open_Superficial shows it.
        gameObject.SetActive( false );
        DecksManager                                    = decksManagersFactory.Create();
        
        
        var listener                                    = gameObject.RequireComponent<ObservableListener>();

        _heroSelectButtons                              = new Dictionary<string, HeroSelectButton>();

        // Commits _currentHeroId as the selected hero, passing whether this is the tutorial, then
        // closes and notifies ObserveHeroSelected subscribers once.
        listener.ObserveMessage( "use_card" ).Subscribe( ( _ ) => {
            if ( !_isClosing )
            {
                DecksManager.SetSelectedHero( _currentHeroId, isTutorialSelect() );
                Close_Superficial();
                Functional.SafeEvaluate( _onHeroSelected );
                _onHeroSelected                             = null;
            }
        } ).AddTo( _disposables );

        // The close message first backs out of the info panel; only on the select panel does it
        // close the screen.
        listener.ObserveMessage( "hero_select_close" ).Subscribe( (_) => {
            if ( _isInfoOpen )
            {
                SwapToSelect();
            }
            else
            {
                Close_Superficial();
            }
        } ).AddTo( _disposables );
        
        // Refresh runs when the decks manager is ready, and again after any hero upgrade.
        DecksManager.WhenReady().Subscribe( _ => Refresh() );
        DecksManager.ObserveHeroUpgraded().Subscribe( _ => Refresh() ).AddTo( _disposables );
        
        //Setup for Leagues/Unlimited mode
        if (DecksManager is LeaguesDeckManager)
        {
            SetupForLeagues();
        }
    }
    /* INJECT END */

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    private void SetupForLeagues()
    {
        _isForLeagues                               = true;
    }
}
