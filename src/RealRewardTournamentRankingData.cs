/// <summary>
/// The player's standing in the reward tournament, as Highwayracerusers/getTournamnetInfo answers
/// it.
/// </summary>
public class RealRewardTournamentRankingData
{
    public int rank;
    public int score;
}
