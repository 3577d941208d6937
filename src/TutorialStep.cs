/*
 * Defines the step contract: Init prepares a step, and the tutorial runners poll DoStep every
 * frame until it returns true.
 */
using UnityEngine;

public abstract class TutorialStep
{

	public abstract void Init(CarMove carmove);

	public abstract bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime);

	/// <summary>
	/// put highlighter on refSprite with its size and pivot
	/// </summary>
	protected void MatchHighlighter(UIWidget highlighter, UIWidget refSprite)
	{
		// Reparenting and resetting scale and position make the highlighter sit exactly over
		// refSprite, copying its pivot and size.
		highlighter.transform.SetParent(null);
		highlighter.transform.SetParent(refSprite.transform);
		highlighter.pivot = refSprite.pivot;
		highlighter.transform.localScale = Vector3.one;
		highlighter.transform.localPosition = Vector3.zero;
		highlighter.width = refSprite.width;
		highlighter.height = refSprite.height;
		highlighter.gameObject.SetActive(true);
	}
}
