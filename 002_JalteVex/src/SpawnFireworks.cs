/*
 * Spawns a fireworks prefab from Resources as a child of this object on a timer. Start loads the
 * prefab and sets the timer, and Update does nothing if that load failed. Each spawn gets a random
 * tilt around an X angle of -90 degrees and starts its particle system. It also gets a
 * DestroyOnOutOfParticles component.
 */
using UnityEngine;
using System;

public class SpawnFireworks : MonoBehaviour {

	public float interval = 2.0f;
	public string fireworksResourcePath = "Prefabs/Shop 2.0/FireworkStore";

	public float timeOffset;

	private float time;
	private GameObject fireWorksResource;
	public float range = 25;
	// Use this for initialization
	void Start () {
	
		// A positive timeOffset delays the first spawn, and a negative one brings it forward.
		time = Time.realtimeSinceStartup + timeOffset;
	

		fireWorksResource = (GameObject)Resources.Load(fireworksResourcePath);
	}

	void Update() {
		if (fireWorksResource == null) {
			return;
		}


		if (Time.realtimeSinceStartup - time > interval) {
			// The check above means now is past time + interval, so Max always picks now. For
			// example, with time 10, interval 2 and now 12.5, time becomes 12.5, and the next
			// spawn comes after 14.5. At most one firework spawns per frame.
			time = Mathf.Max (Time.realtimeSinceStartup, time + interval);
			GameObject go = GameObject.Instantiate (fireWorksResource);
			go.transform.parent = transform;
			// With range 25, X falls in -115..-65 and Y in -25..25 degrees.
			go.transform.localEulerAngles = new Vector3 (UnityEngine.Random.Range (-90f - range, -90f + range), UnityEngine.Random.Range (-range, range), 0);
			go.transform.localPosition = Vector3.zero;

			ParticleSystem particles = go.GetComponent<ParticleSystem> ();
			if (particles != null) {
				particles.Play ();
			}

			if (go != null) {
				go.AddComponent<DestroyOnOutOfParticles> ();
			}
		}
	
	}

	void OnDestroy()
	{

	}

}
