/*
 * Keeps an int in memory shifted by a random offset, so the stored field differs from the number
 * it represents.
 */
using System;
using JalteVex.Garvavik;
using UnityEngine;

[Serializable]
public struct SafeInt{
	
	[Savable]
	int offset;
	[Savable]
	int value;

	/// <summary>
	/// Example: for 10 with offset -300 it stores -290, and GetValue returns -290 - (-300) = 10.
	/// Operators unwrap their operands, compute, then rewrap with a fresh offset.
	/// </summary>
	public SafeInt (int value = 0)
	{
		this.offset = UnityEngine.Random.Range(-1000, 1000);
		this.value = value + this.offset;
	}

	public int GetValue()
	{
		return this.value - this.offset;
	}

	public void Dispose ()
	{
		this.offset = 0;
		this.value = 0;
	}
	
	public override string ToString ()
	{
		return this.GetValue().ToString ();
	}

	public static SafeInt operator +(SafeInt i1, SafeInt i2)
	{
		return new SafeInt(i1.GetValue() + i2.GetValue());
	}
	
	public static SafeInt operator -(SafeInt i1, SafeInt i2)
	{
		return new SafeInt(i1.GetValue() - i2.GetValue());
	}
	
	public static SafeInt operator *(SafeInt i1, SafeInt i2)
	{
		return new SafeInt(i1.GetValue() * i2.GetValue());
	}
	
	public static SafeInt operator /(SafeInt i1, SafeInt i2)
	{
		return new SafeInt(i1.GetValue() / i2.GetValue());
	}
	
}
