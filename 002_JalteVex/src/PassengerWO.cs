/*
 * Tracks one passenger unit as a world object: its state, happiness, unit size, current place and
 * destination. Location is kept both as a parent world-object ID and as a current airport key.
 * When the key is empty it is derived from the parent, and the parent's type decides which key is
 * used. Parent and airports are looked up by ID or key on first read and cached, and the setters
 * clear those caches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using JalteVex.Garvavik;


[Serializable]
public class PassengerWO : WorldObject
{
	#region Variables
	[Savable] public PassengerState State;
	[Savable] public float StatePosition;
	public float StateDuration = -1;
	[Savable] public bool HasArrived;
	[Savable] public float Happiness = 100;
	[Savable] public float HappinessDecrementFactor = 1;
	[Savable] public int UnitSize = 1;		//	Size of Pax Unit this object represents
	[SerializeField] [Savable]	int _ParentID = -1;
	[SerializeField] [Savable]	string _CurrentAirportKey;
	[Savable] [SerializeField]	string _DestinationKey;
	[Savable] public float InitGameTimeStamp;
	[SerializeField] public bool isClone;
	public bool IsTransfer;
	public bool IsTransfering = true;
	[NonSerialized]	[HideInInspector]	public List<string> VisitedAirports = new List<string>();
	[NonSerialized] [HideInInspector]	PassengerSharedInfo _mySharedInfo;
	[NonSerialized] [HideInInspector]	WorldObject _Parent;
	[NonSerialized] [HideInInspector]	AirportWO _CurrentAirport;
	[NonSerialized] [HideInInspector]	AirportWO _Destination;
	#endregion
	[HideInInspector] public PassengerSharedInfo mySharedInfo { get { if (_mySharedInfo == null) _mySharedInfo = AMCore.Instance.libraries.sharedInfo.PassengerSharedInfo; return _mySharedInfo; } }

	#region ParentID Experimental
		/// <summary>
		/// Assigning the same ID keeps the cached parent. A different ID drops the cache, so Parent
		/// looks the object up again.
		/// </summary>
		public int ParentID {
			get {
				return _ParentID;
			}
			set {
				if (_ParentID != value) {
					_ParentID = value;
					_Parent = null;
				}
			}
		}
	
		/// <summary>
		/// Only an empty string triggers derivation; a null key is returned as is. A gate or
		/// terminal supplies its parent airport key, an airport its own key, and an airplane the
		/// airport it departed from. Any other or missing parent is logged and the key stays empty,
		/// so the derivation repeats on the next read.
		/// </summary>
		public string CurrentAirportKey {		// I will be obsolete! in favor of ParentID
			get {
				if (_CurrentAirportKey == string.Empty)
				{
					WorldObject parent = AMCore.Instance.worldData.GetWorldObjectByID(ParentID);
					if (parent is GateWO)
					{
						_CurrentAirportKey = (parent as GateWO).ParentAirportKey;
					}
					else if (parent is TerminalWO)
					{
						_CurrentAirportKey = (parent as TerminalWO).ParentAirportKey;
					}
					else if (parent is AirportWO)
					{
						_CurrentAirportKey = (parent as AirportWO).Key;
					}
					else if (parent is AirplaneWO)
					{
						_CurrentAirportKey = (parent as AirplaneWO).DepartedFromAirportKey;
					}
					else
					{
						Debug.LogError("Could not found worldobject for " + parent);
					}
				}
				return _CurrentAirportKey;
			}
			set {
				_CurrentAirportKey = value;
				_CurrentAirport = null;
			}
		}
	
		public string DestinationKey {
			get {
				return _DestinationKey;
			}
			set {
				_DestinationKey = value;
				_Destination = null;
			}
		}
	
		[HideInInspector]
		public WorldObject Parent {
			get {
				if (_Parent == null)
					_Parent = AMCore.Instance.worldData.GetWorldObjectByID(_ParentID);
				return _Parent;
			}
			// Keeps _ParentID in step with the assigned object, so a later ParentID read matches
			// it. Assigning null stores -1.
			set {
				if (_Parent!=value) {
					_Parent = value;
					_ParentID = value == null ? -1 : value.ID;
				}
			}
		}
	
		[HideInInspector]
		public AirportWO CurrentAirport {
			// Reads CurrentAirportKey, so an empty key may first be resolved from the parent. A
			// failed search stays null and is retried on the next read.
			get {
				if (_CurrentAirport==null)
					_CurrentAirport = AMCore.Instance.worldData.airports.Find(item => item.Key == CurrentAirportKey);
				return _CurrentAirport;
			}
		}
	
		[HideInInspector]
		public AirportWO Destination {
			get {
				if (_Destination==null)
					_Destination = AMCore.Instance.worldData.airports.Find(item => item.Key==DestinationKey);
				return _Destination;
			}
		}
	#endregion

	/// <summary>
	/// Game time elapsed since InitGameTimeStamp, measured against the global game clock.
	/// </summary>
	public float LifeTime { get { return GameTime.GlobalGameTime - InitGameTimeStamp; } }

	#region Inherited
	public override WOSharedInfo GetSharedInfo()
	{
		return mySharedInfo;
	}

	/// <summary>
	/// Passengers have no scene component: this always returns null, and SetComponent ignores its
	/// argument.
	/// </summary>
	public override IWorldObjectComponent GetMyComponent()
	{
		return null;
	}

	public override void SetComponent(IWorldObjectComponent value)
	{
	}
	#endregion

	/// <summary>
	/// VisitedAirports is nulled here, so it must not be touched after disposal.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		State = PassengerState.idle;
		StatePosition = 0;
		StateDuration = 0;
		Happiness = 0;
		HappinessDecrementFactor = 0;
		UnitSize = 0;
		IsTransfer = false;
		IsTransfering = false;
		if (VisitedAirports != null)
		{
			VisitedAirports.Clear();
			VisitedAirports = null;
		}
		HasArrived = false;
		InitGameTimeStamp = 0;
		_ParentID = 0;
		_CurrentAirportKey = null;
		_DestinationKey = null;
		_Parent = null;
		_CurrentAirport = null;
		_Destination = null;
		_mySharedInfo = null;
	}
}
