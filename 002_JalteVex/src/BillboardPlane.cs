/*
 * Each late frame, points this object's local up axis at the main camera, so a plane mesh faces
 * it.
 */
using UnityEngine;

public class BillboardPlane : MonoBehaviour {

	void LateUpdate () {

        var camPos=Camera.main.transform.position;
        var currentPos=transform.position;

    
        transform.rotation = Quaternion.LookRotation(camPos - currentPos, Vector3.up) * Quaternion.AngleAxis(90, Vector3.right);
	}
}
