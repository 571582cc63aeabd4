/*
 * Records one integer value against a game time, both saved; Dispose zeroes both fields.
 */
using UnityEngine;
using JalteVex.Garvavik;
using FenviTro.Patterns.Memento;


[System.Serializable]
public class FieldTimeStamp
{

	[Savable]
	public float gameTime;
	[Savable]
	public int value;

	public FieldTimeStamp(float gameTime, int Value)
	{
		this.gameTime = gameTime;
		this.value = Value;
	}
	
	public void Dispose()
	{
		gameTime = 0;
		value = 0;
	}
}
