using UnityEngine;

/// <summary>
/// Shows the player's rank and score in the reward tournament.
/// </summary>
public class RealRewardTournamnetRankPanel : MenuControlBase
{
    public UILabel RankLabel;
    public UILabel ScoreLabel;

    public void SetRankingData(RealRewardTournamentRankingData data)
    {
        RankLabel.text = data.rank.ToString("#,0");
        ScoreLabel.text = data.score.ToString("#,0");
    }
}
