/*
 * A button that steps a challenge setting through its Options and shows the chosen option's
 * localized text. Each change, including the first one at Start, sends the option's value to the
 * scene's NewChallengeMenu if there is one, and also to OnDataChange. Through ILocalizeKeys it
 * lists the localization keys of its options.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.ComponentModel.Design;

public class ToggleableString : MonoBehaviour, ILocalizeKeys
{
    public UILabel Label;
    public KeyValueString[] Options;
    public Type type;
    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check.
    /// </summary>
    public Action<Type, string> OnDataChange = delegate {  };

    private NewChallengeMenu Manager;
    public int currentIndex;

    public enum Type
    {
        DayNight,
        Location,
        MatchDuration,
        RecordDuration,
        EntranceFee,
        TrafficDensity,
        TwoWay,
        Open,
        Award,
    }

    [Serializable]
    public class KeyValueString
    {
        public string LocalizationKey;
        public string Value;
    }

    void Start()
    {
        Manager = NewChallengeMenu.GetNewChallengeMenu();
        ChangeState();
    }

    public void OnButton()
    {
        // Wraps around: with 3 options, index 2 goes back to 0.
        currentIndex = (currentIndex + 1 ) % Options.Length;
        ChangeState();
    }

    public void SetValue(string value)
    {
        // Matches on Value without regard to case, and an unknown value falls back to the first
        // option. Only the label is refreshed; no listener is told of the change.
        currentIndex = Array.FindIndex(Options, p => p.Value.ToLower() == value.ToLower());

        if (currentIndex == -1)
        {
            Debug.Log("Could not found " + value);
            currentIndex = 0;
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        Label.text = Localization.Get(Options[currentIndex].LocalizationKey);
    }

    private void ChangeState()
    {
        if(Manager != null)
            Manager.OnDataChange(type, Options[currentIndex].Value);

        OnDataChange(type, Options[currentIndex].Value);
        UpdateUI();
    }

    public string[] GetKeys()
    {
        List<string> keys = new List<string>();

        for (int i = 0; Options != null && i < Options.Length; i++)
        {
            if (!String.IsNullOrEmpty(Options[i].LocalizationKey))
                keys.Add(Options[i].LocalizationKey);
        }

        return keys.ToArray();
    }
}
