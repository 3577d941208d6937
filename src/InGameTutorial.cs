/*
 * Adapts the step runner to a race: it finds the car tagged Player and the tutorial popup, hides
 * the pause button while running, and ends early without saving when the game ends. It keeps its
 * own step counter, so its Update and CheckStep override the base ones rather than share the base
 * counter.
 */
using System.Linq;
using UnityEngine;

public abstract class InGameTutorial : BaseTutorial
{
	protected CarMove carMove;
	protected const float WaitTime = 1;

	private int currentStep;

	protected TutorialPopUp tutPopUp;

	protected override void Start()
	{
		base.Start();
		carMove = FindObjectsOfType<CarMove>().First(p => p.gameObject.CompareTag("Player"));
		tutPopUp = InGameUIController.Instance.TutorialPopUp;
		GameManager.Instance.OnGameEnded += GameEnded;

		//Init visual elements
		InGameUIController.Instance.SetUpInputElements();
		InGameUIController.Instance.PauseObject.SetActive(false);
	}

	protected virtual void OnDestroy()
	{
		GameManager.Instance.OnGameEnded -= GameEnded;

		if (InGameUIController.Instance != null)
		{
			InGameUIController.Instance.PauseObject.SetActive(true);
		}
	}

	protected override void Update()
	{
		// Steps are not polled until the car passes z = 1.
		if (carMove.transform.position.z < 1)
		{
			return;
		}

		if (steps[currentStep].DoStep(tutPopUp, carMove, lastTimeUsed))
		{
			currentStep++;
			CheckStep();
		}
	}

	protected void GameEnded()
	{
		enabled = false;
		Destroy(gameObject);
	}
	protected override void CheckStep()
    {
		if(currentStep<steps.Length)
		{
			steps[currentStep].Init(carMove);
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
