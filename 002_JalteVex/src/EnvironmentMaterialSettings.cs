/*
 * Shifts sky and ground shader values by random offsets seeded from the airport name, so the same
 * name always gives the same variation.
 */
using UnityEngine;


[System.Serializable]
public class EnvironmentMaterialData {
	public EnvironmentType type;

	[Header("Ground")]
	[Space(10)]
	[Space(10)]
	public Vector2 Intensity;
	public Vector2 Node;
	public Vector2 Height;


	[Space(10)]
	[Header("Sky")]
	[Space(10)]
	public Vector2 AtmosphereIntensity;
	public Vector2 SkySpeed;
}

public class EnvironmentMaterialSettings : MonoBehaviour {

	[SerializeField]
	private Renderer sky;
	[SerializeField]
	private Renderer ground;



	public EnvironmentMaterialData[] data;


	public void RandomizePropertyBasedOnAirportName(string airportName, EnvironmentType environmentType){
		// Seeding with the name's hash makes the sequence of Random.Range results repeat for equal
		// names.
		Random.seed = airportName.GetHashCode();
		foreach (EnvironmentMaterialData item in data) {
			if (item.type != environmentType)
				continue;

			// Only entries whose type matches are applied, and each missing renderer is skipped.
			if (ground != null) {
				RandomizeProperty (ground.material, "_Node", item.Node);
				RandomizeProperty (ground.material, "_Height", item.Height);
				RandomizeProperty (ground.material, "_Intensity", item.Intensity);
			}

			if (sky != null) {
				RandomizeProperty (sky.material, "_AtmosphereIntensity", item.AtmosphereIntensity);
				RandomizeProperty (sky.material, "_Speed", item.SkySpeed);
			}
		}
	}

	public void RandomizeProperty(Material mat, string property, Vector2 minMax){
		// Adds the offset to the current value instead of replacing it, so repeated calls keep
		// adding to the same material.
		var previousValue = mat.GetFloat (property);
		mat.SetFloat (property, previousValue + Random.Range (minMax.x, minMax.y));
	}
}
