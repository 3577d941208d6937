/*
 * Keeps a health value capped at 100 and lowers it on collisions or through ModifyHealth,
 * refreshing a UI progress bar after each change. Once health drops below zero, it fires the
 * registered game-over callbacks a frame later and resets the score parameters. OnLevelWasLoaded
 * restores full health and clears the bar and the callbacks, so each scene must register again.
 */
using UnityEngine;
using System.Collections;
using System;

public class Health : MonoBehaviour, IHealth
{
	/// <summary>
	/// Set when the lose coroutine starts, so further damage below zero does not start it again.
	/// </summary>
	bool IsRunned = false;
	const float CollisionDelay = 0.7f;
    UIProgressBar ProgressBar;
	UITweener tweener;
	Action OnGameOver;

    public float health = 100;
	[System.NonSerialized, HideInInspector]
	public float Shield = 1f;
	float LastHitTime = Mathf.NegativeInfinity;

    public float HealthDecreaseIntensity = 6;
	public float MaxVelDif = 20;

	void CheckLostPossiblity()
	{
		if (health < 0 && !IsRunned)
		{
			StartCoroutine(Lose());
			IsRunned = true;
		}
	}

	public void RegisterOnGameOver(System.Action ev)
	{
		if (OnGameOver == null){
			OnGameOver = new Action(ev);
		}
		else
		{
			OnGameOver += ev;
		}
	}

    public float GetHealth()
    {
        return health;
    }

    public GameObject Owner
    {
        get { return gameObject; }
    }

    IEnumerator Lose()
    {
		// Waiting one frame lets the damage step that caused the loss finish before the game-over
		// callbacks run.
		yield return null;

		if(OnGameOver != null)
		{
			OnGameOver();
			// Clearing the callbacks makes them fire only once until new ones are registered.
			OnGameOver = null;
		}

		ScoreManager.Instance.SaveAndResetClassicParams();
    }

	void OnLevelWasLoaded(int level)
	{
		ProgressBar = null;
		OnGameOver = null;
		health = 100;
		IsRunned = false;
	}

    void UpdateUI()
    {
		// The bar is looked up lazily from InGameUIController and cached; without a controller the
		// bar stays unset and the update is skipped.
		if(ProgressBar == null)
		{
			if(InGameUIController.Instance!=null)
			{
				ProgressBar = InGameUIController.Instance.PlayerHealthProgress;
				tweener = ProgressBar.GetComponent<UITweener>();
			}
			else
				ProgressBar = null;
		}
			

		if(ProgressBar!=null)
		{
			// Health 75, for example, shows as 0.75.
			ProgressBar.value = health / 100;

			if (tweener != null)
            {
                // Resetting the factor to 0 replays the tween from its start on every change.
                tweener.tweenFactor = 0;
                tweener.PlayForward();
            }
		}
    }

    public void ModifyHealth(float value)
    {
        // Damage is divided by Shield, so a value of 6 with Shield 2 removes 3. When
        // HealthDecreaseIntensity is zero or less, every value is multiplied by 0 and ignored,
        // healing included.
        health -= value * (HealthDecreaseIntensity > 0 ? 1 : 0) / Shield;
        if (health > 100)
            health = 100;

        UpdateUI();
        CheckLostPossiblity();
    }

    //Important: This class is used for players only, So the collisions always take place between an enemy car and a player car
    void OnCollisionEnter(UnityEngine.Collision other)
    {
		// Hits within 0.7 seconds of the last counted one are ignored.
		if (Time.time - LastHitTime < CollisionDelay)
            return;

        if (!other.collider.isTrigger)
        {
			LastHitTime = Time.time;

            //We want to decrease our health from 0 to HealthDecreaseIntensity , we can use:
            float ourVelocity = GetComponent<Rigidbody>().velocity.magnitude;
			float decreaseIntWeight = other.relativeVelocity.magnitude / MaxVelDif ;

            if (other.collider.GetComponent<Rigidbody>() != null)
            {
                // The weight is the other body's share of the combined speed: the other at 15 and
                // ours at 5 gives 0.75. Without a rigidbody, relative speed over MaxVelDif is
                // used, so 10 over 20 gives 0.5.
                decreaseIntWeight = other.collider.GetComponent<Rigidbody>().velocity.magnitude / Mathf.Max(other.collider.GetComponent<Rigidbody>().velocity.magnitude + ourVelocity, Mathf.Epsilon);
            }

            // The clamp makes each hit cost 20 to 100 percent of HealthDecreaseIntensity, e.g.
            // 0.75 × 6 = 4.5.
            float temp = Mathf.Clamp(decreaseIntWeight, 0.2f, 1);
            ModifyHealth(temp * HealthDecreaseIntensity);
        }
    }
}
