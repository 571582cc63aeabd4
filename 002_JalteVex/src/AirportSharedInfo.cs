/*
 * Serializable airport shared info that adds no fields to the inherited name and description.
 */
using System;

[Serializable]
public class AirportSharedInfo : WOSharedInfo {
	public AirportSharedInfo () {
	}
}
