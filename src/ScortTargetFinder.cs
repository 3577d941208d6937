/*
 * Searches for the nearest Enemy-tagged car, registering its callback before base Start schedules
 * searches, and hands each result to ScortAI as the car to protect.
 */
using UnityEngine;

public class ScortTargetFinder : BaseTargetFinder
{
    public ScortAI scortAI;
    protected override void Start()
    {
        OnTargetUpdate += OnTargetUpdateFunc;
        base.Start();
    }

    void OnDestroy()
    {
        OnTargetUpdate -= OnTargetUpdateFunc;
    }

    protected override string GetTargetTag()
    {
        return "Enemy";
    }

    protected override bool IsEnabled()
    {
        return scortAI.enabled;
    }

    private void OnTargetUpdateFunc()
    {
        scortAI.OnProtectedUpdate(FindedTarget);
    }
}
