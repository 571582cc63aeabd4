/*
 * Blinks every mesh renderer, lens flare and particle renderer under this object by flipping each
 * one's enabled flag once more than Interval seconds of real time have passed since the last flip.
 * lastTime starts at startup time plus IntervalOffSet, so an offset of 0.5 with Interval 1 puts
 * the first flip 1.5 seconds after Awake. Real time ignores the time scale.
 */
using UnityEngine;

public class OnOffSwitch : MonoBehaviour {
    [SerializeField]
    float Interval = 1;

    [SerializeField]
    float IntervalOffSet;

    private MeshRenderer[]  renderers;

    private LensFlare[]     flairs;
    
    private ParticleSystem[] particles;



	private float lastTime;

	// Use this for initialization
	void Awake () {

        renderers = gameObject.GetComponentsInChildren<MeshRenderer>();

        flairs = gameObject.GetComponentsInChildren<LensFlare>();

        particles = gameObject.GetComponentsInChildren<ParticleSystem>();

		lastTime = Time.realtimeSinceStartup + IntervalOffSet;
	
	}
	
	// Update is called once per frame
	void Update () {

		var currentTime = Time.realtimeSinceStartup;
		
		if (currentTime - lastTime > Interval)
		{
            foreach (MeshRenderer item in renderers)
            {
                // Each flag is flipped on its own, so parts that start in different states stay
                // out of phase.
                item.enabled = !item.enabled;
            }

            
            foreach (LensFlare item in flairs)
            {
                item.enabled = !item.enabled;
            }


            foreach (var item in particles)
            {
                item.GetComponent<Renderer>().enabled = !(item.GetComponent<Renderer>().enabled);
            }

            lastTime = currentTime;
		}
	}

}
