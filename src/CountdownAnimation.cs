/*
 * Shows a countdown on a UILabel and calls EndEvent when it runs out, then deactivates its object.
 * The no-argument Show ticks whole numbers down once per real second from startNumber. The float
 * Show counts down a number of seconds, drawn either as a number or as texture frames. The first
 * instance registers as Instance and hides itself in Awake until a Show call activates it. Timing
 * uses unscaled time, so the countdown keeps running while the game is paused.
 */
using UnityEngine;

public delegate void CountdownEndDelegate();

public class CountdownAnimation : MonoBehaviour, ILocalizeKeys
{
    public int startNumber = 3;
    public int shiftTime;

    public string LocalizationKey;
    string SubstitueText = "{0}";

    public CountdownEndDelegate EndEvent;
    public Texture[] textureFrames;
    public UITexture textureHolder;

    int currentNumber;

    UILabel label;

    float lastTime;

    bool usingFloat;

    bool useTextures;
    float Remaining;
    public static CountdownAnimation Instance { get; private set; }
    // Use this for initialization
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            if (!string.IsNullOrEmpty(LocalizationKey))
            {
                // The label format comes from the localization table at the current language
                // index, with "{0}" as the number's placeholder.
                SubstitueText = Localization.dictionary[LocalizationKey][Localization.languageIndex];
            }
        }
        else
        {
            Debug.LogWarning("There are tow or more CountdownAnimation object in this scene.");
            // Extra copies destroy themselves and return before hiding, so only the first one
            // stays as Instance.
            Destroy(gameObject);
            return;
        }

        gameObject.SetActive(false);

        label = GetComponent<UILabel>();

    }

    public void Show()
    {
        usingFloat = false;
        // Calling OnEnable directly resets the number and the tick timer even when the object is
        // already active, where SetActive(true) would not call it again.
        OnEnable();
        // shiftTime is folded into startNumber once and then zeroed. With startNumber 3 and
        // shiftTime 2, this and every later Show counts from 5.
        startNumber += shiftTime;
        shiftTime = 0;
        gameObject.SetActive(true);
    }

    public void Show(float seconds, bool useTextures = false)
    {
        usingFloat = true;

        gameObject.SetActive(true);

        Remaining = seconds;
        this.useTextures = useTextures;

        if (useTextures)
        {
            var audio = GetComponent<AudioSource>();
            if (audio)
            {
                audio.Play();
            }
        }
    }

    public void Stop()
    {
        currentNumber = 0;
        Remaining = 0;
        // Moving lastTime two seconds back makes the integer branch tick on the next Update. With
        // currentNumber at 0, that tick ends the countdown, and in float mode a Remaining of 0
        // ends it on the next frame.
        lastTime = Time.unscaledTime - 2;
    }

    void OnEnable()
    {
        currentNumber = startNumber;
        lastTime = Time.unscaledTime;
        label.text = string.Format(SubstitueText, currentNumber);
    }

    void Update()
    {
        if (usingFloat)
        {
            Remaining -= Time.unscaledDeltaTime;

            if (Remaining < 0)
            {
                if (EndEvent != null)
                    EndEvent();

                gameObject.SetActive(false);
            }
            else if (useTextures)
            {
                textureHolder.enabled = true;
                label.enabled = false;

                // The frame index is the floor of the remaining seconds, capped at the last frame.
                // With 2.4 s left frame 2 shows; with three frames and 5 s left, frame 2 still
                // shows.
                textureHolder.mainTexture =
                    textureFrames[Mathf.Min(textureFrames.Length - 1,
                                            Mathf.FloorToInt(Remaining))];
            }
            else
            {
                // Rounding up makes 2.4 s show "3" and 0.2 s show "1", so "0" never appears before
                // the end.
                label.text = string.Format(SubstitueText, Mathf.CeilToInt(Remaining));
                textureHolder.enabled = false;
                label.enabled = true;
            }
        }
        else
        {
            // A tick happens once more than one unscaled second has passed since the last tick.
            if (Time.unscaledTime - lastTime > 1.0f)
            {
                currentNumber--;
                label.text = string.Format(SubstitueText, currentNumber);
                lastTime = Time.unscaledTime;
                // The new number is written before this check, and the run ends once the number
                // minus shiftTime reaches zero.
                if (currentNumber - shiftTime <= 0)
                {
                    if (EndEvent != null)
                        EndEvent();

                    gameObject.SetActive(false);
                    return;
                }
            }

            // This also ends a countdown whose number starts at zero or below, without waiting for
            // a tick.
            if (currentNumber <= 0)
            {
                if (EndEvent != null)
                    EndEvent();

                gameObject.SetActive(false);
            }
        }
    }

    public string[] GetKeys()
    {
        // Hands the localization key to whatever collects keys, or returns null when no key is
        // set.
        return string.IsNullOrEmpty(LocalizationKey) ? null : new[] { LocalizationKey };
    }
}
