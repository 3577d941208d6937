/*
 * Forwards trigger enter and exit to OnEnter and OnExit, passing whether the other collider is the
 * Player. Masked layers, the parent's own collider and other triggers are ignored.
 */
using UnityEngine;

using System;


public class TriggerListener : MonoBehaviour
{
    public LayerMask ignores;
    Collider parentCollider;

    public Action<bool> OnEnter = delegate { };
    public Action<bool> OnExit = delegate { };

    public void Start()
    {
        // Moved to the Ignore Raycast layer so that raycasts pass through this trigger.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        parentCollider = transform.parent.GetComponent<Collider>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (((1 << other.gameObject.layer) & ignores) != 0 || parentCollider == other || other.isTrigger) return;
        OnEnter(other.CompareTag("Player"));
    }

    public void OnTriggerExit(Collider other)
    {
        if (((1 << other.gameObject.layer) & ignores) != 0 || parentCollider == other || other.isTrigger) return;
        OnExit(other.CompareTag("Player"));
    }


}
