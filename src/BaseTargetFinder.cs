/*
 * Base for components that keep choosing the nearest enabled CarMove carrying a subclass-chosen
 * tag and then notify the subclass. Start caches the tag and builds the candidate list. It also
 * rebuilds that list on every enemy spawn and schedules FindBestTarget every 0.1 seconds. Each
 * pass stores the closest live candidate in FindedTarget and raises OnTargetUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseTargetFinder : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate, so a subclass can attach handlers with += before calling base
    /// Start.
    /// </summary>
    protected Action OnTargetUpdate = () => { };

    private List<Transform> potentialTargets = new List<Transform>();
    private Transform myTransform;
    private Transform findedTarget;
    private string targetTag;
    protected abstract bool IsEnabled();
    protected abstract string GetTargetTag();
    protected Transform FindedTarget { get { return findedTarget; } }

    protected virtual void Start()
    {
        myTransform = transform;
        targetTag = GetTargetTag();

        UpdatePotentialTargets();
        var flowManager = CareerFlowManager.GetFlowManager();
        if (flowManager != null)
        {
            flowManager.OnEnemySpawn += OnEnemySpawn;
        }
        // InvokeRepeating takes a method name string, so the delegate is turned into its name. The
        // first search runs after 0.01 seconds.
        InvokeRepeating(ReflectionHelper.GetFunctionName(new Action(FindBestTarget)), 0.01f, 0.1f);
    }

    void OnDestroy()
    {
        var flowManager = CareerFlowManager.GetFlowManager();
        if (flowManager != null)
        {
            flowManager.OnEnemySpawn -= OnEnemySpawn;
        }
    }

    private void OnEnemySpawn()
    {
        UpdatePotentialTargets();
    }

    private void UpdatePotentialTargets()
    {
        potentialTargets.Clear();
        var cars = FindObjectsOfType<CarMove>();
        for (int i = 0; i < cars.Length; i++)
        {
            if (!cars[i].enabled || !cars[i].CompareTag(targetTag))
            {
                continue;
            }
            potentialTargets.Add(cars[i].transform);
        }
    }

    private void FindBestTarget()
    {
        if (!IsEnabled())
        {
            return;
        }
        Transform target = null;
        float maxdalta = Mathf.Infinity;

        for (int i = 0; i < potentialTargets.Count; i++)
        {
            // Cars destroyed since the last rebuild compare equal to null in Unity and are
            // skipped.
            if (potentialTargets[i] == null)
            {
                continue;
            }
            float deltaDist = Vector3.Distance(myTransform.position, potentialTargets[i].position);
            if (deltaDist < maxdalta)
            {
                target = potentialTargets[i];
                maxdalta = deltaDist;
            }

        }
        // Assigned even when no candidate is found, so listeners can receive a null target.
        findedTarget = target;
        OnTargetUpdate?.Invoke();
    }
}
