using UnityEngine;

public static class PhysicsHelper
{
	/// <summary>
	/// The layer index of the named layer (-1 when there is no such layer).
	/// </summary>
	public static int NameToLayer(string layerName)
	{
		return LayerMask.NameToLayer(layerName);
	}

	/// <summary>
	/// A mask holding only the named layer, for raycasts; empty when there is no such layer.
	/// </summary>
	public static LayerMask NameToLayerMask(string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		return layer < 0 ? 0 : 1 << layer;
	}

	/// <summary>
	/// Puts go and all its children, at any depth, on layer.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// Puts go and all its children on the layer selected in mask (its lowest set layer, as a
	/// layer field in the inspector holds one layer). An empty mask changes nothing.
	/// </summary>
	public static void SetLayerRecursively(GameObject go, LayerMask mask)
	{
		int value = mask.value;
		if (value == 0)
		{
			return;
		}
		int layer = 0;
		while ((value & (1 << layer)) == 0)
		{
			layer++;
		}
		SetLayerRecursively(go, layer);
	}
}
