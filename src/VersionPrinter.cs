/*
 * On Start, writes "Ver " followed by Application.version into the label, using this object's
 * UILabel when no label is assigned.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VersionPrinter : MonoBehaviour
{
    public UILabel label;
    // Use this for initialization
    void Start()
    {
        if (!label)
            label = GetComponent<UILabel>();
        label.text = "Ver " + Application.version;
    }
}
