/*
 * Resumes the game through GameManager when this menu starts.
 */
using UnityEngine;

public class MatchMakingMenu : MonoBehaviour
{
    public MatchmakingMenuManager manager;
    public ShadowRacerMatchMaker matchMaker;

    void Start()
    {
        GameManager.Instance.Resume();
    }
}
