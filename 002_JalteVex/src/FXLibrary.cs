/*
 * Holds inspector-assigned prefabs and materials for effects, airplane visuals and world airport
 * markers; it has no behaviour of its own.
 */
using UnityEngine;

public class FXLibrary : MonoBehaviour 
{
    public GameObject SmokePuffParticles;
    public GameObject Airplane_RemoveParticles;
    public GameObject CoinsEmitter;
    public GameObject AirplaneEngine_SmokeParticles;
    public GameObject AirplaneEngine_IceParticles;
    public GameObject PassengerBooster_NotificationParticles;   

    public GameObject FxBeam;

    public Material AirplaneDissolveMaterial;
    public Material AirplaneIceMaterial;

    public GameObject[] WorldAirportCities;
    public GameObject WorldAirportPin;
}
