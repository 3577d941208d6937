/*
 * Shows one result row. The score text appears at once, while the money counts up from zero after
 * the row's tween finishes, with an optional count sound. Calling Set with Suddenly true cuts the
 * count short and shows the values from the previous call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultUnitItem : MonoBehaviour
{
    public UILabel MoneyLabel;
    public UILabel ScoreLabel;

    public AudioSource PlayCountSource;

    public float duration = 0.5f;

    private string LastScore = string.Empty;
    private safeFloat LastMoney = 0;

    /// <summary>
    /// With Suddenly true, the score and money arguments are ignored and the values stored by the
    /// previous call are shown.
    /// </summary>
    public void Set(string score, float money,bool Suddenly = false)
    {
        if (Suddenly)
        {
            PlayCountSource.Stop();

            StopAllCoroutines();
            ScoreLabel.text = LastScore;
            MoneyLabel.text = LastMoney.ToString("0");
            return;
        }

        LastScore = score;
        LastMoney = money;
        ScoreLabel.text = score;

        UITweener tween = GetComponent<UITweener>();

        // Waits out the tween's delay plus duration, so counting starts once the row has appeared.
        var delay = tween.delay + tween.duration;

        StartCoroutine(CountMoney(money, delay));
    }

    IEnumerator CountMoney(float money, float delay = 0)
    {
        MoneyLabel.text = "0";

        while (delay > 0)
        {
            // Unscaled time keeps the wait and the count running even when Time.timeScale is zero.
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (money > 0 && PlayCountSource)
        {
            PlayCountSource.Play();
        }

        float Timetrial = 0;

        while (Timetrial < duration)
        {
            // Example: money 200 and duration 0.5 show 100 at 0.25 s.
            var result = Mathf.Lerp(0, money, Timetrial / duration);

            MoneyLabel.text = result.ToString("0");

            Timetrial += Time.unscaledDeltaTime;
            yield return null;
        }

        if (PlayCountSource)
        {
            PlayCountSource.Stop();
        }

        // The loop exits before reaching the end value, so the exact amount is written last.
        MoneyLabel.text = money.ToString("0");
    }
}
