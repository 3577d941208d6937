/*
 * Fills one chat message item with text, sender, role and a relative time label, and styles it
 * differently for the player's own messages. The time label is refreshed right away and then
 * repeatedly on an invoke timer, and the item's local x is held at zero every frame.
 */
using System;
using UnityEngine;

public class MessageUI : MonoBehaviour
{
    public UILabel messageText;
    public UILabel senderLabel;
    public UILabel timeLabel;
    public UILabel roleLabel;
    public UISprite background;

    public Color selfMessageColor;

    private DateTime recievedTime;

	public void Init(string message , string sender , DateTime? dateTime , string role , bool ownMessage = false)
    {
        // Stops the timer from an earlier Init so reused items don't stack repeating refreshes.
        CancelInvoke();
        messageText.text = message;
        senderLabel.text = sender;
        roleLabel.text = role;

        if(dateTime.HasValue)
        {
            recievedTime = dateTime.Value;
        }
        else
        {
            recievedTime = DateTime.Now;
        }

        UpdateTime();
        // The first refresh comes after 10 seconds, then at an interval picked once, between 8 and
        // 12 seconds.
        InvokeRepeating("UpdateTime", 10.0f, UnityEngine.Random.Range(8.0f, 12.0f));
        if (ownMessage)
        {
            background.color = selfMessageColor;
            background.flip = UIBasicSprite.Flip.Horizontally;
            transform.Find("Body").localPosition = Vector3.right * 85f;
        }
        else
        {
            transform.Find("Body").localPosition = Vector3.right * -60f;
        }

    }

    private void UpdateTime()
    {
        TimeSpan timeSpan = DateTime.Now - recievedTime;
        timeLabel.text = GetPrettyDate(timeSpan);
    }

    private static string GetPrettyDate(TimeSpan s)
    {
        // Both values truncate: 23 hours 59 minutes is day 0, so it reads "23 hours ago".
        int daysAgo = (int)s.TotalDays;
        int secondsAgo = (int)s.TotalSeconds;

        // Returns null for more than 30 days, or for a time a full day or more in the future; a
        // slightly future time truncates to day 0 with negative seconds and shows "just now".
        if (daysAgo < 0 || daysAgo >= 31)
            return null;

        if (daysAgo == 0)
        {
            if (secondsAgo < 60)
            {
                return "just now";
            }
            if (secondsAgo < 120)
                return "1 minute ago";
            if (secondsAgo < 3600)
                return string.Format("{0} minutes ago", Math.Floor((double)secondsAgo / 60));
            if (secondsAgo < 7200)
                return "1 hour ago";
            if (secondsAgo < 86400)
                return string.Format("{0} hours ago", Math.Floor((double)secondsAgo / 3600));
        }
        if (daysAgo == 1)
            return "yesterday";
        if (daysAgo < 7)
            return string.Format("{0} days ago", daysAgo);
        // Weeks round up: 10 days gives "2 weeks ago".
        if (daysAgo < 31)
            return string.Format("{0} weeks ago", Math.Ceiling((double)daysAgo / 7));
        return null;
    }

    void Update()
    {
        if (transform.localPosition.x != 0.0f)
        {
            var pos = transform.localPosition;
            pos.x = 0f;
            transform.localPosition = pos;
        }
    }

}
