/*
 * On click, shows the localized text for MessageKey in a message box; GetKeys reports that key.
 */
using UnityEngine;

public class ShowInfoMessageOnClick : MonoBehaviour,ILocalizeKeys 
{
	public string MessageKey;


	void OnClick(){
		EzMessageBox.Show (Localization.Get(MessageKey));
	}

	public string[] GetKeys ()
	{
		return new string[]{ MessageKey };
	}
}
