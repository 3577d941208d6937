/*
 * Displays one achievement, chosen by type, as a card. Start pulls its icon, localized texts and
 * reward from the Achievements singleton and sets the locked state, and OnEnable refreshes the
 * texts. Start and OnEnable do nothing when the singleton is absent. Claiming marks the entry
 * claimed, saves, grants the item, then plays the effects and redraws the card after a delay.
 */
using server.Common;
using server.Common.Item;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class AchievementCard : MonoBehaviour, ILocalizeKeys 
{
	public Achievements.NotificationType type;
	public UISprite Icon;
	public UILabel TitleLabel;
	public GameObject LockObj;
	public UILabel DescLabel;
	public GameObject ClaimButton;
	public GameObject ClaimDoneObject;
	public UILabel ClaimLabel;

	public UISprite RewardIcon;
	public UILabel RewardLabel;

	public InvokeJob ClaimSoundEffect;
	public InvokeJob ClaimParticleEffect;
	public EzShakeCamera ClaimShakeCamera;

	ItemMaster.ItemComplex rewardObj;

	bool locked = true;

	// Use this for initialization
	void Start () 
	{
		ClaimShakeCamera = FindObjectOfType<EzShakeCamera> ();
		
		if (Achievements.Instance != null) {
			Icon.spriteName = Achievements.Instance.Icons [type];
			UpdateTexts ();

			rewardObj = Achievements.Instance.RewardDic [type];
			SetLock ();
		}

	}

	void OnEnable () {
		if (Achievements.Instance != null) {
			UpdateTexts ();
		}
	}

	void UpdateTexts () {

		TitleLabel.text = Localization.Get(Achievements.Instance.Keys[type]);
		DescLabel.text = Localization.Get(Achievements.Instance.DescKeys[type]);
	}

	public void OnRewardButton()
	{
		// The collider is switched off first because UpdateUI, which disables the button, only
		// runs 1.2 seconds later; without this a second click in that window could grant the
		// reward again.
		ClaimButton.GetComponent<Collider>().enabled = false;
		Award();
	}

	/// <summary>
	/// The claim is marked and saved before the item is given.
	/// </summary>
	void Award () {

		Achievements.Instance.data[type].Claimed = true;
		Achievements.Instance.CalculateNotClaimed();
		Achievements.Instance.Save();

		ItemMaster.GiveItem (rewardObj.itemType, (int)rewardObj.Count);

		StartCoroutine(UpdateAfterAward());
	}

	IEnumerator UpdateAfterAward () {
		ClaimSoundEffect.invoke ();
		yield return new WaitForSeconds (1.2f);
		ClaimParticleEffect.invoke();
		ClaimShakeCamera.Shake (10);
		UpdateUI ();
	}

	void SetLock () {
		locked = Achievements.Instance.data[type] == false;
		UpdateUI ();
	}

	void UpdateUI () {

		RewardIcon.spriteName = ItemMaster.GetIcon (rewardObj.itemType);
		// A reward Count of 5 shows as X5.
		RewardLabel.text = "X" + rewardObj.Count.ToString ();

		if (locked) {
			LockObj.SetActive (true);
			ClaimButton.GetComponent<UIButton> ().isEnabled = false;
			ClaimLabel.gameObject.SetActive (false);
			ClaimDoneObject.SetActive (false);


		} else {
			LockObj.SetActive (false);
			// An unlocked card offers the claim button only while the reward is unclaimed, and
			// shows the done marker once it is claimed.
			ClaimButton.GetComponent<UIButton> ().isEnabled = !Achievements.Instance.data[type].Claimed;
			ClaimLabel.gameObject.SetActive (!Achievements.Instance.data[type].Claimed);
			ClaimDoneObject.SetActive (Achievements.Instance.data[type].Claimed);
		}
	}

    public string[] GetKeys()
    {
        return null;
    }
}
