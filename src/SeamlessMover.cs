/*
 * Trigger on a track piece: when the player enters, the track creator advances, and in networked
 * races with AI it places traffic for the opponent. Static ids stop one trigger from firing twice
 * in a row.
 */
using UnityEngine;

public class SeamlessMover : MonoBehaviour {
    
    static int lastMoverId;
    static int lastAIMoverId;
    Transform rootTransform;
	// Use this for initialization
	void Start ()
    {
        // Moves the trigger to the Ignore Raycast layer so raycasts pass through it.
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        rootTransform = transform.root;
	}
    private void OnTriggerEnter(Collider other)
    {
        // The id is static, so entering the same mover again is ignored, while any other mover
        // counts.
        if(other.tag=="Player" && this.GetInstanceID()!=SeamlessMover.lastMoverId)
        {
            SeamlessMover.lastMoverId = GetInstanceID();
            SeamlessTrackCreator.Instance.NextTrack();
        }
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
        {
            if (GameManager.Instance.RealtimeNetworkState.usingAI)
            {
                if (other.tag == "Opponent" && this.GetInstanceID() != SeamlessMover.lastAIMoverId)
                {
                    SeamlessMover.lastAIMoverId = GetInstanceID();
                    SeamlessTrackCreator.Instance.PutTrafficForAI(rootTransform.position.z);
                }
            }
        }

    }
}
