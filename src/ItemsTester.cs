/*
 * Component whose Start is empty; attaching it has no effect.
 */
using UnityEngine;

public class ItemsTester : MonoBehaviour
{
	void Start ()
	{
	}
}
