/*
 * Copies the linked EnemyShot's state into two Animator bools every frame, so animation
 * transitions track the shooter without events.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    public Animator animator;
    public EnemyShot Refrence;
    void Start()
    {
        if (animator == null)
            animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Idle clears both flags and Reload sets only IsReloading. Any other state counts as
        // shooting.
        if (Refrence.state == ShootingState.Idle)
        {
            animator.SetBool("IsShooting", false);
            animator.SetBool("IsReloading", false);
        }
        else if (Refrence.state == ShootingState.Reload)
        {
            animator.SetBool("IsShooting", false);
            animator.SetBool("IsReloading", true);
        }
        else
        {
            animator.SetBool("IsShooting", true);
            animator.SetBool("IsReloading", false);
        }
    }
}
