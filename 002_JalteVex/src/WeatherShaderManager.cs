/*
 * Camera image effect that fades a snow, rain or fog shader in and out through a 0 to 1 _Lerp
 * value. oldCondition is the weather shown, nextCondition the one requested, and currentCondition
 * the one the material is built from. ChangeWeather sets these up, and Update moves weatherLerp
 * until old equals next, so switching between two bad weathers fades the old one out and then the
 * new one in. It runs only on the airport layer, starting at that airport's weather with
 * weatherLerp at 1.
 */
using BRAROZA;
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
public class WeatherShaderManager : MonoBehaviour
{
	public Shader WeatherSnow;

	public Shader WeatherRain;

	public Shader WeatherFog;

	public Material w_Material;

	public WeatherCondition oldCondition;

	public WeatherCondition nextCondition;

	public WeatherCondition currentCondition;

	public float weatherLerp;

	/// <summary>
	/// Seconds for each half of a transition; at 1.5 and 60 fps, weatherLerp moves about 0.011 per
	/// frame, so rain to snow takes about 3 seconds.
	/// </summary>
	private float fadeDuration = 1.5f;

	protected virtual void Start()
	{
		base.enabled = false;
		AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnLayerChangeEnd;
	}

	private void OnLayerChangeEnd(GameLayerType layer)
	{
		base.enabled = (layer == GameLayerType.airport);
		if (base.enabled)
		{
			nextCondition = (currentCondition = (oldCondition = AMCore.Instance.gameLayerManager.currentAirportWorldObject.weatherCondition));
			weatherLerp = 1f;
		}
	}

	protected Material getWeatherMaterial()
	{
		if (w_Material == null)
		{
			Shader rightWeatherShader = getRightWeatherShader();
			if (rightWeatherShader != null)
			{
				w_Material = new Material(rightWeatherShader);
				w_Material.hideFlags = HideFlags.DontSave;
			}
			else
			{
				// Good and unknown weather have no shader, so no material exists and OnRenderImage
				// copies the frame unchanged.
				return null;
			}
		}
		return w_Material;
	}

	private Shader getRightWeatherShader()
	{
		switch (currentCondition)
		{
		case WeatherCondition.snow:
			return WeatherSnow;
		case WeatherCondition.rain:
			return WeatherRain;
		case WeatherCondition.fog:
			return WeatherFog;
		default:
			return null;
		}
	}

	private void KillMaterial()
	{
		if ((bool)w_Material)
		{
			Object.Destroy(w_Material);
		}
		// Nulling the field makes the next render rebuild the material from currentCondition.
		w_Material = null;
	}

	protected virtual void OnDisable()
	{
		KillMaterial();
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Material weatherMaterial = getWeatherMaterial();
		if (weatherMaterial == null)
		{
			Graphics.Blit(source, destination);
		}
		else
		{
			Graphics.Blit(source, destination, weatherMaterial);
		}
	}

	public void ClearWeatherShader()
	{
		oldCondition = WeatherCondition.good;
		nextCondition = WeatherCondition.good;
		currentCondition = WeatherCondition.good;
		weatherLerp = 0f;
		KillMaterial();
	}

	public void ChangeWeather(WeatherCondition nextCondition, float fadeDuration = 1.5f)
	{
		if (currentCondition != nextCondition)
		{
			Log.Do(DebugPriority.Debug, "Change WeatherShader from " + currentCondition + " to " + nextCondition);
		}
		this.fadeDuration = fadeDuration;
		if (nextCondition != oldCondition)
		{
			this.nextCondition = nextCondition;
			// From clear weather, the new shader fades in from 0; otherwise the shown one first
			// fades out from 1.
			if (oldCondition == WeatherCondition.good)
			{
				currentCondition = nextCondition;
				weatherLerp = 0f;
			}
			else
			{
				weatherLerp = 1f;
			}
		}
		else if (this.nextCondition != nextCondition)
		{
			// Requesting the weather already shown while a change is pending snaps back: lerp
			// becomes 1, old equals next so Update stops, and the material is rebuilt.
			this.nextCondition = nextCondition;
			currentCondition = nextCondition;
			weatherLerp = 1f;
			KillMaterial();
		}
	}

	private void Update()
	{
		if (oldCondition != nextCondition)
		{
			float num = Time.deltaTime / fadeDuration;
			float num2 = weatherLerp;
			// Fade in: on reaching 1, the requested weather becomes the shown one.
			if (oldCondition == WeatherCondition.good && nextCondition != WeatherCondition.good)
			{
				weatherLerp = Mathf.Clamp01(weatherLerp + num);
				if (weatherLerp == 1f)
				{
					KillMaterial();
					oldCondition = nextCondition;
					currentCondition = nextCondition;
				}
			}
			else if (oldCondition != WeatherCondition.good)
			{
				// Fade out: on reaching 0, the shown weather clears and currentCondition takes the
				// requested one; if that is not good, the next frame fades it in from 0.
				weatherLerp = Mathf.Clamp01(weatherLerp - num);
				if (weatherLerp == 0f)
				{
					KillMaterial();
					oldCondition = WeatherCondition.good;
					currentCondition = nextCondition;
				}
			}
			if (num2 != weatherLerp && w_Material != null)
			{
				w_Material.SetFloat("_Lerp", weatherLerp);
			}
		}
	}

	[ContextMenu("good")]
	private void setToGood()
	{
		ChangeWeather(WeatherCondition.good, 1.5f);
	}

	[ContextMenu("snow")]
	private void setToSnow()
	{
		ChangeWeather(WeatherCondition.snow, 1.5f);
	}

	[ContextMenu("rain")]
	private void setToRain()
	{
		ChangeWeather(WeatherCondition.rain, 1.5f);
	}

	[ContextMenu("Fog")]
	private void setToFog()
	{
		ChangeWeather(WeatherCondition.fog, 1.5f);
	}
}
