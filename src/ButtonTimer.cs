/*
 * Counts myTime down in unscaled time. When it drops below zero, it fires the button's onClick
 * once, shows 0 and disables itself.
 */
using UnityEngine;

public class ButtonTimer : MonoBehaviour {
    UIButton myButton;
    public float myTime = 5.0f;
    public UILabel TimeLabel;
    public bool Parenthesis;

    private void Awake()
    {
        myButton = GetComponent<UIButton>();
        // Refreshes the label about twice a second rather than every frame.
        InvokeRepeating("UpdateLabel", 0.0f, 0.49f);
        
    }
    void Update () {
        myTime -= Time.unscaledDeltaTime;
        if (myTime < 0.0f)
        {
            if (myButton)
            {
                EventDelegate.Execute(myButton.onClick);
            }
            myTime = 0f;
            UpdateLabel();
            enabled = false;
        }
	}
    void UpdateLabel()
    {
        if (Parenthesis)
            TimeLabel.text = "(" + myTime.ToString("0") + ")";
        else
            TimeLabel.text = myTime.ToString("0");
    }
}
