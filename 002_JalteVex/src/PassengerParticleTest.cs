/*
 * Each frame reads the live particles of the attached ParticleSystem, logs their count, edits them
 * by position and writes them back with SetParticles.
 */
using BRAROZA;
using UnityEngine;

public class PassengerParticleTest : MonoBehaviour
{
	private ParticleSystem ps;

	private void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	private void Update()
	{
		ParticleSystem.Particle[] array = new ParticleSystem.Particle[ps.particleCount];
		int particles = ps.GetParticles(array);
		Log.Do(DebugPriority.Debug, "Found " + particles + " active particles.");
		// Per particle: beyond z 5, velocity is pulled down by 0.1 each frame; past x 1, the
		// particle turns red; below x -1, its lifetime is set to 0.
		for (int i = 0; i < particles; i++)
		{
			if (array[i].position.z > 5f)
			{
				array[i].velocity -= Vector3.up * 0.1f;
			}
			if (array[i].position.x > 1f)
			{
				array[i].startColor = Color.red;
			}
			if (array[i].position.x < -1f)
			{
				array[i].lifetime = 0f;
			}
		}
		ps.SetParticles(array, particles);
	}
}
