using UnityEngine;

/// <summary>
/// The player's trophies on the way from the current arena to the next one.
/// </summary>
public class TrophyBar : MonoBehaviour
{
    public UIProgressBar ProgressBar;
    public UILabel TrophyLabel;
    public UILabel NextArenaTrophyLabel;

    public void SetUp(ArenaDB.Data arena, ArenaDB.Data nextArena)
    {
        int trophy = UserResource.Instance.Trophy;
        TrophyLabel.text = trophy.ToString();
        // The last arena has no next one, so the bar stays full.
        if (nextArena == null)
        {
            NextArenaTrophyLabel.text = string.Empty;
            ProgressBar.value = 1;
            return;
        }
        NextArenaTrophyLabel.text = ((int)nextArena.MinTrophy).ToString();
        ProgressBar.value = Mathf.InverseLerp((int)arena.MinTrophy, (int)nextArena.MinTrophy, trophy);
    }
}
