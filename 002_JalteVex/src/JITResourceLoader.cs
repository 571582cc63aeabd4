/*
 * Loads Resources assets on first request by a short key (the file name of a scanned path), caches
 * them, and unloads the ones left unused for too long. Awake builds the key-to-path table from the
 * serialized ScannedResourcePaths, and UpdateAllPaths rescans the Resources folder through
 * ResourceHelper and rebuilds that table. GetAssetByKey loads and stamps each asset. Update
 * periodically compares those stamps with AutoDisposeThreshold and calls DisposeAsset for stale
 * ones. The three dictionaries share the same keys, which are lowercased unless KeyMatchCase is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using BRAROZA;

public class JITResourceLoader : MonoBehaviour 
{
	public string ResourceSubFolder;
	/// <summary>
	/// ResourceHelper compares these case-insensitively and lowercases the entries in place when it
	/// scans.
	/// </summary>
	public string [] IncludeExtentions= new string[]{"PNG","JPG"};
	public bool KeyMatchCase;
	public bool AutoDisposeEnabled= true;
	public float AutoDisposeThreshold= 30f;
	public float AutoDisposeUpdateInterval= 5f;
	public bool AutoDisposeDebug= true;
	public bool KeyNotFoundDebug= true;
	public string [] ScannedResourcePaths;

	private float updateTimeStamp;

	[HideInInspector]
	public Dictionary<string,string> jitKeyPathRelations= new Dictionary<string, string>();

	[HideInInspector]
	public Dictionary<string,Object> jitResourceObjects= new Dictionary<string, Object>();

	/// <summary>
	/// Holds the last access time per loaded key, in seconds of real time. float.MaxValue marks an
	/// asset as exempt from auto-dispose, because realTime minus it is never above the threshold.
	/// </summary>
	[HideInInspector]
	public Dictionary<string,float> jitResourceTimeStamps= new Dictionary<string, float>();

	protected virtual void Awake()
	{
		GenerateKeyPathRelations();
	}

	public Object GetAssetByKey(string key,bool autoDispose= true)
	{
		if(!KeyMatchCase)
		{
			key= key.ToLower();
		}
		
		if(jitResourceObjects.ContainsKey(key))
		{
			// A pinned asset keeps its float.MaxValue stamp. Any other asset gets its stamp
			// refreshed, so repeated access postpones its disposal.
			jitResourceTimeStamps[key]= jitResourceTimeStamps[key]==float.MaxValue ? float.MaxValue : Time.realtimeSinceStartup;
			
			return jitResourceObjects[key];
		}
	
		else if(jitKeyPathRelations.ContainsKey(key))
		{
			string path= jitKeyPathRelations[key];

		
			// Resources.Load returns null for a missing asset, and that null is still cached and
			// stamped; LogAllUsedKeys then reports it as NULL.
			Object o= Resources.Load(path);
			
			jitResourceObjects.Add(key,o);

			//if we don't want the resource to auto dispose, let us set the max float value as timestamp
			float timeStamp= autoDispose ? Time.realtimeSinceStartup : float.MaxValue;
			
			jitResourceTimeStamps.Add(key,timeStamp);
			
			return o;
		}

		else
		{
			if(KeyNotFoundDebug)
			{
				Log.DoWarning(DebugPriority.HIGH, "Key not found: "+key+" in path:"+ ResourceSubFolder,null);
			}

			return null;
		}
	}

	public bool ContainsPathKey(string key)
	{
		if(!KeyMatchCase)
		{
			key= key.ToLower();
		}

		return jitKeyPathRelations.ContainsKey(key);
	}

	[ContextMenu("Update all asset-paths")]
	public void UpdateAllPaths()
	{
		// Cached objects are dropped before rescanning so that no key keeps an asset whose path
		// may have changed.
		DisposeAllResources();
		ScannedResourcePaths= ResourceHelper.GetMatchingResourcePaths(ResourceSubFolder,true,IncludeExtentions);
		GenerateKeyPathRelations();
	}

	void GenerateKeyPathRelations()
	{
		jitKeyPathRelations.Clear();
		
		foreach(string path in ScannedResourcePaths)
		{
			// For "Icons/Shop/coin" the key is "coin". Keys from different folders can collide;
			// the first path scanned wins and later ones are only warned about.
			string[] split= path.Split("/".ToCharArray());
			
			//image name is the last string index
			string key= split[split.Length-1];
			
			if(!KeyMatchCase)
			{
				key= key.ToLower();
			}
			
			if(jitKeyPathRelations.ContainsKey(key))
			{
				Log.DoWarning(DebugPriority.HIGH, "Double key found: "+key+" [ "+path+" ] ",null);
			}
			else
			{
				jitKeyPathRelations.Add(key, path );
			}
		}
	}

	void Update()
	{

		float realTime= Time.realtimeSinceStartup;

		// With the defaults, checks run at most every 5 seconds, so an asset last used at 100 s is
		// unloaded at the first check after 130 s.
		if(AutoDisposeEnabled && realTime-updateTimeStamp > AutoDisposeUpdateInterval)
		{
			updateTimeStamp= realTime;
		
			// Keys are gathered first and disposed afterwards, because DisposeAsset removes
			// entries from jitResourceTimeStamps, which cannot change while it is being
			// enumerated.
			List<string> disposeKeys= new List<string>();
		
			foreach(KeyValuePair<string,float> pair in jitResourceTimeStamps)
			{
				if(realTime - pair.Value > AutoDisposeThreshold)
				{
					disposeKeys.Add(pair.Key);
				}
			}
		
			if(disposeKeys.Count>0)
			{
				foreach(string key in disposeKeys)
				{
					DisposeAsset(key);
				}
				
				if(AutoDisposeDebug)
				{
					Log.DoWarning(DebugPriority.HIGH ,name+"AutoDisposed: "+ disposeKeys.Count+" assets! (@JITResourceLoader)",null);
				}
			}
		}
	}
	
	/// <summary>
	/// The key is used as given, so it must already be in stored form (lowercased when KeyMatchCase
	/// is off). Unknown keys are ignored.
	/// </summary>
	public void DisposeAsset(string key)
	{
		if(jitResourceObjects.ContainsKey(key))
		{
			Resources.UnloadAsset(jitResourceObjects[key]);
			jitResourceObjects.Remove(key);
			jitResourceTimeStamps.Remove(key);
		}
	}

	public void DisposeKeys(string [] keys)
	{
		foreach(string key in keys)
		{
			DisposeAsset(key);
		}
	}

	public virtual void DisposeAllResources()
	{
		foreach(KeyValuePair<string,Object> pair in jitResourceObjects)
		{
			Resources.UnloadAsset(pair.Value);
		}
		
		jitResourceObjects.Clear();
		jitResourceTimeStamps.Clear();
	}

	/// <summary>
	/// Loads each key into the cache ahead of use. With autoDispose false, these assets stay until
	/// they are disposed explicitly.
	/// </summary>
	public void PreloadKeys(string[] keys, bool autoDispose= true)
	{
		foreach(string key in keys)
		{
			GetAssetByKey(key,autoDispose);
		}
	}

	[ContextMenu("Log All Used Keys")]
	public void LogAllUsedKeys()
	{
		// Lists only keys that are currently cached, and marks those whose load returned null.
		string log= "Start logging Keys:\n";
		
		foreach(KeyValuePair<string,string> pair in jitKeyPathRelations)
		{
			if(jitResourceObjects.ContainsKey(pair.Key))
			{
				Object obj= jitResourceObjects[pair.Key];

				if(obj!=null)
				{
					log+= "Found: "+pair.Key + " - "+pair.Value+"\n";
				}
				else
				{
					log+= "NULL: "+pair.Key + " - "+pair.Value+"\n";
				}
			}
		}
		
		Log.Do(DebugPriority.CONSOLE,  log +"End Logging! ",null);
	}

	[ContextMenu("Unload all Assets")]
	public void DoUnloadAll()
	{
		DisposeAllResources();
	}
}
