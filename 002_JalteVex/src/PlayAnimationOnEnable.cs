/*
 * Rewinds every Animation on this object and its children each time the object is enabled, then
 * plays them all after waiting delay seconds.
 */
using UnityEngine;
using System.Collections;
public class PlayAnimationOnEnable : MonoBehaviour {
	public float delay;
	
	void OnEnable () {
        StartCoroutine(ActivateAfterDelay());
	}
	
	IEnumerator ActivateAfterDelay() {
        Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation animation in animations)
        {
            animation.Rewind();
        }

        // Rewinding first keeps each animation at its start during the wait.
        yield return new WaitForSeconds(delay);

        foreach (Animation animation in animations)
        {
            animation.Play();
        }
    }
}
