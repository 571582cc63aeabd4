using UnityEngine;
using System.Collections.Generic;

public class ModularAirportManager : MonoBehaviour {
	/// <summary>
	/// Parent of the environment game objects
	/// </summary>
	public Transform sceneryEnvironment;
	/// <summary>
	/// The list of era pairs that give all the environment game objects for a specific era.
	/// </summary>
	public List<ModularAirportEraPairData> EraInformation = new List<ModularAirportEraPairData>();

	/// <summary>
	/// The list of names in the Environment that will have PossibleElementNames_Farms added to them
	/// </summary>
	public string[] PossibleElementNames_Farms;
	/// <summary>
	/// The list of names in the Environment that will have PossibleElementNames_Hills added to them
	/// </summary>
	public string[] PossibleElementNames_Hills;
	/// <summary>
	/// The list of names in the Environment that will have PossibleElementNames_Misc added to them
	/// </summary>
	public string[] PossibleElementNames_Misc;
	/// <summary>
	/// The list of names in the Environment that will have PossibleElementNames_Vegetation added to them
	/// </summary>
	public string[] PossibleElementNames_Vegetation;

	private Transform myTransform;

	private List<Transform> environmentInstances = new List<Transform> ();

	void Awake(){
		myTransform = transform;
	}

	/// <summary>
	/// Spawns the environment game objects.
	/// </summary>
	/// <param name="airport">Airport.</param>
	public void SpawnEnvironmentGameObjects(AirportWO airport){      
		// A null airport spawns nothing and leaves earlier instances in place.
		if(airport == null){
			return;
		}

		// Spawn the base game object of the environment
		GameObject environmnetHolder = SpawnEnvironmentGO(sceneryEnvironment,airport.EnvironmentType);

		//if the environment has any material random properties script change the propeties based on the seed generated from the airport name
		EnvironmentMaterialSettings environmentMaterialSettingsClass = environmnetHolder.GetComponent<EnvironmentMaterialSettings>();
		if(environmentMaterialSettingsClass != null){
			environmentMaterialSettingsClass.RandomizePropertyBasedOnAirportName(airport.Key,airport.EnvironmentType);
		}

		// give the correct environment type to the fog object
		FogManager fogManager = GameObject.FindObjectOfType<FogManager>();
		if(fogManager != null){
			fogManager.SetEnvironmentType(airport.EnvironmentType);
		}

		// Loop through the era prefabs and check the current era then grab the sub lists of prefabs from the env prefabs file then spawn gameobjects from any matches with the land in the airport 
		Era currentEra = AMCore.Instance.gameLayerManager.CurrentEra;

		// Find returns the first entry whose era matches, so a duplicate era entry later in the
		// list is never used.
		ModularAirportEraPairData era = EraInformation.Find((item) => {
			return item.era == currentEra;
		});

		if(era != null){
			SpawnEnvironmentGO(era.airportGround,airport.EnvironmentType);

			// Each land name is looked up as a direct child of the era group; a name with no
			// matching child yields null and is skipped by SpawnEnvironmentGO.
			foreach(string landName in airport.AirportEnvironment.farmElements){
				if(era.farms != null){
					SpawnEnvironmentGO(era.farms.Find(landName),airport.EnvironmentType);
				}
			}
			foreach(string landName in airport.AirportEnvironment.hillElements){
				if(era.hills != null){
					SpawnEnvironmentGO(era.hills.Find(landName),airport.EnvironmentType);
				}
			}
			foreach(string landName in airport.AirportEnvironment.miscElements){
				if(era.misc != null){
					SpawnEnvironmentGO(era.misc.Find(landName),airport.EnvironmentType);
				}
			}
			foreach(string landName in airport.AirportEnvironment.vegetationElements){
				if(era.vegetation != null){
					SpawnEnvironmentGO(era.vegetation.Find(landName),airport.EnvironmentType);
				}
			}
		}
	}

