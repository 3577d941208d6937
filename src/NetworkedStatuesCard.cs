/*
 * Draws the race gap bars between the local player and the networked opponent. SetDist receives a
 * signed distance, positive when the player leads, fills only the leader's bar, colours the metre
 * label, and plays the tweener while the gap exceeds 400 m.
 */
using UnityEngine;

public class NetworkedStatuesCard : MonoBehaviour
{
    public UIProgressBar ownBar;
    public UIProgressBar opponentBar;
    public UILabel distancleLabel;
    public UILabel playerLabel;
    public UILabel opponentLabel;
    public UITweener tweener;

    public Color WinningColor = Color.green;
    public Color LosingColor = Color.red;

    void Start()
    {
        playerLabel.text = UserManager.Instance.userProfile.NickName;
        opponentLabel.text = GameManager.Instance.RealtimeNetworkState.opponentInfo.nickname;
    }

    public void SetDist(float dist)
    {
        if(dist > 0)
        {
            // The bar is full at 500 m; for example, dist 250 gives 0.5. A dist of exactly 0 falls
            // to the else branch and shows as losing, with both bars empty.
            float progress = Mathf.Abs(dist) / 500;
            ownBar.value = progress;
            opponentBar.value = 0;
            distancleLabel.text = Mathf.Abs(dist).ToString("0") + "m";
            distancleLabel.color = WinningColor;
            if (dist > 400)
            {
                // Restarting only when the tween is disabled keeps a running tween from being
                // reset on every call. Once the gap drops back to 400 m or less, the tween is
                // disabled and sampled at its start pose.
                if (!tweener.enabled)
                {
                    tweener.tweenFactor = 0;
                    tweener.PlayForward();
                }
            }
            else
            {
                if (tweener.enabled)
                {
                    tweener.enabled = false;
                    tweener.Sample(0, false);
                }
            }
        }
        else
        {
            float progress = Mathf.Abs(dist) / 500;
            ownBar.value = 0;
            opponentBar.value = progress;
            distancleLabel.text = Mathf.Abs(dist).ToString("0") + "m";
            distancleLabel.color = LosingColor;
            if (dist < -400)
            {
                if (!tweener.enabled)
                {
                    tweener.tweenFactor = 0;
                    tweener.PlayForward();
                }
            }
            else
            {
                if (tweener.enabled)
                {
                    tweener.enabled = false;
                    tweener.Sample(0, false);
                }
            }
        }
    }
}
