/*
 * Groups the free-to-play flags and objective list marked with Savable.
 */
using System.Collections.Generic;
using JalteVex.Garvavik;

public class ObjectiveSaveData
{
	[Savable]
	public bool freeToPlay;
	[Savable]
	public bool freeToPlayAwardsGiven;
	[Savable]
	public List<Objective> objectives;
}
