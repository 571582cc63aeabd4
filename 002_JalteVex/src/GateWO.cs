/*
 * A gate is an airport entity that can be bound to one destination airport and keeps its own
 * passenger queue. It finds the destination, the parent airport's connection to it and its owning
 * terminal on first read and caches them. Changing DestinationKey or ParentTerminalID clears the
 * matching caches.
 */
using UnityEngine;
using System;
using JalteVex.Garvavik;

[Serializable]
public class GateWO : AirportEntityWO, IPassengersQueueWO
{
	[SerializeField]	[Savable]	string _destinationKey;
	public bool isSelectedForBoost;
	AirportWO _destination;
	ConnectionData _connection;
	TerminalWO _parentTerminal;

	[Savable] public int _parentTerminalID = -1;
	[Savable] public PassengersQueue gatePassengers = new PassengersQueue();

	/// <summary>
	/// A null or empty key marks the gate as free in AirportWO's gate searches.
	/// </summary>
	public string DestinationKey { get { return _destinationKey; } set { _destinationKey = value; _destination = null; _connection = null; } }
	public int ParentTerminalID { get { return _parentTerminalID; } set { _parentTerminalID = value; _parentTerminal = null; } }
	public AirportWO Destination
	{
		get {
			if (_destination == null)
			{
				_destination = AMCore.Instance.worldData.airports.Find( item => item.Key==DestinationKey );
			}
			return _destination;
		}
	}
	public ConnectionData Connection {
		get {
			// The connection stays null, and the search is retried on each read, while there is no
			// parent airport or no matching connection.
			if ( _connection == null && ParentAirport != null )
			{
				_connection = ParentAirport.GetConnectionByDestinationKey( _destinationKey );
			}
			return _connection;
		}
	}
	public TerminalWO ParentTerminal { 
		get {
			if (_parentTerminal == null && ParentAirport!=null) {
				_parentTerminal = ParentAirport.Terminals.Find(item => item.ID == _parentTerminalID);
			}
			return _parentTerminal;
		}
	}

	public PassengersQueue GetPassengersQueue()
	{
		return gatePassengers;
	}

	public override void Dispose()
	{
		base.Dispose();

		if (gatePassengers != null)
		{
			gatePassengers.Dispose();
			gatePassengers = null;
		}
		_parentTerminalID = 0;
		_destinationKey = null;
		_destination = null;
		_connection = null;
		_parentTerminal = null;
	}
}
