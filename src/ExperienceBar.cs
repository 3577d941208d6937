/*
 * Shows the level, the xp text and the fill of an XP bar, either set directly or animated from one
 * level and progress to another. ShowAnimation restarts the Animate coroutine, which climbs level
 * by level and raises OnBarAnimationReachedEnd each time a level fills. An optional AudioSource
 * plays during the climb, and AnimateFinished is invoked at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExperienceBar : MonoBehaviour
{
    public UISprite XpBar;
    public UILabel progressLabel;
    public UILabel LevelLabel;

    public bool InitWithUserData;

    private const float FillSpeed = 200f;

    /// <summary>
    /// Starts with an empty handler so Invoke works with no subscribers.
    /// </summary>
    public System.Action<int> OnBarAnimationReachedEnd = new System.Action<int>((int a) => { });
    private AudioSource audioclip;
    public UnityEngine.UI.Button.ButtonClickedEvent AnimateFinished;

    public void OnEnable()
    {
        if (InitWithUserData)
        {
            SetDataWithoutAnimation(ExperienceManager.Instance.GetLevel(), ExperienceManager.Instance.GetXp());
        }
    }

    public void SetDataWithoutAnimation(int level, int progress)
    {
        int totalXpForLevel = ExperienceManager.Instance.GetLevelMaxXp(level);
        LevelLabel.text = level.ToString();
        progressLabel.text = string.Format("{0}/{1}", progress, totalXpForLevel);
        // The float cast avoids integer division; for example, 150 of 600 xp gives a fill of 0.25.
        XpBar.fillAmount = progress / (float) totalXpForLevel;
    }

    public void ShowAnimation(int fromLevel, float fromProgress, int toLevel, float toProgress, float delay = 0)
    {
        audioclip = GetComponent<AudioSource>();
        // Stops any running animation so two coroutines never write the bar at once.
        StopAllCoroutines();
        StartCoroutine(Animate(fromLevel, fromProgress, toLevel, toProgress, delay));
    }

    IEnumerator Animate(int fromLevel, float fromProgress, int toLevel, float toProgress, float delay)
    {
        // Waits for the delay and then two more frames before drawing.
        yield return new WaitForSeconds(delay);
        yield return null;
        //In case when and animation starts the same frame that the level up panel appears. So we wait for some frames
        yield return null;
        int currentLevel = fromLevel;
        float currentProgress = fromProgress;
        float currentMaxXpInLevel = ExperienceManager.Instance.GetLevelMaxXp(fromLevel);
        if (audioclip != null)
        {
            audioclip.Play();
        }
        // The exact comparison still ends the loop, because Mathf.MoveTowards returns the target
        // itself once within a step of it.
        while (!(currentLevel == toLevel && currentProgress == toProgress))
        {
            LevelLabel.text = currentLevel.ToString();
            progressLabel.text = string.Format("{0}/{1}", currentProgress.ToString("#,0"), currentMaxXpInLevel);
            XpBar.fillAmount = currentProgress / currentMaxXpInLevel;
            if (toLevel > currentLevel)
            {
                // Speed scales with the levels left to climb: three levels to go fills at 600 xp
                // per second, and the last level at 200.
                currentProgress = Mathf.MoveTowards(currentProgress, currentMaxXpInLevel, FillSpeed * Time.deltaTime * (toLevel - currentLevel));
                if (currentProgress == currentMaxXpInLevel)
                {
                    currentLevel++;
                    currentProgress = 0;
                    currentMaxXpInLevel = ExperienceManager.Instance.GetLevelMaxXp(currentLevel);
                    // Raised with the level just reached, after the counters move to it.
                    OnBarAnimationReachedEnd.Invoke(currentLevel);
                }
            }
            else
                if (toLevel < currentLevel)
            {
                // The downward case drains the bar to zero, steps back a level and starts that
                // level full.
                currentProgress = Mathf.MoveTowards(currentProgress, 0, FillSpeed * Time.deltaTime * (currentLevel - toLevel)); // This should not happen, Just in case
                if (currentProgress == 0)
                {
                    currentLevel--;
                    currentMaxXpInLevel = ExperienceManager.Instance.GetLevelMaxXp(currentLevel);
                    currentProgress = currentMaxXpInLevel;
                }
            }
            else
            {
                currentProgress = Mathf.MoveTowards(currentProgress, toProgress, FillSpeed * Time.deltaTime);
            }
            yield return null;
        }
        if (audioclip != null)
        {
            audioclip.Stop();
        }

        // The loop draws before it moves, so the final exact values are written here.
        LevelLabel.text = currentLevel.ToString();
        progressLabel.text = string.Format("{0}/{1}", toProgress, currentMaxXpInLevel);
        XpBar.fillAmount = toProgress / currentMaxXpInLevel;

        if (AnimateFinished != null)
        {
            AnimateFinished.Invoke();
        }

    }
}
