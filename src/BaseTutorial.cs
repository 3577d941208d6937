/*
 * Runs subclass-supplied steps in order: Update polls the current step each frame and advances
 * when it returns true. CheckStep initialises the next step and stamps lastTimeUsed, or after the
 * last step calls OnFinishedTraining and destroys the object.
 */
using UnityEngine;

public abstract class BaseTutorial : MonoBehaviour {

	protected TutorialStep[] steps = new TutorialStep[] { new GasStep() };

	private int currentStep;

	protected float lastTimeUsed;

	protected abstract TutorialStep[] GetSteps();

	protected abstract void OnFinishedTraining();

	protected virtual void Start()
    {
		steps = GetSteps();
		currentStep = 0;
		CheckStep();
    }

	protected virtual void Update()
	{
		if (steps[currentStep].DoStep(null, null, lastTimeUsed))
		{
			currentStep++;
			CheckStep();
		}
	}

	protected virtual void CheckStep()
	{
		if (currentStep < steps.Length)
		{
			steps[currentStep].Init(null);
			lastTimeUsed = Time.unscaledTime;
		}
		else
		{
			OnFinishedTraining();
			enabled = false;
			Destroy(gameObject);
		}
	}

}
