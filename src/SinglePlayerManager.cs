/*
 * Builds the player and AI battle decks for single-player matches and turns the opponent hero into
 * a computer-controlled one when the battle starts. Decks start from the local player's current
 * selection and are then overwritten by a loadout row from the tutorial loadout table when a
 * loadout id is given. Every card gets its level from the local player's own collection, through
 * CreateBattleCard. OnInject subscribes to the networking layer's "StartBattle" sync, and Dispose
 * ends that subscription through the shared CompositeDisposable.
 */
using UniRx;
using Zenject;

using System.Linq;

public class SinglePlayerManager : ISinglePlayerManager, System.IDisposable
{
    #region Injectable
    [Inject]
    private IBattleMatchNetworking BattleMatchNetworking;
    [Inject]
    private CurrentMatchParameters CurrentMatchParameters;
    [Inject]
    private IAuthentication Authentication;
    [Inject]
    private IInstanceProvider InstanceProvider;
    [Inject]
    private IInstantiator Instantiator;
    [Inject]
    private IDecksManager DecksManager;
    [Inject]
    private IMedalsManager MedalsManager;
    [Inject]
    private IPlayerLevelManager PlayerLevelManager;
    [Inject]
    private IFortressDataCache FortressDataCache;
    #endregion

    private CompositeDisposable _disposables = new CompositeDisposable();

    public void Dispose()
    {
        _disposables.Dispose();
    }

    /// <summary>
    /// Single-player peers are fixed: the host is always 0 and the client is always 1.
    /// </summary>
    public int HostPeerId { get { return 0; } }
    public int ClientPeerId { get { return 1; } }

    /// <summary>
    /// Both tables hold four loadout ids and are indexed by the same random hero index in
    /// CreateEnemyBattleDeck, so their lengths must stay at four.
    /// </summary>
    readonly string[] _aiDecks = {"early_ryder", "early_helvia", "early_delilah", "early_doctorc"};

    readonly string[] _midAiDecks = { "mid_doctorc", "mid_helvia", "mid_delilah", "mid_ryder" };

    public string PlayerDisplayName { get { return Authentication.DisplayName; } }
    public string EnemyDisplayName { get { return "TODO: ENEMY"; } }

    public BattleDeck CreatePlayerBattleDeck(string loadoutId = null)
    {
        var battleDeck = new BattleDeck();
        battleDeck.PlayerLevel = PlayerLevelManager.Level.Value;
        battleDeck.PlayerMedals = MedalsManager.MedalsCount;
        // Hero, weapon and card list come from the player's current selection in DecksManager,
        // with levels from the cards they own.
        battleDeck.SelectedHeroId = CreateBattleCard(DecksManager.GetSelectedHero());
        battleDeck.EquippedWeapon = CreateBattleCard(DecksManager.GetWeaponCardId());
        battleDeck.EquippedCards = DecksManager.EquippedCards.Select(CreateBattleCard).ToArray();
        // With a null or empty loadoutId this changes nothing and the deck keeps the player's own
        // selection.
        UpdateFromLoadout(loadoutId, battleDeck);
        return battleDeck;
    }
    
