/*
 * Describes a route between two airports, saved by their keys together with the distance class,
 * primary flag, popularity, ticket price level and a lock flag. Construction resolves both
 * airports, computes the real and game distances and the class through GlobeHelper, and caches the
 * airports. Later, the airport and gate properties rebuild that cache from the keys on demand, and
 * ClearRelations or Dispose drops it. Popularity changes are logged into a history, which sits
 * alongside the income and expense histories.
 */
using UnityEngine;
using JalteVex.Garvavik;
using DG.Tweening;


// Airport Connection Data
[System.Serializable]
[Editable]
public class ConnectionData
{
	[Savable]
	public string StartKey;
	[Savable]
	public string DestinationKey;
	[Savable]
	public DistanceClassification DistanceClass;

	[Savable]
	public bool isPrimairy;
	
	public float RealGlobeDistance;
	public float GameGlobeDistance;

	private AirportWO _destinationAirport;
	private AirportWO _startAirport;
	private GateWO _gate;
	
	private FieldHistory _incomeHistory = new FieldHistory(-1);
	private FieldHistory _expenseHistory = new FieldHistory(-1);
	private FieldHistory _popularityPointsHistory = new FieldHistory(-1);



	[SerializeField]
	[Savable]
	private int _popularityPoints = 1;



	[Savable]
	public TicketPriceIndicator priceIndicator = TicketPriceIndicator.normal;

	[Savable]
	public bool activityLocked = false;

	public ConnectionData(string StartKey, string DestinationKey)
	{
		// An unknown key leaves that airport null, and InitConstructor then fails when it reads
		// its Key.
		AirportWO Start = AMCore.Instance.worldData.airports.Find(item => {return item.Key == StartKey;});
		AirportWO Destination = AMCore.Instance.worldData.airports.Find(item => {return item.Key == DestinationKey;});
		InitConstructor(Start,Destination);
	}
	
	public ConnectionData(AirportWO StartAirport, AirportWO DestinationAirport)
	{
		InitConstructor(StartAirport,DestinationAirport);
	}

	public FieldHistory incomeHistory
	{
		get
		{
			// Each history getter recreates its history whenever the field is null, so callers
			// always receive an object.
			if (_incomeHistory == null)
			{
				_incomeHistory = new FieldHistory(-1);
			}
			return _incomeHistory;
		}
	}

	public FieldHistory expenseHistory
	{
		get
		{
			if (_expenseHistory == null)
			{
				_expenseHistory = new FieldHistory(-1);
			}
			return _expenseHistory;
		}
	}

	public FieldHistory popularityPointsHistory
	{
		get
		{
			if (_popularityPointsHistory == null)
			{
				_popularityPointsHistory = new FieldHistory(-1);
			}
			return _popularityPointsHistory;
		}
	}

	public int PopularityPoints
	{
		get
		{
			return _popularityPoints;
		}

		set
		{
			// Only changes are recorded. Setting 3 when the value is 1 stores 3 and appends 3 to
			// the history, while setting 1 again does nothing.
			if (value == _popularityPoints)
				return;

			_popularityPoints = value;

			if (popularityPointsHistory != null)
				popularityPointsHistory.AddValue(value);
		}
	}
	
	private void InitConstructor(AirportWO StartAirport, AirportWO DestinationAirport)
	{
		StartKey = StartAirport.Key;
		DestinationKey = DestinationAirport.Key;

		RealGlobeDistance = GlobeHelper.CalcRealGlobeDistance(StartAirport,DestinationAirport);
		GameGlobeDistance = GlobeHelper.CalcGameGlobeDistance(StartAirport,DestinationAirport);
		DistanceClass = GlobeHelper.CalcDistanceClassification(StartAirport,DestinationAirport);
		
		_startAirport = StartAirport;
		_destinationAirport = DestinationAirport;
	}
	
	public void ClearRelations()
	{
		_gate = null;
		_startAirport = null;
		_destinationAirport = null;
	}
	
	public AirportWO StartAirport
	{
		
		get 
		{
			if (_startAirport == null)
			{
				_startAirport = AMCore.Instance.worldData.airports.Find(item => {return item.Key == StartKey;});
			}
			return _startAirport;
		}
	}
	
	public AirportWO DestinationAirport
	{
		get 
		{
			if (_destinationAirport == null)
			{
				_destinationAirport = AMCore.Instance.worldData.airports.Find(item => {return item.Key == DestinationKey;});
			}
			return _destinationAirport;
		}
	}

	public GateWO Gate
	{
		get 
		{
			if (_gate == null)
			{
				// The gate is found on the start airport by destination key, so this resolves
				// StartAirport first.
				_gate = StartAirport.GetGateByDestinationKey(DestinationKey);
			}
			return _gate;
		}
	}

	public void Dispose()
	{
		ClearRelations();
	}
	
}
