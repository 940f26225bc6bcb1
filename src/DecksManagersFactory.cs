/*
 * Chooses which deck manager to hand out. Create returns the injected DecksManager when the
 * exchanger's current type is FORTRESS and LeaguesDeckManager for any other value, so every call
 * returns one of the same two stored instances.
 */
using Zenject;
using Zenject.Identifier;

public class DecksManagersFactory : IFactory<IDecksManager>
{
    private readonly DecksManager _decksManager;
    private readonly DecksManagerExchanger _exchanger;
    private readonly LeaguesDeckManager _leaguesDeckManager;

    public DecksManagersFactory(DecksManager decksManager, LeaguesDeckManager leaguesDeckManager, DecksManagerExchanger exchanger)
    {
        _decksManager = decksManager;
        _leaguesDeckManager = leaguesDeckManager;
        _exchanger = exchanger;
    }
    
    public IDecksManager Create()
    {
        if (_exchanger.CurrentManagerType == DecksManagersType.FORTRESS)
            return _decksManager;

        return _leaguesDeckManager;
    }
}
