using UnityEngine;

/// <summary>
/// One star line of the career results: the text of KEY and a check mark when the star of
/// StarIndex (0 task, 1 time or no crash, 2 health) was earned in this run.
/// </summary>
public class CheckStar : MonoBehaviour
{
    public string KEY;
    public int StarIndex;
    public UILabel label;
    public GameObject CheckMark;

    bool started;

    // KEY may be set by ChangeCheckStarKey in Awake, so the first fill waits for Start.
    void Start()
    {
        started = true;
        UpdateUI();
    }

    void OnEnable()
    {
        if (started)
            UpdateUI();
    }

    void UpdateUI()
    {
        label.text = Localization.Get(KEY);
        CheckMark.SetActive(CareerModeStats.Instance.GetStat(StarIndex));
    }
}
