/*
 * Orbits this object about the world up axis through the target's starting position, at speedMod
 * degrees per second.
 */
using UnityEngine;

public class CameraClass : MonoBehaviour
{
	public Transform target;

	private Vector3 point;                   
	private float speedMod = 15.0f;         

	void Start()
	{
		point = target.transform.position;  
	}

	void Update()
	{
		transform.RotateAround(point, new Vector3(0.0f, 1.0f, 0.0f), Time.deltaTime * speedMod); 
	}
}
