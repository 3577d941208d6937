/*
 * Sets a duty row's label text and shows or hides its check mark.
 */
using UnityEngine;

public class DutyUI : MonoBehaviour
{
    public UILabel label;
    public GameObject CheckMark;

    public void SetMarkState(bool _enabled)
    {
        CheckMark.SetActive(_enabled);
    }

    public void SetText(string Text)
    {
        label.text = Text;
    }
}
