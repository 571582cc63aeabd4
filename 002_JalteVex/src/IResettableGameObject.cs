/*
 * Contract for objects that can reset the state of their own game object.
 */
using UnityEngine;

public interface IResettableGameObject
{
    void ResetGameObject();
}
