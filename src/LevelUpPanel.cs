/*
 * A level-up panel that shows the new level and its gem reward, spawns optional paper particles
 * when shown, and spawns XP particles at XpPos on demand.
 */
using UnityEngine;

public class LevelUpPanel : MenuControlBase
{
    public UILabel newLevelLabel;
    public UILabel gemLabel;

    [Space]
    public GameObject XpParticle;
    public Transform XpPos;

    [Space]
    public GameObject PaperParticlePrefab;

    private int newlyReachedLevel;

    public void Show(int newLevel)
    {
        Show(false);
        newlyReachedLevel = newLevel;
        UpdateUI();
        InitialEffects();
    }

    public void InitialEffects()
    {
        if(PaperParticlePrefab)
        {
            GameObject.Instantiate(PaperParticlePrefab, Vector3.zero, Quaternion.identity);
        }
    }

    public void SpawnXpParticle()
    {
        GameObject.Instantiate(XpParticle, XpPos.position, Quaternion.identity);
    }

    private void UpdateUI()
    {
        newLevelLabel.text = newlyReachedLevel.ToString();
        // The reward shown is twice the level; for example, level 7 shows +14.
        gemLabel.text = "+" + (newlyReachedLevel * 2).ToString();
    }
}
