/*
 * Shows the career round result screen, choosing between a lost and a won layout in Start from
 * stat 0 of CareerModeStats. The lost path hides the next-round and share buttons, tints restart,
 * pauses the first matching game music, plays a sound and shows a localized lose reason looked up
 * in ReasonTexts. The won path collects one localized line per earned stat into reasons, and a
 * coroutine then reveals the stars one after another, each fading the shared label in and out.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using static ExtensionMethods;

public class CareerResultMenu : MonoBehaviour, ILocalizeKeys
{
    /// <summary>
    /// Gathers every non-empty LocalizationKey from ReasonTexts in array order, keeping duplicates.
    /// Entries with null or empty keys are skipped, so an empty array comes back when none are set.
    /// </summary>
    public string[] GetKeys()
    {
        List<string> result = new List<string>();
        foreach (var item in ReasonTexts)
        {
            if (!string.IsNullOrEmpty(item.LocalizationKey))
            {
                result.Add(item.LocalizationKey);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Pairs a lose reason with the localization key shown in ReasonForLostLabel. DoLostJobs uses
    /// the first entry whose Reason matches.
    /// </summary>
    [Serializable]
    public class KeyValue
    {
        public CareerModeStats.LoseReason Reason;
        public string LocalizationKey;

    }

    public KeyValue[] ReasonTexts;
    public UILabel ReasonForLostLabel;
    public Texture textureWhenLost;
    public UITexture textureRef;

    public GameObject WonRoot;
    public GameObject LostRoot;

    [Header("Stars")]
    public UISprite[] starsEnabledSprites;
    public UILabel starReasonLabel;

    /// <summary>
    /// Localized star lines filled by DoWonJobs. Entry i is shown with starsEnabledSprites[i], so
    /// there must be at least as many star sprites as entries.
    /// </summary>
    List<string> reasons = new List<string>();


    [Space]
    public GameObject NextRoundButton;
    public GameObject ShareButton;
    public GameObject RestartButton;

    public Color ButtonRecommendedColor;
    public GameObject PaperCam;
    public UIGrid ButtonsGrid;

    private bool Lost;

    // Use this for initialization
    void Start()
    {
        // Stat 0 alone decides the outcome: when it is false the round is lost whatever the other
        // stats hold.
        Lost = !CareerModeStats.Instance.GetStat(0);

        if (Lost)
        {
            DoLostJobs();
        }
        else
        {
            DoWonJobs();
        }
    }



    void DoLostJobs()
    {
        NextRoundButton.SetActive(false);
        ShareButton.SetActive(false);
        RestartButton.GetComponent<UISprite>().color = ButtonRecommendedColor;
        // Repositions the grid after two buttons are hidden, so the remaining buttons close the
        // gap.
        ButtonsGrid.repositionNow = true;
        PaperCam.SetActive(false);
        MusicController[] controllers = GameObject.FindObjectsOfType<MusicController>();
        // Only the first controller tagged with either music tag is paused, because the loop
        // breaks at the first match.
        foreach (var item in controllers)
        {
            if (item.uniqueTag == "ClassicGameMusic" || item.uniqueTag == "CareerGameMusic")
            {
                item.Pause();
                break;
            }

        }

        UIExtensions.UIPlaySoundWithVolume player = GetComponent<UIExtensions.UIPlaySoundWithVolume>();
        if (player != null)
        {
            player.Play();
        }
        // With LoseReason.None, or with no matching ReasonTexts entry, the label is hidden instead
        // of showing old text.
        if (CareerModeStats.Instance.Reason == CareerModeStats.LoseReason.None)
        {
            ReasonForLostLabel.enabled = false;
        }
        else
        {
            KeyValue keyVal = Array.Find<KeyValue>(ReasonTexts, p => p.Reason == CareerModeStats.Instance.Reason);
            if (keyVal == null)
            {
                ReasonForLostLabel.enabled = false;
            }
            else
            {
                ReasonForLostLabel.enabled = true;
                ReasonForLostLabel.text = Localization.Get(keyVal.LocalizationKey);
            }
        }

        textureRef.mainTexture = textureWhenLost;

        LostRoot.SetActive(true);
        WonRoot.SetActive(false);
    }

    void DoWonJobs()
    {
        WonRoot.SetActive(true);
        LostRoot.SetActive(false);
        // Each of stats 0 to 2 adds a line only when it is earned. For example, with stats 0 and 2
        // true the list is TASKS_DONE then HEALTH_HIGH, which gives two stars. The text for stat 1
        // depends on HostageLevel.
        for (int i = 0; i < 3; i++)
        {
            if (CareerModeStats.Instance.GetStat(i))
            {
                switch (i)
                {
                    case 0:
                        reasons.Add(Localization.Get("TASKS_DONE"));
                        break;
                    case 1:
                        if (GameManager.Instance.careerState.HostageLevel)
                        {
                            reasons.Add(Localization.Get("NO_CRASH"));
                        }
                        else
                        {
                            reasons.Add(Localization.Get("GOOD_TIME"));
                        }
                        break;
                    case 2:
                        reasons.Add(Localization.Get("HEALTH_HIGH"));
                        break;
                    default:
                        break;
                }
            }
        }

        StartCoroutine(HandleStarShows());
    }

    IEnumerator HandleStarShows()
    {
        // Hides all the star sprites first, so that only earned stars become visible.
        foreach (var item in starsEnabledSprites)
        {
            item.gameObject.SetActive(false);
        }

        //for stablity
        yield return null;
        yield return null;
        // Each StarAnim is awaited, so the stars appear strictly one at a time, each taking 1.5
        // seconds.
        for (int i = 0; i < reasons.Count; i++)
        {
            yield return StartCoroutine(StarAnim(starsEnabledSprites[i], starReasonLabel, reasons[i], 1.5f));
        }

        // Also runs when no stars were earned, which leaves the label hidden.
        starReasonLabel.enabled = false;
    }

    IEnumerator StarAnim(UISprite sprite, UILabel label, string text, float duration)
    {
        sprite.gameObject.SetActive(true);
        label.enabled = true;
        label.text = text;
        sprite.GetComponent<AudioSource>().Play();
        float timer = 0;
        while (timer < duration)
        {
            // Triangle curve: 0 at the start, 1 at half the duration, 0 at the end. With duration
            // 1.5 and timer 0.375, alpha = 1 - 0.375/0.75 = 0.5.
            float alpha = 1 - Mathf.Abs(timer - (duration / 2f)) / (duration / 2f);
            // Dividing by 0.8 and clamping keeps the label fully opaque while the curve is above
            // 0.8. A curve value of 0.5 gives a label alpha of 0.625.
            label.alpha = Mathf.Min(alpha / 0.8f, 1);
            // Unscaled time keeps the animation running even when the time scale is zero.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        label.enabled = false;

    }

    public void MainMenuBut()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, true);
    }

}
