/*
 * Picks a target for an EnemyShot from objects with the configured tags. It checks every 0.1
 * seconds and pauses while the parent CarMove is disabled. The candidate list is cached and
 * rebuilt only when enemies or SOS units spawn, on level load, or when no list exists yet. In
 * TestLevel it subscribes to CareerFlowManager spawn events once per level and unsubscribes on
 * destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TargetFinder : MonoBehaviour
{
    public float Angle = 90;

    public EnemyShot TargetScript;

    /// <summary>
    /// May hold several comma-separated tags, which FindTargets splits.
    /// </summary>
    public string TargetTag = "Enemy";
    /// <summary>
    /// Each priority unit subtracts 100 from a candidate's effective distance.
    /// </summary>
    public Dictionary<string, int> Priority = new Dictionary<string, int>();

    GameObject[] PotentialTargets;

    /// <summary>
    /// In Unique mode the first object with TargetTag is assigned once and kept; no nearest-target
    /// scoring is done.
    /// </summary>
    public bool Unique;
    public bool UpdateOnSosSpawn;

    bool Registered;

    CarMove RefrenceMove;

    void Start()
    {
        InvokeRepeating("SetTarget", 0.01f, 0.1f);
        SetTarget_Running = true;

        RefrenceMove = GetComponentInParent<CarMove>();
    }

    void Update()
    {
        if (RefrenceMove != null && !RefrenceMove.enabled)
            return;

        if (!Registered && LoadedLevelName == "TestLevel")
        {
            CareerFlowManager careerflow = CareerFlowManager.GetFlowManager();
            if (careerflow != null)
            {
                Registered = true;

                // The handler is assigned directly when the event has no subscribers and added to
                // it otherwise.
                if (careerflow.OnEnemySpawn == null)
                {
                    careerflow.OnEnemySpawn = OnEnemySpawn;
                }
                else
                {
                    careerflow.OnEnemySpawn += OnEnemySpawn;
                }

                if (UpdateOnSosSpawn)
                {
                    careerflow.OnSosSpawn += OnEnemySpawn;
                }
            }
        }
    }

    void OnDestroy()
    {
        CareerFlowManager careerflow = CareerFlowManager.GetFlowManager();
        if (careerflow != null)
        {
            careerflow.OnEnemySpawn -= OnEnemySpawn;
            careerflow.OnSosSpawn -= OnEnemySpawn;
        }
    }

    private bool SetTarget_Running;
    public void OnDisable()
    {
        if (SetTarget_Running)
        {
            SetTarget_Running = false;
            CancelInvoke("SetTarget");
            // Disabling stops the polling and clears the turret's target so it returns to Idle.
            TargetScript.Target = null;
        }
    }

    public void OnEnable()
    {
        if (!SetTarget_Running)
        {
            InvokeRepeating("SetTarget", 0.01f, 0.1f);
            SetTarget_Running = true;
        }
    }
    string LoadedLevelName;
    void OnLevelWasLoaded(int level)
    {
        LoadedLevelName = LevelChange.loadedLevelName;
        Registered = false;
        if (LoadedLevelName == "TestLevel")
            OnEnemySpawn();
    }

    void OnEnemySpawn()
    {
        FindTargets(true);
    }

    Transform FindBestTarget()
    {
        Transform found = null;
        float minDist = Mathf.Infinity;

        for (int i = 0; i < PotentialTargets.Length; ++i)
        {
            if (PotentialTargets[i] == null)
                continue;

            Transform trans = PotentialTargets[i].transform;
            // Objects moved above y = 1000 are skipped, such as a destroyed player parked at y =
            // 50000.
            if (trans.position.y > 1000)
                continue;
            float dist = Vector3.Distance(trans.position, transform.position);

            if (Priority.ContainsKey(PotentialTargets[i].tag))
            {
                // For example, an SOS with priority 1 at distance 120 scores 20 and beats an enemy
                // at 30.
                dist -= Priority[PotentialTargets[i].tag] * 100;
            }

            Vector3 dirVec = trans.position - transform.position;
            Vector2 targetVec = new Vector2(dirVec.x, dirVec.z);
            targetVec.Normalize();

            // The angle is measured against the turret's base heading, not its current rotation,
            // so targets behind the mount are never chosen.
            if (dist < minDist && Vector2.Angle(TargetScript.BaseForwardVector, targetVec) < Angle)
            {
                found = trans;
                minDist = dist;
            }
        }

        return found;
    }

    void FindTargets(bool ForceUpdate)
    {
        if (Unique)
        {
            if (TargetScript.Target == null)
            {
                GameObject target = GameObject.FindWithTag(TargetTag);
                if (target != null)
                    TargetScript.Target = target.transform;
            }
        }
        else if (ForceUpdate || PotentialTargets == null)
        {
            // Empty entries are dropped, so "Enemy,,SOS" searches only two tags.
            var tags = TargetTag.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            List<GameObject> all = new List<GameObject>();

            for (int i = 0; i < tags.Length; ++i)
            {
                all.AddRange(GameObject.FindGameObjectsWithTag(tags[i]));
            }

            PotentialTargets = all.ToArray();
        }
    }

    void SetTarget()
    {
        if (RefrenceMove != null && !RefrenceMove.enabled)
            return;

        if (TargetScript == null)
            return;

        FindTargets(false);

        if (Unique)
            return;

        var found = FindBestTarget();

        // Set new target
        TargetScript.Target = found;
    }
}
