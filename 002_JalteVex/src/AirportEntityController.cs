using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Creates and removes airport entities. Every create adds the new object to its parent's list,
/// marks the parent airport's entity cache stale and fires OnAirportEntityCreated. Every remove
/// fires Before, detaches, fires After, then disposes.
/// </summary>
[System.Serializable()]
public class AirportEntityController : BaseController {
	
	#region EVENTS
	
	public WorldObjectEvent OnAirportEntityCreated;
	public WorldObjectEvent OnAirportEntityCreatedFromData;
	public WorldObjectEvent BeforeAirportEntityRemoved;
	public WorldObjectEvent AfterAirportEntityRemoved;
	
	#endregion
	
	#region VARIABLES
	
	/// <summary>
	/// Creation of a gate past this count returns null and logs an error. Gates already present are
	/// not trimmed when the value is lowered.
	/// </summary>
	public int MaxGatesPerTerminal = 2;
	/// <summary>
	/// Creation of a terminal past this count returns null and logs a warning.
	/// </summary>
	public int MaxTerminalsPerAirport = 8;
	
	#endregion
	
	#region METHODS
	
	/// <summary>
	/// An ID of -1 keeps whatever ID the new object assigns itself. Any other value is forced
	/// through SetID before Init runs.
	/// </summary>
	public AirportEntityWO CreateNewAirportEntityWO(AirportWO parentAirport, int ID = -1)
	{
		AirportEntityWO entityWO = new AirportEntityWO();
		
		//ENFORCE GIVEN ID IF THE CALLER GIVES AN ID
		if(ID != -1)
		{
			entityWO.SetID(ID);
		}
		
		//SET PARENT
		entityWO.ParentAirportKey = parentAirport.Key;
		
		//INIT
		entityWO.Init();
		
		//ADD TO PARENT ENTITY LIST
		parentAirport.Entities.Add(entityWO);
		
		//NOTIFY THE PARENT ENTITY LIST IT'S NO LONGER UP TO DATE (NOT THE FIRST ALREADY ADDED)
		parentAirport.entitiesUpToDate = false;
			
		//FIRE EVENT
		if(OnAirportEntityCreated != null)
		{
			OnAirportEntityCreated( entityWO );
		}
		
		return entityWO;
	}
	
