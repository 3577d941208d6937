using UnityEngine;

/// <summary>
/// Removes its GameObject once the child particle system and its children stop emitting.
/// </summary>
public class ParticleSystemAutoDestructor : MonoBehaviour
{
    private ParticleSystem sys;

    // Use this for initialization
    private void Start()
    {
        sys = GetComponentInChildren<ParticleSystem>();
    }
	
	// Update is called once per frame
	private void Update()
    {
	    // Needs a ParticleSystem in the children; without one this throws each frame.
	    if (!sys.IsAlive(true))
        {
            Destroy(gameObject);
        }
    }
}
