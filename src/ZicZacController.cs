/*
 * Detects weaving through traffic and reports it to ScoreManager with a running combo count. One
 * path fires when the car's trigger holds exactly two traffic cars at once; the other fires when
 * two overtakes from OverTakeController come within 1.5 seconds at x positions more than 0.1
 * apart. A hit within ComboMaxTime of the last one raises the combo, otherwise it restarts at 1.
 * In the first path, both scored cars are blacklisted for 15 seconds so the same pair cannot score
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZicZacController : MonoBehaviour {
    public int CurrentComboCount {
        get { return tempCombo; }
    }
    public float ComboMaxTime=10;
    /// <summary>
    /// With infinity, Time.time - LastTime is negative infinity, so the first hit takes the
    /// increment branch from 0 to 1, and the remaining time reads as 1.
    /// </summary>
    private float LastTime=float.PositiveInfinity;
    private safeInt tempCombo;
    private List<GameObject> trafficsCars=new List<GameObject>();
    private List<GameObject> BlackList = new List<GameObject>();

    private CarMove myCar;

    float LastOverTakeTime,LastOverTakePos;
    const float MaxNewZizZacDeltaTime=1.5f;

    private void Awake()
    {
        myCar = transform.root.GetComponent<CarMove>();
        RegisterForCollision();
        // Needs an OverTakeController under the car; without one this line throws.
        myCar.GetComponentInChildren<OverTakeController>().OnOverTake += OnOverTake;
    }
    public void Reset()
    {
       
        tempCombo = 0;
        
        LastTime = float.PositiveInfinity;
        BlackList.Clear();
    }
    /// <summary>
    /// Example: with ComboMaxTime 10 and 4 seconds since the last hit, this returns 0.6.
    /// </summary>
    public float GetRemainingTimeNormalized()
    {
        return (1 - Mathf.Clamp01((Time.time - LastTime) / ComboMaxTime));
    }
    List<Collider> DependingColliders=new List<Collider>();
    private void RegisterForCollision()
    {
        CollisionListener cl =transform.root.GetComponent<CollisionListener>();
        if(cl==null)
        {
            // Adds a listener if the root has none, so registration always succeeds.
            cl = transform.root.gameObject.AddComponent<CollisionListener>();
        }
        cl.Register(OnCollision);
    }
    void OnTriggerEnter(Collider other)
    {
        // Each traffic object is counted once while inside the trigger.
        if (!myCar.Crashed && other.CompareTag("Traffic") && !trafficsCars.Contains(other.gameObject))
        {
            
           trafficsCars.Add(other.gameObject);
            CheackZicZac();
            if(!DependingColliders.Contains(other))
            {
                DependingColliders.Add(other);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Traffic"))
        {
            
            trafficsCars.Remove(other.gameObject);
            DependingColliders.Remove(other);
        }
    }
    private void OnCollision(Collision collision)
    {
        // A collision drops only the collider's DependingColliders entry; trafficsCars is left
        // unchanged.
        if(DependingColliders.Contains(collision.collider))
        {
            DependingColliders.Remove(collision.collider);
        }
    }
    private void CheackZicZac()
    {
        if(myCar.Crashed)
        {
            return;
        }
        for (int i = 0; i < trafficsCars.Count; i++)
        {
            // Destroyed cars compare equal to null; setting i to -1 restarts the scan after each
            // removal.
            if (trafficsCars[i] == null)
            {
                trafficsCars.RemoveAt(i);
                i = -1;
            }
        }
        // Exactly two cars count; three or more score nothing.
        if (trafficsCars.Count == 2)
        {
            if (!BlackList.Contains(trafficsCars[0]) && !BlackList.Contains(trafficsCars[1]))
            {
                StartCoroutine(AddToBlackList(trafficsCars[0]));
                StartCoroutine(AddToBlackList(trafficsCars[1]));
                ScoreManager.Instance.IncZicZac();
                if (Time.time - LastTime < ComboMaxTime)
                {
                    tempCombo += 1;
                    ScoreManager.Instance.SetComboZicZac(tempCombo);
                }
                else
                {
                    
                    tempCombo = 1;
                    ScoreManager.Instance.SetComboZicZac(tempCombo);
                }
                LastTime = Time.time;
            }
        }
        else if(Time.time-LastTime>ComboMaxTime)
        {
            // Without a pair, an expired window zeroes the combo but leaves LastTime unchanged.
            tempCombo = 0;
        }
    }

    private void OnOverTake(Collider other)
    {
        
        if (Time.time - LastOverTakeTime < MaxNewZizZacDeltaTime)
        {
            // The new overtake must be more than 0.1 away in x from the previous one.
            if (Mathf.Abs(other.transform.position.x - LastOverTakePos) > 0.1f)
            {
                if(myCar.Crashed)
                {
                    return;
                }
                ScoreManager.Instance.IncZicZac();
                if (Time.time - LastTime < ComboMaxTime)
                {
                    tempCombo += 1;
                    ScoreManager.Instance.SetComboZicZac(tempCombo);
                }
                else
                {

                    tempCombo = 1;
                    ScoreManager.Instance.SetComboZicZac(tempCombo);
                }
                LastTime = Time.time;
               
            }
        }
        // Recorded on every overtake, even when no weave was scored.
        LastOverTakeTime = Time.time;
        LastOverTakePos = other.transform.position.x;
    }
    private IEnumerator AddToBlackList(GameObject obj)
    {
        BlackList.Add(obj);
        // WaitForSeconds runs on scaled time, so a paused game holds the blacklist entry longer.
        yield return new WaitForSeconds(15);
        BlackList.Remove(obj);
    }
    void FixedUpdate()
    {
        CheackZicZac();
    }
}
