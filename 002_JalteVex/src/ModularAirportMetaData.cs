/*
 * Per-object visibility flags and material sets per environment type, read when environment
 * prefabs spawn.
 */
using UnityEngine;

public class ModularAirportMetaData : MonoBehaviour {

	public Material[] grassMaterial;
	public Material[] snowMaterial;
	public Material[] sandMaterial;
	public Material[] tropicalMaterial;

	public bool grass;
	public bool snow;
	public bool sand;
	public bool tropical;
}
