/*
 * Aligns the attached label left when LANGUAGE_DIRECTION localizes to "ltr" and right otherwise,
 * and shows only the matching one of the two optional objects. It runs at Awake and whenever
 * OnLocalize is called.
 */
using UnityEngine;

public class TextAligner : MonoBehaviour 
{
	public GameObject leftObject;
	public GameObject rightObject;
	UILabel lable;
	// Use this for initialization
	void Awake () 
	{
		lable = GetComponent<UILabel>();

		OnLocalize();
	}

	void OnLocalize()
	{
		if (Localization.Get ("LANGUAGE_DIRECTION") == "ltr")
			lable.alignment = NGUIText.Alignment.Left;
		else
			lable.alignment = NGUIText.Alignment.Right;

		if (leftObject != null && rightObject != null)
		{
				leftObject.SetActive (Localization.Get ("LANGUAGE_DIRECTION") == "ltr");
				rightObject.SetActive (Localization.Get ("LANGUAGE_DIRECTION") != "ltr");
		}
	}
}
