/*
 * Unloads unused assets through DynamicResource when its GameObject starts.
 */
using UnityEngine;
public class MemoryCleaner : MonoBehaviour {
	void Start()
	{
		DynamicResource<GameObject>.UnloadUnusedAssets();
	}
}
