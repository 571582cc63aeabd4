using UnityEngine;

public class AutoRotator : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public float RotationSpeed;
	
	// Update is called once per frame
	void Update () {
        // Turns about the local X axis by RotationSpeed degrees per second.
        transform.Rotate(RotationSpeed * Time.deltaTime, 0, 0);

	}
}
