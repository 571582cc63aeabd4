/*
 * Contract for a world event: condition check, initialization, probability, display text, type,
 * solution options and a world position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface IWorldEvent
{
    void Initialize();
    bool AreConditionsMet();

    int Probability { get; }
    string Title { get; }
    string Description { get; }

    WorldEventType Type { get; }

    IEnumerable<BaseEventSolution> Solutions { get; }

    Vector3 WorldPosition { get; }
}
