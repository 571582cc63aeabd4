/*
 * Default pooled-object hook that PrefabPool.Fetch adds when an object has no
 * IResettablePoolComponent of its own. Fetch binds it to the pool and key, then calls OnFetch.
 * ReturnToPool can strip the object's other scripts and then hands the object to PrefabPool.Store,
 * whose limits decide whether it is kept or destroyed.
 */
using UnityEngine;

public class BasicResettablePoolComponent : MonoBehaviour, IResettablePoolComponent
{
    private PrefabPool myPool;
    private string myPoolKey;

    public ResettablePoolComponentEvent Fetched;
    public ResettablePoolComponentEvent Stored;
    public ResettablePoolComponentEvent ReturnedToPool;

    /// <summary>
    /// When true, ReturnToPool removes every MonoBehaviour on this GameObject, but not on its
    /// children, except pool components.
    /// </summary>
    public bool RemoveOtherComponents = true;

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
        if (RemoveOtherComponents)
        {
            MonoBehaviour[] components = gameObject.GetComponents<MonoBehaviour>();

            for (int i = 0; i < components.Length; i++)
            {
                var component = components[i];

                // Skipping IResettablePoolComponent instances keeps this component and any sibling
                // pool components alive, so the pool can still address them.
                if (component is IResettablePoolComponent)
                    continue;

                if (!Application.isPlaying)
                {
                    // Use DestroyImmediate in the editor
                    GameObject.DestroyImmediate(component);
                }
                else
                {
                    // Use Destroy if the game is playing at runtime
                    GameObject.Destroy(component);
                }
            }
        }

        if (myPool != null)
        {
            myPool.Store(this, myPoolKey);

            if (ReturnedToPool != null)
                ReturnedToPool.Invoke(this);
        }
        else
        {
            Debug.LogError("ReturnToPool myPool == NULL! " + gameObject.name, gameObject);
            return false;
        }

        return true;
    }
}
