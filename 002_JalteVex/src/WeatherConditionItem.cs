/*
 * Pairs a weather condition, its previous value, a scene GameObject and an airport key; the
 * constructor sets all of them except the previous condition.
 */
using UnityEngine;

public class WeatherConditionItem
{
    public WeatherCondition weatherCondition;
    public WeatherCondition oldWeatherCondition;
    public GameObject myGO;
    public string airportKey = string.Empty;

    public WeatherConditionItem(WeatherCondition wc, GameObject go, string aKey)
    {
        this.weatherCondition = wc;
        this.myGO = go;
        this.airportKey = aKey;
    }
}
