using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Crash rule for the player car where a crash costs a life instead of the run: the car crashes,
/// is set straight again after a moment and blinks, unhittable, for a while. LifeCount starts
/// unlimited; with a counted life (the classic extra life) the last crash hands the car back to
/// UserCarLogicClassicMode.
/// </summary>
public class UserCarBlinkAndResetOnCrash : MonoBehaviour
{
    const float ResetDelay = 1f;
    const float BlinkTime = 2.5f;

    public int LifeCount = int.MaxValue;

    public Action OnCrachedEvent = delegate { };

    CarMove carMove;
    float unhittableUntil = float.NegativeInfinity;
    bool resetting;

    void Awake()
    {
        carMove = GetComponent<CarMove>();
    }

    void Start()
    {
        // A counted life is shown as the extra-life heart on the HUD.
        if (LifeCount != int.MaxValue && InGameUIController.Instance != null)
            InGameUIController.Instance.ShowExtraLife();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (resetting || Time.time < unhittableUntil || !collision.collider.CompareTag("Traffic"))
            return;
        OnCrachedEvent();
        LifeCount--;
        StartCoroutine(CrashAndReset());
    }

    IEnumerator CrashAndReset()
    {
        resetting = true;
        carMove.Crash();
        yield return new WaitForSeconds(ResetDelay);
        carMove.UnCrash();
        BlinkForSeconds(BlinkTime);
        resetting = false;

        if (LifeCount <= 0)
        {
            if (InGameUIController.Instance != null)
                InGameUIController.Instance.HideExtraLife();
            gameObject.AddComponent<UserCarLogicClassicMode>();
            Destroy(this);
        }
    }

    public void BlinkForSeconds(float seconds)
    {
        unhittableUntil = Time.time + seconds;
        BlinkVisual blink = GetComponent<BlinkVisual>();
        if (blink == null)
            blink = gameObject.AddComponent<BlinkVisual>();
        blink.Blink(seconds);
    }
}
