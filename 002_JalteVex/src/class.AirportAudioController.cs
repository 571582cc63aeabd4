/*
 * Drives an airport's looping ambient sounds each frame: one weather bed, one clip for the nearest
 * sounding airport entity and one for the nearest airplane. StartListening stores the airport, its
 * world object and the AStarManager. Update then refreshes the three channels for as long as all
 * three references are set. StopListening clears the references and stops any playing clips. Each
 * channel keeps at most one clip and chooses its key every frame: if the key is unchanged it only
 * retargets the volume, otherwise it stops the old clip and plays the new one through
 * DalneRix.Instance.simpleAudioManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirportAudioController : MonoBehaviour {

    /* --Editor-- */

    // Entity clips.
    public float maxAirportEntityRange = 750.0f;
    /// <summary>
    /// Entity volume falls linearly from airportEntityVolume at minAirportEntityRange to zero at
    /// maxAirportEntityRange. Entities at or beyond the max range are ignored.
    /// </summary>
    public float minAirportEntityRange = 25.0f;
    public float airportEntityVolume = 0.4f;

    // Airplane clips - world.
    public float maxAirplaneRange = 1250.0f;
    /// <summary>
    /// Same linear falloff as for entities, but measured from the listener point rather than from
    /// the camera.
    /// </summary>
    public float minAirplaneRange = 25.0f;
    public float airplaneVolume = 0.45f;
    /// <summary>
    /// Pitch bounds for the airplane clip. Pitch climbs toward the max while the nearest airplane
    /// lands or departs, and sinks toward the min otherwise.
    /// </summary>
    public float maxAirplanePitch = 1.15f;
    public float minAirplanePitch = 0.6f;
    /// <summary>
    /// Caps how far along the camera's forward direction the airplane listener point may be pushed.
    /// </summary>
    public float maxListenerForwardDist = 500.0f;

    // Weather condition.
    public float weatherAmbienceVolume = 0.75f;

    /* --Private members-- */

    private bool isListening = false;
    private Airport airport = null;
    private AirportWO airportWO = null;
    private AStarManager aStarManager = null;

    // Entities.
    private SimpleAudioClipData airportEntityClip = null;
    /// <summary>
    /// Maps each entity type to the audio key found for its name. It is built on the first
    /// StartListening and kept across stop and start. Types with no key are absent, so their
    /// entities stay silent.
    /// </summary>
    private Dictionary<AirportEntityType, string> entityTypeAudioKeyRelation = null;

    // Weather condition.
    private SimpleAudioClipData currentWeatherConditionClip = null;

    // Airplanes.
    private SimpleAudioClipData airplaneClip = null;

    
    /* --Public methods-- */

    public void StartListening(Airport airport, AirportWO airportWO, AStarManager aStarManager) {
        // Repeated calls while listening are ignored, so StopListening must come first when
        // switching to another airport.
        if (isListening)
            return;

        isListening = true;

        this.airport = airport;
        this.airportWO = airportWO;
        this.aStarManager = aStarManager;

        InitWeatherCondition();
        InitAirportEntityListening();
        InitAirplaneListening();
    }

    public void StopListening() {
        if (!isListening)
            return;

        isListening = false;

        this.airport = null;
        this.airportWO = null;
        this.aStarManager = null;

        DisposeWeatherCondition();
        DisposeAirportEntityListening();
        DiposeAirplaneListening();
    }


    /* --Private methods-- */
    
    private void Update() {
        // Each update step reads one of these references, so the whole frame is skipped unless all
        // three are set.
        if ((!isListening)            || 
            airport == null           || 
            airportWO == null         || 
            aStarManager == null ) {
            return;
        }

        UpdateWeatherCondition();
        UpdateAiportEntityListening();
        UpdateAirplaneListening();
    }


    // Entities.
    private void InitAirportEntityListening() {
        if (entityTypeAudioKeyRelation == null) {
            AirportEntityType[] allEntityTypes = (AirportEntityType[])System.Enum.GetValues(typeof(AirportEntityType));
            entityTypeAudioKeyRelation = new Dictionary<AirportEntityType, string>();
            foreach (AirportEntityType aeType in allEntityTypes) {
                string entityAudioKey = DalneRix.Instance.simpleAudioManager.FindClosestAvailableKey(aeType.ToString());
                if (entityAudioKey != null) {
                    entityTypeAudioKeyRelation.Add(aeType, entityAudioKey);
                }
            }
        }
    }

    private void DisposeAirportEntityListening() {
        if(airportEntityClip != null)
            DalneRix.Instance.simpleAudioManager.Stop(airportEntityClip, 1.0f);

        airportEntityClip  = null;
    }
     
    private void UpdateAiportEntityListening() {
        Vector3 camPosition = Camera.main.transform.position;
        // Starting the best distance at the squared max range means only entities strictly inside
        // that range can be chosen, and only if their type has an audio key. Comparing squared
        // distances avoids a square root per entity.
        float bestDistanceSqr = maxAirportEntityRange * maxAirportEntityRange;
        int closestEntityIndex = -1;

        int i = airport.entities.Count;
        while (--i > -1) {
            AirportEntity airportEntity = airport.entities[i];
            float distSqr = (airportEntity.transform.position - camPosition).sqrMagnitude;

            if (distSqr < bestDistanceSqr && entityTypeAudioKeyRelation.ContainsKey(airportEntity.airportEntityWO.myData.airportEntityType)) {
                bestDistanceSqr = distSqr;
                closestEntityIndex = i;
            }
        }

        float maxRange = maxAirportEntityRange;
        float minRange = minAirportEntityRange;

        // Example: an entity 387.5 units away gives t = (387.5 - 25) / (750 - 25) = 0.5 and a
        // volume of 0.5 * 0.4 = 0.2. At 25 units or closer, t clamps to 0 and the volume is the
        // full 0.4.
        float t = Mathf.Clamp01((Mathf.Sqrt(bestDistanceSqr) - minRange) / (maxRange - minRange));

        float volume = (1.0f - t) * airportEntityVolume;

        if (closestEntityIndex != -1) {
            AirportEntity bestAirportEntity = airport.entities[closestEntityIndex];
            string relatedAudioKey = entityTypeAudioKeyRelation[bestAirportEntity.airportEntityWO.myData.airportEntityType];

            if (airportEntityClip != null) {
                // A nearest entity of a differently keyed type swaps clips. The same key only
                // retargets the volume, so the loop keeps playing.
                if (airportEntityClip.key != relatedAudioKey) {
                    DalneRix.Instance.simpleAudioManager.Stop(airportEntityClip, 0.35f);
                    airportEntityClip = null;
                }
                else {
                    airportEntityClip.targetVolume = volume;
                }
            }

            if(airportEntityClip == null && relatedAudioKey != null) {
                airportEntityClip = DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXAmbience, relatedAudioKey, volume, true, 0.35f, 1.0f, false);
            }
        }
        else {
            if (airportEntityClip != null) {
                DalneRix.Instance.simpleAudioManager.Stop(airportEntityClip, 0.35f);
                airportEntityClip = null;
            }
        }
    }


    // Airplanes.
    private void InitAirplaneListening() {

    }

    private void DiposeAirplaneListening() {
        if (airplaneClip != null)
            DalneRix.Instance.simpleAudioManager.Stop(airplaneClip, 0.5f);

        airplaneClip = null;
    }

    private void UpdateAirplaneListening() {
        Vector3 camPosition = Camera.main.transform.position;
        Vector3 camForward = Camera.main.transform.forward;

        // With the camera looking down, camPosition.y / camForward.y is negative. The listener
        // then lands where the view ray meets the y = 0 plane, capped at maxListenerForwardDist
        // along the ray. Example: at height 100 with forward.y = -0.5 the ratio is -200, so the
        // listener sits 200 units ahead at ground level; at height 300 the ratio of -600 is capped
        // to -500.
        Vector3 listenerPosition = camPosition - (camForward * (Mathf.Max((camPosition.y / camForward.y), -maxListenerForwardDist)));
        Debug.DrawRay(listenerPosition, (Vector3.up * 50.0f), Color.red);

        float bestDistanceSqr = maxAirplaneRange * maxAirplaneRange;
        int closestAirplaneIndex = -1;

        int i = aStarManager.airplanes.Count;
        while (--i > -1) {
            L2Airplane airplane = aStarManager.airplanes[i];
            float distSqr = (airplane.transform.position - listenerPosition).sqrMagnitude;

            if (distSqr < bestDistanceSqr) {
                bestDistanceSqr = distSqr;
                closestAirplaneIndex = i;
            }
        }

        float maxRange = maxAirplaneRange;
        float minRange = minAirplaneRange;
        float t = Mathf.Clamp01((Mathf.Sqrt(bestDistanceSqr) - minRange) / (maxRange - minRange));
        float volume = (1.0f - t) * airplaneVolume;

        if (closestAirplaneIndex != -1) {
            L2Airplane bestAirplane = aStarManager.airplanes[closestAirplaneIndex];
            // The clip key is the airplane's world-object Key, so a change of nearest airplane
            // swaps clips only when the keys differ.
            string relatedAudioKey = bestAirplane.myAirplaneWO.Key;

            if (airplaneClip != null) {
                if (airplaneClip.key != relatedAudioKey) {
                    DalneRix.Instance.simpleAudioManager.Stop(airplaneClip, 0.35f);
                    airplaneClip = null;
                }
                else {
                    airplaneClip.targetVolume = volume;

                    if (bestAirplane.myAirplaneWO.State == AirplaneState.isLanding || bestAirplane.myAirplaneWO.State == AirplaneState.isDeparting) {
                        // Pitch moves by a third of the frame time per frame, so sweeping from 0.6
                        // to 1.15 takes about 1.65 seconds. Pitch is adjusted only while the same
                        // key keeps playing.
                        airplaneClip.pitch = Mathf.Min(maxAirplanePitch, airplaneClip.pitch + Time.deltaTime / 3.0f);
                    } else {
                        airplaneClip.pitch = Mathf.Max(minAirplanePitch, airplaneClip.pitch - Time.deltaTime / 3.0f);
                    }
                }
            }

            if (airplaneClip == null && relatedAudioKey != null) {
                airplaneClip = DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXAmbience, relatedAudioKey, volume, true, 1.0f, minAirplanePitch, false);
            }
        }
        else {
            if (airplaneClip != null) {
                DalneRix.Instance.simpleAudioManager.Stop(airplaneClip, 0.5f);
                airplaneClip = null;
            }
        }
    }


    // Weather condition.
    private void InitWeatherCondition() {
        
    }

    private void DisposeWeatherCondition() {
        if(currentWeatherConditionClip != null)
            DalneRix.Instance.simpleAudioManager.Stop(currentWeatherConditionClip, 0.5f);

        currentWeatherConditionClip = null;
    }

    private void UpdateWeatherCondition() {
        string conditionaAudioKey = "goodAmbience";
        // Fog and rain pick their own keys; snow and every other condition use goodAmbience.
        switch (airportWO.weatherCondition) {
            case WeatherCondition.fog:  conditionaAudioKey = "WindAmbience";
                break;
            case WeatherCondition.rain: conditionaAudioKey = "rainAmbience";
                break;
            case WeatherCondition.snow: conditionaAudioKey = "goodAmbience";
                break;
        }

        // The weather clip is replaced only when its key changes, so weatherAmbienceVolume takes
        // effect only when a clip starts.
        if (currentWeatherConditionClip != null && currentWeatherConditionClip.key != conditionaAudioKey) {
            DalneRix.Instance.simpleAudioManager.Stop(currentWeatherConditionClip, 0.25f);
            currentWeatherConditionClip = null;
        }

        if (currentWeatherConditionClip == null) {
            currentWeatherConditionClip = DalneRix.Instance.simpleAudioManager.Play(AudioChannel.amAudioSFXAmbience, conditionaAudioKey, weatherAmbienceVolume, true, 0.5f);
        }
    }
}
