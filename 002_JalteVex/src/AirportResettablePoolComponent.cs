/*
 * Pooled-object hook that strips airport-specific behaviour before an object is reused.
 * PrefabPool.Fetch calls BindToPool and then OnFetch. A later ReturnToPool removes every
 * AirportEntity and DraggableObject on this object and its children. It then passes itself to the
 * bound pool's Store under the stored key and raises ReturnedToPool.
 */
using UnityEngine;

public class AirportResettablePoolComponent : MonoBehaviour, IResettablePoolComponent
{
    private PrefabPool myPool;
    private string myPoolKey;

    public ResettablePoolComponentEvent Fetched;
    public ResettablePoolComponentEvent Stored;
    public ResettablePoolComponentEvent ReturnedToPool;

    public void BindToPool(PrefabPool myPool, string myPoolKey)
    {
        this.myPool = myPool;
        this.myPoolKey = myPoolKey;
    }

    public void OnFetch()
    {
        if (Fetched != null)
            Fetched.Invoke(this);
    }

    public void OnStore()
    {
        if (Stored != null)
            Stored.Invoke(this);
    }

    public bool ReturnToPool()
    {
        AirportEntity[] entityComponents = gameObject.GetComponentsInChildren<AirportEntity>();

        for (int i = 0; i < entityComponents.Length; i++)
        {
            var tmp = entityComponents[i];
            GameObject.Destroy(tmp);
        }

        DraggableObject[] dragComponents = gameObject.GetComponentsInChildren<DraggableObject>();

        for (int i = 0; i < dragComponents.Length; i++)
        {
            var tmp = dragComponents[i];
            GameObject.Destroy(tmp);
        }

        // Without a prior BindToPool there is nowhere to store the object, so false is returned
        // and the static PrefabPool.ReturnToPool can destroy the object instead.
        if (myPool != null)
        {
            myPool.Store(this, myPoolKey);

            if (ReturnedToPool != null)
                ReturnedToPool.Invoke(this);
        }
        else
        {
            return false;
        }

        return true;
    }
}
