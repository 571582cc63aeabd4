/*
 * Serializable duration and random pair that Unity stores and shows inside the settings
 * components.
 */
using System;
using UnityEngine;

[Serializable]
public class StateProgressionSetting
{
    public float duration;
    public float random;

    public StateProgressionSetting(float duration, float random)
    {
        this.duration = duration;
        this.random = random;
    }
}
