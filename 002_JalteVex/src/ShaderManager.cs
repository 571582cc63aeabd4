/*
 * Camera image effect that renders the screen through a shader chosen by the current era and the
 * current airport's city type. Start subscribes to layer changes, starts disabled and groups the
 * twenty shader fields into one list per era. The component enables itself only when the airport
 * layer finishes loading. The material is built lazily on the first rendered frame and destroyed
 * on disable, so each new enable rebuilds it from the era and city in effect then.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
public class ShaderManager : MonoBehaviour
{
	public Shader pioneerAgeNormal;

	public Shader pioneerAgeCultural;

	public Shader pioneerAgeSport;

	public Shader pioneerAgeTropical;

	public Shader pioneerAgeBusniss;

	public Shader globalAgeNormal;

	public Shader globalAgeCultural;

	public Shader globalAgeSport;

	public Shader globalAgeTropical;

	public Shader globalAgeBusniss;

	public Shader jetAgeNormal;

	public Shader jetAgeCultural;

	public Shader jetAgeSport;

	public Shader jetAgeTropical;

	public Shader jetAgeBusniss;

	public Shader modernAgeNormal;

	public Shader modernAgeCultural;

	public Shader modernAgeSport;

	public Shader modernAgeTropical;

	public Shader modernAgeBusniss;

	private List<Shader> pioneerAgeShaders = new List<Shader>();

	private List<Shader> globalAgeShaders = new List<Shader>();

	private List<Shader> jetAgeShaders = new List<Shader>();

	private List<Shader> modernAgeShaders = new List<Shader>();

	private Material m_Material;

	protected virtual void Start()
	{
		AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnLayerChangeEnd;
		// OnRenderImage runs only while the component is enabled, so nothing is drawn before an
		// airport layer is shown.
		base.enabled = false;
		addingAllShadersToList();
	}

	private void OnLayerChangeEnd(GameLayerType layer)
	{
		base.enabled = (layer == GameLayerType.airport);
	}

	private void OnDestroy()
	{
		if (AMCore.Instance.gameLayerManager != null)
		{
			AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnLayerChangeEnd;
		}
	}

	protected Material getMaterial()
	{
		if (m_Material == null)
		{
			Shader rightShader = getRightShader();
			if (rightShader != null)
			{
				m_Material = new Material(rightShader);
				// Kept out of the scene and hierarchy; OnDisable releases it.
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
		}
		return m_Material;
	}

	private Shader getRightShader()
	{
		// Falls back to the pioneer list for any era not listed below.
		List<Shader> list = pioneerAgeShaders;
		switch (AMCore.Instance.gameLayerManager.CurrentEra)
		{
		case Era.Pioneers:
			list = pioneerAgeShaders;
			break;
		case Era.Global:
			list = globalAgeShaders;
			break;
		case Era.Jet:
			list = jetAgeShaders;
			break;
		case Era.Modern:
			list = modernAgeShaders;
			break;
		}
		// The city type value indexes a five-entry list in Normal, Cultural, Sport, Tropical,
		// Busniss order, so it must be 0 to 4; a value of 3, for example, picks the Tropical
		// shader.
		int cityType = (int)AMCore.Instance.gameLayerManager.currentAirportWorldObject.CityType;
		return list[cityType];
	}

	protected virtual void OnDisable()
	{
		// A destroyed Unity object converts to false and compares equal to null, so getMaterial
		// builds a new material the next time it is called.
		if ((bool)m_Material)
		{
			UnityEngine.Object.DestroyImmediate(m_Material);
		}
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Material material = getMaterial();
		if (material == null)
		{
			// With no shader for this era and city, the effect switches itself off instead of
			// blitting.
			base.enabled = false;
		}
		else
		{
			Graphics.Blit(source, destination, material);
		}
	}

	private void addingAllShadersToList()
	{
		pioneerAgeShaders.Add(pioneerAgeNormal);
		pioneerAgeShaders.Add(pioneerAgeCultural);
		pioneerAgeShaders.Add(pioneerAgeSport);
		pioneerAgeShaders.Add(pioneerAgeTropical);
		pioneerAgeShaders.Add(pioneerAgeBusniss);
		globalAgeShaders.Add(globalAgeNormal);
		globalAgeShaders.Add(globalAgeCultural);
		globalAgeShaders.Add(globalAgeSport);
		globalAgeShaders.Add(globalAgeTropical);
		globalAgeShaders.Add(globalAgeBusniss);
		jetAgeShaders.Add(jetAgeNormal);
		jetAgeShaders.Add(jetAgeCultural);
		jetAgeShaders.Add(jetAgeSport);
		jetAgeShaders.Add(jetAgeTropical);
		jetAgeShaders.Add(jetAgeBusniss);
		modernAgeShaders.Add(modernAgeNormal);
		modernAgeShaders.Add(modernAgeCultural);
		modernAgeShaders.Add(modernAgeSport);
		modernAgeShaders.Add(modernAgeTropical);
		modernAgeShaders.Add(modernAgeBusniss);
	}
}
