/*
 * Each time the object is enabled, starts every ParticleSystem on it and its children, looking
 * them up again each time.
 */
using UnityEngine;

public class PlayParticlesOnEnable : MonoBehaviour
{
	void OnEnable ()
	{
		ParticleSystem[] emitters = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in emitters as ParticleSystem[])
		{
			p.Play();
		}	
	}
}
