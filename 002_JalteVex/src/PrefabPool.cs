using System;
using System.Collections.Generic;
using BRAROZA;
using UnityEngine;

[Serializable]
public class PrefabPool : MonoBehaviour
{
    public string ResourceLocation = "Prefabs";

    public LayerMask FetchGameObjectMask;

    //Defines how many objects of the same "Key" get stored in the pool
    public int MaxPrefabsPerKey = 3;

    //Defines how many Prefabs should be present in the pool max
    public int MaxPrefabsTotal = 15;

    private Transform myTransform;

    /// <summary>
    /// Caches loaded prefabs by key, so Resources.Load runs once per key.
    /// </summary>
    private Dictionary<string, GameObject> objectsToInstantiate = new Dictionary<string, GameObject>();

    //stores the inital prefab scale, if the prefab is dastroyed after the store() call
    private Dictionary<int, Vector3> fetchedObjectIdentityScale = new Dictionary<int, Vector3>();

    public bool MaterialFallbackEnabled = false;
    public List<FallbackMaterialRelation> fallbackRelations;

    /// <summary>
    /// Keyed by material name with "(Instance)" and "(Clone)" removed, so every renderer that uses
    /// the same source material shares one fallback copy.
    /// </summary>
    private Dictionary<string, Material> fallbackConversionMaterials = new Dictionary<string, Material>();

    private void Awake()
    {
        myTransform = transform;
    }

