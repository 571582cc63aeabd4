/*
 * When the watchdog reports fallbackRequired, puts FallbackMaterial on every MeshRenderer under
 * this object and sets the listed texture properties to FallbackTextureFilterMode.
 */
using UnityEngine;

public class PlatformSpecificMaterialReplace : MonoBehaviour
{
    public Material FallbackMaterial;
    public string[] FallbackTextureProperties = {"_MainTex", "_Texture"};
    public FilterMode FallbackTextureFilterMode = FilterMode.Bilinear;

	void Awake ()
	{
	    // This relies on the watchdog having computed its index before this Awake runs. Otherwise
	    // the index is still its default.
	    if (DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired)
	    {
	        ReplaceMaterial();
	    }
	}

    void ReplaceMaterial()
    {
        if (FallbackMaterial == null)
        {
            return;
        }

        BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, gameObject.name + " ReplaceMaterial with FallbackMaterial: " + FallbackMaterial.name);
        MeshRenderer[] myChildMeshes = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in myChildMeshes)
        {
            mesh.material = FallbackMaterial;

            foreach (var property in FallbackTextureProperties)
            {
                var propertyTexture = mesh.material.GetTexture(property);
                if (propertyTexture != null)
                {
                    // filterMode is set on the Texture object itself, so every material that
                    // shares this texture sees the change.
                    propertyTexture.filterMode = FallbackTextureFilterMode;
                }
            }
        }
    }
}
