/*
 * Pooled particle effect that, on each spawn, replays its particle system by hand over one second
 * of frame time.
 */
using UnityEngine;
using System.Collections;

public class ParticlePool : MonoBehaviour, IPool {
	public ParticleSystem particle;

	float t = 0;
	Coroutine cr;
	[ContextMenu("OnSpawn")]
    public void OnSpawn()
    {    
		t = 0;
		// Stopping the previous run keeps two loops from advancing the shared t.
		if(cr!=null)
			StopCoroutine(cr);

		cr = StartCoroutine(DisableParticle());
    }

	IEnumerator DisableParticle()
	{
		float duration = 1;
		while(t<duration)
		{
			// Restarting and simulating up to t each frame scrubs the effect from its start; after
			// one second it stays at its last state.
			particle.Simulate(t,true,true);
			t += Time.deltaTime;
			yield return null;
		}
	}
}