	/// <summary>
	/// Gates and terminals are routed to their own removal paths, because those also tear down
	/// connections, child gates and passengers. A null entity is ignored, and an already disposed
	/// one only logs a warning.
	/// </summary>
	public void RemoveAirportEntityWO(AirportEntityWO airportEntitiy)
	{
		if(airportEntitiy == null)
		{
			return;
		}
		
		if(airportEntitiy.isDisposed)
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "RemoveAirportEntityWO - FIRED TWICE: ALREADY DISPOSED!", null);
			return;
		}

        // The type checks must stay in this order only if GateWO and TerminalWO are unrelated. The
        // 'is' test matches subclasses too, so a more derived type listed later would never be
        // reached.
        if (airportEntitiy is GateWO)
        {
            RemoveGateWO(airportEntitiy as GateWO, true);
        }
        else if(airportEntitiy is TerminalWO)
        {
            RemoveTerminalWO(airportEntitiy as TerminalWO);
        }
        else
        {
            //FIRE EVENT
            if (BeforeAirportEntityRemoved != null)
            {
                BeforeAirportEntityRemoved(airportEntitiy);
            }

            //GRAB PARENT AIRPORT
            if (airportEntitiy.ParentAirport != null)
            {
                //REMOVE ME FROM MY PARENT AIRPORT
                airportEntitiy.ParentAirport.Entities.Remove(airportEntitiy);

                //NOTIFY THE PARENT ENTITY LIST IT'S NO LONGER UP TO DATE
                airportEntitiy.ParentAirport.entitiesUpToDate = false;
            }
            else
            {
                // The entity is still disposed below even when its parent airport is missing, so
                // it will not linger half-removed.
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "RemoveAirportEntityWO: Oeps, parent Airport is most likely already disposed! " + airportEntitiy.ParentAirportKey, null);
            }

            //FIRE EVENT
            if (AfterAirportEntityRemoved != null)
            {
                AfterAirportEntityRemoved(airportEntitiy);
            }

            //DISPOSE
            airportEntitiy.Dispose();
        }
	}
	
	public TerminalWO CreateNewTerminalWO(AirportWO parentAirport, int ID = -1)
	{
		// Because of this check, callers must handle a null return, as CreateWOFromEntityData
		// does.
		if(parentAirport.Terminals.Count >= MaxTerminalsPerAirport)
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Airport " + parentAirport.ID + " has " + parentAirport.Terminals.Count + " terminals already. The max-per-airport is: " + MaxTerminalsPerAirport, null);
			return null;
		}
		
		TerminalWO terminalWO = new TerminalWO();
				
		//ENFORCE GIVEN ID IF THE CALLER GIVES AN ID
		if(ID != -1)
		{
			terminalWO.SetID( ID );
		}
		
		//SET PARENT KEY
		terminalWO.ParentAirportKey = parentAirport.Key;
		
		//INIT
		terminalWO.Init ();
		
		//ADD TO PARENT TERMINAL LIST
		parentAirport.Terminals.Add( terminalWO );

        //NOTIFY THE PARENT ENTITY LIST IT'S NO LONGER UP TO DATE (NOT THE FIRST ALREADY ADDED)
        parentAirport.entitiesUpToDate = false;
		
		//FIRE EVENT
		if(OnAirportEntityCreated != null)
		{
			OnAirportEntityCreated( terminalWO );
		}
		
		return terminalWO;
	}
	
	public void RemoveTerminalWO(TerminalWO terminal)
	{
		if(terminal == null)
		{
			return;
		}
		
		if(terminal.isDisposed)
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "RemoveTerminalWO - FIRED TWICE: ALREADY DISPOSED!", null);
			return;
		}
		
		//FIRE EVENT
		if(BeforeAirportEntityRemoved != null)
		{
			BeforeAirportEntityRemoved(terminal);
		}

		//SIMPLY REMOVE ALL GATES
		int i = terminal.Gates.Count;
		while(--i > -1)
		{
			// The true flag lets each gate's route move to another free gate of the airport
			// instead of being dropped.
			RemoveGateWO(terminal.Gates[i], true);
		}
		
		//GRAB PARENT AIRPORT
		if(terminal.ParentAirport != null)
		{
			//REMOVE ME FROM MY PARENT AIRPORT
			terminal.ParentAirport.Terminals.Remove(terminal);

            //NOTIFY THE PARENT ENTITY LIST IT'S NO LONGER UP TO DATE
            terminal.ParentAirport.entitiesUpToDate = false;
		}
		else
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "RemoveTerminalWO: Oeps, parent Airport  is most likely already disposed! + " + terminal.ParentAirportKey, null);
		}
		
		//CLEAR PASSENGERS
		if(terminal.terminalPassengers != null)
		{
			// Passengers are cleared after the terminal has left the airport, but before the After
			// event and Dispose.
			terminal.terminalPassengers.Clear(true);
		}
		
		//FIRE EVENT
		if(AfterAirportEntityRemoved != null)
		{
			AfterAirportEntityRemoved(terminal);
		}		
		
		//DISPOSE
		terminal.Dispose();
	}
	
	public GateWO CreateNewGateWO(TerminalWO parentTerminal, int ID = -1)
	{
		if(parentTerminal.Gates.Count >= MaxGatesPerTerminal)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "Terminal " + parentTerminal.ID + " has " + parentTerminal.Gates.Count + " gates already. The max-per-terminal is: " + MaxGatesPerTerminal, null);
			return null;
		}
		
		GateWO gateWO = new GateWO();
				
		//ENFORCE GIVEN ID IF THE CALLER GIVES AN ID
		if(ID != -1)
		{
			gateWO.SetID( ID );
		}
		
		//SET PARENT
		gateWO.ParentTerminalID = parentTerminal.ID;
		gateWO.ParentAirportKey = parentTerminal.ParentAirportKey;
		
		//INIT
		gateWO.Init ();
		
		//ADD TO PARENT GATE LIST
		parentTerminal.Gates.Add( gateWO );

        //NOTIFY THE PARENT ENTITY LIST IT'S NO LONGER UP TO DATE (NOT THE FIRST ALREADY ADDED)
        if (parentTerminal.ParentAirport != null)
            parentTerminal.ParentAirport.entitiesUpToDate = false;
		
		//FIRE EVENT
		if(OnAirportEntityCreated != null)
		{
			OnAirportEntityCreated( gateWO );
		}
		
		return gateWO;
	}
	
	/// <summary>
	/// Removes a gate and resolves its route. If migrateGatesIfPossible is true and the gate has a
	/// destination, the route moves to another free gate of the same airport when the helper allows
	/// it. Otherwise the whole two-way connection is removed.
	/// </summary>
	void RemoveGateWO(GateWO gate, bool migrateGatesIfPossible)
	{
		if(gate == null)
		{
			return;
		}
		
		if(gate.isDisposed)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "RemoveGateWO - FIRED TWICE: ALREADY DISPOSED!", null);
			return;
		}
		
		//FIRE EVENT
		if(BeforeAirportEntityRemoved != null)
		{
			BeforeAirportEntityRemoved(gate);
		}

        //grab parent airoport
        if (gate.ParentAirport != null)
        {
            //REMOVE CONNECTION FROM PARENT
            if (migrateGatesIfPossible
                && gate.DestinationKey != null
                && gate.DestinationKey != string.Empty)
            {
                //migrate gates if possible
                if (AirportEntitiesStateHelper.CheckIfGateMigrationIsPossible(gate))
                {
                    BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Migrating gates...", null);

                    //need ot clear connection relations
                    ConnectionData originalConnection;
                    ConnectionData oppositeConnection;
                    // The A-to-B and B-to-A connection data are both looked up so their relations
                    // can be cleared together. Clearing only one side would leave them out of
                    // step.
                    AMCore.Instance.worldData.GetConnectionsByKeys(gate.ParentAirportKey, gate.DestinationKey, out originalConnection, out oppositeConnection);

                    if (oppositeConnection != null && originalConnection != null)
                    {
                        originalConnection.ClearRelations();
                        oppositeConnection.ClearRelations();
                    }

                    // newGate is used without a null check, so CheckIfGateMigrationIsPossible is
                    // relied on to guarantee that a free gate exists.
                    GateWO newGate = gate.ParentAirport.GetAvailableGate();

                    //set destination
                    newGate.DestinationKey = gate.DestinationKey;

                    // Airplanes parked at the old gate are moved to the new gate's ID, so none of
                    // them keeps pointing at the disposed gate.
                    foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
                    {
                        if (airplane.CurrentGateID == gate.ID)
                        {
                            airplane.CurrentGateID = newGate.ID;
                        }
                    }
                    BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Migrating gates Complete!!", null);
                }
                //just remove complete connection
                else
                {
                    AMCore.Instance.controllers.airports.RemoveConnections(gate.ParentAirportKey, gate.DestinationKey, true);
                }
            }
            else
            {
                // This path also runs for a gate with no destination. RemoveConnections returns at
                // once on a null or empty key, so nothing happens.
                AMCore.Instance.controllers.airports.RemoveConnections(gate.ParentAirportKey, gate.DestinationKey, true);
            }

            gate.ParentAirport.entitiesUpToDate = false;
        }
        else
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "RemoveGateWO: parentAirport is most likely already disposed! " + gate.ParentAirportKey, null);
        }

        //GRAB PARENT TERMINAL
		if(gate.ParentTerminal != null)
		{
            // The gate is removed only if the terminal actually lists it. A mismatch is logged and
            // removal carries on.
            if (gate.ParentTerminal.Gates.Contains(gate))
            {
                //REMOVE ME FROM MY PARENT TERMINAL
                gate.ParentTerminal.Gates.Remove(gate);
            }
            else
            {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "RemoveGateWO: Some fucked-up shit going on here! My parent Terminal does not contain me as a Child!!!", null);
            }
		}
		else
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "RemoveGateWO: Oeps, parentTerminal is most likely already disposed! " + gate.ParentTerminalID, null);
		}
		
		//CLEAR PASSENGERS
		if(gate.gatePassengers != null)
		{
			gate.gatePassengers.Clear(true);
		}
		
		//FIRE EVENT
		if(AfterAirportEntityRemoved != null)
		{
			AfterAirportEntityRemoved(gate);
		}
		
		//DISPOSE
		gate.Dispose();
	}
	
	/// <summary>
	/// Fetches a pooled prefab keyed by the entity type name, adds a component of type T to it, and
	/// links component and world object both ways.
	/// </summary>
	public void AttachComponentToWO<T>(AirportEntityWO attachTo) where T : AirportEntityComponent
	{
		//FETCH PREFAB
		var go = AMCore.Instance.libraries.prefabs.airportEntitiePool.Fetch( attachTo.mySharedInfo.EntityType.ToString(), true );
		
		//ADD IT
		T component = go.AddComponent<T>();
		
		//ATTACH IT TO ME
		component.SetWorldObject(attachTo);
		attachTo.SetComponent(component);
	}
	
	#endregion
	
	#region FACTORY METHODS
	
	/// <summary>
	/// Builds the world object that matches the function of the saved entity type. The result is
	/// null if the gate's terminal is missing or the gate or terminal limit is reached, and the
	/// other cases use the default auto-assigned ID.
	/// </summary>
	public AirportEntityWO CreateWOFromEntityData(AirportEntityData data, AirportWO parentAirport)
	{		
		#region OUT VARIABLES
		
		AirportEntityWO newAirportEntityWO = null;
		
		#endregion
		
		#region RETRIEVE SHARED LIBRARY INFO
		//find out what type and so forth for this AirportEntity
		var sharedInfo2 = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find( item => item.EntityType == data.airportEntityType );
		#endregion
		
		#region CREATE CORRECT ENTITY WO ACCORDING TO FUNCTION

		switch (sharedInfo2.EntityFunction)
		{
			#region GATE
		case AirportEntityFunction.gate : 
			//FIND PARENT TERMINAL
			TerminalWO parentTerminal = AirportHelper.GetParentTerminalFromGateData(parentAirport, data);
			
			//CHECK IF WE HAVE A PARENT TERMINAL
			if(parentTerminal == null)
			{
				BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, " CreateWOFromEntityData ERROR: GOD DAMN TERMINAL COULD NOT BE FOUND! This gate needs a parent! areaName:" + data.areaName, null);
				return null;
			}
			
			//CREATE GATE WO
			newAirportEntityWO = CreateNewGateWO(parentTerminal);
			
		break;
			#endregion
			#region TERMINAL
		case AirportEntityFunction.terminal : 
			//CREATE TERMINAL WO
			newAirportEntityWO = CreateNewTerminalWO(parentAirport);
			
		break;
			#endregion
			#region OTHER
		default :
			//CREATE ENTITY
			newAirportEntityWO = CreateNewAirportEntityWO(parentAirport);
			
		break;
			#endregion
		}
		
		#endregion
		
		if(newAirportEntityWO == null)
		{
			return null;
		}
		
		//SET ME AS IT'S DATA
		newAirportEntityWO.myData = data;		
		
		//FIRE EVENT
		if(OnAirportEntityCreatedFromData != null)
		{
			OnAirportEntityCreatedFromData( newAirportEntityWO );
		}
		
		return newAirportEntityWO;
	}
	
	#endregion
}
