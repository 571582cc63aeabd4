/*
 * Inspector-tunable penalty and speed multipliers plus a minimum and maximum activity duration,
 * with no logic of its own.
 */
using UnityEngine;

public class HumanActivitySettings : MonoBehaviour
{
    public float HappynessDecreasePenalty = 1.5f;
    public float SpawnMultiplierPenalty = 0.8f;
    public float AirplaneHealthDecreasePenalty = 1.25f;
    public float AirplaneStateSpeedMultiplier = 0.75f;
    public float ActivityDurationMin = 15f;
    public float ActivityDurationMax = 150f;
}
