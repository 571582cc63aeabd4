/*
 * Drives scene fog. Fog is enabled only while the airport camera is active, and the fog colour is
 * tweened over 0.5 seconds to a colour chosen by environment or weather. SetWeather stores both
 * weather and environment before choosing a colour. Good, unknown or unmatched weather therefore
 * falls back to the environment colour, while rain, snow and fog use their own weather colours.
 * Each new tween kills the one still running, so only the latest target is applied.
 */
using UnityEngine;


public class FogManager : MonoBehaviour {

	[Header("Environment Fog Colors")]
	public Color FogColorGrass;
	public Color FogColorSnow;
	public Color FogColorSand;
	public Color FogColorTropical;

	[Header("Weather Fog Colors")]
	public Color FogColorWeatherRain;
	public Color FogColorWeatherSnow;
	public Color FogColorWeatherFog;


	private DG.Tweening.Tweener fogColorTween;
	EnvironmentType currentEnvironment;
	WeatherCondition currentWeatherCondition;

	void Update () {
		// Writes RenderSettings.fog only when it differs from the camera state.
		if (AMCore.Instance.controllers.airportCamera.isActiveAndEnabled != RenderSettings.fog) {
			RenderSettings.fog = AMCore.Instance.controllers.airportCamera.isActiveAndEnabled;
		}
	}

	public void SetWeather (WeatherCondition weather, EnvironmentType type)
	{
		// currentEnvironment is set before GetColorBasedOnWeather runs, because it reads this
		// field for the fallback cases.
		currentWeatherCondition = weather;
		currentEnvironment = type;
		Color targetFogColor = GetColorBasedOnWeather (weather);

		if (fogColorTween != null) {
			fogColorTween.Kill ();
		}
		fogColorTween = DG.Tweening.DOTween.To (() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, targetFogColor, 0.5f).SetEase (DG.Tweening.Ease.InOutSine);
	}

	public void SetEnvironmentType (EnvironmentType type)
	{
		currentEnvironment = type;
		Color targetFogColor = GetColorBasedOnEnvironment (type);

		if (fogColorTween != null) {
			fogColorTween.Kill ();
		}
		fogColorTween = DG.Tweening.DOTween.To (() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, targetFogColor, 0.5f).SetEase (DG.Tweening.Ease.InOutSine);
	}


	private Color GetColorBasedOnEnvironment(EnvironmentType type){
		switch (type) {
		case EnvironmentType.grass:
			return FogColorGrass;
		case EnvironmentType.snow:
			return FogColorSnow;
		case EnvironmentType.sand:
			return FogColorSand;
		case EnvironmentType.tropical:
			return FogColorTropical;
		default:
			// Any environment type not listed gives white fog.
			return Color.white;
		}
	}

	private Color GetColorBasedOnWeather(WeatherCondition condition){
		switch (condition) {
		case WeatherCondition.good:
			return GetColorBasedOnEnvironment (currentEnvironment);
		case WeatherCondition.rain:
			return FogColorWeatherRain;
		case WeatherCondition.snow:
			return FogColorWeatherSnow;
		case WeatherCondition.fog:
			return FogColorWeatherFog;
		case WeatherCondition.unknown:
			return GetColorBasedOnEnvironment (currentEnvironment);
		default:
			return GetColorBasedOnEnvironment (currentEnvironment);
		}
	}

}
