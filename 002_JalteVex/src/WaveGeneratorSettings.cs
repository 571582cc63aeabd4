/*
 * Public fields with defaults that can be changed in the Unity inspector. They are grouped by era
 * suffix (Pioneers, Global, Jet, Modern) and by haul length. The class has no logic of its own.
 */
using UnityEngine;

public class WaveGeneratorSettings : MonoBehaviour
{
    /// <summary>
    /// Unit sizes and injected connection units double from one era to the next, for example 8, 16,
    /// 32 and 64.
    /// </summary>
    public int UnitSizePioneers = 8;
    public int UnitSizeGlobal = 16;
    public int UnitSizeJet = 32;
    public int UnitSizeModern = 64;

    public int AwakeConnectionUnitsInjectPioneers = 32;
    public int AwakeConnectionUnitsInjectGlobal = 64;
    public int AwakeConnectionUnitsInjectJet = 128;
    public int AwakeConnectionUnitsInjectModern = 256;

    public float GlobalWaveSpeedPioneers = 0.005f;
    public float GlobalWaveSpeedGlobal = 0.0075f;
    public float GlobalWaveSpeedJet = 0.0125f;
    public float GlobalWaveSpeedModern = 0.02f;

    /// <summary>
    /// Spawn boosts rise with haul length, while TransferHubChoice factors fall from 1 for short
    /// haul to 0.1 for long haul.
    /// </summary>
    public float ShortHaulSpawnBoost = 1f;
    public float MediumHaulSpawnBoost = 1.15f;
    public float LongHaulSpawnBoost = 1.3f;

    public float OutgoingConnMultiplier = 0.4f;
    public float OutgoingConnLonghaulFactor = 1;
    public float OutgoingConnMediumhaulFactor = 0.6f;
    public float OutgoingConnShorthaulFactor = 0.35f;

    public float TransferHubChoiceLonghaulFactor = 0.1f;
    public float TransferHubChoiceMediumhaulFactor = 0.333f;
    public float TransferHubChoiceShorthaulFactor = 1;

    public float GateActivityClass_FewFactor = 0.5f;
    public float GateActivityClass_CrowdedFactor = 1f;

    public int[] SpawnMaxCapacity_Pioneers = new int[3] { 15, 16, 400 };
    public int[] SpawnMaxCapacity_Global = new int[3] { 40, 40, 400 };
    public int[] SpawnMaxCapacity_Jet = new int[3] { 60, 128, 400 };
    public int[] SpawnMaxCapacity_Modern = new int[3] { 60, 450, 600 };
}
