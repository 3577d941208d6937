/*
 * Shows or hides a "video ready" badge and its count through alpha tweens. The choice depends on
 * WatchVideoAdsAward entries under AwardsPanel. At start it only hides the badge when no award is
 * available; showing it is left to callers of SwitchVideoReady.
 */
using System.Linq;
using UnityEngine;

public class AwardButton : MonoBehaviour, IEzSaver
{
    public GameObject AwardsPanel;
    public TweenAlpha VideoReady;
    public TweenAlpha VideoReadyCount;

    System.TimeSpan passedTime;

    void Start()
    {
        CheckForVideoAvailable();
    }

    public void TurnOffVideoReady()
    {
        SwitchVideoReady(false);
    }

    public void SwitchVideoReady(bool stat, int count = 0)
    {
        if (stat)
        {
            // tweenFactor guards skip tweens already fully shown, or fully hidden in the reverse
            // branch.
            if (VideoReady != null && VideoReady.tweenFactor < 1.0f)
            {
                VideoReady.PlayForward();
            }
            if (VideoReadyCount != null && VideoReadyCount.tweenFactor < 1.0f)
            {
                VideoReadyCount.PlayForward();
                // The count only changes when the count tween was not already finished, so a fully
                // shown badge keeps its old number.
                UILabel l = VideoReadyCount.GetComponentInChildren<UILabel>();
                if(l != null)
                {
                    l.text = count.ToString();
                }
            }
        }
        else
        {
            if (VideoReady != null && VideoReady.tweenFactor > 0.0f)
            {
                VideoReady.PlayReverse();
            }
            if (VideoReadyCount != null && VideoReadyCount.tweenFactor > 0.0f)
            {
                VideoReadyCount.PlayReverse();
            }
        }


    }

    public void CheckForVideoAvailable()
    {

        // Passing true includes inactive award objects in the search.
        WatchVideoAdsAward[] allAwards = AwardsPanel.GetComponentsInChildren<WatchVideoAdsAward>(true);
        if (allAwards.Any(x => x.IsAvailable()))
        {

        }
        else
        {
            SwitchVideoReady(false);
        }
    }

}
