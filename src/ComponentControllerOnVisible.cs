/*
 * Keeps one MonoBehaviour disabled from Start, then sets its enabled flag to match each visibility
 * change reported by the base class.
 */
using UnityEngine;

public class ComponentControllerOnVisible : MessageOnVisible
{
	private void Start()
	{
		OnVisibleChange += new MessageOnVisible.VisibleChangeEvent(this.VisibleChange);
		if (this.component)
		{
			this.component.enabled = false;
		}
	}

	private void VisibleChange(bool state)
	{
		if (this.component)
		{
			this.component.enabled = state;
		}
	}

	public MonoBehaviour component;
}
