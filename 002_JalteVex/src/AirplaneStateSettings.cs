/*
 * Holds Inspector-tuned airplane values. In Awake it gathers twelve serialized duration and random
 * pairs into stateProgressions, keyed by AirplaneState. Readers must wait until Awake has run,
 * since the map is null before then, and a state missing from it throws on lookup.
 * GetCruisingSpeed reads the speed table by the enum's integer value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AirplaneStateSettings : MonoBehaviour
{
    // Setting for state
    public float[] cruisingSpeedClassifications;
    /// <summary>
    /// Not serialized by Unity; it is built in Awake and holds the same StateProgressionSetting
    /// instances as the fields, so changes made through it alter those fields' objects.
    /// </summary>
    [HideInInspector]
    public Dictionary<AirplaneState, StateProgressionSetting> stateProgressions;
    
    public int maxBordingPriorityCycles = 50;
    public int maxInAirQueueCycles = 10;

    public float upkeepIncrement = 1f;
    public float maintenanceHealthDecrement = 0.4f;
    public float maintenanceHealthThreshold = .35f;
    public float maintenanceRepairSpeed = 2f;
    public float maintenanceBottomCostReduction = 20f;

    public float deicingAmountThreshold = 0.35f;
    public float deicingBaseRepairSpeed = 0.01f;
    public float deicingExtraRepairSpeed = 0.005f;
    public float cruisingSpeedMultiplier = 0.01f;
    public float cruisingDurationDamagedMultiplier = 2f;
    public float cruisingDurationIcedMultiplier = 2f;

    public float stateIsFlyingBaseDuration = 5f;
   
    /// <summary>
    /// The constructor values are only defaults; Unity replaces them with the serialized Inspector
    /// values before Awake builds the map.
    /// </summary>
    [SerializeField]
    private StateProgressionSetting idle = new StateProgressionSetting(10f, 2f);
    [SerializeField]
    private StateProgressionSetting taxiToGate = new StateProgressionSetting(8f, 1.5f);
    [SerializeField]
    private StateProgressionSetting atGate = new StateProgressionSetting(30f, 0f);
    [SerializeField]
    private StateProgressionSetting taxiToRunway = new StateProgressionSetting(5f, 1.5f);
    [SerializeField]
    private StateProgressionSetting isDeparting = new StateProgressionSetting(6f, 0f);
    [SerializeField]
    private StateProgressionSetting inAirQueue = new StateProgressionSetting(45, 0f);
    [SerializeField]
    private StateProgressionSetting isDescending = new StateProgressionSetting(6f, 0f);
    [SerializeField]
    private StateProgressionSetting isLanding = new StateProgressionSetting(4f, 0f);
    [SerializeField]
    private StateProgressionSetting taxiToDropOff = new StateProgressionSetting(5f, 3f);
    [SerializeField]
    private StateProgressionSetting atDropOff = new StateProgressionSetting(10f, 1.5f);
    [SerializeField]
    private StateProgressionSetting taxiToMaintenance = new StateProgressionSetting(12f, 1.5f);
    [SerializeField]
    private StateProgressionSetting taxiToDeicing = new StateProgressionSetting(5f, 1.5f);

    private void Awake()
    {
        // Add with a repeated key would throw, so each state may appear only once here.
        stateProgressions = new Dictionary<AirplaneState, StateProgressionSetting>
            {
                {AirplaneState.idle, idle},
                {AirplaneState.taxiToGate, taxiToGate},
                {AirplaneState.atGate, atGate},
                {AirplaneState.taxiToRunway, taxiToRunway},
                {AirplaneState.isDescending, isDescending},
                {AirplaneState.isDeparting, isDeparting},
                {AirplaneState.inAirQueue, inAirQueue},
                {AirplaneState.isLanding, isLanding},
                {AirplaneState.taxiToDropOff, taxiToDropOff},
                {AirplaneState.atDropOff, atDropOff},
                {AirplaneState.taxiToMaintenance, taxiToMaintenance},
                {AirplaneState.taxiToDeicing, taxiToDeicing}
            };
    }

    /// <summary>
    /// The array needs one entry per SpeedClassification in enum order: a classification whose
    /// integer is 2 reads element 2, and one past the end throws IndexOutOfRangeException.
    /// </summary>
    public float GetCruisingSpeed(SpeedClassification speedClassification)
    {
        return cruisingSpeedClassifications[(int) speedClassification];
    }
}
