/*
 * Shows the hint label only while the NGUI input that raised the change event is empty.
 */
using UnityEngine;

public class InputHint : MonoBehaviour {

    public UILabel HintLabel;

    public void OnInputChangeValue()
    {
        if (string.IsNullOrEmpty(UIInput.current.value))
        {
            HintLabel.enabled = true;
        }
        else
        {
            HintLabel.enabled = false;
        }
    }

}
