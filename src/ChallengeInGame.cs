using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Challenge race HUD: shows the match's players with their best records, and the crowd cheers
/// each time the run's score passes another player's record.
/// </summary>
public class ChallengeInGame : MonoBehaviour
{
    List<float> recordsToBeat = new List<float>();
    int passed;
    InGameUIController ui;

    void Start()
    {
        ui = InGameUIController.Instance;
        ChallengeMenu.MatchData match = GameManager.Instance.currentMatch;
        // A match just created has no match data yet, so there is nobody to show.
        if (ui == null || match == null || match.Participants == null)
            return;

        float bestScore;
        ChallengeCard.GenerateFriends(match.Participants, ui.avatarDB, ui.ChallengeGrid.transform, ui.FriendViewPrefab, match, out bestScore);
        ui.ChallengeGrid.Reposition(false);

        for (int i = 0; i < match.Participants.Length; i++)
        {
            ChallengeMenu.PartcipandtData p = match.Participants[i];
            if (p.user_id != UserManager.Instance.userProfile.UserID && p.highestrecord.HasValue)
                recordsToBeat.Add(p.highestrecord.Value);
        }
        recordsToBeat.Sort();
    }

    void Update()
    {
        if (passed >= recordsToBeat.Count)
            return;
        float score = (float)ScoreManager.Instance.currentClassicStat.TotalScore;
        bool cheer = false;
        while (passed < recordsToBeat.Count && score > recordsToBeat[passed])
        {
            passed++;
            cheer = true;
        }
        if (cheer && ui.CheerSource != null)
            ui.CheerSource.Play();
    }
}
