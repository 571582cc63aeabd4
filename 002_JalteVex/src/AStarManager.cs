/*
 * Builds a cell grid over the airport from tagged walkable-zone meshes. Each world-data airplane
 * bound for or based at the current airport gets a pooled L2Airplane, and the transform and audio
 * of each one are driven every frame from its State and StatePosition. Initialize has a fixed
 * order: InitAStarGrid creates the grid and offsets that InitWalkableZones marks, and both must
 * exist before CreateAirplanesAndVehicles asks for paths. Later state changes arrive through the
 * airplanes controller events and go through the same assignRunwayToPlane and
 * assignDestinationEntityToPlane calls, which set a runway, a destination dummy or an A* path for
 * handleAirplanes to follow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AStarManager : MonoBehaviour
{
	/// <summary>
	/// Resources path of the prefab whose "walkableArea" tagged objects define the walkable cells;
	/// read once during Initialize.
	/// </summary>
	public string templateWalkableZonesPath = "Prefabs/l2_airport/airport_WalkableZones";
	public bool DrawGridOnUpdate = false;
	public bool DrawAirplaneStates = false;

	/// <summary>
	/// World-space x,z centre of the grid; InitAStarGrid turns it into the lower-left corner held
	/// in gridOffsetX and gridOffsetY, which every world-to-cell conversion uses.
	/// </summary>
	public Vector2 gridOffset = Vector2.zero;
	public float cellSize;
	public int numCols;
	public int numRows;
	/// <summary>
	/// World height at which DrawGrid draws the debug cell lines.
	/// </summary>
	private float gridHeight = 200.0f;
	private float gridOffsetX = 0.0f;
	private float gridOffsetY = 0.0f;
	private Grid grid;

	private AStar aStar;
	private Airport airport;

	public List<L2Airplane> airplanes = new List<L2Airplane>();
	private List<L2Vehicle> vehicles = new List<L2Vehicle>();

	/// <summary>
	/// Height at which taxiing, parked and departing planes are held, and the floor that clamps the
	/// landing descent.
	/// </summary>
	private float airplaneGroundPosition;

	void Awake()
	{
		airport = GetComponent<Airport>();
	}

	void OnDestroy()
	{
		// Passes false, so airplane objects are not returned to the pool here; the lists, the A*
		// solver and the grid are still cleared and disposed.
		Dispose(false);
	}

	/// <summary>
	/// With spawnAirplanes false the grid and walkable cells are still built, but no airplanes are
	/// created.
	/// </summary>
	public void Initialize(bool spawnAirplanes)
	{
		InitAStarGrid();

		InitWalkableZones(templateWalkableZonesPath);
		CreateAirplanesAndVehicles(spawnAirplanes);
	}

	void InitAStarGrid()
	{
		aStar = new AStar();
		grid = new Grid(numCols, numRows);

		// Centres the grid on gridOffset: with numCols 200 and cellSize 10, gridOffsetX is
		// gridOffset.x minus 1000, so column 0 starts 1000 units left of the centre.
		gridOffsetX = gridOffset.x - (numCols * cellSize) / 2;
		gridOffsetY = gridOffset.y - (numRows * cellSize) / 2;
	}

	void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so a disabled manager receives no state
		// changes or removals.
		AMCore.Instance.controllers.airplanes.OnAirplaneStateChanged += OnAirplaneStateChanged;
		AMCore.Instance.controllers.airplanes.AfterAirplaneRemoved += OnAirplaneRemoved;
	}

	void OnDisable()
	{
		// The controller may already be gone during teardown, so unsubscribing is guarded.
		if(AMCore.Instance.controllers.airplanes != null)
		{
			AMCore.Instance.controllers.airplanes.OnAirplaneStateChanged -= OnAirplaneStateChanged;
			AMCore.Instance.controllers.airplanes.AfterAirplaneRemoved -= OnAirplaneRemoved;
		}
	}

	void OnGUI()
	{
		if(!DalneRix.Instance.debugMaster.ShowOnGUI)
			return;

		// Debug overlay, drawn only when both the global GUI debug flag and DrawAirplaneStates are
		// set.
		if(DrawAirplaneStates)
		{
			GUI.depth = -10000;
			if(airplanes != null && airplanes.Count > 0)
			{
				foreach(L2Airplane airplane in airplanes)
				{
					Vector2 pos = Camera.main.WorldToScreenPoint(airplane.transform.position);
					// WorldToScreenPoint measures y from the bottom while GUI rects measure from
					// the top, so y is flipped; the 200 by 100 box is centred horizontally on the
					// plane with its lower edge at the plane's screen point.
					Rect stateInfoRect = new Rect(pos.x - 100f, Screen.height - pos.y - 100f, 200f, 100f);
					GUI.Box(stateInfoRect, string.Empty);
					GUILayout.BeginArea(stateInfoRect);
					GUILayout.Label("ID: " + airplane.myAirplaneWO.ID);
					GUILayout.Label("state: " + airplane.myAirplaneWO.State.ToString() + "\t " + airplane.myAirplaneWO.StatePosition);
					GUILayout.Label("AirplanesNeedsDropoff: " + airplane.myAirplaneWO.AirplanesNeedsDropoff);
					GUILayout.Label("CurrentGateID: " + airplane.myAirplaneWO.CurrentGateID);
					GUILayout.Label("CurrentRunwayID: " + airplane.myAirplaneWO.CurrentRunwayID);
					GUILayout.EndArea();
				}
			}
		}
	}

	void OnAirplaneRemoved(WorldObject sender)
	{
		// Only airplane removals concern this manager; other world objects are ignored.
		if(sender is AirplaneWO)
		{
			removeAirplane((AirplaneWO)sender);
		}
	}

	void InitWalkableZones(string walkableZonePath)
	{
		// The template is instantiated only so its tagged zones exist in the scene long enough to
		// read their renderer bounds; it is destroyed once the bounds are copied.
		GameObject debugContainer = (GameObject)Instantiate(Resources.Load(walkableZonePath) as GameObject, Vector3.zero, Quaternion.identity);

		walkableZonesInBuildings.Clear();
		// FindGameObjectsWithTag searches the whole scene, so any other active object tagged
		// "walkableArea" also counts as a zone.
		this.walkableZonesInBuildings = new List<GameObject>(GameObject.FindGameObjectsWithTag("walkableArea"));

		// Each Vector4 packs one zone's bounds as (min x, max x, min z, max z), so the cell loop
		// needs no renderer lookups.
		List<Vector4> boundsMinMax = new List<Vector4>();
		foreach (var wZone in walkableZonesInBuildings)
		{
			boundsMinMax.Add(
				new Vector4(
				wZone.transform.GetComponent<Renderer>().bounds.min.x,
				wZone.transform.GetComponent<Renderer>().bounds.max.x,
				wZone.transform.GetComponent<Renderer>().bounds.min.z,
				wZone.transform.GetComponent<Renderer>().bounds.max.z));
		}

		Destroy(debugContainer);

		//SET ALL WALKABLE AREAS
		for (int x = 0; x < grid.numCols; ++x)
		{
			for (int y = 0; y < grid.numRows; ++y)
			{
				// Lower-left world corner of the cell, from its node indices.
				float xCalc = gridOffsetX + (grid.nodes[x, y].x * cellSize);
				float yCalc = gridOffsetY + (grid.nodes[x, y].y * cellSize);

				foreach(var mM in boundsMinMax)
				{
					// Lowering each minimum by one cell marks every cell that overlaps the zone,
					// not only cells whose corner lies inside it. With cellSize 10 and a zone
					// starting at x 105, the cell spanning 100 to 110 passes because 100 >= 95.
					// Cells are only ever set walkable here, never cleared.
					if ((xCalc >= mM.x - cellSize && xCalc <= mM.y) &&
						(yCalc >= mM.z - cellSize && yCalc <= mM.w)) // walkable for
					{
						grid.nodes[x, y].walkable = true;
					}
				}
			}
		}
	}

	void CreateAirplanesAndVehicles(bool spawnAirplanes)
	{
		List<AirplaneWO> airplaneWOs = AMCore.Instance.worldData.airplanes;
		AirportWO currentAirportWorldObject = AMCore.Instance.gameLayerManager.currentAirportWorldObject;

		this.airplanes.Clear();
		// Resets the hangar rotation, so getClosestMaintenance starts again from the nearest
		// hangar for the new set of planes.
		this.lastAssignedHangars.Clear();

		if(spawnAirplanes)
		{
			foreach(var item in airplaneWOs)
			{
				// Planes inbound to this airport are placed on a runway; those still flying or
				// descending are created hidden, and landing ones are shown.
				if(item.CurrentDestinationKey == currentAirportWorldObject.Key) // is going to *current* airport
				{
					if(item.State == AirplaneState.atMaintenance)
					{
						assignDestinationEntityToPlane( addAirplane(item, true), AirportEntityFunction.maintenance, true );
					}
					else if(item.State == AirplaneState.isLanding)
					{
						assignRunwayToPlane( addAirplane(item, true), true );
					}
					else if( item.State == AirplaneState.isFlying )
					{
						assignRunwayToPlane( addAirplane(item, false), true );
					}
					else if( item.State == AirplaneState.isDescending )
					{
						assignRunwayToPlane( addAirplane(item, false), true );
					}
				}
				else if(item.CurrentAirportKey == currentAirportWorldObject.Key) // is going to *another* airport
				{
					if(item.State == AirplaneState.atMaintenance)
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.maintenance, true );
					}
					else if(item.State == AirplaneState.atDropOff)
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.gate, true );
					}
					else if( item.State == AirplaneState.taxiToDropOff )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.gate, false );
					}
					else if( item.State == AirplaneState.taxiToGate )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.gate, false );
					}
					else if( item.State == AirplaneState.atGate )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.gate, true );
					}
					else if( item.State == AirplaneState.atMaintenance )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.maintenance, true );
					}
					else if( item.State == AirplaneState.atDeicing )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.maintenance, true );
					}
					else if( item.State == AirplaneState.taxiToMaintenance )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.maintenance, false );
					}
					else if( item.State == AirplaneState.taxiToDeicing )
					{
						assignDestinationEntityToPlane( addAirplane(item, true, true), AirportEntityFunction.maintenance, false );
					}
					else if( item.State == AirplaneState.taxiToRunway )
					{
						assignRunwayToPlane( addAirplane(item, true, true), false );
					}
					else if( item.State == AirplaneState.isDeparting )
					{
						// Departing planes skip the spawn point; assignRunwayToPlane with false
						// still sets the runway dummies that handleAirplanes interpolates between.
						assignRunwayToPlane( addAirplane(item, true), false );
					}
				}
			}
		}
	}

	/// <summary> Updates animation states of airplanes </summary>
	void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState)
	{
		// Airplanes are only mirrored while the airport layer is shown; changes arriving on other
		// layers are dropped.
		if(AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.airport)
			return;

		// A plane already at this airport must already have an L2Airplane; if none exists, the
		// change is ignored.
		if(sender.CurrentAirportKey == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key) // newly arrived
		{
			L2Airplane plane = AirplaneExistsOnAirport(sender);
			if(plane != null)
			{
				if(targetState == AirplaneState.atMaintenance)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.maintenance);
					plane.SetVisible(true);
				}

				if(targetState == AirplaneState.taxiToDropOff)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.gate);
					plane.SetVisible(true);
				}
				else if(targetState == AirplaneState.atDropOff || targetState == AirplaneState.atGate)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.gate, true);
					plane.SetVisible(true);
				}
				else if(targetState == AirplaneState.atDeicing || targetState == AirplaneState.atMaintenance)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.maintenance, true);
					plane.SetVisible(true);
				}
				else if(targetState == AirplaneState.taxiToGate)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.gate);
					plane.SetVisible(true);
				}
				else if( targetState == AirplaneState.taxiToDeicing ||
						targetState == AirplaneState.taxiToMaintenance)
				{
					assignDestinationEntityToPlane(plane, AirportEntityFunction.maintenance);
					plane.SetVisible(true);
				}
				else if( targetState == AirplaneState.taxiToRunway )
				{
					assignRunwayToPlane(plane, false);
					plane.SetVisible(true);
				}
				else if( targetState == AirplaneState.isFlying )
				{
					// Taking off removes the L2Airplane and returns its object to the pool.
					removeAirplane(sender);
				}
			}

		}
		else if(sender.CurrentDestinationKey == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key) // arriving
		{
			// Inbound planes may not have an L2Airplane yet, so one is created on descent (hidden)
			// or on landing (shown) and placed on a runway.
			L2Airplane plane = AirplaneExistsOnAirport(sender);

			if(targetState == AirplaneState.isDescending)
			{
				if(plane == null)
					plane = addAirplane(sender, false);

				assignRunwayToPlane(plane, true);
				plane.SetVisible(false);
			}
			else if(targetState == AirplaneState.isLanding)
			{
				if(plane == null)
					plane = addAirplane(sender, true);

				assignRunwayToPlane(plane, true);
				plane.SetVisible(true);
			}
		}
	}

	/// <summary>
	/// Returns null when the airplane is already mirrored or the pool yields nothing; the assign
	/// methods accept that null and do nothing.
	/// </summary>
	public L2Airplane addAirplane(AirplaneWO airplaneWO, bool show, bool spawnInWalkablePoint = false)
	{
		// Test if it already exists
		if(AirplaneExistsOnAirport(airplaneWO) != null)
			return null;
			
		L2Airplane l2Airplane = null;

		GameObject prefab = AMCore.Instance.libraries.prefabs.airportAirplanePool.Fetch(airplaneWO.Key, true);
		if(prefab == null)
			return null;

		L2Airplane airplaneComp = prefab.GetComponent<L2Airplane>();
		if(airplaneComp == null)
			airplaneComp = prefab.AddComponent<L2Airplane>();

		if(spawnInWalkablePoint)
		{
			// The fixed spawn point is converted to its grid cell and stored as startPosition.
			prefab.transform.position = new Vector3(546f, airplaneGroundPosition, -468f);
			airplaneComp.startPosition = getTransformGridPoint(prefab.transform);
		}

		airplaneComp.SetVisible(show);
		airplaneComp.myAirplaneWO = airplaneWO;
		airplanes.Add(airplaneComp);
		l2Airplane = airplaneComp;

		return l2Airplane;
	}

	L2Airplane AirplaneExistsOnAirport(AirplaneWO airplaneWO)
	{
		// Linear search by world-object ID; returns the first match or null.
		L2Airplane plane = airplanes.Find(
			delegate(L2Airplane item) 
		{ 
			return item.myAirplaneWO.ID == airplaneWO.ID; 
		}  
		) as L2Airplane;

		if(plane != null)
			return plane;
		
		return null;
	}

	public void assignRunwayToPlane(L2Airplane airplane, bool isLanding)
	{
		if(airplane == null)
			return;
		
		// FETCH Item By ID / or random
		AirportEntity entity =  airport.entities.Find(
			delegate(AirportEntity item) 
		{ 
			return item.airportEntityWO.ID == airplane.myAirplaneWO.CurrentRunwayID; 
		}  
		) as AirportEntity;

		if(entity == null)
			entity = getRandomEntity(AirportEntityFunction.runway);

		if(entity == null)
			return;

		airplane.currentRunway = entity.transform;

		if(isLanding)
		{
			// A landing plane is placed at the landing start dummy and interpolates toward the
			// runway end in handleAirplanes; the end's cell becomes startPosition for the taxi
			// that follows.
			airplane.currentRunwayStart = entity.transform.FindChild("dummy_runway_start_land");
			airplane.currentRunwayEnd = entity.transform.FindChild("dummy_runway_end");

			if(airplane.currentRunwayStart != null)
			{
				airplane.myTransform.position = airplane.currentRunwayStart.position;
			}

			airplane.startPosition = getTransformGridPoint(airplane.currentRunwayEnd);

		}
		else
		{
			// A departing plane gets an A* path from its current cell to the cell of the runway
			// start dummy.
			airplane.currentRunwayStart = entity.transform.FindChild("dummy_runway_start");
			airplane.currentRunwayEnd = entity.transform.FindChild("dummy_runway_end_depart");

			if(airplane.currentRunwayStart != null)
			{
				Vector2 targetPoint = getTransformGridPoint(airplane.currentRunwayStart);
				airplane.path = findPath(getTransformGridPoint(airplane.transform), targetPoint);
			}
		}
	}

	public void assignDestinationEntityToPlane(L2Airplane airplane, AirportEntityFunction entityFunction, bool spawnAtEntity = false)
	{
		if(airplane == null)
			return;

		AirportEntity entity = null;

		// A gate ID of -1 skips the lookup, and an unknown ID is logged; either way, the random
		// fallback below picks a gate.
		if(entityFunction == AirportEntityFunction.gate)
		{
			if(airplane.myAirplaneWO.CurrentGateID != -1)
			{
				// FETCH Item By ID / or random
				entity =  airport.entities.Find(
					delegate(AirportEntity item) 
					{ 
						return item.airportEntityWO.ID == airplane.myAirplaneWO.CurrentGateID; 
					}  
				) as AirportEntity;

				if(entity == null)
					BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, 
						"airplane.myAirplaneWO.CurrentGateID could not be found in Entities: " + airplane.myAirplaneWO.CurrentGateID + "!!!");
			}
		}
		else if(entityFunction == AirportEntityFunction.runway)
		{
			// This branch only validates and logs, and entity stays null, so the fallback below
			// picks a random runway.
			AirportEntity targetRunwayEntity =  airport.entities.Find(
				delegate(AirportEntity item) 
				{ 
					return item.airportEntityWO.ID == airplane.myAirplaneWO.CurrentRunwayID; 
				}  
			) as AirportEntity;

			if(targetRunwayEntity == null)
			{
				BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, 
					"airplane.myAirplaneWO.CurrentRunwayID could not be found in Entities: " + airplane.myAirplaneWO.CurrentRunwayID + "!!!");
			}
		}
		else if(entityFunction == AirportEntityFunction.maintenance)
		{
			entity = getClosestMaintenance(airplane);
		}

		// Randomising
		if(entity == null)
		{
			entity = getRandomEntity(entityFunction);
		}

		// destinationEntity is the slot's "dummy_grid" child, or null when the entity, its slot or
		// the dummy is missing.
		airplane.destinationEntity = getAirportEntityGridDummy(entity);

		if(!spawnAtEntity)
		{
			// When entity is null, getAirportEntityGridPoint returns cell (0,0), so the path
			// targets that corner cell.
			Vector2 targetPoint = getAirportEntityGridPoint(entity);
			airplane.path = findPath(getTransformGridPoint(airplane.transform), targetPoint);
		}
		else if(airplane.destinationEntity != null)
		{
			// Spawning snaps the plane to the dummy's x,z at ground height and copies the dummy's
			// rotation.
			airplane.myTransform.position = new Vector3(airplane.destinationEntity.position.x, airplaneGroundPosition, airplane.destinationEntity.position.z);
			airplane.myTransform.rotation = airplane.destinationEntity.rotation;
		}

	}

	void Update()
	{
		handleAirplanes();

		if(DrawGridOnUpdate)
			DrawGrid();
	}

	void handleAirplanes()
	{
		// Clamping dt to 0.1 keeps the lerp factors dt*5 and dt*7.5 at or below 0.5 and 0.75 after
		// a frame hitch, so parked and taxiing planes never overshoot.
		float dt = Mathf.Clamp(Time.deltaTime, 0.0f, 0.1f);
        foreach (var airplane in airplanes)
        {
        	// Position before this frame's move, used for the pitch estimate below.
        	Vector3 pos = airplane.transform.position;

			if(airplane.myAirplaneWO.State == AirplaneState.isFlying)
			{
				airplane.SetVisible(false);
				if(airplane.markedForDeletion)
				{
					removeAirplane(airplane.myAirplaneWO);
					// removeAirplane changes the airplanes list, and continuing the foreach after
					// that would throw, so the loop stops; the remaining planes update next frame.
					break;
				}
			}
			else if(airplane.myAirplaneWO.State == AirplaneState.isLanding)
			{
				if(airplane.currentRunwayStart != null)
				{
					Vector3 p1 = airplane.currentRunwayStart.position;
					Vector3 p2 = airplane.currentRunwayEnd.position;
					// The runway position is eased from StatePosition. Past 0.3 the plane is
					// lowered by (StatePosition - 0.3) * 300, so at 0.5 it sits 60 units below the
					// line, clamped to the ground.
					float t = MathHelper.EaseOutQ(airplane.myAirplaneWO.StatePosition, 0f, 1f, 1.0f);
					Vector3 newPos = Vector3.Lerp(p1, p2, t);

					float yOffset = 0.0f;
					float eoaPos = 0.3f;
					if(airplane.myAirplaneWO.StatePosition > eoaPos)
						yOffset = (airplane.myAirplaneWO.StatePosition - eoaPos) * 300.0f;

					newPos.y -= yOffset;
					newPos.y = Mathf.Clamp(newPos.y, airplaneGroundPosition, float.MaxValue);

					airplane.myTransform.position = newPos;

					// Rotate while accelerating and accending
					if(airplane != null && airplane.transform != null && airplane.currentRunway != null &&
						airplane.currentRunway.parent != null)
					{
						float dirX = airplane.currentRunwayEnd.position.x - airplane.myTransform.position.x;
						float dirZ = airplane.currentRunwayEnd.position.z - airplane.myTransform.position.z;
						// Negating atan2 and adding 90 converts a math angle to Unity yaw, where 0
						// faces +z. A target straight along +x gives atan2 of 0 and a yaw of 90,
						// facing +x.
						float angle = -Mathf.Atan2(dirZ, dirX ) * Mathf.Rad2Deg + 90f;

						airplane.myTransform.rotation = Quaternion.Euler(new Vector3(
							airplane.myTransform.eulerAngles.x, angle, airplane.myTransform.eulerAngles.z));
					}
				}
			}
			else if(airplane.myAirplaneWO.State == AirplaneState.isDeparting)
			{
				if(airplane.currentRunwayStart != null)
				{
					// Departure runs along the ground between the two dummies. Past 0.77 it lifts
					// by (StatePosition - 0.77) * 650, so at 1.0 the plane is 149.5 units up.
					Vector3 p1 = new Vector3(airplane.currentRunwayStart.position.x, 
						airplaneGroundPosition, airplane.currentRunwayStart.position.z);

					Vector3 p2 = new Vector3(airplane.currentRunwayEnd.position.x, 
						airplaneGroundPosition, airplane.currentRunwayEnd.position.z);

					float t = MathHelper.EaseInQuint(airplane.myAirplaneWO.StatePosition, 0f, 1f, 1.0f);
					Vector3 newPos = Vector3.Lerp(p1, p2, t);

					float yOffset = 0.0f;
					float eoaPos = 0.77f;
					if(airplane.myAirplaneWO.StatePosition > eoaPos)
						yOffset = (airplane.myAirplaneWO.StatePosition - eoaPos) * 650.0f;

					newPos.y += yOffset;

					airplane.myTransform.position = newPos;

					// Rotate while accelerating and accending
					float dirX = airplane.currentRunwayEnd.position.x - airplane.myTransform.position.x;
					float dirZ = airplane.currentRunwayEnd.position.z - airplane.myTransform.position.z;
					float angle = -Mathf.Atan2(dirZ, dirX ) * Mathf.Rad2Deg + 90f;

					airplane.myTransform.rotation = Quaternion.Euler(new Vector3(
						airplane.myTransform.eulerAngles.x, angle, airplane.myTransform.eulerAngles.z));
				}
			}
			else if(airplane.myAirplaneWO.State == AirplaneState.atGate ||
				airplane.myAirplaneWO.State == AirplaneState.atDropOff ||
				airplane.myAirplaneWO.State == AirplaneState.atMaintenance ||
				airplane.myAirplaneWO.State == AirplaneState.atDeicing)
			{
				if(airplane.destinationEntity != null)
				{
					// Test (x, z)
					airplane.myTransform.position = Vector3.Lerp(airplane.myTransform.position, new Vector3(airplane.destinationEntity.position.x,
						airplaneGroundPosition, airplane.destinationEntity.position.z), dt * 5.0f);

					airplane.myTransform.rotation = Quaternion.Slerp(airplane.myTransform.rotation , airplane.destinationEntity.rotation, 
						dt * 5.0f);
				}
			}
			else if( airplane.myAirplaneWO.State == AirplaneState.atMaintenance ||
				airplane.myAirplaneWO.State == AirplaneState.taxiToGate ||
				airplane.myAirplaneWO.State == AirplaneState.taxiToMaintenance ||
				airplane.myAirplaneWO.State == AirplaneState.taxiToDeicing ||
				airplane.myAirplaneWO.State == AirplaneState.taxiToRunway ||
				airplane.myAirplaneWO.State == AirplaneState.taxiToDropOff)
			{
				// A null path, as findPath returns on a failed search, counts as zero points, so
				// the plane does not move.
				int pointsCount = airplane.path != null ? airplane.path.Count : 0;
				if(pointsCount > 0)
				{
					// The expression reduces to StatePosition times pointsCount, truncated:
					// StatePosition 0.53 on a 10-point path gives index 5. At 1.0 the index equals
					// pointsCount, the block is skipped, and the plane stays where it is.
					airplane.currentPathIndex = (int)(airplane.myAirplaneWO.StatePosition * pointsCount / pointsCount * pointsCount);
					if(airplane.currentPathIndex < pointsCount)
					{
						// Converts the node's cell indices to the world position of the cell
						// centre.
						float x = (cellSize / 2.0f + gridOffsetX + airplane.path[airplane.currentPathIndex].x * cellSize);
						float z = (cellSize / 2.0f + gridOffsetY + airplane.path[airplane.currentPathIndex].y * cellSize);
						Vector3 p2 = new Vector3(x, airplaneGroundPosition, z);
						float dirX = x - airplane.myTransform.position.x;
						float dirZ = z - airplane.myTransform.position.z;
						float angle = -Mathf.Atan2(dirZ, dirX ) * Mathf.Rad2Deg + 90f;

						// For StatePosition below pointsCount the modulo leaves it unchanged, so t
						// is the fraction within the current segment: 0.53 * 10 - 5 = 0.3.
						float t = airplane.myAirplaneWO.StatePosition % pointsCount * pointsCount - airplane.currentPathIndex;
						Vector3 p1 = new Vector3(airplane.myTransform.position.x, airplaneGroundPosition, airplane.myTransform.position.z);

						// The first node has no predecessor, so that segment starts from the
						// plane's current ground position.
						if(airplane.currentPathIndex > 0)
						{
							p1 = new Vector3((cellSize / 2.0f + gridOffsetX + airplane.path[airplane.currentPathIndex - 1].x * cellSize), 
								airplaneGroundPosition, (cellSize / 2.0f + gridOffsetY + airplane.path[airplane.currentPathIndex - 1].y * cellSize));
						}

						Vector3 newPos = Vector3.Lerp(p1, p2, t);
						// Moving only halfway to the interpolated point each frame smooths the
						// jump when the index advances to the next segment.
						airplane.myTransform.position += (newPos - airplane.myTransform.position) * 0.5f;

						airplane.myTransform.rotation = Quaternion.Slerp(airplane.myTransform.rotation, Quaternion.Euler(new Vector3(
							airplane.myTransform.eulerAngles.x, angle, airplane.myTransform.eulerAngles.z)), dt * 7.5f);
					}
				}
			}
			else if(airplane.myAirplaneWO.State == AirplaneState.isDescending)
			{
				airplane.SetVisible(false);
			}

			// set volume depending on distance from camera
			float maxDist = 750;
			float distance = Vector3.Distance(airplane.transform.position, Camera.main.transform.position);
			float easedVolume = Mathf.Clamp(1-(distance/maxDist), 0f, 1f);
			easedVolume *= 0.1f;

			// set direction depending on camera, and to avoid using physics, we ignore the y component
			Vector3 dir = new Vector3(airplane.transform.position.x, 1.0f, airplane.transform.position.z) - new Vector3(Camera.main.transform.position.x, 1.0f, Camera.main.transform.position.z);
			dir.Normalize();
			float pan = Vector3.Dot(dir, Camera.main.transform.right);
			pan = Mathf.Clamp(pan, -1.0f, 1.0f);


			// eased pitch follows the distance moved this frame
			float curDistance = Vector3.Distance(new Vector3(pos.x, 1.0f, pos.z), new Vector3(airplane.transform.position.x, 1.0f, airplane.transform.position.z));
			airplane.easedPitch = Mathf.Lerp(airplane.easedPitch, curDistance , Time.deltaTime * 5.0f);
			airplane.easedPitch = Mathf.Clamp(airplane.easedPitch, -2.0f, 2.0f);

			// apply to the audio source
			AudioSource audioSource = airplane.transform.GetComponent<AudioSource>();
			if(audioSource != null)
			{
				audioSource.panStereo = pan;
				audioSource.volume = easedVolume;
			}
        }
	}


	// PATHFINDING AND GRID CALCULATIONS
	public List<Node> findPath(Vector2 origin, Vector2 dest)
	{
		// Identical origin and destination return a one-node list without running the solver.
		if(origin == dest)
		{
			var list = new List<Node>();
			list.Add(grid.getNode((int)origin.x, (int)origin.y));
			return list;
		}

		grid.setStartNode( (int)origin.x, (int)origin.y );
		grid.setEndNode( (int)dest.x, (int)dest.y );

		// On success the solver's path list is returned; on failure, null.
		bool pathFound = aStar.findPath( grid, -1 );

		if( pathFound )
		{
			// DRAW DEBUG INFO
			if(DrawGridOnUpdate)
			{
				// Debug markers: previous cubes are destroyed, and a cube scaled by 10 is placed
				// at each path cell centre at height 10.
				foreach(var item in pathMarkers)
				{
					Destroy(item);
				}
				
				this.pathMarkers.Clear();
				this.pathMarkers = new List<GameObject>();
				
				foreach(var item in aStar.path)
				{
					GameObject pathMarker = GameObject.CreatePrimitive(PrimitiveType.Cube);
					pathMarker.transform.localScale *= 10.0f;
					pathMarker.transform.position = new Vector3( cellSize / 2.0f + gridOffsetX + item.x * cellSize, 10.0f, cellSize / 2.0f + gridOffsetY + item.y * cellSize);
					pathMarker.GetComponent<Renderer>().material.shader = null;
					pathMarkers.Add(pathMarker);
				}
			}
				
			return aStar.path;
		}
		else
		{
			if(DrawGridOnUpdate)
				Debug.DrawLine(getScreenToWorldCoordinates(origin), getScreenToWorldCoordinates(dest));
		}


		return null;
	}

	public Vector3 getScreenToWorldCoordinates(Vector2 screenCoords)
	{
		Vector3 output = Vector3.zero;
		RaycastHit info;
		// Only layer 8 is hit, and only a hit on an object named "CameraRefPlane" counts;
		// otherwise Vector3.zero is returned.
		int layer = 1 << 8;
		Ray ray = Camera.main.ScreenPointToRay(screenCoords);
		if(Physics.Raycast( ray, out info, 100000f, layer))
		{
			if(info.collider.transform.name == "CameraRefPlane")
			{
				output = info.point;
			}
		}

		return output;
	}

	public Vector2 getAirportEntityGridPoint(AirportEntity ae)
	{
		if(ae == null || ae.mySlot == null)
			return Vector2.zero;

		Transform dummy_grid = ae.mySlot.FindChild("dummy_grid");
		if(dummy_grid != null)
		{
			// Same conversion as getTransformGridPoint, applied to the slot's "dummy_grid" child;
			// a missing slot or dummy yields cell (0,0).
			int col = MathHelper.RoundToInt(((float)dummy_grid.position.x - gridOffsetX) / (float)cellSize);
			col = Mathf.Clamp(col, 0, numCols-1);
			int row = MathHelper.RoundToInt(((float)dummy_grid.position.z - gridOffsetY) / (float)cellSize);
			row = Mathf.Clamp(row, 0, numRows-1);

			return new Vector2((float)col, (float)row);
		}

		return Vector2.zero;
	}

	public Transform getAirportEntityGridDummy(AirportEntity ae)
	{
		if(ae == null || ae.mySlot == null)
			return null;

		Transform dummy_grid = ae.mySlot.FindChild("dummy_grid");
		if(dummy_grid != null)
		{
			return dummy_grid;
		}

		return null;
	}

	public Vector2 getTransformGridPoint(Transform t)
	{
		if(t == null)
			return Vector2.zero;

		// Column is (x - gridOffsetX) / cellSize, rounded: with gridOffsetX -1000 and cellSize 10,
		// x 550 gives column 155. The clamp maps positions off the grid to its edge cells.
		int col = MathHelper.RoundToInt(((float)t.position.x - gridOffsetX) / (float)cellSize);
		col = Mathf.Clamp(col, 0, numCols-1);
		int row = MathHelper.RoundToInt(((float)t.position.z - gridOffsetY) / (float)cellSize);
		row = Mathf.Clamp(row, 0, numRows-1);

		return new Vector2((float)col, (float)row);
	}

	public Vector2 getRandomWalkablePos()
	{
		if(grid == null)
			return Vector2.zero;

		int cols = grid.numCols;
		int rows = grid.numRows;

		System.Random rnd = new System.Random();
		int c = 0;
		// Makes cols*rows - 1 random tries, which may repeat cells; a 10 by 10 grid gets 99 tries.
		// Vector2.zero is returned when none hit a walkable cell, and that is also a valid cell.
		for(int i = cols*rows; --i > 0; )
		{
		  c = rnd.Next(cols);
		  int r = rnd.Next(rows);
		  if(grid[c, r].walkable)
				return new Vector2((float)c, (float)r);
		}

		return Vector2.zero;
	}

	public AirportEntity getRandomEntity(AirportEntityFunction function)
	{
		// Shuffles a copy so airport.entities keeps its order, then returns the first entity with
		// the requested function, skipping entities without a world object or data.
		List<AirportEntity> entities = new List<AirportEntity>(airport.entities);
		IListExtension.Shuffle(entities);
		foreach(var item in entities)
		{
			if(item.airportEntityWO != null)
			if(item.airportEntityWO.myData != null)
			if(item.airportEntityWO.mySharedInfo.EntityFunction == function)
				return item;
		}

		return null;
	}

	/// <summary>
	/// IDs of hangars handed out since the last reset; getClosestMaintenance skips them to spread
	/// planes over the hangars.
	/// </summary>
	List<int> lastAssignedHangars = new List<int>();

	public AirportEntity getClosestMaintenance(L2Airplane airplane)
	{
		AirportEntity closestMaintenance = null;
		float closestDistance = float.MaxValue;
		Vector3 airplanePos = airplane.transform.position;

		List<AirportEntity> maintenanceEntities = airport.entities.FindAll(delegate(AirportEntity item) 
			{ 
				return item.airportEntityWO.mySharedInfo.EntityFunction == AirportEntityFunction.maintenance; 
			} 
		) as List<AirportEntity>;

		// Once every hangar has been handed out, the list resets: with 3 hangars, the fourth call
		// starts over from the nearest one.
		if(lastAssignedHangars.Count >= maintenanceEntities.Count)
			lastAssignedHangars.Clear();
		
		foreach(AirportEntity hangar in maintenanceEntities)
		{
			if(lastAssignedHangars.Contains(hangar.airportEntityWO.ID))
				continue;
			
			// Squared distances compare in the same order as real distances, with no square root
			// needed.
			float squaredDist = (hangar.transform.position - airplanePos).sqrMagnitude;
			
			if(squaredDist < closestDistance)
			{
				closestDistance = squaredDist;
				closestMaintenance = hangar;
			}
		}

		if(closestMaintenance != null)
			lastAssignedHangars.Add(closestMaintenance.airportEntityWO.ID);

		return closestMaintenance;
	}

	public void Dispose(bool returnObjectsToPool = true)
	{
		walkableZonesInBuildings.Clear();

		if(returnObjectsToPool)
		{
			// Removes the L2Airplane for each world airplane and returns its object to the pool;
			// removeAirplane skips airplanes without one.
			var list = AMCore.Instance.worldData.airplanes;
			foreach(var item in list)
			{
				removeAirplane(item);
			}
		}

		foreach(var item in vehicles)
		{
			PrefabPool.ReturnToPool(item, true);
		}

		this.vehicles.Clear();
		this.pathMarkers.Clear();
		this.airplanes.Clear();

		if(aStar != null)
			aStar.Dispose();
		this.aStar = null;

		if(grid != null)
			grid.Dispose();
		this.grid = null;
	}

	public void removeAirplane(AirplaneWO airplaneWO)
	{
		// Linear search by ID; nothing happens when the airplane has no L2Airplane.
		L2Airplane plane = airplanes.Find(
			delegate(L2Airplane item) 
			{ 
				return item.myAirplaneWO.ID == airplaneWO.ID; 
			}  
		) as L2Airplane;
		
		if(plane != null)
		{
			PrefabPool.ReturnToPool(plane.gameObject, true);
			airplanes.Remove(plane);
		}
	}

	// GRAPHICS
	private Vector2 mouseStartPosition = Vector2.zero;
	private List<GameObject> pathMarkers = new List<GameObject>();
	private List<GameObject> walkableZonesInBuildings = new List<GameObject>();

	void DrawGrid()
	{
		// Debug.DrawLine without a duration lasts one frame, so Update redraws the grid each
		// frame. Non-walkable cells get a red cross and an opaque outline, while walkable cells
		// get a faint one.
		if(grid != null)
		if(grid.nodes != null)
		{
			foreach(Node node in grid.nodes)
			{
				float xStart = gridOffsetX + node.x * cellSize;
				float xEnd = xStart + cellSize;
				float zStart = gridOffsetY + node.y * cellSize;
				float zEnd = zStart + cellSize;

				Color lineColor = new Color(1, 1, 1, 0.25f);

				if(!node.walkable)
				{
					Debug.DrawLine(new Vector3(xStart, gridHeight, zStart), new Vector3(xEnd, gridHeight, zEnd), Color.red);
					Debug.DrawLine(new Vector3(xStart, gridHeight, zEnd), new Vector3(xEnd, gridHeight, zStart), Color.red);

					lineColor.a = 1.0f;
				}

				Debug.DrawLine(new Vector3(xStart, gridHeight, zStart), new Vector3(xEnd, gridHeight, zStart), lineColor); // BOTTOM LINE
				Debug.DrawLine(new Vector3(xStart, gridHeight, zEnd), new Vector3(xEnd, gridHeight, zEnd), lineColor); // TOP LINE
				Debug.DrawLine(new Vector3(xStart, gridHeight, zStart), new Vector3(xStart, gridHeight, zEnd), lineColor); // LEFT LINE
				Debug.DrawLine(new Vector3(xEnd, gridHeight, zStart), new Vector3(xEnd, gridHeight, zEnd), lineColor); // RIGHT LINE
			}
		}
	}
	
	void HandleTestPath()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// Each click is raycast to the ground plane and converted to a cell by truncation
			// rather than rounding. A path is then searched from the previous click's cell, and
			// this click becomes the next start.
			var ray = getScreenToWorldCoordinates(Input.mousePosition);
			
			int x = (int)(( ray.x - gridOffsetX) / cellSize);
			int y = (int)(( ray.z - gridOffsetY) / cellSize);
			
			findPath(mouseStartPosition, new Vector2(x, y));
			
			this.mouseStartPosition = new Vector2(x, y);
		}
	}
}
