/*
 * Turns the timed award into a random one: each claim picks one configured item uniformly, grants
 * its count through ItemMaster, and queues a matching display effect. The effect runs only after
 * the inherited claim sound, particle and shake sequence plus half a second, so the icon or gas
 * texture appears after the claim feedback. It keeps its own save file and a one-hour cooldown
 * instead of the base values.
 */
using UnityEngine;
using System.Collections;

public class RandomTimelyAward : TimelyAward
{
    [Header("Random Effects")]
    public GameObject spriteObject;
    public GameObject textureEffect;
    public Texture GasTexture;


    [Header("RandomTimelyAward")]
    public RandomItem[] randomItems;
    [System.Serializable]
    public struct RandomItem
    {
        public ItemMaster.ItemType itemType;
        public safeInt count;
    }

    /// <summary>
    /// Set by whichever Give method ran last; the closure captures the item so generalEffect can
    /// show it later.
    /// </summary>
    private System.Action specialEffect;

    protected override string GetFileName()
    {
        return "RandomTimelyAward.data";
    }

    protected override void GiveAward()
    {
        if (randomItems == null || randomItems.Length == 0)
        {
            Debug.LogError("randomItems is empty");
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so every index 0..Length-1 is
        // equally likely, e.g. three items give each a one-in-three chance.
        RandomItem Item = randomItems[UnityEngine.Random.Range(0, randomItems.Length)];
        switch (Item.itemType)
        {
            case ItemMaster.ItemType.Cash:
                GiveCash(Item);
                break;
            case ItemMaster.ItemType.Coin:
                GiveCoin(Item);
                break;
            case ItemMaster.ItemType.Gem:
                GiveGem(Item);
                break;
            case ItemMaster.ItemType.Heart:
                GiveHeart(Item);
                break;
            case ItemMaster.ItemType.Gas:
                GiveGas(Item);
                break;
            default:
                // An unlisted type throws before any item is granted or any effect starts.
                throw new System.NotImplementedException();
        }
        StartCoroutine(generalEffect());
    }

    protected override void ScheduleNotif()
    {
    }

    /// <summary>
    /// One hour between claims, against six in the base class.
    /// </summary>
    protected override float GetDelayInHour()
    {
        return 1;
    }

    #region Give Reward
    /// <summary>
    /// Each Give method grants the full count, then defers a sprite effect tinted per type: blue
    /// cash, yellow coin, green gem, red heart; gas shows GasTexture instead.
    /// </summary>
    private void GiveCash(RandomItem item)
    {
        ItemMaster.GiveItem(item.itemType, item.count);
        specialEffect = delegate ()
        {
            ShowSpriteEffect(ItemMaster.GetIcon(item.itemType), item.count.ToString(), Color.blue);
        };
    }
    private void GiveCoin(RandomItem item)
    {
        ItemMaster.GiveItem(item.itemType, item.count);
        specialEffect = delegate ()
        {
            ShowSpriteEffect(ItemMaster.GetIcon(item.itemType), item.count.ToString(), Color.yellow);
        };
    }
    private void GiveGem(RandomItem item)
    {
        ItemMaster.GiveItem(item.itemType, item.count);
        specialEffect = delegate ()
        {
            ShowSpriteEffect(ItemMaster.GetIcon(item.itemType), item.count.ToString(), Color.green);
        };
    }
    private void GiveHeart(RandomItem item)
    {
        ItemMaster.GiveItem(item.itemType, item.count);
        specialEffect = delegate ()
        {
            ShowSpriteEffect(ItemMaster.GetIcon(item.itemType), item.count.ToString(), Color.red);
        };
    }
    private void GiveGas(RandomItem item)
    {
        ItemMaster.GiveItem(item.itemType, item.count);
        specialEffect = delegate ()
        {
            ShowTextureEffect(GasTexture, item.count.ToString());
        };
    }
    #endregion
    #region Effect related
    /// <summary>
    /// Activates the panel, sets the first child sprite and label, and rewinds every tweener to
    /// factor 0 before playing forward, so the animation replays on each claim.
    /// </summary>
    void ShowSpriteEffect(string spriteName, string text, Color spriteColor)
    {
        if (!spriteObject.activeSelf)
        {
            spriteObject.SetActive(true);
        }
        var sprite = spriteObject.GetComponentInChildren<UISprite>();
        sprite.spriteName = spriteName;
        sprite.color = spriteColor;
        var label = spriteObject.GetComponentInChildren<UILabel>();
        label.text = text;

        var tweeners = spriteObject.GetComponentsInChildren<UITweener>();
        foreach (var item in tweeners)
        {
            item.tweenFactor = 0f;
            item.PlayForward();
        }
    }

    void ShowTextureEffect(Texture texture, string text)
    {
        if (!textureEffect.activeSelf)
        {
            textureEffect.SetActive(true);
        }
        var uiTexture = textureEffect.GetComponentInChildren<UITexture>();
        uiTexture.mainTexture = texture;
        var label = textureEffect.GetComponentInChildren<UILabel>();
        label.text = text;

        var tweeners = textureEffect.GetComponentsInChildren<UITweener>();
        foreach (var item in tweeners)
        {
            item.tweenFactor = 0f;
            item.PlayForward();
        }
    }

    IEnumerator generalEffect()
    {
        yield return StartCoroutine(claimEffect());
        // A realtime wait, so a zero time scale does not stall it; claimEffect's own 1.2 second
        // wait still uses scaled time.
        yield return new WaitForSecondsRealtime(0.5f);
        if (specialEffect != null)
            specialEffect();
    }
    #endregion
}