    public BattleDeck CreateEnemyBattleDeck(string loadoutId = null, bool isTutorial = false, string playerHeroId = null)
    {
        var battleDeck = new BattleDeck();
        if (!isTutorial)
        {
            // The integer overload of Unity's Random.Range excludes its upper bound, so this
            // yields 0 to 3 and always stays inside the four-entry tables.
            var heroIndex = UnityEngine.Random.Range(0, 4);

            // Players whose highest medal level is 2 or more face the mid tables; everyone else
            // gets the early ones.
            if (MedalsManager.HighestMedalLevel >= 2)
            {
                loadoutId = _midAiDecks[heroIndex];
            }
            else
            {
                loadoutId = _aiDecks[heroIndex];
            }
        }
        else if(playerHeroId=="card_ded_delilah")
        {
            loadoutId = "intro_magnus";
        }
        else if (playerHeroId == "card_spd_magnus")
        {
            loadoutId = "intro_delilah";
        } 
        else if (playerHeroId == "card_ded_doctorC")
        {
            loadoutId = "intro_helvia";
        } 
        else if (playerHeroId == "card_spd_helvia")
        {
            loadoutId = "intro_doctorc";
        }
        else if (playerHeroId == "card_wld_ryder")
        {
            loadoutId = "intro_ladon";
        }
        else if (playerHeroId == "card_spd_ladon")
        {
            loadoutId = "intro_ryder";
        }
        else if (playerHeroId == "card_wld_tyrra")
        {
            loadoutId = "intro_damien";
        }
        else if (playerHeroId == "card_ded_damien")
        {
            loadoutId = "intro_vianna";

        }
        
        else if(playerHeroId=="card_wld_magrok")
        {
            loadoutId = "intro_delilah";
        }
        
        else
        {
            loadoutId = "intro_delilah";
        }

        // Enemy cards are built by CreateBattleCard, so their levels come from the local player's
        // collection, and any card the player doesn't own gets level 0.
        UpdateFromLoadout(loadoutId, battleDeck);
        return battleDeck;
    }

    [Inject]
    void OnInject()
    {
        // The subscription is added to _disposables, so it lasts until Dispose is called on this
        // manager.
        BattleMatchNetworking.ObserveMatchSync("StartBattle").Subscribe(_ => OnStartBattle()).AddTo(_disposables);
    }

    private void UpdateFromLoadout(string loadoutId, BattleDeck deck)
    {
        // An empty or missing id leaves the deck exactly as the caller built it.
        if (string.IsNullOrEmpty(loadoutId)) return;

        var table = FortressDataCache.GetTable<TutorialLoadoutDataTable>();
        var loadoutData = table.TryGetValue(loadoutId);
        // The hero and the full card list are always replaced, while the weapon and deck name are
        // replaced only when the loadout row sets them.
        deck.SelectedHeroId = CreateBattleCard(loadoutData.heroId);
        if (!string.IsNullOrEmpty(loadoutData.weaponId))
        {
            deck.EquippedWeapon = CreateBattleCard(loadoutData.weaponId);
        }
        deck.EquippedCards = loadoutData.equippedCards.Select(CreateBattleCard).ToArray();

        if (!string.IsNullOrEmpty(loadoutData.deckName))
        {
            deck.DeckName = loadoutData.deckName;
        }
    }

    private BattleCard CreateBattleCard(string id)
    {
        // An unowned card gets level 0 instead of a level lookup; for example, an owned card at
        // level 3 yields 3, and an unowned one yields 0.
        var level = DecksManager.IsCardOwned(id)
            ? DecksManager.GetOwnedCardLevel(id)
            : 0;
        return CreateBattleCardWithLevel(id, level);
    }

    private BattleCard CreateBattleCardWithLevel(string id, int level)
    {
        return new BattleCard {cardId = id, level = level};
    }

    private void OnStartBattle()
    {
        // Multiplayer matches receive the same sync, so this guard keeps AI components off human
        // opponents.
        if (!CurrentMatchParameters.SinglePlayer) return;

        var battleGameState = InstanceProvider.Get<IBattleGameState>();
        var battleState = InstanceProvider.Get<IBattleState>();
        battleGameState.BattleType = BattleType.Normal;
        IHero opponentHero = battleState.HeroForTeam(battleGameState.OpponentTeam);
        var opponentBehaviour = opponentHero as UnityEngine.MonoBehaviour;
        // The controller component is added only when the opponent hero's MonoBehaviour is still
        // alive, so a destroyed hero is skipped.
        if (opponentBehaviour.IsAlive())
        {
            var gameObject = (opponentHero as UnityEngine.MonoBehaviour).gameObject;
            var manager = InstanceProvider.Get<IUnityObjectManager>();

            // Tutorial matches get the scripted TutorialHero controller; all other single-player
            // matches get AIHero.
            if (CurrentMatchParameters.IsTutorial)
            {
                manager.AddComponent<TutorialHero>(gameObject);
            }
            else
            {
                manager.AddComponent<AIHero>(gameObject);
            }
        }
    }
}
