/*
 * Serializable passenger shared info that adds one float, StartHappiness, to the inherited text
 * fields.
 */
using System;

[Serializable]
public class PassengerSharedInfo : WOSharedInfo {
	public float StartHappiness;
}
