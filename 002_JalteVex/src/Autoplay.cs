using UnityEngine;

/// <summary>
/// Marker of the developer auto-player in the game scene. AMCore finds it and keeps the reference
/// (AMCore.autoPlay); the switch for it is DebugMaster.AutoplayerEnabled. Nothing in the game calls
/// into it, so it holds no behaviour of its own.
/// </summary>
public class Autoplay : MonoBehaviour
{
}
