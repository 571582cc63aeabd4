/*
 * Unity component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class SpriteElemen2D : MonoBehaviour {
    void Start () {
	
	}	
	void Update () {
	    
	}
}