    /// <summary>
    /// Swaps materials on every child MeshRenderer for fallback copies; slots with no matching
    /// relation keep their own material.
    /// </summary>
    private void HandleMaterialSupport(GameObject instantiatedObject)
    {
        MeshRenderer[] meshRenderer = instantiatedObject.gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer mRen in meshRenderer)
        {
            // Reading mRen.materials gives per-renderer instances; the array is rebuilt and
            // assigned once at the end.
            Material[] newMatList = new Material[mRen.materials.Length];
            int len = mRen.materials.Length;
            while (--len > -1)
            {
                Material oldMaterial = mRen.materials[len];

                Material newMaterial = null;
                string id = oldMaterial.name;
                id = id.Replace("(Instance)", string.Empty);
                id = id.Replace("(Clone)", string.Empty);

                if (fallbackConversionMaterials.ContainsKey(id))
                {
                    newMaterial = fallbackConversionMaterials[id];
                    Log.DoWarning(DebugPriority.Low, "fallbackConversionMaterials ID FOUND!! " + newMaterial.name);
                }
                else
                {
                    if (fallbackRelations != null)
                    {
                        // Only the first relation whose shader name matches and whose fallback
                        // material is set is used.
                        var relation = fallbackRelations.Find(item => item.fallbackMaterial != null && item.replaceShaderName == oldMaterial.shader.name);

                        if (relation != null)
                        {
                            newMaterial = Instantiate<Material>(relation.fallbackMaterial);

                            Log.Do(DebugPriority.Experimental, oldMaterial.name + ": fallbackRelation found! " + relation.fallbackMaterial.name + ", newMatID: "+ newMaterial.GetInstanceID());

                            // The cached copy is shared, so its textures come from the first
                            // material seen under this id.
                            fallbackConversionMaterials.Add(id, newMaterial);

                            //texture passing
                            foreach (var fms in relation.slotSync)
                            {
                                newMaterial.SetTexture(fms.targetShaderProperty, oldMaterial.GetTexture(fms.sourceShaderProperty));
                            }
                        }
                        else
                        {
                            Log.Do(DebugPriority.Experimental, oldMaterial.name + ": fallbackRelation NOT found!");
                        }
                    }
                }

                if (newMaterial != null)
                {
                    newMatList[len] = newMaterial;
                }
                else
                {
                    newMatList[len] = oldMaterial;
                }
            }

            mRen.materials = newMatList;            
        }
    }

    //Fetches a object by key from the pool
    //If there is no object with that key in the pool, its trys to instantiate the prefab from the object with that key
    //If Activate == true, SetActive(true) gets called on the gameObject
    public GameObject Fetch(string key, bool activate = true)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        GameObject result = null;

        //try to find a object with that key in the pools children
        for (int i = 0, size = myTransform.childCount; i < size; i++)
        {
            var child = myTransform.GetChild(i);

            if (child.name == key)
            {
                //set your desired child as gameobject and break the loop
                result = child.gameObject;
                break;
            }
        }

        if (result != null)
        {
            //remove the result.transform as a child of the pool
            result.transform.parent = null;
            //unhide the result if desired
            if (activate)
                result.SetActive(true);
        }
        else
        {
            if (!objectsToInstantiate.ContainsKey(key))
            {
                string objPath = ResourceLocation + "/" + key;

                UnityEngine.Object tmp = Resources.Load(objPath);

                if (tmp is GameObject)
                {
                    objectsToInstantiate.Add(key, tmp as GameObject);
                }
                else
                {
                    Log.DoError(DebugPriority.High, "PrefabPool.Fetch ERROR: \"" + key + "\" does not exist! You are trying to fetch a GameObject which Key could not be loaded!, or isn't an GameObject! " + objPath);
                    return null;
                }
            }

            GameObject pref = objectsToInstantiate[key];

            if (pref == null)
            {
                Log.DoError(DebugPriority.High, "PrefabPool.Fetch ERROR: You are trying to fetch a present Key, but the prefab is Null! " + key + " (in " + ResourceLocation + ")");
                return null;
            }

            //setup new GameObject in the level
            result = Instantiate(pref) as GameObject;
            // The name is reset to the prefab name, dropping Unity's "(Clone)" suffix; Store
            // renames it to the key.
            result.name = pref.name;
            result.transform.position = Vector3.zero;
            result.transform.rotation = Quaternion.identity;

            //store the initial scale to prevent size adaption bugs if a instance get's destroyed after the store() call.
            fetchedObjectIdentityScale.Add(result.GetInstanceID(), result.transform.localScale);

            if (!activate)
                result.SetActive(false);

            // The fallback runs only for fresh instances; pooled ones already had their materials
            // swapped.
            if (DalneRix.Instance.platformWatchdog != null && DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired && MaterialFallbackEnabled)
            {
                HandleMaterialSupport(result);
            }
        }

        IResettablePoolComponent[] resettables = PrefabPool.GetRessetableComponents(result);

        // An object with no resettable component gets a basic one, so it can always find its way
        // back to this pool.
        if (resettables == null || resettables.Length == 0)
        {
            resettables = new IResettablePoolComponent[1] { result.AddComponent<BasicResettablePoolComponent>() };
        }

        for (int i = 0; i < resettables.Length; i++)
        {
            var resetTmp = resettables[i];

            // Binding happens on every fetch, so the object returns to the pool and key it was
            // last fetched from.
            resetTmp.BindToPool(this, key);
            resetTmp.OnFetch();
        }

        PhysicsHelper.SetLayerRecursively(result, FetchGameObjectMask);

        return result;
    }

    /// <summary>
    /// Stores under key if both limits allow it, otherwise destroys the object. The total limit is
    /// checked first; for example, with 15 stored the object is destroyed even if its key has none.
    /// </summary>
    public void Store(IResettablePoolComponent poolComponent, string key)
    {
        MonoBehaviour component = poolComponent as MonoBehaviour;

        //if there are enough prefabs in the pool, destroy instance
        if (GetTotalStoredPrefabs() >= MaxPrefabsTotal)
        {
            if (component != null && component.gameObject != null)
                Destroy(component.gameObject);
        }
        //if there are enough prefabs of type key in the pool, destroy instance
        else if (GetStoredPrefabCountByKey(key) >= MaxPrefabsPerKey)
        {
            if (component != null && component.gameObject != null)
                Destroy(component.gameObject);
        }
        else
        {
            //add to pool
            if (component != null && component.gameObject != null)
            {
                GameObject obj = component.gameObject;

                // The reset runs while the object is still active, before OnStore and
                // deactivation.
                ResetIResettableGameObject(obj);

                //propagade the store event
                poolComponent.OnStore();

                // Deactivating is what makes the object count as stored in the count methods.
                obj.SetActive(false);
                obj.name = key;

                Transform tran = obj.transform;

                tran.position = Vector3.zero;
                tran.rotation = Quaternion.identity;

                //check if identiy scale was stored (if the fetch was created and stored seperatly)
                if (fetchedObjectIdentityScale.ContainsKey(obj.GetInstanceID()))
                {
                    tran.localScale = fetchedObjectIdentityScale[obj.GetInstanceID()];
                }
                else
                {
                    // With no recorded scale the object goes back to unit scale.
                    tran.localScale = Vector3.one;
                }

                tran.parent = myTransform;
            }
        }
    }

    private void ResetIResettableGameObject(GameObject obj)
    {
        MonoBehaviour[] MonoBehaviourComponents = obj.GetComponentsInChildren<MonoBehaviour>();

        for (int i = 0; i < MonoBehaviourComponents.Length; i++)
        {
            var tmp = MonoBehaviourComponents[i];

            if (tmp is IResettableGameObject)
            {
                (tmp as IResettableGameObject).ResetGameObject();
            }
        }
    }

    /// <summary>
    /// Hands the object to its resettable components; if none exist or any reports failure, the
    /// object is destroyed when destroyIfStoreFailes is true.
    /// </summary>
    public static void ReturnToPool(MonoBehaviour component, bool destroyIfStoreFailes = true)
    {
        ReturnToPool(component.gameObject, destroyIfStoreFailes);
    }

    public static void ReturnToPool(GameObject gameObject, bool destroyIfStoreFailes = true)
    {
        IResettablePoolComponent[] resettableComps = PrefabPool.GetRessetableComponents(gameObject);

        // An object with no resettable component on itself or any parent counts as not stored.
        bool stored = (resettableComps != null);

        if (stored)
        {
            for (int i = 0; i < resettableComps.Length; i++)
            {
                if (resettableComps[i].ReturnToPool() == false)
                    stored = false;
            }
        }

        if (!stored && destroyIfStoreFailes)
        {
            if (!Application.isPlaying)
            {
                // Use DestroyImmediate in the editor
                GameObject.DestroyImmediate(gameObject);
            }
            else
            {
                // Use Destroy if the game is playing at runtime
                GameObject.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Walks from obj upward and returns the components of the first level that has any, or null if
    /// no level does; deeper levels are never mixed in.
    /// </summary>
    public static IResettablePoolComponent[] GetRessetableComponents(GameObject obj)
    {
        Transform tran = obj.transform;

        List<IResettablePoolComponent> ressetables = new List<IResettablePoolComponent>();

        while (ressetables.Count == 0 && tran != null)
        {
            MonoBehaviour[] components = tran.gameObject.GetComponents<MonoBehaviour>();

            if (components != null && components.Length > 0)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    var tmp = components[i];

                    if (tmp is IResettablePoolComponent)
                        ressetables.Add(tmp as IResettablePoolComponent);
                }
            }

            tran = tran.parent;
        }

        if (ressetables.Count == 0)
            return null;

        return ressetables.ToArray();
    }

    //counts the number of prefabs with a specified key
    public int GetStoredPrefabCountByKey(string key)
    {
        if (myTransform.childCount == 0)
            return 0;

        int count = 0;

        for (int i = 0, size = myTransform.childCount; i < size; i++)
        {
            var child = myTransform.GetChild(i);

            // Only inactive children count, so an active child parented here is not treated as
            // stored.
            if (child.name == key && !child.gameObject.activeInHierarchy)
                count++;
        }
        return count;
    }

    //count the objects in this pool, which are not activated
    public int GetTotalStoredPrefabs()
    {
        if (myTransform.childCount == 0)
            return 0;

        int count = 0;

        for (int i = 0, size = myTransform.childCount; i < size; i++)
        {
            var child = myTransform.GetChild(i);

            if (!child.gameObject.activeInHierarchy)
                count++;
        }
        return count;
    }

    //delete all prefabs in the pool
    public void DestroyAllStoredPrefabs()
    {
        // The loop counts down so that indices stay valid as children are removed.
        for (int i = myTransform.childCount; --i > -1; )
        {
            var child = myTransform.GetChild(i);

            if (!child.gameObject.activeInHierarchy)
                GameObject.Destroy(child.gameObject);
        }
    }
}
