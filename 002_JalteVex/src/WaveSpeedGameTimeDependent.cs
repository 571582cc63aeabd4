/*
 * Sets the water material's _GameTime to the fractional part of GameTime.GlobalGameTime ×
 * waterSpeed, so the value cycles from 0 to 1. On platforms marked fallbackRequired, the component
 * removes itself in Awake.
 */
using UnityEngine;

public class WaveSpeedGameTimeDependent : MonoBehaviour
{
    Material waterMat;
    public string waterSpeedShaderProperty = "_WaterSpeed";
    public float waterSpeed = 1;

    void Awake()
    {
        waterMat = GetComponent<Renderer>().material;

        if (DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired)
            Destroy(this); // No water fx on fallback platforms
    }

    void Update()
    {
        if (waterMat != null)
        {
            float globalTime = GameTime.GlobalGameTime * waterSpeed;
            waterMat.SetFloat("_GameTime", globalTime - Mathf.Floor(globalTime));
        }
    }
}
