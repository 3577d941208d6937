/*
 * Static helpers for NGUI widgets and tweeners: they shift widget depths down a hierarchy, and
 * play, sample or time every tweener on one object. The coroutines play tweeners in sequence,
 * animate a slider and count a number up over time; a MonoBehaviour must run them with
 * StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIUtilities
{

    /// <summary>
    /// Recursion continues only through children that have a UIWidget, so widgets below a child
    /// without one keep their depth. For example, an additive of 10 turns depths 1 and 2 into 11
    /// and 12.
    /// </summary>
    public static void AddDepthRecursively(UIWidget widget, int additive)
    {
        widget.depth += additive;
        Transform t = widget.transform;
        if (t.childCount > 0)
            foreach (Transform child in t)
            {
                UIWidget childWidget = child.GetComponent<UIWidget>();
                if (childWidget != null)
                    AddDepthRecursively(childWidget, additive);
            }

    }

    public static void PlayAllTweenersOfObject(GameObject go, bool PlayForward = true)
    {
        var tweeners = go.GetComponents<UITweener>();
        foreach (var tweener in tweeners)
        {
            tweener.Play(PlayForward);
        }
    }

    public static void SamplaAllTweenersOfObject(GameObject go, bool PlayForward = true, bool isFinished = false)
    {
        var tweeners = go.GetComponents<UITweener>();
        foreach (var tweener in tweeners)
        {
            tweener.Sample(PlayForward ? 1 : 0, isFinished);
            // tweenFactor is also set directly, so the tweener's stored factor matches the sampled
            // end.
            tweener.tweenFactor = PlayForward ? 1 : 0;
        }
    }

    /// <summary>
    /// Returns the longest delay + duration among the object's tweeners, or 0 if it has none; for
    /// example, (0.2 + 0.5) and (0 + 0.6) give 0.7.
    /// </summary>
    public static float GetTweenersMaxDurationOfObject(GameObject go)
    {
        float result = 0;
        var tweeners = go.GetComponents<UITweener>();
        foreach (var tweener in tweeners)
        {
            result = Mathf.Max(result, tweener.delay + tweener.duration);
        }
        return result;
    }

    public static IEnumerator PlayTweenerQueue(UITweener[] tweenerQueue, bool playForward = true, Action onFinish = null)
    {

        // Every tweener is first sampled to its starting end, so later ones in the queue hold that
        // state while earlier ones play.
        foreach (var t in tweenerQueue)
        {
            t.Sample(playForward ? 0 : 1, false);
        }
        foreach (var tweener in tweenerQueue)
        {
            tweener.Play(playForward);
            // Waits for each tweener's full delay plus duration before starting the next one, so
            // the queue plays strictly one after another.
            yield return new WaitForSeconds(tweener.delay + tweener.duration);
        }

        if (onFinish != null)
            onFinish();
    }

    public static IEnumerator LerpSlider(UISlider slider, float targetValue, float lerpTime, AudioSource lerpAudio = null)
    {
        if (lerpAudio != null)
            lerpAudio.Play();

        float w = 0;
        var pastValue = slider.value;
        var startTime = Time.time;
        while (w < 1)
        {
            slider.value = Mathf.Lerp(pastValue, targetValue, w);
            // w is updated after the assignment, so the last frame of the loop stops short of the
            // target; the assignment after the loop sets targetValue exactly.
            w = MathHelper.ToNewRange(Time.time, startTime, startTime + lerpTime, 0, 1);
            yield return null;
        }
        if (lerpAudio != null)
            lerpAudio.Stop();
        slider.value = targetValue;
    }



    public static IEnumerator CountingUp(int from, int to, float lerpTime, float delay, Action<int> onUpdateCount, AudioSource countingAudio = null, UITweener tween = null, Action onFinish = null)
    {
        // The delay counts down in unscaled time, while the counting below is timed with the
        // scaled Time.time.
        while (delay > 0)
        {
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }
        float w = 0;
        var startTime = Time.time;
        if (countingAudio != null)
            countingAudio.Play();
        if (tween != null)
            tween.PlayForwardGroup();
        while (w < 1)
        {
            // CeilToInt rounds each intermediate value up; for example, counting from 0 to 10 at w
            // 0.33 reports 4. onUpdateCount must be non-null and is called with exactly to after
            // the loop.
            onUpdateCount(Mathf.CeilToInt(Mathf.Lerp(from, to, w)));
            w = MathHelper.ToNewRange(Time.time, startTime, startTime + lerpTime, 0, 1);
            yield return null;
        }
        if (countingAudio != null)
            countingAudio.Stop();
        onUpdateCount(to);
        if (tween != null)
        {
            // After the count finishes, the tween is returned to its start and disabled.
            tween.Sample(0, false);
            tween.enabled = false;
        }
        if (onFinish != null)
            onFinish();
    }
}
