/*
 * Describes a league hero: its identifier, level and attack cards, the first attack serving as its
 * default weapon.
 */
using System.Collections.Generic;

public class LeagueHeroData
{
    public string HeroId;
    public int HeroLvl;
    public List<LeagueCard> Attacks;
}
