using UnityEngine;
using System.Collections.Generic;
using BRAROZA;

/// <summary>
/// The rules behind the passenger state machine in PassengersController: where a passenger goes
/// in the airport, where a transfer passenger flies on to, following the airplane during the
/// flight, and keeping passengers and passenger queues consistent.
/// </summary>
public static class PassengersStateHelper
{
    /// <summary>
    /// Whether the state machine may run the passenger this pass. Critical: a disposed passenger,
    /// or one whose parent object is gone (it is removed from the world). Expired: a passenger
    /// still waiting for a flight to an airport that no longer exists (it leaves the airport).
    /// </summary>
    public static bool PreValidatePassenger(PassengerWO passenger, ref int criticalCount, ref int expiredCount)
    {
        if (passenger == null || passenger.isDisposed)
        {
            criticalCount++;
            return false;
        }

        WorldObject parent = passenger.Parent;
        if (parent == null || parent.isDisposed)
        {
            criticalCount++;
            // A disposed parent has no queue left to take the passenger out of.
            AMCore.Instance.controllers.passengers.RemovePassengerWO(passenger, parent != null);
            return false;
        }

        switch (passenger.State)
        {
            case PassengerState.enteringAirport:
            case PassengerState.atTerminal:
            case PassengerState.atGate:
            case PassengerState.inGateQueue:
                if (passenger.Destination == null)
                {
                    expiredCount++;
                    AMCore.Instance.controllers.passengers.ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// The terminal that holds the gate of the passenger's destination at its current airport.
    /// </summary>
    public static TerminalWO FindDestinationTerminal(PassengerWO passenger)
    {
        AirportWO airport = passenger.CurrentAirport;
        if (airport == null || string.IsNullOrEmpty(passenger.DestinationKey))
            return null;

        GateWO gate = airport.GetGateByDestinationKey(passenger.DestinationKey);
        return gate == null ? null : gate.ParentTerminal;
    }

    /// <summary>
    /// The gate of the passenger's destination: in the terminal the passenger is in, or, when the
    /// route has moved to another terminal's gate, anywhere in the airport.
    /// </summary>
    public static GateWO FindDestinationGate(PassengerWO passenger)
    {
        if (string.IsNullOrEmpty(passenger.DestinationKey))
            return null;

        TerminalWO terminal = passenger.Parent as TerminalWO;
        if (terminal != null)
        {
            GateWO gate = terminal.Gates.Find(item => item.DestinationKey == passenger.DestinationKey);
            if (gate != null)
                return gate;
        }

        AirportWO airport = passenger.CurrentAirport;
        return airport == null ? null : airport.GetGateByDestinationKey(passenger.DestinationKey);
    }

    /// <summary>
    /// Where a transfer passenger flies on from its current airport: one of the airport's open
    /// connections to an airport it has not visited yet, picked at random by popularity, weighted
    /// by haul as the wave settings' transfer hub choice factors. Null when there is none.
    /// </summary>
    public static string GetTransferDestination(PassengerWO passenger)
    {
        AirportWO airport = passenger.CurrentAirport;
        if (airport == null)
            return null;

        WaveGeneratorSettings settings = AMCore.Instance.settings.waveGenerator;
        List<ConnectionData> candidates = new List<ConnectionData>();
        List<float> weights = new List<float>();
        float totalWeight = 0f;

        foreach (ConnectionData connection in airport.Connections)
        {
            if (connection.activityLocked || passenger.VisitedAirports.Contains(connection.DestinationKey))
                continue;

            float factor = settings.TransferHubChoiceShorthaulFactor;
            switch (connection.DistanceClass)
            {
                case DistanceClassification.mediumHaul: factor = settings.TransferHubChoiceMediumhaulFactor; break;
                case DistanceClassification.longHaul: factor = settings.TransferHubChoiceLonghaulFactor; break;
            }

            float weight = connection.PopularityPoints * factor;
            if (weight <= 0f)
                continue;

            candidates.Add(connection);
            weights.Add(weight);
            totalWeight += weight;
        }

        if (candidates.Count == 0)
            return null;

        float pick = Random.Range(0f, totalWeight);
        for (int i = 0; i < candidates.Count; i++)
        {
            if (pick < weights[i])
                return candidates[i].DestinationKey;
            pick -= weights[i];
        }
        return candidates[candidates.Count - 1].DestinationKey;
    }

    /// <summary>
    /// A passenger on board follows its airplane through the flight: it takes the airplane's
    /// flight state and progress. A passenger in a flight state without an airplane leaves.
    /// </summary>
    public static void CopyStateFromParentAirplane(PassengerWO passenger)
    {
        PassengersController controller = AMCore.Instance.controllers.passengers;
        AirplaneWO airplane = passenger.Parent as AirplaneWO;
        if (airplane == null)
        {
            controller.ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);
            return;
        }

        PassengerState state;
        switch (airplane.State)
        {
            case AirplaneState.isDeparting: state = PassengerState.isDeparting; break;
            case AirplaneState.isFlying:
            case AirplaneState.gotoDiversionAirport: state = PassengerState.isFlying; break;
            case AirplaneState.inAirQueue: state = PassengerState.inAirQueue; break;
            case AirplaneState.isDescending: state = PassengerState.isDescending; break;
            case AirplaneState.isLanding: state = PassengerState.isLanding; break;
            case AirplaneState.taxiToDropOff: state = PassengerState.taxiToDropOff; break;
            // On the ground the airplane moves its passengers on itself.
            default: return;
        }

        if (passenger.State != state)
            controller.ChangeState(passenger, state, airplane);

        passenger.StatePosition = airplane.StatePosition;
    }

    /// <summary>
    /// Drops passengers from the world that are disposed or whose parent object is gone, and gives
    /// a loaded passenger (its unsaved fields left unset) its list of visited airports.
    /// </summary>
    public static void PerformStatemachineMaintenance()
    {
        List<PassengerWO> passengers = AMCore.Instance.worldData.passengers;
        int removedCount = 0;

        for (int i = passengers.Count; --i > -1; )
        {
            PassengerWO passenger = passengers[i];
            if (passenger != null && !passenger.isDisposed && passenger.Parent != null && !passenger.Parent.isDisposed)
            {
                if (passenger.VisitedAirports == null)
                    passenger.VisitedAirports = new List<string>();
                continue;
            }

            passengers.RemoveAt(i);
            if (passenger != null && !passenger.isDisposed)
                passenger.Dispose();
            removedCount++;
        }

        if (removedCount > 0)
            Log.DoWarning(DebugPriority.Medium, "PassengersStateHelper.PerformStatemachineMaintenance: removed passengers: " + removedCount);
    }

    /// <summary>
    /// Makes every passenger queue hold exactly the passengers whose parent it is: entries of
    /// passengers that are gone, stand elsewhere or are listed twice drop out, and passengers
    /// missing from their parent's queue are added. The order of the kept entries stays.
    /// </summary>
    public static void CollapsePassengerQueues(WorldData worldData)
    {
        HashSet<PassengerWO> inWorld = new HashSet<PassengerWO>(worldData.passengers);
        HashSet<PassengerWO> queued = new HashSet<PassengerWO>();
        Dictionary<int, PassengersQueue> queuesByID = new Dictionary<int, PassengersQueue>();
        int removedCount = 0;
        int addedCount = 0;

        foreach (IPassengersQueueWO owner in worldData.GetAllPassengersQueueWorldObjects())
        {
            PassengersQueue queue = owner.GetPassengersQueue();
            if (queue == null)
                continue;

            int ownerID = ((WorldObject)owner).ID;
            queuesByID[ownerID] = queue;

            List<PassengerWO> list = queue.GetList();
            for (int i = 0; i < list.Count; )
            {
                PassengerWO passenger = list[i];
                if (passenger == null || !inWorld.Contains(passenger) || passenger.ParentID != ownerID || queued.Contains(passenger))
                {
                    queue.RemoveAt(i);
                    removedCount++;
                }
                else
                {
                    queued.Add(passenger);
                    i++;
                }
            }
        }

        foreach (PassengerWO passenger in worldData.passengers)
        {
            PassengersQueue queue;
            if (!queued.Contains(passenger) && queuesByID.TryGetValue(passenger.ParentID, out queue))
            {
                queue.Add(passenger);
                addedCount++;
            }
        }

        if (removedCount + addedCount > 0)
            Log.DoWarning(DebugPriority.Medium, "PassengersStateHelper.CollapsePassengerQueues: removed " + removedCount + ", added " + addedCount + " queue entries");
    }
}
