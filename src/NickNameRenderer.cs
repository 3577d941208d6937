/*
 * Shows the profile's nickname in the target label once, at Start.
 */
using UnityEngine;

public class NickNameRenderer : MonoBehaviour
{
	public UILabel TargetLabel;
	void Start()
	{
		TargetLabel.text = UserManager.Instance.userProfile.NickName;
	}

}
