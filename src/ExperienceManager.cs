/*
 * Keeps the player's level and the XP within that level, loaded from a file and saved back after
 * every change. A level needs 100 XP, the next 200, and each later level the sum of the two before
 * it. XP past a level's need carries into the next level, and negative XP borrows from lower
 * levels. Levels reached for the first time fire OnUpgradeAward, which grants gems and fills the
 * tank.
 */
using UnityEngine;
using System;

public class ExperienceManager : DataBasedSingleton , IEzSaver
{
    private class Data
    {
        public safeInt Level = 1;
        public safeInt currentXp = 0;
        public safeInt lastGottenLevel = -1;
    }

    const int FirstLevelXp = 100;
    const int SecondLevelXp = 200;

    Data data;

    /// <summary>
    /// Start as no-op delegates so they can be invoked without a null check.
    /// </summary>
    public Action<int> OnUpgradeAward = x => { };
    public Action OnLevelUpdated = () => { };

    #region Singleton Staff
    static ExperienceManager instance = null;

    public static ExperienceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExperienceManager();
                // Data is read before Init hooks up the award handler.
                instance.UpdateData();

                instance.Init();
            }
            return instance;
        }
    }

    public override void UpdateData()
    {
        data = this.ReadFromFile<Data>("ExperienceManager_Data");
    }
    #endregion

    /// <summary>
    /// Example: level 3 needs 300, level 4 needs 500, level 5 needs 800.
    /// </summary>
    public int GetLevelMaxXp(int level)
    {
        if (level <= 1)
            return FirstLevelXp;
        else if (level == 2)
            return SecondLevelXp;
        else
            return GetLevelMaxXp(level - 1) + GetLevelMaxXp(level - 2);
    }
    public int SetXp(int currentXp)
    {
        data.currentXp = (safeInt)currentXp;
        int level = (int)data.Level;
        int levelMaxXp = GetLevelMaxXp(level);
        // Example from level 1 with 350: 350-100 leaves 250 at level 2, then 250-200 leaves 50 at
        // level 3, where 50 is below 300.
        while(levelMaxXp <= (int)data.currentXp)
        {
            data.currentXp -= levelMaxXp;
            level++;
            levelMaxXp = GetLevelMaxXp(level);
            // lastGottenLevel makes each level pay its award once, even after losing and regaining
            // it.
            if(level > (int)data.lastGottenLevel)
            {
                data.lastGottenLevel = (safeInt)level;
                OnUpgradeAward(level);
            }
        }

        while((int)data.currentXp < 0 && level > 1)
        {
            level--;
            levelMaxXp = GetLevelMaxXp(level);
            data.currentXp += levelMaxXp;
        }

        data.currentXp = (safeInt)Mathf.Max(0, (int)data.currentXp);

        bool levelChanged = (int)data.Level != level;
        data.Level = (safeInt)level;
        if (levelChanged)
            OnLevelUpdated();

        SaveData();

        return (int)data.Level;
    }

    public int ModifyXpSilently(int xpDelta)
    {
        data.currentXp += xpDelta;
        int level = (int)data.Level;
        int levelMaxXp = GetLevelMaxXp(level);
        while (levelMaxXp <= (int)data.currentXp)
        {
            data.currentXp -= levelMaxXp;
            level++;
            levelMaxXp = GetLevelMaxXp(level);
        }

        while ((int)data.currentXp < 0 && level > 1)
        {
            level--;
            levelMaxXp = GetLevelMaxXp(level);
            data.currentXp += levelMaxXp;
        }

        int before = (int)data.currentXp;
        data.currentXp = (safeInt)Mathf.Max(0, (int)data.currentXp);
        data.Level = (safeInt)level;

        SaveData();

        // Returns the delta actually applied: at level 1 with 30 XP, a delta of -50 leaves -20,
        // which is clamped to 0, so 0 - (-20) + (-50) = -30.
        return (int)data.currentXp - before + xpDelta;
    }

    public int GetXp()
    {
        return (int)data.currentXp;
    }

    public int GetLevel()
    {
        return (int)data.Level;
    }


    void SaveData()
    {
        this.WriteToFile(data, "ExperienceManager_Data", false);
    }


	private void Init()
	{
	    OnUpgradeAward += GiveUpgradeAward;
	}

	void GiveUpgradeAward(int level)
	{
		// Reaching level 4 grants 8 gems.
		UserResource.Instance.GemCount += level * 2;
		UserResource.Instance.FillTank();
	}
}
