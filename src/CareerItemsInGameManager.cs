using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the player car in a career race: ties each item the garage loaded (Items) to one of the HUD
/// item buttons, uses it on click and takes each used unit out of the saved stock.
/// </summary>
public class CareerItemsInGameManager : MonoBehaviour
{
    /// <summary>
    /// World position of the last clicked item button, set before the item runs.
    /// </summary>
    public static Vector3 ClickedWorldPos;

    public List<CareerItemBase> Items = new List<CareerItemBase>();
    public BaseCareerItemsData data;
    public AudioClip usedClip;
    public AudioClip failedClip;

    const float EmptyAlpha = 0.4f;

    AudioSource source;

    public void Init()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            Iinitializable initializable = Items[i] as Iinitializable;
            if (initializable != null)
                initializable.Init();
        }

        InGameUIController ui = InGameUIController.Instance != null ? InGameUIController.Instance : FindObjectOfType<InGameUIController>();
        // Buttons beyond the loaded items are hidden.
        for (int i = 0; i < ui.Items.Length; i++)
        {
            ItemGameUI button = ui.Items[i];
            if (i >= Items.Count)
            {
                button.gameObject.SetActive(false);
                continue;
            }
            CareerItemBase item = Items[i];
            button.gameObject.SetActive(true);
            button.ChangeSprite(item.IconSpriteName);
            button.action = delegate { UseItem(item, button); };
            UpdateButton(item, button);
        }
    }

    void UseItem(CareerItemBase item, ItemGameUI button)
    {
        if (item.DoTasks())
        {
            // Only a used unit leaves the saved stock; units left unused stay for later races.
            if (data != null)
            {
                data[item.GetItemType()]--;
                CareerGarageUIManager.SaveData(data);
            }
            PlayClip(usedClip);
        }
        else
        {
            PlayClip(failedClip);
        }
        UpdateButton(item, button);
    }

    void UpdateButton(CareerItemBase item, ItemGameUI button)
    {
        button.SetCount(item.Amount);
        button.SetAlpha(item.Amount > 0 ? 1f : EmptyAlpha);
    }

    void PlayClip(AudioClip clip)
    {
        if (clip == null)
            return;
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.spatialBlend = 0;
        }
        source.PlayOneShot(clip, GameSettings.Instance.data.SoundLevel);
    }
}
