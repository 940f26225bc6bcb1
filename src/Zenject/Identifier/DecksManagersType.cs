namespace Zenject.Identifier
{
    /// <summary>
    /// Which decks manager DecksManagersFactory hands out. Default is the fortress one: callers
    /// reset to Default when they leave leagues.
    /// </summary>
    public enum DecksManagersType
    {
        FORTRESS,
        Leagues,
        Default = FORTRESS
    }
}
