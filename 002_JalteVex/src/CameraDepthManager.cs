/*
 * Each frame, turns depth texture rendering on for the main camera while the airport camera is not
 * active, and turns it off while it is.
 */
using UnityEngine;

public class CameraDepthManager : MonoBehaviour {

	public Camera mainCamera;

	void Update () {
		// Does nothing until a camera is assigned.
		if (!mainCamera)
			return;
		if (!AMCore.Instance.controllers.airportCamera.isActiveAndEnabled) {
			enableDepthTextureMode();
		} else {
			disableDepthTextureMode();
		}
	}

	void enableDepthTextureMode(){
		if (mainCamera.depthTextureMode == DepthTextureMode.None) {
			mainCamera.depthTextureMode = DepthTextureMode.Depth;
		}
	}
	void disableDepthTextureMode(){
		if (mainCamera.depthTextureMode == DepthTextureMode.Depth) {
			mainCamera.depthTextureMode = DepthTextureMode.None;
		}
	}
}
