/*
 * Contract for pooled components that are bound to a PrefabPool under a key, notified on fetch and
 * store, and can return themselves to the pool.
 */
using UnityEngine;

public interface IResettablePoolComponent
{
    void BindToPool (PrefabPool myPool, string myPoolKey);

    void OnFetch();

    void OnStore();

    bool ReturnToPool();
}
