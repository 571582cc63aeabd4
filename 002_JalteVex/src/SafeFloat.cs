/*
 * Keeps a float in memory as a double shifted by a random integer offset and undoes the shift on
 * every read. The arithmetic operators decode both operands and re-encode the result with a fresh
 * offset.
 */
using System;
using JalteVex.Garvavik;
using UnityEngine;

[Serializable]
public struct SafeFloat{
	
	[Savable]
	private float offset;
	[Savable]
	private double value;

	public SafeFloat (float value = 0f)
	{
		// Unity's integer Range excludes its maximum, so the offset falls in -1000..999. For
		// example, 2.5 with offset 37 is stored as 39.5, and GetValue returns 39.5 − 37 = 2.5.
		this.offset = UnityEngine.Random.Range(-1000, 1000);
		this.value = (double)value + this.offset;
	}

	public float GetValue()
	{
		return (float)(this.value - this.offset);
	}

	public void Dispose ()
	{
		this.offset = 0f;
		this.value = 0f;
	}

	public override string ToString ()
	{
		return this.GetValue().ToString ();
	}

	public static SafeFloat operator +(SafeFloat f1, SafeFloat f2)
	{
		return new SafeFloat(f1.GetValue() + f2.GetValue());
	}

	public static SafeFloat operator -(SafeFloat f1, SafeFloat f2)
	{
		return new SafeFloat(f1.GetValue() - f2.GetValue());
	}

	public static SafeFloat operator *(SafeFloat f1, SafeFloat f2)
	{
		return new SafeFloat(f1.GetValue() * f2.GetValue());
	}

	public static SafeFloat operator /(SafeFloat f1, SafeFloat f2)
	{
		return new SafeFloat(f1.GetValue() / f2.GetValue());
	}

}
