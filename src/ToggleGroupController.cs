/*
 * A selector that cycles on click. Each click plays NextValAnimation. When the animation finishes,
 * the index moves to the next value, onChange listeners run, the icon and labels refresh and the
 * tween snaps back to its start. Init supplies the values and optional sprite names.
 */
using System.Collections.Generic;
using UnityEngine;
public class ToggleGroupController : MonoBehaviour
{
	public UISprite MainIcon;
	public UILabel NextValueLabel;
	public UILabel CurrentValueLable;
	public UITweener NextValAnimation;

	string[] SpriteNames;
	string [] m_Values;
	public string[] Values {
		get{
			return m_Values;
		}
	}

	int currentIndex;
	/// <summary>
	/// Setting Index refreshes the visuals but does not fire onChange.
	/// </summary>
	public int Index {
		get {
			return currentIndex;
		}
		set {
			currentIndex = value;
			UpdateMainSprite();
			UpdateTextboxes();
		}
	}

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public void Init(string[] Values){
		Init(Values,null);
	}

	public void Init(string[] Values, string[] SpriteNames)
	{
		m_Values = Values;
		this.SpriteNames = SpriteNames;
		UpdateMainSprite();
		UpdateTextboxes();
	}

	void Awake()
	{
		NextValAnimation.onFinished.Add(new EventDelegate(OnAnimatinEnd));
		UpdateMainSprite ();
		UpdateTextboxes ();
	}

	void OnClick()
	{
		Debug.Log ("name of this" + name);
		if (m_Values == null || m_Values.Length == 0) {
			Debug.LogWarning("ToggleGroupController is not initialized");
			return;
		}
		// Clicks while the tween is between its ends are ignored, so one animation moves the index
		// only once.
		if (NextValAnimation.tweenFactor < 1 && NextValAnimation.tweenFactor >0)
			return;
		NextValAnimation.tweenFactor = 0;
		NextValAnimation.PlayForward();
	}

	void OnAnimatinEnd()
	{
		// The index wraps, so with three values index 2 goes to 0.
		currentIndex = (currentIndex + 1) % m_Values.Length;
		EventDelegate.Execute(onChange);
		UpdateMainSprite();
		UpdateTextboxes();
		NextValAnimation.Sample(0,true);
	}

	void UpdateTextboxes()
	{
		if (m_Values == null || m_Values.Length == 0) return;
		// Values are upper-cased into localization keys. The next label shows the following value
		// and wraps to the first.
		CurrentValueLable.GetComponent<UILocalize>().SetKey(m_Values[currentIndex].ToUpper());
		NextValueLabel.GetComponent<UILocalize>().SetKey(m_Values[(currentIndex+1) % m_Values.Length].ToUpper());
	}

	void UpdateMainSprite()
	{
		// Sprites are indexed modulo their count, so when there are fewer sprites than values, the
		// sprites repeat.
		if(SpriteNames != null && SpriteNames.Length > 0)
			MainIcon.spriteName = SpriteNames[currentIndex % SpriteNames.Length];
	}
}
