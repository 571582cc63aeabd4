/*
 * Spawns a TextParticle at a transform's position with the given text, delay and optional red
 * colour. When a smoke puff prefab is configured, a copy is parented under the particle.
 */
using UnityEngine;

public static class TextParticleManager {

	public static void AddTextParticle(Transform referenceTransform, string txt, float delay, bool makeRed = false ,float yOfset = 10f  ) {
		GameObject go = new GameObject ();
		go.transform.position = referenceTransform.position;


		TextParticle p = go.AddComponent<TextParticle> ();
		p.labelText = txt;
		p.delay = delay;
		if (makeRed)
			p.labelColor = Color.red;


		if(AMCore.Instance.libraries.fx.SmokePuffParticles != null){
			GameObject particles = GameObject.Instantiate(AMCore.Instance.libraries.fx.SmokePuffParticles)  as GameObject;
			// Parenting to the particle means the puff is destroyed along with it.
			particles.transform.parent = p.transform;
			particles.transform.localPosition = Vector3.zero;
			particles.transform.localRotation = Quaternion.identity;
		}

	}
}
