using UnityEngine;

/// <summary>
/// Settings this build was made with, loaded from Resources/BuildSetting.
/// </summary>
public class BuildSetting : ScriptableObject
{
    /// <summary>
    /// Whether the game's data comes in an expansion file downloaded after install.
    /// </summary>
    public bool ExpansionEnabled;

    public static BuildSetting Load()
    {
        return Resources.Load<BuildSetting>("BuildSetting");
    }
}
