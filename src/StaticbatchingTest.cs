/*
 * Combines the meshes under Root into static batches at scene start.
 */
using UnityEngine;

public class StaticbatchingTest : MonoBehaviour 
{
    public GameObject Root; 
    void Start ()
	{
	    StaticBatchingUtility.Combine(Root);
	}
}
