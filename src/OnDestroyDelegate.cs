/*
 * Invokes OnDestroyCalled when the object is destroyed; the empty default delegate lets it run
 * with no subscribers.
 */
using System;
using UnityEngine;

public class OnDestroyDelegate : MonoBehaviour
{
	public Action OnDestroyCalled = delegate(){};
	void OnDestroy ()
	{
		OnDestroyCalled();
	}
}
