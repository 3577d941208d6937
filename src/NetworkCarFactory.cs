/*
 * Builds an opponent car through ClassicCarFactory and MeshCombiner. It then attaches an
 * OpponentCarAlphaEffect that uses the factory's body material and targets the local player's car,
 * so RealtimeNetworkState.OwnCar must already exist.
 */
using UnityEngine;

public class NetworkCarFactory : MonoBehaviour
{

	public Material BodyMaterial;
	public Shader transparentCarShader;

	public GameObject CreateOpponentFullCar (CarData data)
	{
		Material referenceMat;
		GameObject Car = ClassicCarFactory.CreateFullCar (data, data.userCarData, BodyMaterial, out referenceMat);
		MeshCombiner.ResolveGameObject (Car);
		OpponentCarAlphaEffect fx = Car.AddComponent<OpponentCarAlphaEffect> ();
		fx.referenceMaterial = referenceMat;
		fx.OpaqueShader = referenceMat.shader;
		fx.TransparentShader = transparentCarShader;
		fx.Target = GameManager.Instance.RealtimeNetworkState.OwnCar.transform;
		return Car;
	}

}
