/*
 * Wraps one pooled GameObject, caching its transform and IPool components so Spawn can place it,
 * activate it and reset it.
 */
using UnityEngine;

public class PoolObject
{
	private GameObject myGameObject;
	private Transform myTransform;
	private IPool[] pools;
	
	public PoolObject(GameObject go)
	{
		// Passing true includes inactive children, since pooled objects are inactive when they are
		// wrapped.
		pools = go.GetComponentsInChildren<IPool>(true);
		myGameObject = go;
		myTransform = myGameObject.transform;
	}
	
	public GameObject Spawn(Vector3 pos , Quaternion rotation,Transform parent = null)
	{
		myTransform.position = pos;
		myTransform.rotation = rotation;
        // Without a parent argument, the object keeps its current parent.
        if (parent != null)
        {
	        myTransform.SetParent(parent);
        }

		if(!myGameObject.activeSelf)
			myGameObject.SetActive(true);

		if(pools!= null)
		{
			// Each IPool receives OnSpawn after activation, e.g. ParticlePool restarting its
			// effect.
			for(int i=0;i<pools.Length;i++)
				pools[i].OnSpawn();
		}
		
		return myGameObject;
	}

	public void Destroy()
	{
		GameObject.Destroy(myGameObject);
	}
}
