/*
 * Describes one league's display text, images, entry level and price, rewards and start and stop
 * times, and can produce a copy with its own reward list.
 */
using System.Collections.Generic;

public class LeaguesData
{
    public string LeagueName;
    public string LeagueDescription;
    public string BackgroundUrl;
    public string BackgroundImagePath;
    public int MinParticipationLevel;
    public List<ContestRewardDescription> Rewards;
    public bool IsParticipating;
    public int ParticipationPrice;

    private long _leagueStartTime;
    private long _leagueStopTime;

    public long LeagueStartTime
    {
        get { return _leagueStartTime; }
        set { _leagueStartTime = value; }
    }

    public long LeagueStopTime
    {
        get { return _leagueStopTime; }
        set { _leagueStopTime = value; }
    }

    /// <summary>
    /// Builds a new instance with every field carried over; the rewards list is a fresh list
    /// holding the same elements, so adding or removing rewards on the copy leaves the original's
    /// list untouched.
    /// </summary>
    public LeaguesData Copy()
    {
        var rewards = new List<ContestRewardDescription>();
        // AddRange throws ArgumentNullException when Rewards is null, so a copy needs a populated
        // or empty list.
        rewards.AddRange(Rewards);

        return new LeaguesData
        {
            LeagueName = LeagueName,
            BackgroundImagePath = BackgroundImagePath,
            BackgroundUrl = BackgroundUrl,
            IsParticipating = IsParticipating,
            LeagueDescription = LeagueDescription,
            LeagueStartTime = LeagueStartTime,
            LeagueStopTime = LeagueStopTime,
            MinParticipationLevel = MinParticipationLevel,
            ParticipationPrice = ParticipationPrice,
            Rewards = rewards
        };
    }
}
