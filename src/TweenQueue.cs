/*
 * Plays a set of NGUI tweeners in numbered groups, starting with group 0 and delaying each later
 * group. The delay is either a fixed step per group or, in Dynamic mode, also waits for the
 * earlier groups' longest tweens. Playback starts on enable, on click or from the caller, and a
 * skip mode snaps every tween to its end value.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenQueue : MonoBehaviour {

    [System.Serializable]
    public class TweenQueueItem
    {
        public UITweener Tween;
        public PlayDirection playDirection;
        /// <summary>
        /// Groups play in rising order from 0; items that share a number start together.
        /// </summary>
        public int TweenGroup;
    }
    public TweenQueueItem[] Items;

    public enum PlayDirection { Forward, Reverse};
    public enum PlayOrder { FirstForwardThenReverse, FirstReverseThenForward};

    public enum IfGameObjectDisabled { DontPlay, EnableIt };
    public IfGameObjectDisabled ifGameObjectDisabled;
    public enum PlayTime { OnEnable, OnClick , Custom};
    public PlayTime playTime;
    /// <summary>
    /// Per-group step in seconds: group i waits Delay*i, and in Dynamic mode it also waits the
    /// accumulated durations of earlier groups.
    /// </summary>
    public float Delay;
    public enum DelayType { Static, Dynamic};
    public DelayType delayType = DelayType.Dynamic;
    public bool OnClickSkip;
    /// <summary>
    /// Plays the tween groups. if skip = true the function will skip tweening 
    /// and just jump to tween finish value.
    /// </summary>
    /// <param name="Skip"></param>
    public void PlayTweeners(bool Skip = false)
    {
        // With no items, nothing plays.
        if (Items.Length < 1)
            return;

        if (Skip)
        {
            foreach (TweenQueueItem item in Items)
            {
                // Valid finish callbacks are removed before snapping; zero duration and zero delay
                // then make the tween jump straight to its end value.
                item.Tween.onFinished.RemoveAll((EventDelegate dlg) => dlg.isValid == true);
                item.Tween.ResetToBeginning();
                item.Tween.duration = 0;
                item.Tween.delay = 0;
                PlayTween(item.Tween, item.playDirection);
            }
            return;
        }

        List<TweenQueueItem> ItemsCopy = new List<TweenQueueItem>(Items);
        int i = 0;
        float totalDelay = 0;
        // Each pass takes group i out of the copy. A group number with no items still advances i
        // but adds nothing to totalDelay.
        while (ItemsCopy.Count > 0)
        {
            List<TweenQueueItem> ItemsToPlay = ItemsCopy.FindAll((itm) => itm.TweenGroup == i);
            float biggestTweenDuration = 0;
            foreach (TweenQueueItem T in ItemsToPlay)
            {
                ItemsCopy.Remove(T);
                if (T.Tween == null)
                    continue;
                if (delayType == DelayType.Static)
                    T.Tween.delay = (Delay * i);
                else if (delayType == DelayType.Dynamic)
                {
                    // Dynamic example with Delay 0.1: group 0 tweens of 0.5s and 0.3s start at 0,
                    // and group 1 starts at 0.5+0.1=0.6. If group 1's longest tween is 0.4s, group
                    // 2 starts at 0.9+0.2=1.1.
                    T.Tween.delay = totalDelay;
                    if (i > 0)
                        T.Tween.delay += (Delay * i);
                    if (T.Tween.duration > biggestTweenDuration)
                        biggestTweenDuration = T.Tween.duration;
                }

                PlayTween(T.Tween, T.playDirection);
            }
            totalDelay += biggestTweenDuration;
            i++;
        }


    }

    private void PlayTween(UITweener twn, PlayDirection direction)
    {
        // In any mode other than EnableIt, the tweener's enabled flag is left as it is before it
        // is played.
        if (!twn.enabled && ifGameObjectDisabled == IfGameObjectDisabled.EnableIt)
            twn.enabled = true;
        

        if (direction == PlayDirection.Forward)
            twn.PlayForward();
        else
            twn.PlayReverse();
    }

    void OnEnable()
    {
        if (playTime == PlayTime.OnEnable)
        {
            PlayTweeners();
        }
    }

    /// <summary>
    /// NGUI click message. In OnClick mode the tweens play normally; in other modes, a click with
    /// OnClickSkip set snaps all tweens to their end values.
    /// </summary>
    void OnClick()
    {
        if (playTime == PlayTime.OnClick)
        {
            PlayTweeners();
        }
        else if (OnClickSkip)
            PlayTweeners(true);
    }
}
