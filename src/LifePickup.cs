/*
 * An extra-life pickup that exists only in Classic Endless games. When the player's car touches it
 * and has no crash-reset component yet, the car's classic logic is swapped for that component with
 * one life, and the heart flies toward the on-screen extra-life icon before the pickup removes
 * itself.
 */
using UnityEngine;
using System.Collections;


public class LifePickup : MonoBehaviour {

    public Transform HeartObject;

    AudioSource source;
    Camera MainCam;
    float EffectZ = 16, EffectHeight = 1, LerpIntensity = 5;
    void Start() {
        // In every other mode the pickup removes itself at once.
        if (GameManager.Instance.gameMode != GameMode.Classic || GameManager.Instance.classicGameMode != ClassicGameMode.Endless)
        {
            Destroy(gameObject);
            return;
        }
        MainCam = Camera.main;
    }

    void OnDestroy()
    {
        if (HeartObject != null) Destroy(HeartObject.gameObject);
    }

    public void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            UserCarBlinkAndResetOnCrash temp = other.GetComponent<UserCarBlinkAndResetOnCrash>();
            // A car that already has the crash-reset component gets nothing, and the pickup stays.
            if (temp == null)
            {
                Destroy(other.GetComponent<UserCarLogicClassicMode>());
                temp = other.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
                temp.LifeCount = 1;
                Effect();
            }
        }
    }

    void Effect()
    {
        if (source != null)
            source.Play();

        Vector3 HeartPos = InGameUIController.Instance.WorldPosOfExtraLife();
        Vector3 ScreenPosOfHeart = UICamera.currentCamera.WorldToScreenPoint(HeartPos);

        //let's move the world position of heart always in view 
        Vector3 EffectPos = MainCam.ScreenToWorldPoint(ScreenPosOfHeart);
        EffectPos.z += EffectZ;

        StartCoroutine(AnimateHeartPos(HeartObject.position, EffectPos, LerpIntensity));
    }



    IEnumerator AnimateHeartPos(Vector3 A, Vector3 B, float lerpIntensity)
    {
        // Each frame moves the heart a deltaTime-scaled fraction of the way toward B, until it is
        // within 0.1 units.
        while (Vector3.Distance(HeartObject.position, B) > 0.1f)
        {
            HeartObject.position = Vector3.Lerp(HeartObject.position, B, lerpIntensity * Time.deltaTime);
            yield return null;
        }
        // The heart is put back before the pickup is destroyed; OnDestroy then destroys the heart
        // as well.
        HeartObject.position = A;
        Destroy(gameObject);
    }

}
