/*
 * Destroys its GameObject once every particle system on it and its children, gathered in Start,
 * has emitted and then has no live particles. hasStarted waits for the first particle so that the
 * object isn't destroyed before emission begins.
 */
using UnityEngine;

public class DestroyOnOutOfParticles : MonoBehaviour
{

	bool hasStarted = false;

	ParticleSystem[] emitters;

	// Use this for initialization
	void Start ()
	{
		emitters = gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	// Update is called once per frame

	void Update ()
	{
		if(!hasStarted)
		{
			foreach(ParticleSystem p in emitters as ParticleSystem[])
			{
				if(p.particleCount > 0)
				{
					hasStarted = true;
					break;
				}
			}
		}
		else
		{
			int eCount = 0; 
			foreach(ParticleSystem p in emitters as ParticleSystem[])
			{
				if(p.particleCount > 0)
				{
					eCount++;
				}
			}

			if(eCount == 0)
			{
				Destroy( gameObject );
			}
		}
	}
}
