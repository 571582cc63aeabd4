/*
 * Per-vehicle path and state data, with a random start progress and movement step set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class L2Vehicle : MonoBehaviour {
	public int currentStateIndex;
	public int currentPathIndex;


	public float currentStateProgress = 0f;

	public float timeIncrement;

	public Transform currentEntity;

	public Transform myTransform;

	public List<Node> path = new List<Node> ();
	public Vector2 startPosition = Vector2.zero;

	void Awake(){
		myTransform = this.transform;
		currentStateProgress = UnityEngine.Random.Range(0,0.5f);
		float speedReducer = 0.3f;
		// Example: a roll of 0.2 gives 0.2 × 0.3 = 0.06, so steps range from 0.051 to 0.066.
		timeIncrement = UnityEngine.Random.Range(0.17f,0.22f) * speedReducer;

	}
}
