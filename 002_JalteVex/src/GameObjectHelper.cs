using System.Collections.Generic;
using UnityEngine;

public static class GameObjectHelper
{
	/// <summary>
	/// Like Object.FindObjectOfType, but also finds objects that are inactive or sit under an
	/// inactive parent. Only objects that live in a loaded scene count: prefabs and other assets
	/// (no valid scene) and hidden editor objects (hideFlags) are skipped. Null when none is found.
	/// </summary>
	public static T FindHiddenObjectOfType<T>() where T : Object
	{
		T[] found = FindHiddenObjectsOfType<T>();
		return found.Length > 0 ? found[0] : null;
	}

	/// <summary>
	/// All scene objects of type T, active or not; see FindHiddenObjectOfType.
	/// </summary>
	public static T[] FindHiddenObjectsOfType<T>() where T : Object
	{
		List<T> result = new List<T>();
		foreach (T item in Resources.FindObjectsOfTypeAll<T>())
		{
			if (item == null || (item.hideFlags & (HideFlags.NotEditable | HideFlags.HideAndDontSave)) != 0)
			{
				continue;
			}

			GameObject go = null;
			if (item is GameObject)
			{
				go = item as GameObject;
			}
			else if (item is Component)
			{
				go = (item as Component).gameObject;
			}

			if (go != null && !go.scene.IsValid())
			{
				continue;
			}
			result.Add(item);
		}
		return result.ToArray();
	}

	/// <summary>
	/// The first transform named name below parent, searched depth first through the whole
	/// hierarchy (parent itself excluded). Null when there is none.
	/// </summary>
	public static Transform FindChild(this Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Every transform below parent (parent excluded) whose name contains name, in depth-first
	/// order; e.g. "building" finds "building" and "building_modern". Inactive ones are only
	/// found with includeInactive.
	/// </summary>
	public static Transform[] FindChildren(this Transform parent, string name, bool includeInactive = false)
	{
		List<Transform> result = new List<Transform>();
		foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
		{
			if (child != parent && child.name.Contains(name))
			{
				result.Add(child);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Every transform with the given tag below parent (parent excluded), in depth-first order.
	/// Inactive ones are only found with includeInactive.
	/// </summary>
	public static Transform[] FindChildrenByTag(this Transform parent, string tag, bool includeInactive = false)
	{
		List<Transform> result = new List<Transform>();
		foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
		{
			if (child != parent && child.CompareTag(tag))
			{
				result.Add(child);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// All transforms below parent at any depth (parent excluded), in depth-first order.
	/// </summary>
	public static Transform[] GetAllChildren(this Transform parent)
	{
		List<Transform> result = new List<Transform>();
		AddChildrenRecursively(parent, result);
		return result.ToArray();
	}

	static void AddChildrenRecursively(Transform parent, List<Transform> result)
	{
		foreach (Transform child in parent)
		{
			result.Add(child);
			AddChildrenRecursively(child, result);
		}
	}

	/// <summary>
	/// The world-space axis-aligned box around all renderers of go and its children. With no
	/// renderer it is an empty box at go's position.
	/// </summary>
	public static Bounds GetAABoundingBox(this GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			return new Bounds(go.transform.position, Vector3.zero);
		}

		Bounds bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}
		return bounds;
	}

	/// <summary>
	/// The vertices of the meshes in meshFilters (when null: all MeshFilters of go and its
	/// children, the inactive ones too when includeInactive is set), moved into world space.
	/// </summary>
	public static Vector3[] GetAllVerticesWorldSpace(this GameObject go, MeshFilter[] meshFilters, bool includeInactive)
	{
		if (meshFilters == null)
		{
			meshFilters = go.GetComponentsInChildren<MeshFilter>(includeInactive);
		}

		List<Vector3> result = new List<Vector3>();
		foreach (MeshFilter filter in meshFilters)
		{
			Mesh mesh = filter.sharedMesh;
			if (mesh == null)
			{
				continue;
			}
			Transform meshTransform = filter.transform;
			foreach (Vector3 vertex in mesh.vertices)
			{
				result.Add(meshTransform.TransformPoint(vertex));
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// Turns every collider of go and its children, inactive ones included, on or off.
	/// </summary>
	public static void SetCollidersEnabled(this GameObject go, bool enabled)
	{
		foreach (Collider collider in go.GetComponentsInChildren<Collider>(true))
		{
			collider.enabled = enabled;
		}
	}
}
