/*
 * Manages a car's `shadow-traffic` child. It keeps its renderer off and, in two-way games, mirrors
 * its local offset and scale for cars on the negative-x side.
 */
using UnityEngine;

public class ShadowControllerForTraffic : MonoBehaviour
{
	Transform shadow;

	Vector3 firstPos;
	Vector3 firstScale;
	bool IsVisible = false;
	void Awake()
	{
		// The child must exist, since it is read right away.
		shadow = transform.Find("shadow-traffic");
		firstScale = shadow.localScale;
		firstPos = shadow.localPosition;

		if (GameSettings.Instance.data.qulityType == QualityType.Fantastic) {
			shadow.GetComponent<Renderer> ().sharedMaterial.renderQueue = 3001;
			shadow.GetComponent<Renderer> ().enabled = false;


		} else {
			shadow.GetComponent<Renderer> ().enabled = false;
		}
	}

	void OnVisibleChange( bool isVisible )
	{
		IsVisible = isVisible;
		// Without braces, this `if` controls the whole two-way block below, so mirroring happens
		// only when the car becomes visible.
		if(isVisible)

		if ( GameManager.Instance.IsTowWayGame && shadow != null)
		{
			if (transform.position.x < 0)
			{
				Vector3 pos = firstPos;
				// For example, an original local x of 0.3 becomes -0.3, and the x scale is negated
				// the same way.
				pos.x *= -1;
				shadow.localPosition = pos;

				pos = firstScale;
				pos.x *= -1;
				shadow.localScale = pos;

			} else
			{
				shadow.localScale = firstScale;
				shadow.localPosition = firstPos;
			}
		}
	}

	void UpdateShadow()
	{
		if (GameSettings.Instance.data.qulityType == QualityType.Fantastic) {
			shadow.GetComponent<Renderer> ().enabled = false;
			OnVisibleChange (IsVisible);
			// Removing before adding keeps one subscription. Outside Fantastic quality it only
			// unsubscribes. It requires a `MessageOnVisible` on the same object.
			GetComponent<MessageOnVisible> ().OnVisibleChange -= OnVisibleChange;
			GetComponent<MessageOnVisible> ().OnVisibleChange += OnVisibleChange;
		} else {
			GetComponent<MessageOnVisible> ().OnVisibleChange -= OnVisibleChange;
			shadow.GetComponent<Renderer> ().enabled = false;
		}
	}
}
