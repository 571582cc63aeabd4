/*
 * Serializable settings for material fallback. PrefabPool replaces each material whose shader name
 * equals replaceShaderName with a copy of fallbackMaterial. It then copies textures from each
 * slotSync source property to its target property.
 */
using System;
using UnityEngine;

[Serializable]
public class FallbackMaterialSlotSync
{
    public string sourceShaderProperty = "_Texture";
    public string targetShaderProperty = "_MainTex";

    public FallbackMaterialSlotSync(string sourceShaderProperty, string targetShaderProperty)
    {
        this.sourceShaderProperty = sourceShaderProperty;
        this.targetShaderProperty = targetShaderProperty;
    }
}

[Serializable]
public class FallbackMaterialRelation
{
    public Material fallbackMaterial;
    public string replaceShaderName = "UnlitReflection";
    public FallbackMaterialSlotSync[] slotSync = new FallbackMaterialSlotSync[] { new FallbackMaterialSlotSync("_Texture", "_MainTex") };
}
