/*
 * Hides the highlighter and, unless the profile records network game training, disables the random
 * and manual menu buttons; if training is recorded the object is destroyed instead.
 */
using UnityEngine;

public class NetworkedMenuTutorial : MonoBehaviour
{
	public UIButton RandomButton;
	public UIButton ManualButton;
	public UIWidget Highlighter;

	enum Steps
	{
		ShowRandomArena,
		ShowFriend,
		ShowGas,
		ClickOnRandom,
	}

	private Steps currentStep;

	public void Start()
	{
		Highlighter.gameObject.SetActive(false);
		// The highlighter is hidden before the check, so it stays hidden on the destroy path too.
		if (UserManager.Instance.userProfile.NetworkGameTrained)
		{
			Destroy(gameObject);
			return;
		}

		Init();
		
	}

	#region private

	//========================================================================================================================
	/// <summary>
	/// Inital members
	/// </summary>
	private void Init()
	{
		RandomButton.isEnabled=false;
		ManualButton.isEnabled=false;
	}
	/// <summary>
	/// change the current step
	/// </summary>
	/// <param name="newState"></param>
	private void SwitchState(Steps newState)
	{
		currentStep = newState;
	}

	#endregion

	#region update
	public void Update()
	{
		
	}

	private void DoStepInitials()
	{
	}
    #endregion
}
