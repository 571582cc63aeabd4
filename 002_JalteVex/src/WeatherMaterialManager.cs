/*
 * Swaps the materials on every renderer under metaData's object to match the weather. Rain, snow
 * and fog use this component's own material sets, and any other condition restores the set that
 * metaData holds for the stored environment type.
 */
using UnityEngine;

public class WeatherMaterialManager : MonoBehaviour
{
	[SerializeField]
	private Material[] fogMaterial;

	[SerializeField]
	private Material[] rainMaterial;

	[SerializeField]
	private Material[] snowMaterial;

	[SerializeField]
	private ModularAirportMetaData metaData;

	private EnvironmentType environmentType;

	private WeatherCondition currentWeatherCondition;

	public void SetWeather(WeatherCondition condition, EnvironmentType environment)
	{
		// Only a change of condition has an effect, and the environment is stored only then, so a
		// call with the same condition and a new environment is ignored.
		if (currentWeatherCondition != condition)
		{
			environmentType = environment;
			currentWeatherCondition = condition;
			switch (currentWeatherCondition)
			{
			case WeatherCondition.rain:
				ChangeInstanceMaterial(metaData.gameObject, rainMaterial);
				break;
			case WeatherCondition.snow:
				ChangeInstanceMaterial(metaData.gameObject, snowMaterial);
				break;
			case WeatherCondition.fog:
				ChangeInstanceMaterial(metaData.gameObject, fogMaterial);
				break;
			case WeatherCondition.good:
			case WeatherCondition.unknown:
			default:
				RestoreToNormal();
				break;
			}
		}
	}

	private void RestoreToNormal()
	{
		// Environment types without a case leave the current materials in place.
		switch (environmentType)
		{
		case EnvironmentType.grass:
			ChangeInstanceMaterial(metaData.gameObject, metaData.grassMaterial);
			break;
		case EnvironmentType.snow:
			ChangeInstanceMaterial(metaData.gameObject, metaData.snowMaterial);
			break;
		case EnvironmentType.sand:
			ChangeInstanceMaterial(metaData.gameObject, metaData.sandMaterial);
			break;
		case EnvironmentType.tropical:
			ChangeInstanceMaterial(metaData.gameObject, metaData.tropicalMaterial);
			break;
		}
	}

	private void ChangeInstanceMaterial(GameObject metaDataHolder, Material[] materials)
	{
		// An inactive holder or a missing set leaves the renderers untouched.
		if (!metaDataHolder.activeSelf || materials == null)
		{
			return;
		}
		Renderer[] componentsInChildren = metaDataHolder.GetComponentsInChildren<Renderer>();
		Renderer[] array = componentsInChildren;
		foreach (Renderer renderer in array)
		{
			Material[] array2 = new Material[renderer.materials.Length];
			// Slots covered by both arrays take a fresh copy of the supplied material, or keep the
			// renderer's own where the supplied entry is null. Extra renderer slots are kept and
			// extra supplied ones are ignored. For example, 3 renderer slots with supplied [A,
			// null] give [copy of A, old 1, old 2].
			int num = Mathf.Min(renderer.materials.Length, materials.Length);
			while (--num > -1)
			{
				if (materials[num] != null)
				{
					array2[num] = Object.Instantiate(materials[num]);
				}
				else
				{
					array2[num] = renderer.materials[num];
				}
			}
			if (renderer.materials.Length > materials.Length)
			{
				num = materials.Length;
				for (; num < renderer.materials.Length; num++)
				{
					array2[num] = renderer.materials[num];
				}
			}
			renderer.materials = array2;
		}
	}
}
