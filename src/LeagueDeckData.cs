/*
 * Holds the heroes and cards a league deck is built from.
 */
using System.Collections.Generic;

public class LeagueDeckData
{
    public List<LeagueHeroData> AvailableHeroes;
    public List<LeagueCard> AvailableCardsData;
}
