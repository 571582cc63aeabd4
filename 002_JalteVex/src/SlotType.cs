/// <summary>
/// Set by AirportHelper from the slot name: "slot_main", "slot_upgrade..." or "slot_gate...".
/// </summary>
public enum SlotType
{
    main,
    upgrade,
    gate
}
