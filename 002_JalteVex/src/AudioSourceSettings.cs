/*
 * Plain data holder for an audio source's volume, pitch, range and curve.
 */
using UnityEngine;

public class AudioSourceSettings
{
    public float volume = 1f;
    public float pitch;
    public float range = 200f;
    public float toVolume;
	public AnimationCurve curve;
}
