/*
 * Hides this road piece's renderer when its TwoWay flag doesn't match the game's two-way mode; it
 * never re-enables it.
 */
using UnityEngine;

public class RoadTypeActivator : MonoBehaviour
{
    public bool TwoWay = false;

	void Start ()
    {
	    if(GameManager.Instance.IsTowWayGame)
        {
            if (!TwoWay) {GetComponent<Renderer>().enabled = false;}
        }
        else
        {
            if(TwoWay)
            {
                GetComponent<Renderer>().enabled = false;
            }
        }

	}
}
