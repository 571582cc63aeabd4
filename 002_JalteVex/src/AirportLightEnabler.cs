/*
 * Keeps the attached light on only while the airport camera controller is inactive, rechecked
 * every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class AirportLightEnabler : MonoBehaviour {

    private Light targetLight;

    void Start () {
        targetLight = this.GetComponent<Light>();
    }

    void Update () {
        targetLight.enabled = !AMCore.Instance.controllers.airportCamera.isActiveAndEnabled;
    }

}
