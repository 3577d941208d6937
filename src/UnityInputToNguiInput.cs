/*
 * Mirrors a Unity UI InputField into an NGUI UIInput: each edit copies the text across, and ending
 * the edit copies it again and calls Submit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnityInputToNguiInput : MonoBehaviour
{
    public InputField UnityInput;
    public UIInput NguiInput;
    void Start()
    {
        UnityInput.onValueChange.AddListener(OnInputChange);
        UnityInput.onEndEdit.AddListener(OnInputSubmit);

    }

    void OnInputChange(string changedValue)
    {
        NguiInput.value = changedValue;
    }
    void OnInputSubmit(string changedValue)
    {
        NguiInput.value = changedValue;
        NguiInput.Submit();
    }
}
