/*
 * Counts a label up from 0 to a value once this object's UITweener has finished, playing an
 * optional sound during the count.
 */
using UnityEngine;
using System.Collections;

public class ResultUnitCountAnimation : MonoBehaviour 
{
	public UILabel Label;
    public AudioSource  PlayCountSource;

	private float LastCNT;


    public float duration = 0.5f;
	/// <summary>
	/// With Suddenly, cnt is ignored: the count and its sound stop and the last non-sudden target
	/// is shown. Otherwise the wait is the tweener's delay plus duration, so this object needs a
	/// UITweener.
	/// </summary>
	public void Set(float cnt, bool Suddenly = false)
	{
        if (Suddenly)
        {
            PlayCountSource.Stop();
            StopAllCoroutines();
            Label.text = LastCNT.ToString("0");
            return;
        }

		LastCNT = cnt;
        var tweener = GetComponent<UITweener>();
		float startingLine = tweener.delay + tweener.duration;
		StartCoroutine(Count(cnt, startingLine));
	}
	IEnumerator Count(float cnt,float delay = 0.0f)
	{
		Label.text = "0";
		while(delay > 0.0f)
		{
			delay -= Time.unscaledDeltaTime;
			yield return null;
		}

        if (cnt > 0.0f && PlayCountSource) 
            PlayCountSource.Play();

		float _timer = 0.0f;
		while(_timer < duration)
		{
			// The count is linear: with cnt 200 and duration 0.5, the label shows 100 at 0.25 s.
			// The line after the loop sets the exact value.
			Label.text = Mathf.Lerp(0,cnt,(_timer/duration)).ToString("0");
			_timer += Time.unscaledDeltaTime;
			yield return null;
		}
        if (PlayCountSource) 
            PlayCountSource.Stop();
		Label.text = cnt.ToString("0");
	}
}
