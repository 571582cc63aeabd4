/*
 * Spawns a beam effect under a parent and animates its tint and uniform scale toward targets.
 * SetTargetColor and SetTargetScale record the current value as the start and reset a progress
 * value. Update advances each progress by deltaTime over transitionSpeed, lerps from start to
 * target, and applies the result to every material's _Color or to the local scale. Assigning
 * CurrentColor or CurrentScale jumps straight to a value instead. OnLerpComplete fires as each
 * transition reaches its end.
 */
using System;
using UnityEngine;

public class AirportFXBeam : MonoBehaviour
{
	/// <summary>
	/// Seconds a full transition takes; at 0.1 and 60 fps, progress advances about 0.17 per frame,
	/// so a transition takes roughly 6 frames.
	/// </summary>
	public float transitionSpeed = 0.1f;

	private GameObject myGameObject = null;

	private Material[] materials = null;

	private Color currentColor = new Color(1f, 1f, 1f, 0f);

	private Color startColor = new Color(1f, 1f, 1f, 0f);

	private Color targetColor = new Color(1f, 1f, 1f, 0f);

	private float currentScale = 1f;

	private float startScale = 1f;

	private float targetScale = 1f;

	private float colorLerp;

	private float scaleLerp;

	private bool isEnabled = true;

	public EventHandler OnLerpComplete = null;

	public static AirportFXBeam FromObject(Transform parent)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(AMCore.Instance.libraries.fx.FxBeam, Vector3.zero, Quaternion.identity);
		gameObject.transform.parent = parent;
		// The component may sit on a child of the prefab; if none is found, one is added to the
		// root.
		AirportFXBeam airportFXBeam = gameObject.GetComponentInChildren<AirportFXBeam>();
		if (airportFXBeam == null)
		{
			airportFXBeam = gameObject.AddComponent<AirportFXBeam>();
		}
		return airportFXBeam;
	}

	public Color CurrentColor
	{
		get
		{
			return currentColor;
		}
		set
		{
			// Setting start, target and current alike leaves Update with no difference to act on,
			// so no transition runs.
			if (!(currentColor == value))
			{
				currentColor = value;
				startColor = value;
				targetColor = value;
				colorLerp = 1f;
			}
		}
	}

	public float CurrentScale
	{
		get
		{
			return currentScale;
		}
		set
		{
			if (currentScale != value)
			{
				currentScale = value;
				startScale = value;
				targetScale = value;
				scaleLerp = 1f;
			}
		}
	}

	public void Enable()
	{
		if (!isEnabled)
		{
			myGameObject.SetActive(true);
			isEnabled = true;
		}
	}

	public void Disable()
	{
		if (isEnabled)
		{
			myGameObject.SetActive(false);
			isEnabled = false;
		}
	}

	private void Awake()
	{
		myGameObject = base.gameObject;
		materials = MaterialHelper.GetAllMaterials(myGameObject);
		// Applies the initial fully transparent white, so the beam starts invisible.
		SetTintColor(targetColor);
	}

	public void SetTargetColor(Color targetColor)
	{
		this.targetColor = targetColor;
		startColor = currentColor;
		colorLerp = 0f;
	}

	public void SetTargetScale(float targetScale)
	{
		this.targetScale = targetScale;
		startScale = currentScale;
		scaleLerp = 0f;
	}

	private void SetTintColor(Color color)
	{
		Material[] array = materials;
		foreach (Material material in array)
		{
			material.SetColor("_Color", color);
		}
	}

	private void Update()
	{
		if (targetColor != currentColor)
		{
			colorLerp = Mathf.Clamp01(colorLerp + Time.deltaTime / transitionSpeed);
			currentColor = Color.Lerp(startColor, targetColor, colorLerp);
			SetTintColor(currentColor);
			if (colorLerp == 1f && OnLerpComplete != null)
			{
				OnLerpComplete(this, null);
			}
		}
		if (targetScale != currentScale)
		{
			scaleLerp = Mathf.Clamp01(scaleLerp + Time.deltaTime / transitionSpeed);
			currentScale = Mathf.Lerp(startScale, targetScale, scaleLerp);
			base.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			if (scaleLerp == 1f && OnLerpComplete != null)
			{
				OnLerpComplete(this, null);
			}
		}
	}
}
