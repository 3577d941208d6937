/*
 * On Awake, sets the sibling CheckStar's KEY to HostageKey on hostage levels and to NoramlKey
 * otherwise, and GetKeys reports both keys.
 */
using UnityEngine;

[RequireComponent(typeof(CheckStar))]
public class ChangeCheckStarKey : MonoBehaviour , ILocalizeKeys {

	public string NoramlKey;
	public string HostageKey;

	void Awake ()
	{

		if(GameManager.Instance.careerState.HostageLevel)
			GetComponent<CheckStar>().KEY=HostageKey;
		else
			GetComponent<CheckStar>().KEY=NoramlKey;
	}
	
	public string[] GetKeys ()
	{
		return new string[]{NoramlKey , HostageKey};
	}
}
