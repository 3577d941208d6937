/*
 * Adds up elapsed frame time and, once it reaches delay, invokes the inspector-assigned callbacks
 * and then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class InovkeJobAfterDelay : MonoBehaviour {
    public float delay = 1;
    public Button.ButtonClickedEvent callbacks;
    public bool ignoreTimeScale = false;
    private float t = 0;
    // Update is called once per frame
    void Update () {
        // Uses the RealTime delta when ignoreTimeScale is set, and the scaled Time.deltaTime
        // otherwise.
        t += ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (t < delay)
            return;

        if (callbacks != null)
            callbacks.Invoke();

        // Disabling stops Update, so the callbacks fire once; t is not reset, so re-enabling fires
        // them again on the next frame.
        enabled = false;
    }
}
