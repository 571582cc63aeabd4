/*
 * Fades the globe's land, water, vegetation and atmosphere materials between two looks by driving
 * their "_ConnectionMode" shader value from 0 to 1 and back. Start finds each material by
 * GameObject name. FadeIn and FadeOut only start from the matching settled state, so a call made
 * during a transition is ignored. Update then steps transitionLerp each frame until the state
 * settles. FadeIn switches weather effects off, and FadeOut switches them on and clears airport
 * highlights.
 */
using UnityEngine;


using BRAROZA;

public class GlobeVisualStateHandler : MonoBehaviour {

    // LERPS:
    [HideInInspector]
    public float transitionLerp;
    
    // MEMBERS:
    [HideInInspector]
    public GlobeVisualState state;
    
    [HideInInspector]
    private Material landMaterial;
    private Material waterMaterial;
    private Material treeMaterial;
    private Material atmosphereMaterial;

    private AirportHighlighter airportHighlighter;

    private GameObject[] weatherFX;

    // CONFIG:
    public float transitionTime = 1.0f;

    void Start () {
        landMaterial = FindMaterial("land");
        waterMaterial = FindMaterial("water");
        treeMaterial = FindMaterial("earthVegetatie");
        atmosphereMaterial = FindMaterial("AtmosphereSpacePlane");

        airportHighlighter = (AirportHighlighter)FindObjectOfType(typeof(AirportHighlighter));
        
        if(landMaterial != null && DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.optimal){
        }
    }

    Material FindMaterial(string gameObjectName){

        GameObject gameObject = GameObject.Find(gameObjectName);

        if(gameObject != null){
            // Only the first material of the named object is used; a missing object leaves the
            // field null, and each later use checks for that.
            return MaterialHelper.GetAllMaterials(gameObject,null, false)[0];
        }

        return null;
    }

    public void FadeIn()
    {
        if (state != GlobeVisualState.disabled)
            return;
        state = GlobeVisualState.transitionIn;
        transitionLerp = 0.0f;

        AMCore.Instance.weatherManager.ToggleWeatherFX (false);
    }

    public void FadeOut()
    {
        if (state != GlobeVisualState.enabled)
            return;

        state = GlobeVisualState.transitionOut;
        transitionLerp = 1.0f;

        airportHighlighter.StopAllHighlights();

        AMCore.Instance.weatherManager.ToggleWeatherFX (true);
    }

    void Update()
    {
        // Check its state
        switch (state) {
        case GlobeVisualState.transitionIn:

            // Clamp01 keeps the value at exactly 1, so the equality test below can fire. For
            // example, with transitionTime 1 and frames of 0.25 s, the value reaches 1 on the
            // fourth frame.
            transitionLerp = Mathf.Clamp01(transitionLerp + Time.deltaTime / transitionTime);

            UpdateTransitions();

            if (transitionLerp == 1) {
                transitionLerp = 1.0f;
                OnTransitionInComplete();
            }
            break;
        case GlobeVisualState.transitionOut:

            transitionLerp = Mathf.Clamp01(transitionLerp - Time.deltaTime/transitionTime);

            UpdateTransitions();

            if (transitionLerp == 0) {
                transitionLerp = 0.0f;
                OnTransitionOutComplete();
            }
            break;
        }
    }

    void OnTransitionInComplete()
    {
        state = GlobeVisualState.enabled;
    }

    void OnTransitionOutComplete()
    {
        state = GlobeVisualState.disabled;
    }

    void UpdateTransitions()
    {

        // The eased value, not the linear lerp, goes to every material, so all of them move in
        // step.
        float interpolant = MathHelper.EaseInOutQ(transitionLerp, 0.0f, 1.0f, 1);

        // Land only animates on optimal-performance platforms and otherwise keeps its last value.
        if(landMaterial != null && DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.optimal)
            landMaterial.SetFloat("_ConnectionMode", interpolant);

        if (waterMaterial != null)
            waterMaterial.SetFloat("_ConnectionMode", interpolant);

        if (treeMaterial != null)
            treeMaterial.SetFloat("_ConnectionMode", interpolant);

        if (atmosphereMaterial != null)
            atmosphereMaterial.SetFloat("_ConnectionMode", interpolant);
    }

    public void SetWeatherLerps(float north, float south){

        if (landMaterial != null) {
            // North drives intensity B and south drives intensity A.
            landMaterial.SetFloat("_WeatherIntensityB", north);
            landMaterial.SetFloat("_WeatherIntensityA", south);
        } else {
            Log.Do(BRAROZA.DebugPriority.HIGH, "SetWeatherLerps::landMaterial is NULL!");
        }
    }
}
