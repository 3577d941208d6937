/*
 * Drives one tournament card's widgets: the gem cost label and icon, the join and continue labels,
 * a disable texture object and the join buttons. EnableCard and DisableCard write the same
 * objects, so the last call decides the card's look.
 */
using UnityEngine;

[System.Serializable]
public class TournamentCardItems : MonoBehaviour {

    [SerializeField]
    private GameObject disableTexture;
    [SerializeField]
    private GameObject JoinLabel, continueLabel;
    [SerializeField]
    private UIButton[] JoinButtons;
    public TournamentAwardLabel AwardLabel;
    [SerializeField]
    private UILabel gemCountJoinLabel;
    [SerializeField]
    private UISprite gemCountJoinSprite;
    public UILabel carNameLabel;
    public UITexture carTextureLabel;
    public UILabel carTextureClassLabel;
    [SerializeField]
    private UILabel timeLabel;
    public UILabel tournamentNameLabel;

	public void SetGemCountLabel(int gemCount)
    {
        // A count of zero or below shows the localized FREE text and hides the gem sprite. With
        // format 0,0, 1500 becomes 1,500 and 5 becomes 05.
        if(gemCount > 0)
        {
            gemCountJoinLabel.text = gemCount.ToString("0,0");
            gemCountJoinSprite.enabled = true;
        }
        else
        {
            gemCountJoinLabel.text = Localization.Get("FREE");
            gemCountJoinSprite.enabled = false;
        }
    }
    public void EnableCard(bool isAllEnabled)
    {
        JoinLabel.SetActive(isAllEnabled);
        continueLabel.SetActive(!isAllEnabled);
        disableTexture.SetActive(false);
        foreach (UIButton btn in JoinButtons)
            btn.isEnabled = true;
        
    }
    public void DisableCard(bool disableButtons = true)
    {
        JoinLabel.SetActive(true);
        continueLabel.SetActive(false);
        disableTexture.SetActive(true);
        // Passing false shows the card as disabled but leaves each button's enabled state
        // unchanged.
        if (disableButtons)
            foreach (UIButton btn in JoinButtons)
                btn.isEnabled = false;
    }
}
