/*
 * Picks the target for a copter's AI. In police career mode, it follows the Enemy-tagged target
 * that the base finder reports and falls back to the player when there is none. In every other
 * mode it targets only the player and never runs base.Start.
 */
using UnityEngine;

public class CopterTargetFinder : BaseTargetFinder
{
    Transform PlayerTransform;
    CopterAI AI;
    bool _IsEnabled = true;

    protected override void Start()
    {
        PlayerTransform = GameObject.FindWithTag("Player").transform;
        AI = GetComponent<CopterAI>();
        _IsEnabled = GameManager.Instance.careerGameMode == CareerGameMode.police;
        if (_IsEnabled)
        {
            OnTargetUpdate += OnTargetUpdateFunction;
            base.Start();
        }
        else
        {
            AI.Target = PlayerTransform; // for chasing
        }
    }

    protected override bool IsEnabled()
    {
        // The finder also reports disabled when the component or its GameObject is inactive.
        return _IsEnabled && isActiveAndEnabled;
    }


    protected override string GetTargetTag()
    {
        return "Enemy";
    }


    void OnTargetUpdateFunction()
    {
        if (FindedTarget != null)
        {
            AI.Target = FindedTarget;    
        }
        else
        {
            AI.Target = PlayerTransform;
        }
    }
}
