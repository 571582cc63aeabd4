using UnityEngine;

/// <summary>
/// Game time event to init/update simulation.
/// </summary>
public delegate void GameTimeEvent(GameTimeStatus status);

/// <summary>
/// Game time priority used to organize execution for simulation/update purposes in specific order.
/// </summary>
public enum GameTimePriority
{
	/// <summary>
	/// first is 0 and each member adds one, so last is 10. Inserting a member renumbers everything
	/// after it.
	/// </summary>
	first = 0,
	airportsController,
	passengersController,
	airplanesController,
	airportComponents,
	airportEntitieComponents,
	passengerComponents,
	airplaneComponents,
	worldEventStates,
    worldEventHavok,
	last
};

/// <summary>
/// Game timer event.
/// </summary>
public delegate void GameTimerEvent();
