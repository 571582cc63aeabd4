/*
 * Contract that links a component to its WorldObject and exposes its Transform.
 */
using UnityEngine;

public interface IWorldObjectComponent
{
    WorldObject GetWorldObject();
    Transform GetTransform();
    void SetWorldObject(WorldObject value);
}
