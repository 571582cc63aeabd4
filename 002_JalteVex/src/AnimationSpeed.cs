/*
 * Sets the playback speed of every clip state on this object's Animation component once, in Awake;
 * with no Animation, nothing changes.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour 
{
	public float speed = 1;
	// Use this for initialization
	void Awake ()
    {
        AlterSpeed();
	}

    void AlterSpeed()
    {
        if(GetComponent<Animation>()==null)
        {
            return;
        }

        foreach(AnimationState state in GetComponent<Animation>())
        {
            state.speed = speed;
        }
    }
}
