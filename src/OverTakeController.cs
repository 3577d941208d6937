/*
 * Counts close overtakes and combos from a trigger volume on the player car. A traffic collider
 * that enters becomes pending. If it leaves without hitting the car, while the car is above 100
 * km/h and not on the PlayerGhost layer, the overtake is scored, that car is ignored for 15
 * seconds and the combo grows. FixedUpdate drops the combo once maxComboTime passes without
 * another overtake, and a collision relayed by CollisionListener cancels a pending overtake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OverTakeController : MonoBehaviour
{
    public EzSound OvertakeEzSound;

    public Action<Collider> OnOverTake = (Collider a) => { };

    public bool LastOverTakeFromLeft
    {
        get; private set;
    }

    public float maxComboTime = 3f;
    private float lastExitTime = Mathf.Infinity;

    private safeInt tempCombo = 0;


    /// <summary>
    /// Cars already counted stay here for 15 seconds, so the same car can't be scored again if it
    /// re-enters and exits the trigger.
    /// </summary>
    List<GameObject> BlackList = new List<GameObject>();
    List<Collider> DependingColliders = new List<Collider>(); 
    IEnumerator AddToBlackList(GameObject obj)
    {
        BlackList.Add(obj);
        yield return new WaitForSeconds(15f);
        BlackList.Remove(obj);
    }


    CarMove myCar;
    void Awake()
    {
        myCar = transform.root.GetComponent<CarMove>();
        RegisterForCollision();
        EzSoundMonoBehaviourExtender.InitializeEzSound(this);
        AudioSource source = GetComponent<AudioSource>();
        if (source)
        {
            gameObject.AddComponent<AudioVolumeControllerManualSource>().Init(source);
        }
    }

    public int CurrentComboCount { get { return tempCombo; } }

    public void Reset()
    {
        tempCombo = 0;
        lastExitTime = Mathf.Infinity;
        BlackList.Clear();
    }

    /// <summary>
    /// This is the fraction of the combo window left. For example, 1.5 s after an overtake with
    /// maxComboTime 3 gives 0.5; before any overtake lastExitTime is infinity and the result is 1.
    /// </summary>
    public float GetRemainingTimeNormalized()
    {
        return 1 - Mathf.Clamp01((Time.time - lastExitTime) / maxComboTime);
    }

    void RegisterForCollision()
    {
        CollisionListener listener = transform.root.GetComponent<CollisionListener>();
        if (listener == null)
            listener = transform.root.gameObject.AddComponent<CollisionListener>();
        listener.Register(OnCollision);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!myCar.Crashed && other.tag == "Traffic" && !BlackList.Contains(other.gameObject) && !DependingColliders.Contains(other))
        {
            DependingColliders.Add(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!myCar.Crashed && other.tag == "Traffic" && !BlackList.Contains(other.gameObject) && DependingColliders.Contains(other))
        {
                StartCoroutine(AddToBlackList(other.gameObject));
                DependingColliders.Remove(other);

                if (myCar.gameObject.layer != LayerMask.NameToLayer("PlayerGhost") && myCar.FakeSpeedInKm > 100)
                {
                    LastOverTakeFromLeft = (other.transform.position.x < myCar.transform.position.x);
                    ScoreManager.Instance.IncCloseOvertake();
                    lastExitTime = Time.time;
                    CheckTackeover();
                    OnOverTake(other);
                    if (RandomHelper.Probability(0.2f))
                    {
                        TrafficSoundController control = other.GetComponent<TrafficSoundController>();
                        if (control != null)
                        {
                            control.PlayOvertakeSound();
                        }

                    }
                }
        }
    }

    void CheckTackeover()
    {
        // With lastExitTime at infinity the difference is negative infinity, so neither branch
        // changes anything until the first overtake.
        if (Time.time - lastExitTime < maxComboTime)
        {
            // Only the call made right after an overtake, when lastExitTime was just set to the
            // current time, adds to the combo; e.g. overtakes at 10 s and 12 s give combo 2, which
            // resets to 0 from 15 s.
            if (lastExitTime == Time.time)
            {
                tempCombo++;
                OvertakeEzSound.PlayARandomClip();
                ScoreManager.Instance.ComboInGame(tempCombo);
                ScoreManager.Instance.SetComboOverTake(tempCombo);
            }
        }
        else
        {
            tempCombo = 0;
        }
    }

    /// <summary>
    /// Hitting a pending traffic car removes it, so its trigger exit is not scored as an overtake.
    /// </summary>
    void OnCollision(Collision collision)
    {
        if (DependingColliders.Contains(collision.collider))
            DependingColliders.Remove(collision.collider);
    }

    void FixedUpdate()
    {
        CheckTackeover();
    }
}
