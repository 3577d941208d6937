/*
 * Shows the splash screen and fades its content in. It moves to the main menu once waitTime has
 * passed and nothing holds the static LockLevel above zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class SplashController : MonoBehaviour
{
    static int m_LockLevel;
    public static int LockLevel
    {
        get {
            return m_LockLevel;
        }
        set{
            if(value > m_LockLevel){
                Debug.LogFormat("Increased Splash Controller: {0}  {1}", value, Environment.StackTrace);
            }
            else if (value< m_LockLevel){
                Debug.LogFormat("Decreased Splash Controller: {0}  {1}", value, Environment.StackTrace);
            }
            // Each change is logged with a stack trace, and negative values are clamped, so
            // setting -1 stores 0.
            m_LockLevel = Mathf.Clamp (value, 0, int.MaxValue);
        }
    }

    AnimatedAlpha alpha;

    public float waitTime = 3f;

    IEnumerator Start()
    {

        this.StartCoroutine (GotoNextScene ());
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        alpha = GetComponentInChildren<AnimatedAlpha> (true);


        float w = 0;
        alpha.alpha = 0;
        while (w < 1f)
        {

            alpha.alpha = Mathf.Lerp (alpha.alpha, 1f, w);

            // w grows by half the frame time, so the fade takes about two seconds. Lerping from
            // the current alpha by w eases the value toward 1.
            w += Time.deltaTime * 0.5f;
            yield return null;
        }
        alpha.alpha = 1;
	}

    IEnumerator GotoNextScene()
    {
        yield return new WaitForSeconds (waitTime);
        while (true) {
            // Zero must be seen twice, one second apart, so a lock taken right after a release
            // still delays the load.
            if (m_LockLevel == 0)
            {
                yield return new WaitForSeconds (1f);
                if (m_LockLevel == 0) {
                    break;
                }
            }
            yield return null;
        }
        LevelChange.LoadLevelAsync("MainMenu", false, false);
    }
    

    [ContextMenu("relese")]
    void goNext()
    {
        LockLevel = 0;
    }
}
