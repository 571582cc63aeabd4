/*
 * Rocks this object about its local X axis on a real-time sine wave, swinging between -maxRotation
 * and +maxRotation degrees; a larger rotationSpeed gives a slower swing.
 */
using UnityEngine;


public class RotateParticleEmitter : MonoBehaviour
{
	public float rotationSpeed = 1f;
	public float maxRotation = 5f;

	void Start()
	{

	}
	void Update()
	{
		// Rotation
		transform.localEulerAngles = new Vector3(Mathf.Sin(Time.realtimeSinceStartup / rotationSpeed) * maxRotation, 0f, 0f);
	}
}
