/*
 * Holds passenger tuning values: happiness decrease by era suffix and by haul length, a transfer
 * dropout rate, and a duration and random pair for eight passenger states. The pairs are exposed
 * through stateProgressions, keyed by PassengerState. The constructor fills the map and Awake
 * repoints it at the deserialized field objects, so readers get Inspector values only once Awake
 * has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PassengerStateSettings : MonoBehaviour
{
    public float happinessDecreasePioneers = .2f;
    public float happinessDecreaseGlobal = .4f;
    public float happinessDecreaseJet = .6f;
    public float happinessDecreaseModern = .8f;

    public float happinessDecreaseShortHaul = .5f;
    public float happinessDecreaseMediumHaul = .45f;
    public float happinessDecreaseLongHaul = .4f;

    public float TransferPassengerDropoutRate = .333f;

    /// <summary>
    /// Each pair is (duration, random); these constructor values are defaults that Unity overwrites
    /// with serialized data.
    /// </summary>
    [SerializeField]
    private StateProgressionSetting enteringAirport = new StateProgressionSetting(5f, 3f);
    [SerializeField]
    private StateProgressionSetting atTerminal = new StateProgressionSetting(5f, .5f);
    [SerializeField]
    private StateProgressionSetting atGate = new StateProgressionSetting(30f, .5f);
    /// <summary>
    /// Stored under PassengerState.inGateQueue, not under a key named after this field.
    /// </summary>
    [SerializeField]
    private StateProgressionSetting inQueue = new StateProgressionSetting(5f, 1f);
    [SerializeField]
    private StateProgressionSetting isBoarding = new StateProgressionSetting(0f, 0f);
    [SerializeField]
    private StateProgressionSetting atDropOff = new StateProgressionSetting(10f, 1f);
    [SerializeField]
    private StateProgressionSetting atBagageBelts = new StateProgressionSetting(10f, 1.5f);
    [SerializeField]
    private StateProgressionSetting isLeaving = new StateProgressionSetting(10f, 1.5f);

    /// <summary>
    /// Created at declaration so the constructor can Add into it. Unity does not serialize a
    /// Dictionary, so it is never restored from saved data.
    /// </summary>
    [HideInInspector]
    public Dictionary<PassengerState, StateProgressionSetting> stateProgressions = new Dictionary<PassengerState, StateProgressionSetting>();

    /// <summary>
    /// The dictionary is filled in the constructor from the field initializers and refreshed in
    /// Awake with the values Unity deserializes into the fields. A duplicate key
    /// would make Add throw.
    /// </summary>
    public PassengerStateSettings()
    {
        stateProgressions.Add(PassengerState.enteringAirport, enteringAirport);
        stateProgressions.Add(PassengerState.atTerminal, atTerminal);
        stateProgressions.Add(PassengerState.atGate, atGate);
        stateProgressions.Add(PassengerState.inGateQueue, inQueue);
        stateProgressions.Add(PassengerState.isBoarding, isBoarding);
        stateProgressions.Add(PassengerState.atDropOff, atDropOff);
        stateProgressions.Add(PassengerState.atBagageBelts, atBagageBelts);
        stateProgressions.Add(PassengerState.isLeaving, isLeaving);
    }

    /// <summary>
    /// Uses the indexer rather than Add, so the keys the constructor created are overwritten
    /// without throwing.
    /// </summary>
    private void Awake()
    {
        stateProgressions[PassengerState.enteringAirport] = enteringAirport;
        stateProgressions[PassengerState.atTerminal] = atTerminal;
        stateProgressions[PassengerState.atGate] = atGate;
        stateProgressions[PassengerState.inGateQueue] = inQueue;
        stateProgressions[PassengerState.isBoarding] = isBoarding;
        stateProgressions[PassengerState.atDropOff] = atDropOff;
        stateProgressions[PassengerState.atBagageBelts] = atBagageBelts;
        stateProgressions[PassengerState.isLeaving] = isLeaving;
    }
}
