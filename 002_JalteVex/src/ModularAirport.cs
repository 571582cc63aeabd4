/*
 * Serializable data for airport scenery: per-era ground and decoration transforms, plus descriptor
 * arrays of element names marked Savable.
 */
using UnityEngine;
using JalteVex.Garvavik;


[System.Serializable]
public class ModularAirportEraPairData{
	public Era era;
	public Transform airportGround;
	public Transform farms;
	public Transform hills;
	public Transform misc;
	public Transform vegetation;
}

[System.Serializable]
public class ModularAirportDescriptor{

	[Savable]
	public string[] farmElements = new string[0] {};
	[Savable]
	public string[] hillElements = new string[0] {};
	[Savable]
	public string[] miscElements = new string[0] {};
	[Savable]
	public string[] vegetationElements = new string[0] {};

	public ModularAirportDescriptor (){

	}

	/// <summary>
	/// Nulls all four arrays; before this call they start as empty arrays, not null.
	/// </summary>
	public void Dispose(){
		farmElements = null;
		hillElements = null;
		miscElements = null;
		vegetationElements = null;
	}
}
