/*
 * Orbits this object around the world origin about its own right axis.
 */
using UnityEngine;

public class FakePlaneAnimator : MonoBehaviour {

	public float rotateSpeed=10;

	void Update () {

        transform.RotateAround(Vector3.zero,transform.right,rotateSpeed*Time.deltaTime);

	}
}
