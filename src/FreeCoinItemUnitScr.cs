/*
 * Drives one free-coin reward button. SetCheck tints its texture and switches the follow label
 * between a followed message and a prompt for the button's network. SetCoinCount fills the reward
 * text.
 */
using UnityEngine;

public class FreeCoinItemUnitScr : MonoBehaviour
{
    public enum PrizeType
    {
        insta,
        telegram,
        facebook,
        twitter,
        video
    }

    public PrizeType type;
    public UILabel followLable;
    public UILabel label;
    UITexture texture;

    public Color FirstColor;
    public Color FollowedColor;

    void OnEnable()
    {
        texture = GetComponent<UITexture>();
        
    }


    /// <summary>
    /// Texture is cached in OnEnable, so this needs the object enabled first. A true state hides
    /// the coin label and shows the followed text. PrizeType.video has no case and reaches the
    /// error log.
    /// </summary>
    public void SetCheck(bool state)
    {
        texture.color = state ? FollowedColor : Color.white;
        followLable.color = FirstColor;
        label.color = FirstColor;
        label.gameObject.SetActive(!state);

        if (state)
        {
            followLable.text = Localization.Get("INSTAGRAM_FOLLOWED");
            return;
        }

        switch (type)
        {
            case PrizeType.facebook:
                followLable.text = Localization.Get("FOLLOW_FACEBOOK");
                break;
            case PrizeType.telegram:
                followLable.text = Localization.Get("FOLLOW_TELEGRAM");
                break;            
            case PrizeType.insta:
                followLable.text = Localization.Get("FOLLOW_INSTAGRAM");
                break;
            case PrizeType.twitter:
                followLable.text = Localization.Get("FOLLOW_TWITTER");
                break;
            default:
                Debug.LogError("out of types");
                break;
        }
        
    }
    public void SetCoinCount(int count)
    {
        // The localized FREE_COIN string is used as a format with count in slot {0}.
        label.text = string.Format(Localization.Get("FREE_COIN"), count);
    }

}
