/*
 * A terminal is an airport entity that owns a list of gates and its own passenger queue. Disposing
 * it runs the entity clean-up, then disposes each gate from last to first and then the queue, and
 * nulls both.
 */
using System;
using System.Collections.Generic;
using JalteVex.Garvavik;

[Serializable]
public class TerminalWO : AirportEntityWO, IPassengersQueueWO
{
	#region Save Data
	[Savable]	public List<GateWO> Gates = new List<GateWO>();
	[Savable]	public PassengersQueue terminalPassengers = new PassengersQueue();
	#endregion

	public PassengersQueue GetPassengersQueue()
	{
		return terminalPassengers;
	}

	public override void Dispose()
	{
		base.Dispose();

		if (Gates != null)
		{
			for (var i = Gates.Count; --i>-1; ) {
				Gates[i].Dispose();
			}
			Gates = null;
		}

		if (terminalPassengers != null)
		{
			terminalPassengers.Dispose();
			terminalPassengers = null;
		}
	}
}
