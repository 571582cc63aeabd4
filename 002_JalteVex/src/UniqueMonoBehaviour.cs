/*
 * Destroys this GameObject and skips Init when more than one instance of the same type exists;
 * otherwise keeps it across scenes and calls Init.
 */
using System;
using UnityEngine;
using BRAROZA;

public class UniqueMonoBehaviour : MonoBehaviour
{
	protected virtual void Awake()
	{
		if (UnityEngine.Object.FindObjectsOfType(GetType()).Length > 1)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
        
		UnityEngine.Object.DontDestroyOnLoad(gameObject);

		Init();
	}

	protected virtual void Init()
	{
	}
}
