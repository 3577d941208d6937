/// <summary>
/// Knockout level from the total knockout XP, on the same level steps as ExperienceManager.
/// </summary>
public static class KnockoutLevelCalculator
{
    public static int GetCurrentLevel(float totalXp)
    {
        int level = 1;
        for (float xp = totalXp; xp >= ExperienceManager.Instance.GetLevelMaxXp(level); level++)
            xp -= ExperienceManager.Instance.GetLevelMaxXp(level);
        return level;
    }

    /// <summary>
    /// XP gathered inside the current level, e.g. 250 total gives 150 at level 2.
    /// </summary>
    public static int GetCurrentXp(float totalXp)
    {
        float xp = totalXp;
        for (int level = 1; xp >= ExperienceManager.Instance.GetLevelMaxXp(level); level++)
            xp -= ExperienceManager.Instance.GetLevelMaxXp(level);
        return (int)xp;
    }
}
