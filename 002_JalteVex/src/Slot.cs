using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System;

/// <summary>
/// Slot
/// </summary>
[System.Serializable]
public class Slot {

	/// <summary>
	/// Flag indicating tha this slot is occupied
	/// </summary>
	public bool occupied = false;
	/// <summary>
	/// The name of this Gameobject
	/// </summary>
	public string name;
	/// <summary>
	/// The area this slot belongs to
	/// </summary>
	public Area parentArea;
	/// <summary>
	/// Reference to the transform gameobject for this slot
	/// </summary>
	public Transform transform;
	/// <summary>
	/// Reference to the GameObject that occupies this Slot
	/// </summary>
	public GameObject currentEntityGO;
	/// <summary>
	/// Reference to the map object that occupies this Slot
	/// </summary>
	public AirportEntityWO currentEntityWO;

	/// <summary>
	/// Slot Type
	/// </summary>
	public SlotType slotType;

	/// <summary>
	/// Compatibal building types
	/// </summary>
	public List<AirportEntityType> compatibleBuildings = new List<AirportEntityType> ();

	/// <summary>
	/// Constructor for <see cref="Slot"/> class.
	/// </summary>
	public Slot () {
	}

	/// <summary>
	/// Resets the slot by deleting all stored values
	/// </summary>
	public void Reset(){
		// Name, parent area, transform, type and compatible buildings are kept; only occupancy and
		// the occupant references are cleared.
		occupied = false;

		currentEntityGO = null;
		currentEntityWO = null;
	}
}
