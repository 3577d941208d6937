/*
 * Picks mode-specific assets for career UI. Wanted mode gets the wanted prefab, textures or
 * localization key, and any other mode gets the cop ones. The card and slot changers choose in
 * Awake, the text changer on every enable, and the texture changer in Start.
 */
using UnityEngine;

public class CharacterCardDataChanger : MonoBehaviour
{
    public DynamicGameObject WantedPrefab;
    public DynamicGameObject CopPrefab;
    public UITexture texture;
    public Texture WantedTexture;
    public Texture CopTexture;
	public void Awake()
	{
        // Needs a CharacterCard on the same object. Both the card's prefab and the assigned
        // texture are set.
        CharacterCard card = GetComponent<CharacterCard>();
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            card.CharacterPrefab = WantedPrefab;
            texture.mainTexture = WantedTexture;
        }
        else
        {
            card.CharacterPrefab = CopPrefab;
            texture.mainTexture = CopTexture;
        }
	}
}

public class CharacterSlotChanger : MonoBehaviour
{
    private void Awake()
    {
        // Falls back to the CharacterSlot on the same object when none is assigned.
        if (RefrenceSlot == null)
            RefrenceSlot = GetComponent<CharacterSlot>();

        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            // STex gets the bought texture, DTex the not-bought texture and LockTexture the locked
            // texture for the mode.
            RefrenceSlot.STex = WantedBought;
            RefrenceSlot.DTex = WantedNotBought;
            RefrenceSlot.LockTexture = WantedLocked;
                
        }else
        {
            RefrenceSlot.STex = CopBought;
            RefrenceSlot.DTex = CopNotbought;
            RefrenceSlot.LockTexture = CopLocked;

        }
    }



    public Texture WantedNotBought;
    public Texture WantedBought;
    public Texture WantedLocked; 

    public Texture CopNotbought;
    public Texture CopBought;
    public Texture CopLocked;

    public CharacterSlot RefrenceSlot;
}

public class TextModeScripts : MonoBehaviour
{
    public string WantedKey;
    public string CopKey;
    public UILocalize LocalizeComponent;
    void OnEnable()
    {
        // The lookup happens only once, but the key is chosen again on every enable, so a mode
        // change shows up the next time the object is enabled.
        if (LocalizeComponent == null)
            LocalizeComponent = GetComponent<UILocalize>();

        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            LocalizeComponent.key = WantedKey;
        }
        else
        {
            LocalizeComponent.key = CopKey;
        }

    }
}

public class UITextureChange :MonoBehaviour
{
    public Texture WantedTexture;
    public Texture CopTexture;
    public UITexture RefrenceTexture;
   
   
    void Start()
    {
        // Falls back to the UITexture on the same object when none is assigned.
        if (RefrenceTexture == null)
            RefrenceTexture = GetComponent<UITexture>();

        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {
            RefrenceTexture.mainTexture = WantedTexture;
        }
        else
        {
             RefrenceTexture.mainTexture = CopTexture;
     
        }
    }

}
