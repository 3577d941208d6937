/*
 * Removes its GameObject at Awake when the current GameManager mode appears in the list; a null or
 * empty list keeps it.
 */
using UnityEngine;

public class DestroyInMode : MonoBehaviour
{
    public GameMode[] destoyList = null;

    void Awake()
    {
        if (destoyList != null)
        {
            for (int i = 0; i < destoyList.Length; i++)
            {
                if (destoyList[i] == GameManager.Instance.gameMode)
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }
}