	/// <summary>
	/// Returns null for a null prefab so callers can pass unmatched lookups straight through.
	/// </summary>
	private GameObject SpawnEnvironmentGO(Transform origional, EnvironmentType environmentType){
		if(origional == null){
			return null;
		}
		Transform instance = Instantiate(origional);
		// Parenting before zeroing position and rotation places the piece at the world origin
		// regardless of where this manager sits.
		instance.parent = myTransform;
		instance.position = Vector3.zero;
		instance.rotation = Quaternion.identity;

		GameObject instanceGameObject = instance.gameObject;
		// GetComponentsInChildren includes the root, so a metadata component on the prefab root
		// can hide the whole piece.
		ModularAirportMetaData[] metaDataHolder = instanceGameObject.GetComponentsInChildren<ModularAirportMetaData>();

		// turn on and off the object based on its information in the meta data holder and change the material based on the environment type
		for(int i = 0; i < metaDataHolder.Length;i++){
			switch(environmentType){
			case EnvironmentType.grass:
				metaDataHolder[i].gameObject.SetActive(metaDataHolder[i].grass);
				ChangeInstanceMaterial(metaDataHolder[i].gameObject,metaDataHolder[i].grassMaterial);
				break;
			case EnvironmentType.snow:
				metaDataHolder[i].gameObject.SetActive(metaDataHolder[i].snow);
				ChangeInstanceMaterial(metaDataHolder[i].gameObject,metaDataHolder[i].snowMaterial);
				break;
			case EnvironmentType.sand:
				metaDataHolder[i].gameObject.SetActive(metaDataHolder[i].sand);
				ChangeInstanceMaterial(metaDataHolder[i].gameObject,metaDataHolder[i].sandMaterial);
				break;
			case EnvironmentType.tropical:
				metaDataHolder[i].gameObject.SetActive(metaDataHolder[i].tropical);
				ChangeInstanceMaterial(metaDataHolder[i].gameObject,metaDataHolder[i].tropicalMaterial);
				break;
			default:break;
			}
		}
		// Only the instance root is tracked; DestroyAllInstances relies on this list to remove
		// everything spawned.
		environmentInstances.Add(instance);
		return instance.gameObject;
	}
	
	/// <summary>
	/// Material slots are replaced index by index: a null entry keeps the renderer's existing
	/// material, and slots beyond the supplied array are kept unchanged.
	/// </summary>
	private void ChangeInstanceMaterial(GameObject metaDataHolder, Material[] materials){
		if(!metaDataHolder.activeSelf || materials == null){
			return;
		}
		// change the material on the individual renderers within the holder
		Renderer[] renderers = metaDataHolder.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers){
			// Reading renderer.materials gives per-renderer copies, so changes do not touch the
			// shared prefab materials.
			Material[] originalMaterials = renderer.materials;
			Material[] newMaterials = new Material[originalMaterials.Length];
			// Only the overlapping slots are filled here. With 3 renderer slots and 5 supplied
			// materials, indices 2, 1, 0 are set and the extra two are ignored.
			int index = Mathf.Min(originalMaterials.Length,materials.Length);
			while(--index > -1){
				if(materials[index] != null){
					// Each swap creates a new material instance, so every renderer gets its own
					// copy.
					newMaterials[index] = Instantiate(materials[index]);
				}
				else{
					newMaterials[index] = originalMaterials[index];
				}
			}
			// With 4 renderer slots and 2 supplied, slots 2 and 3 keep their original materials.
			if(originalMaterials.Length > materials.Length){
				for(index = materials.Length; index < originalMaterials.Length;index++){
					newMaterials[index] = originalMaterials[index];
				}
			}
			renderer.materials = newMaterials;
		}
	}

	public void DestroyAllInstances(){
		foreach(Transform instance in environmentInstances){
			Destroy(instance.gameObject);
		}
		// Clearing after destroying stops a later call from destroying the same objects twice.
		environmentInstances.Clear();
	}
}
