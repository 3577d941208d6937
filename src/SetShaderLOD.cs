/*
 * At `Start`, asks `GameSettings` to reapply its shader LOD.
 */
using UnityEngine;

public class SetShaderLOD : MonoBehaviour {
	void Start()
	{
		GameSettings.Instance.UpdateshaderLOD ();
	}
}
