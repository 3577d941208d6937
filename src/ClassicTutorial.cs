/*
 * Teaches the classic controls with gas, brake, nitro and double-nitro steps, and ends the
 * tutorial without saving when the player's car hits a collider tagged Traffic.
 */
using UnityEngine;

public class ClassicTutorial : InGameTutorial
{

	private CollisionListener ColListener;

	protected override void Start()
	{
		base.Start();
		// base.Start must run first because it sets carMove; a CollisionListener is added if the
		// car lacks one.
		ColListener = carMove.GetComponent<CollisionListener>();
		if(ColListener==null)
			ColListener = carMove.gameObject.AddComponent<CollisionListener>();
		ColListener.Register(OnCollision);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (ColListener != null)
		{
			ColListener.UnRegister(OnCollision);
		}
	}

	private void OnCollision(Collision col)
	{
		if (col.collider.CompareTag("Traffic"))
		{
			GameEnded();
		}
	}

	protected override TutorialStep[] GetSteps()
	{
		return new TutorialStep[] { new GasStep(), new BrakeStep(), new NitroStep() , new DoubleNitroStep() };
	}
	
	protected override void OnFinishedTraining()
	{
		UserManager.Instance.userProfile.ClassicTrained=true;
		UserManager.Instance.SaveToFile();
	}
}
