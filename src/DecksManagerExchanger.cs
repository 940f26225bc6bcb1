/*
 * Holds the current decks manager type as a settable value that DecksManagersFactory reads on
 * every Create call.
 */
using Zenject.Identifier;

public class DecksManagerExchanger : IDecksManagerExchanger {

    private DecksManagersType _currentManagerType;

    public DecksManagersType CurrentManagerType
    {
        get { return _currentManagerType; }
        set { _currentManagerType = value; }
    }
}
