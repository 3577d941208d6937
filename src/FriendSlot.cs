/*
 * Passes its assigned index to the new-challenge menu when clicked.
 */
using UnityEngine;

public class FriendSlot : MonoBehaviour
{
    public int index;
    void OnClick()
    {
        NewChallengeMenu.GetNewChallengeMenu().OnFriendSlotClick(index);
    }
}
