/*
 * Holds path, runway and destination state for an airplane object. After each frame's movement it
 * pins the child named shadow at height 5, and it can show or hide all child renderers together.
 */
using UnityEngine;
using System.Collections.Generic;

public class L2Airplane : MonoBehaviour {

	public bool doDebug = false;

	public List<Node> path = new List<Node>();
	public Vector2 startPosition = Vector2.zero;

	public UnityEngine.Transform currentRunway;
	public UnityEngine.Transform currentRunwayStart;
	public UnityEngine.Transform currentRunwayEnd;
	public UnityEngine.Transform destinationEntity;


	public Transform myTransform;
	public AirplaneWO myAirplaneWO;

	public int currentPathIndex;
	public bool markedForDeletion = false;

	public float alpha = 1;

	public float easedPitch= 1;

	void Awake(){
		myTransform = this.transform;
	}



	void LateUpdate(){
		// The shadow child is looked up by name every frame; when it is absent, nothing happens.
		Transform t = transform.FindChild ("shadow");
		if (t != null){
			t.position = new Vector3(t.position.x,5,t.position.z);
		}
	}

	public void SetVisible(bool val){
		Renderer [] r = transform.GetComponentsInChildren<Renderer> ();
		foreach (Renderer item in r) {
			if (item != null) {
				item.enabled = val;
			}
		}
	}
}
