/*
 * Holds a `MessageOnVisible` reference and receives Unity's visibility messages, whose handlers
 * are empty.
 */
using UnityEngine;

public class RenderListener : MonoBehaviour
{
	public MessageOnVisible controller;

	void OnBecameInvisible()
	{
	}
	void OnBecameVisible()
	{
	}
}
