/*
 * Gives a mesh one randomly chosen texture, loaded asynchronously. In realtime network games the
 * random generator is seeded from the shared network state first.
 */
using UnityEngine;
using System;

public class ChangeTrafficColor : MonoBehaviour {
	private MeshRenderer _renderer;
    public DynamicTexture[] textures;
    void Start () {
	    _renderer = GetComponent<MeshRenderer>();
        var mat = _renderer.material;                     //cars , scorts
        if(GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
            UnityEngine.Random.seed = GameManager.Instance.RealtimeNetworkState.RandomSeed;
        // The material is captured before loading, so the callback assigns the texture to that
        // same instance.
        textures[UnityEngine.Random.Range(0,textures.Length)].LoadAsync(tex => {
            mat.mainTexture = tex;
        });
	}

}
