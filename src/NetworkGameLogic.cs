/*
 * Each frame, measures how far the local car is ahead of the opponent along z and shows that
 * distance on the network UI card. Reaching 500 ahead raises OnWon and stops the updates. Falling
 * 500 behind raises OnLostLocal once but keeps updating. Start needs OwnCar, and a level change
 * disables the component.
 */
using UnityEngine;

public class NetworkGameLogic : MonoBehaviour
{
    public System.Action OnWon = () => { };
    public System.Action OnLostLocal = () => { };
    private Transform opponent;
    private Transform player;
    private NetworkedStatuesCard uiCard;
    private bool calledLostLocal;

    private void Start()
    {
        if (GameManager.Instance.RealtimeNetworkState.OpponentCar != null)
        {
            opponent = GameManager.Instance.RealtimeNetworkState.OpponentCar.transform;
        }
        player = GameManager.Instance.RealtimeNetworkState.OwnCar.transform;
        uiCard = InGameUIController.Instance.networkCard;
        LevelChange.OnLevelChanging += OnLevelChange;
    }

    void OnDestroy()
    {
        LevelChange.OnLevelChanging -= OnLevelChange;
    }

    void OnLevelChange()
    {
        enabled = false;
    }

    private void Update()
    {
        // With no opponent car, the distance is measured from a fixed z of -160. For example, a
        // player at z 400 gives 560, which counts as a win.
        float dist = player.position.z - -160;
        if (opponent != null)
        {
            dist = player.position.z - opponent.position.z;
        }
        uiCard.SetDist(dist);
        if (dist > 500)
        {
            OnWon();
            this.enabled = false;
        }
        else if (dist < -500 && !calledLostLocal)
        {
            calledLostLocal = true;
            OnLostLocal();
        }
    }

    /// <summary>
    /// Forces the card to show -500 and stops further distance checks.
    /// </summary>
    public void Lose()
    {
        uiCard.SetDist(-500);
        enabled = false;
    }
}
