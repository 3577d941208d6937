using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One career level on the level picker: its number, the stars earned on it (task, time, health)
/// and whether it is open. A level opens when the previous one is done and the stars earned on all
/// levels reach its requirement. Clicking an open card starts the level.
/// </summary>
public class CopLevelCard : MonoBehaviour
{
    const float FadeTime = 0.2f;

    public int WaveIndex;

    public UILabel LevelLabel;
    public UISprite[] StarSprites;
    public GameObject LockObj;
    public UILabel NeededStarsLabel;
    public UITexture IconTexture;

    /// <summary>
    /// Raised when the card has faded out after SetData, so the new data can be shown.
    /// </summary>
    public UnityEvent OnFadeOut = new UnityEvent();

    int stars;
    int allStars;
    bool previousDone;
    int neededStars;
    Texture2D icon;
    float delay;
    float showDelay;

    bool Locked
    {
        get { return !previousDone || allStars < neededStars; }
    }

    /// <summary>
    /// Stores the level's data and fades the card out after delay seconds; HandleShowing shows it.
    /// </summary>
    public void SetData(int waveIndex, int stars, int allStars, bool previousDone, int neededStars, Texture2D icon, float delay, float showDelay)
    {
        WaveIndex = waveIndex;
        this.stars = stars;
        this.allStars = allStars;
        this.previousDone = previousDone;
        this.neededStars = neededStars;
        this.icon = icon;
        this.delay = delay;
        this.showDelay = showDelay;

        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
            StartCoroutine(FadingOut());
    }

    public void HandleShowing()
    {
        StopAllCoroutines();
        UpdateUI();
        if (gameObject.activeInHierarchy)
            StartCoroutine(FadingIn());
    }

    void UpdateUI()
    {
        LevelLabel.text = (WaveIndex + 1).ToString();
        for (int i = 0; i < StarSprites.Length; i++)
        {
            StarSprites[i].gameObject.SetActive(i < stars);
        }
        LockObj.SetActive(Locked);
        // The requirement is shown only while the stars are what keeps the level closed.
        NeededStarsLabel.gameObject.SetActive(allStars < neededStars);
        NeededStarsLabel.text = string.Format("{0}/{1}", allStars, neededStars);
        IconTexture.mainTexture = icon;
    }

    void OnClick()
    {
        if (Locked)
            return;
        LoadGameLevel(WaveIndex);
    }

    /// <summary>
    /// Sets the chosen level up in GameManager, builds its enemies and opens the career garage.
    /// </summary>
    public static void LoadGameLevel(int index)
    {
        CareerJobs jobs = FindObjectOfType<CareerJobs>();
        CareerData data = jobs.datas[index];
        GameManager.Instance.gameMode = GameMode.Career;
        GameManager.Instance.CareerModeWaveIndex = index;
        GameManager.Instance.careerState = new GameManager.CareerState
        {
            HostageLevel = data.HostageLevel,
            TrafficDensity = data.TrafficPerTrack
        };
        GameManager.Instance.IsTowWayGame = data.IsToWay;
        GameManager.Instance.LocationName = data.LocationName;
        jobs.SetUpEnemies();
        LevelChange.LoadLevelAsync("CareerGarage", true, false);
    }

    IEnumerator FadingOut()
    {
        yield return Waiting(delay);
        yield return Fading(1f, 0f);
        OnFadeOut.Invoke();
    }

    IEnumerator FadingIn()
    {
        SetAlpha(0f);
        yield return Waiting(showDelay + delay);
        yield return Fading(0f, 1f);
    }

    IEnumerator Waiting(float seconds)
    {
        // Unscaled, so the picker animates even if the game was left paused.
        while (seconds > 0)
        {
            seconds -= Time.unscaledDeltaTime;
            yield return null;
        }
    }

    IEnumerator Fading(float from, float to)
    {
        float t = 0;
        while (t < 1)
        {
            SetAlpha(Mathf.Lerp(from, to, t));
            t += Time.unscaledDeltaTime / FadeTime;
            yield return null;
        }
        SetAlpha(to);
    }

    void SetAlpha(float alpha)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = alpha;
    }
}
