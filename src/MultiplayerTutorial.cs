/*
 * Runs the multiplayer tutorial once: a welcome message box, then five hints on the tutorial
 * panel, the last of which triggers the random-match button. Awake loads a saved flag from the
 * file named by FILE_NAME and removes this component when the flag is set or the game is a
 * realtime network tournament; finishing saves the flag. Destroying the component also destroys
 * the panel.
 */
using UnityEngine;

public class MultiplayerTutorial : BaseTutorial , IEzSaver
{
	public MultiTutorialPanel tutorialPanel;

	public class MultiplayerTutorialData
	{
		public bool isTrained;
	}

	private MultiplayerTutorialData data;

	private const string FILE_NAME= "MultiplayerTutorial";


	private void Awake()
	{
		data = this.ReadFromFile<MultiplayerTutorialData>(FILE_NAME);

		if (data.isTrained || (GameManager.Instance.gameMode == GameMode.RealtimeNetwork
		 && GameManager.Instance.realTimeMode ==  RealTimeMode.Tournament))
		{
			Destroy(this);
		}
	}

	void OnDestroy()
    {
		if(tutorialPanel!=null)
			Destroy(tutorialPanel.gameObject);
    }

	protected override TutorialStep[] GetSteps()
	{
		return new TutorialStep[]
		{
			new PopUpTutorialStep(string.Empty,Localization.Get("MUTIPLAYER_TUTORIAL_1")), 
			new HintTutorialStep(Localization.Get("MUTIPLAYER_TUTORIAL_2"),0,tutorialPanel),
			new HintTutorialStep(Localization.Get("MUTIPLAYER_TUTORIAL_3"),1,tutorialPanel),
			new HintTutorialStep(Localization.Get("MUTIPLAYER_TUTORIAL_4"),2,tutorialPanel),
			new HintTutorialStep(Localization.Get("MUTIPLAYER_TUTORIAL_5"),-1,tutorialPanel),
			new HintTutorialStep(Localization.Get("MUTIPLAYER_TUTORIAL_6"),3,tutorialPanel,()=>{
				FindObjectOfType<RandomOrManualMenu>().OnRandomButton();
			})
		};
	}

	protected override void OnFinishedTraining()
	{
		data.isTrained = true;
		this.WriteToFile(data, FILE_NAME, false);
	}
}
