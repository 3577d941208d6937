/*
 * Requires a Camera on the same object; its Awake body is empty.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FarviewModifier : MonoBehaviour
{
	private void Awake()
	{
	}
}
