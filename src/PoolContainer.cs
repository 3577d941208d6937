/*
 * Builds a fixed set of inactive prefab copies and hands them out in round-robin order. Each copy
 * is reused in turn, whether or not it is still in use.
 */
using System;
using UnityEngine;

public class PoolContainer
{
	private PoolObject[] objects;
	private int currentIndex = 0;
	
	public PoolContainer(GameObject PrefabObject,uint poolSize,Transform parent=null,bool destroyOnLoad=true)
	{
		if(PrefabObject == null)
			throw new System.ArgumentNullException("PrefabObject");

		objects = new PoolObject[poolSize];
		// Each copy starts inactive; with destroyOnLoad false it also survives scene loads.
		for(int i=0;i<poolSize;i++)
		{
			GameObject obj = MonoBehaviour.Instantiate(PrefabObject) as GameObject;
			obj.transform.SetParent(parent);
			if(!destroyOnLoad)
				MonoBehaviour.DontDestroyOnLoad(obj);

			obj.SetActive(false);
			objects[i] = new PoolObject(obj);
		}
	}
	
	public GameObject Spawn(Vector3 pos , Quaternion rotation,Transform parent = null)
	{
		GameObject result = objects[currentIndex].Spawn(pos,rotation,parent);
		// With three objects the order is 0, 1, 2, 0, so the fourth spawn reuses the first object.
		currentIndex = (currentIndex + 1) % objects.Length;
		return result;
	}

	public void Clear()
	{
		// Destroys every copy and then drops the array.
		for(int i=0;objects != null && i<objects.Length; i++)
			objects[i].Destroy();

		objects = null;
	}
}
