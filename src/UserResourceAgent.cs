/*
 * Times one scheduled interval in real time since startup and raises callbacks. ScheduleTiming
 * cancels any running countdown, records the start time and starts a coroutine that fires
 * OnTimePassed once the interval plus one second has elapsed. Focus changes and quitting are
 * forwarded to OnAppResumed, OnTimePassed and OnAppQuit. The actions start as empty delegates, so
 * they can be invoked without subscribers.
 */
using UnityEngine;

public class UserResourceAgent : MonoBehaviour
{

    private float lastTime = 0;

    /// <summary>
    /// In seconds
    /// </summary>
    private float delay = 0;

    public System.Action OnTimePassed = () => { };
    public System.Action OnAppQuit = () => { };
    public System.Action OnAppResumed = () => { };

    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            OnAppResumed();
            // OnTimePassed is also raised each time focus returns, whether or not the scheduled
            // time has elapsed.
            OnTimePassed();
        }
        else
        {
            OnAppQuit();
        }
    }

    public void OnApplicationQuit()
    {
        OnAppQuit();
    }

    public void ScheduleTiming(System.TimeSpan span)
    {

        // Stopping all coroutines cancels any earlier countdown, so only the latest schedule
        // fires.
        StopAllCoroutines();
        lastTime = Time.realtimeSinceStartup;
        // One extra second is added; for example, a 30-second span fires only once more than 31
        // seconds have passed.
        delay = System.Convert.ToSingle(span.TotalSeconds) + 1f;
        StartCoroutine(counting());
    }


    /// <summary>
    /// Returns time span from last schedule up to now.
    /// </summary>
    /// <returns>The elapsed time span.</returns>
    public System.TimeSpan GetRemainingTimeSpan()
    {
        // Measures time since the last schedule, not time left; before any schedule, lastTime is
        // 0, so this is the time since startup.
        return System.TimeSpan.FromSeconds(System.Convert.ToSingle(Time.realtimeSinceStartup - lastTime));
    }

    private void TimeReached()
    {
        OnTimePassed();
    }

    System.Collections.IEnumerator counting()
    {
        bool run = true;
        while (run)
        {
            if (Time.realtimeSinceStartup > lastTime + delay)
            {
                TimeReached();
                run = false;
            }

            yield return null;
        }

    }

}
