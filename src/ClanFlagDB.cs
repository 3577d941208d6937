using UnityEngine;

/// <summary>
/// The clan flag pictures, found by index as the clans store them.
/// </summary>
public class ClanFlagDB : MonoBehaviour
{
    public static ClanFlagDB Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    public Texture2D[] Flags;

    /// <summary>
    /// An index out of range falls back to the first flag, so Flags must not be empty.
    /// </summary>
    public Texture2D GetFlag(int index)
    {
        if (index >= 0 && index < Flags.Length)
        {
            return Flags[index];
        }
        else return Flags[0];
    }

    public Texture2D GetRandomAvatar()
    {
        return GetFlag(UnityEngine.Random.Range(0, Flags.Length));
    }
}
