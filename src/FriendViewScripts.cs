/*
 * Shows one challenge participant: avatar, nickname, best score, a medal and tinted widgets for
 * the top scorer, and a status for pending or declined entries. Init stores the data and draws it
 * once. AnimateScoreTo and AnimatePosition then run coroutines that move the score and the card
 * using unscaled time. The add button finds the challenge menu in the scene and sends it the
 * friend request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendViewScripts : MonoBehaviour
{
    public GameObject ScoreRootObject;
    public GameObject MedalObj;
    public GameObject RejectedState;
    public GameObject BorderObj;

    public UILabel ScoreLabel;
    public UILabel NickNameLabel;
    public UILabel StatuesLabel;
    public UITexture AvatarTexture;

    public Color YellowColor;
    public UIWidget[] ColoredWidgets;

    [HideInInspector]
    public long UserId;

    ChallengeMenu.PartcipandtData data;
    AvatarDB avatarDb;
    bool HasHighScore;

    public void Init(ChallengeMenu.PartcipandtData data, AvatarDB avatarDb,bool HasHighScore)
    {
        this.data = data;
        this.avatarDb = avatarDb;
        this.HasHighScore = HasHighScore;
        UserId = this.data.user_id;
        UpdateUI();
    }

    public void ShowBorder()
    {
        if (BorderObj != null)
        {
            BorderObj.SetActive(true);
        }
        else
        {
            Debug.LogError("BirderObj is null");
        }
    }
    public void AnimateScoreTo(float newScore, float speed,AudioSource source = null)
    {
        ScoreRootObject.SetActive(true);
        // The count starts from the participant's stored record, or 0 when none is stored.
        StartCoroutine(AnimatingScore(data.highestrecord??0, newScore, speed,source));
    }

    public void AnimatePosition(Vector3 TargetPos, float speed)
    {
        
        StartCoroutine(AnimatingPos(transform.position, TargetPos, speed));
    }


    public void OnAddButton()
    {
        // Looks up the menu at click time and does nothing if there is none in the scene.
        var script = Object.FindObjectOfType<ChallengeMenu>();
        if (script != null)
            script.AddFriend(UserId,data.nickname);
    }
    void UpdateUI()
    {
        // The score area is hidden when there is no record.
        ScoreRootObject.SetActive(data.highestrecord.HasValue);
        if(data.highestrecord.HasValue)
            ScoreLabel.text = data.highestrecord.Value.ToString();

        AvatarTexture.mainTexture = avatarDb.GetAvatar(data.avatar);
        NickNameLabel.text = data.nickname;
        MedalObj.SetActive(HasHighScore);

        for (int i = 0; i < ColoredWidgets.Length; i++)
        {
            ColoredWidgets[i].color = HasHighScore ? YellowColor : Color.white;
        }
        RejectedState.SetActive(data.accepted == 2);
        // accepted 0 shows the PENDING text and accepted 2 shows the rejected state with
        // NOT_PARTICIPATE. Both use a new grayscale material. Any other value hides the status
        // label and leaves the avatar material as it is.
        if (data.accepted == 0 || data.accepted == 2)
        {
            AvatarTexture.material = new Material(avatarDb.GrayScaleShader);
            AvatarTexture.material.color = Color.white;

            if (data.accepted == 0)
            {
                StatuesLabel.enabled = true;
                StatuesLabel.text = Localization.dictionary["PENDING"][Localization.languageIndex];

            }
            else
            {
                StatuesLabel.enabled = true;
                StatuesLabel.text = Localization.dictionary["NOT_PARTICIPATE"][Localization.languageIndex];
            }

        }
        else
        {
            StatuesLabel.enabled = false;
        }
    }



    IEnumerator AnimatingScore(float a,float b,float speed,AudioSource source)
    {
        float t = 0;
        if (source != null)
            source.Play();
        while(t < 1)
        {
            ScoreRootObject.SetActive(true);
            var showScore = Mathf.Lerp(a, b, t);
            ScoreLabel.text = showScore.ToString("#,0");
            // Speed is progress per real second, so speed 2 finishes in about half a second. After
            // the loop the label is set to the exact target value.
            t = Mathf.MoveTowards(t, 1, speed*Time.unscaledDeltaTime);
            yield return null;
        }

        ScoreLabel.text = b.ToString("#,0");
        if (source != null)
            source.Stop();
    }

    IEnumerator AnimatingPos(Vector3 a, Vector3 b, float speed)
    {
        // Waits one frame before moving. The start position was already captured when
        // AnimatePosition was called.
        yield return null;
        float t = 0;
        while (t < 1)
        {
            transform.position = Vector3.Lerp(a, b, t);
            t = Mathf.MoveTowards(t, 1, speed * Time.unscaledDeltaTime);
            yield return null;
        }

        transform.position = b;
    }
}
