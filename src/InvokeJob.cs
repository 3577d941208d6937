using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the callbacks set in the inspector when invoke is called, e.g. a sound or particle effect.
/// </summary>
public class InvokeJob : MonoBehaviour
{
    public Button.ButtonClickedEvent callbacks;

    public void invoke()
    {
        if (callbacks != null)
            callbacks.Invoke();
    }
}
