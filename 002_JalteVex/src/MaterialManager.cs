/*
 * Switches an entity between its normal and highlighted look. The first call for a target saves
 * its materials in a static list. Every later call for that target reuses that backup, so normal
 * always restores the state saved at first use.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MaterialManager{

	static List<MaterialBackup> materialBackups = new List<MaterialBackup>();

	static Material UnlitHighlightGradient = null;

	public static void EntitySetEffect(Transform target, AirportMaterialEffect effect){

		if(UnlitHighlightGradient == null){
			// The highlight material is loaded from Resources and instantiated once, then shared
			// by all targets.
			UnlitHighlightGradient = (Material)GameObject.Instantiate(Resources.Load("Materials/UnlitHighlightGradient"));
		}

		MaterialBackup mb = materialBackups.Find(item => item.target == target);
		if(mb == null){
			mb = new MaterialBackup(target, MaterialHelper.MakeMaterialBackups(target));
			materialBackups.Add(mb);
		}

		switch(effect){
		case AirportMaterialEffect.normal:
			MaterialHelper.RestoreMaterials(mb); // restore material
			break;
		case AirportMaterialEffect.highlight:
			MaterialHelper.RestoreMaterials(mb); // restore material
			// Pairs of shader name and texture property that are passed to the helper.
			string[] matFilter = {
				"Unlit/Transparent","_MainTex",
				"Unlit/Texture","_MainTex",
				"BRAROZA/UnlitShadowReceive","_MainTex",
				"BRAROZA/MatCapReflection","_MainTex"
			};
			MaterialHelper.ChangeMaterials(target, UnlitHighlightGradient, matFilter, "_MainTex", true, null);
			break;
		}
	}

	public static void EntitySetColor(Transform target, Color color, string colorPropertyName = "_Color"){

		Renderer [] renderers = target.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers){
			// Renderer.materials yields per-renderer instances, so the colour change touches only
			// this target's copies.
			foreach(Material m in r.materials){
				m.SetColor (colorPropertyName,color);

			}
		}
	}
}
