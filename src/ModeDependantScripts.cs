/*
 * Switches a localization key or a sprite name depending on whether the career mode is police.
 * ModeDependantBase runs Init and applies the mode during Awake, then applies it again on every
 * enable. Subclasses only supply the target lookup and the two mode setters.
 */
using UnityEngine;

public class LocalizeBasedOnMode : ModeDependantBase
{
    public string WantedKey;
    public string CopKey;
    public UILocalize TargetLocalize;

    /// <summary>
    /// Falls back to the UILocalize on the same object when none is assigned.
    /// </summary>
    protected override void Init()
    {
        if (TargetLocalize == null)
            TargetLocalize = GetComponent<UILocalize>();
    }

    protected override void InCopMode()
    {
        TargetLocalize.key = CopKey;
    }

    protected override void InWantedMode()
    {
        TargetLocalize.key = WantedKey;

    }
}

public abstract class ModeDependantBase : MonoBehaviour
{
    void Awake()
    {
        // Awake runs Init, then Start, which calls OnEnable, so the mode is applied before other
        // components start. Unity also calls Start and OnEnable itself, and each repeat just
        // assigns the same value again.
        Init();
        Start();
    }

    void Start()
    {
        OnEnable();

    }

    void OnEnable()
    {
        // Any mode other than police is treated as wanted.
        if (GameManager.Instance.careerGameMode == CareerGameMode.police)
        {
            InCopMode();
        }
        else
        {
            InWantedMode();
        }
    }

    protected abstract void Init();

    protected abstract void InWantedMode();

    protected abstract void InCopMode();
}

public class SpriteBasedMode : ModeDependantBase
{
    public string WantedSpriteName;
    public string CopSpriteName;
    public UISprite TargetSprite;

    protected override void Init()
    {
        // Falls back to the UISprite on the same object when none is assigned.
        if (TargetSprite == null)
            TargetSprite = GetComponent<UISprite>();
    }

    protected override void InCopMode()
    {
        TargetSprite.spriteName = CopSpriteName;
    }

    protected override void InWantedMode()
    {
        TargetSprite.spriteName = WantedSpriteName;
    }
}
