/*
 * Loads each prefab in Paths from Resources and instantiates it under this object, either from
 * Awake or from Start. Loading runs all at once or one path per wait step. AMCore is then marked
 * dirty and OnComplete is raised with this component.
 */
using System.Collections;
using System.Collections.Generic;
using BRAROZA;
using UnityEngine;

public class SceneResourceLoader : MonoBehaviour {

    public bool SetAMCoreDirty = true;
    public bool LoadOnStart;
    public bool LoadAsync = true;
    public bool SkipInstantiatingWhenPresent = true;
    public string[] Paths;
    /// <summary>
    /// The default -1 waits one end of frame between paths; any other value is the number of
    /// seconds to wait. The check is an exact comparison with -1.
    /// </summary>
    public float AsyncWaitForSeconds = -1;
    [HideInInspector]
    public AMEvent OnComplete;
	Transform myTransform;

	void Awake () {
		myTransform = transform;
        // Loading from Awake makes the objects exist before other components' Start methods run.
        if(!LoadOnStart)
        {
            this.StartLoading();
        }
	}

    void Start()
    {
        if (LoadOnStart)
        {
            this.StartLoading();
        }
    }

    public void StartLoading()
    {
        if(LoadAsync)
        {
            StartCoroutine(LoadResourcesAsync());
        }
        else
        {
            this.LoadResourcesImmediate();
        }
    }

    void LoadResourcesImmediate()
    {
        foreach(string p in Paths)
        {
            this.LoadPath(p);
        }
        if(SetAMCoreDirty)
        {
            AMCore.SetDirty();
        }
        if(OnComplete != null)
        {
            OnComplete(this);
        }
    }

    IEnumerator LoadResourcesAsync()
    {
        // The async path marks AMCore dirty both before and after loading; the immediate path does
        // so only afterwards.
        if (SetAMCoreDirty)
        {
            AMCore.SetDirty();
        }
        foreach (string path in Paths)
        {
            this.LoadPath(path);
            Log.Do(BRAROZA.DebugPriority.Log, "Loading path: " + path);
            if (AsyncWaitForSeconds == -1)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                yield return new WaitForSeconds(AsyncWaitForSeconds);
            }
        }
        // One more frame passes after the last path before completion is reported.
        yield return new WaitForEndOfFrame();
        if(SetAMCoreDirty)
        {
            AMCore.SetDirty();
        }
        if (OnComplete != null)
        {
            OnComplete(this);
        }
    }

    void LoadPath(string path)
    {
        // Null or empty entries are skipped without logging.
        if (path == null || path == string.Empty)
        {
            return;
        }
        Object loadedResource = Resources.Load(path);
        if (loadedResource == null)
		{
			Log.DoError(BRAROZA.DebugPriority.Error, "SceneResourceLoader Error: " + path);
		}
		else if(!SkipInstantiatingWhenPresent || myTransform.Find(loadedResource.name) == null)
        {
            Object obj = Instantiate(loadedResource, Vector3.zero, Quaternion.identity);
            obj.name = loadedResource.name;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                // Only GameObjects are parented; other instantiated assets stay unattached.
                go.transform.parent = myTransform;
            }
        }
    }
}
