/*
 * Keeps five user settings in static fields, persisted as ints in PlayerPrefs. GetValue loads all
 * of them lazily on its first call. SetData updates one field, saves it, and for sound also
 * applies it to the audio manager. Booleans are saved as 1 for true and 2 for false, so a missing
 * key, which GetInt reads as 0, falls back to the default.
 */
using UnityEngine;
using System;

public class Settings
{
	public enum SoundLevel
	{
		MUTE,
		LOW,
		MEDIUM,
		HIGH
	}
	
	public static string SoundKey = "Sound";
	
	//Auto save
	public static string AutoSaveKey = "AutoSave";
	private static bool autoSaveEnabled = true;
	
	//Analytics
	public static string AnalyticsKey = "Analytics";
	private static bool analyticsEnabled = true;
	
	//Dictionary
	public static string DebugDictionaryValues = "DebugDictionaryValues";
	private static bool debugDictionaryValues;
	public static string ShowDictionaryKeys = "ShowDictionaryKeys";
	private static bool showDictionaryKeys;
	
	private static bool variablesLoaded = false;
	#region Settings
	private static SoundLevel soundLevel = SoundLevel.MEDIUM;
	
	public static void LoadVariables()
	{
		soundLevel = LoadDataInto(SoundKey, SoundLevel.MEDIUM);
		
		autoSaveEnabled = LoadDataInto(AutoSaveKey, true);
		
		analyticsEnabled = LoadDataInto(AnalyticsKey, true); 
		
		debugDictionaryValues = LoadDataInto(DebugDictionaryValues, false);
		
		showDictionaryKeys = LoadDataInto(ShowDictionaryKeys, false); 
		
		variablesLoaded = true;
	}

	/// <summary>
	/// A key matching none of the names does nothing. Sound values go through Enum.ToObject, so
	/// either an int or a SoundLevel can be passed.
	/// </summary>
	public static void SetData<T>(String key, T value) where T : IConvertible
	{
		if (key == SoundKey)
		{
			soundLevel = (SoundLevel)Enum.ToObject(typeof(SoundLevel), value);
				
			DalneRix.Instance.simpleAudioManager.SetSoundLevel(soundLevel);
			SaveData(key, soundLevel);
		}

		if (key == AutoSaveKey)
		{
			autoSaveEnabled = value.ToBoolean(null);
			SaveData(key, autoSaveEnabled);
		}
		
		if (key == AnalyticsKey)
		{
			analyticsEnabled = value.ToBoolean(null);
			SaveData(key, analyticsEnabled);
		}
		
		if (key == DebugDictionaryValues)
		{
			debugDictionaryValues = value.ToBoolean(null);
			SaveData(key, debugDictionaryValues);
		}
		
		if (key == ShowDictionaryKeys)
		{
			showDictionaryKeys = value.ToBoolean(null);
			SaveData(key, showDictionaryKeys);
		}
	}
	
	/// <summary>
	/// T must match the stored type: the result is unboxed, so GetValue&lt;int&gt;("AutoSave")
	/// throws, and an unknown key returns default(T).
	/// </summary>
	public static T GetValue<T>(String key)
	{
		if (!variablesLoaded)
		{
			LoadVariables();
		}
		
		if (key == SoundKey)
		{
			return (T)Enum.ToObject(typeof(SoundLevel), soundLevel);
		}
		
		if (key == AutoSaveKey)
		{
			return (T)(object)autoSaveEnabled;
		}
		
		if (key == AnalyticsKey)
		{
			return (T)(object)analyticsEnabled;
		}
		
		if (key == DebugDictionaryValues)
		{
			return (T)(object)debugDictionaryValues;
		}
		
		if (key == ShowDictionaryKeys)
		{
			return (T)(object)showDictionaryKeys;
		}
		return default(T);
	}

	private static T LoadDataInto<T>(String key, T defaultValue) where T : IConvertible
	{
		var type = typeof(T);
		IConvertible returnValue = null;
		if (type == typeof(int))
		{
			returnValue = PlayerPrefs.GetInt(key);
		}
		else if (type == typeof(bool))
		{
			// For example, with a default of true, a saved false is stored as 2 and read back as
			// false, while an unsaved key reads 0 and gives true.
			int value = PlayerPrefs.GetInt(key);

			if (value == 0)
			{
				returnValue = defaultValue;
			}
			else if (value == 1)
			{
				returnValue = true;
			}
			else
			{
				returnValue = false;
			}
		}
		else if (type == typeof(SoundLevel))
		{
			int defaultInt = (int)Enum.ToObject(typeof(SoundLevel), defaultValue);
			// GetInt returns defaultInt only when the key is absent, so a saved MUTE (0) is still
			// read back as MUTE.
			returnValue = (T)Enum.ToObject(typeof(SoundLevel), (SoundLevel)PlayerPrefs.GetInt(key, defaultInt));
		}
		return (T)returnValue;
	}
	
	private static void SaveData<T>(String key, T value) where T : IConvertible
	{
		var type = typeof(T);
		if (type == typeof(int))
		{
			PlayerPrefs.SetInt(key, value.ToInt32(null));
		}
		else if (type == typeof(bool))
		{
			int conversionValue = value.ToBoolean(null) ? 1 : 2;
			PlayerPrefs.SetInt(key, conversionValue);
		}
		else if (type == typeof(SoundLevel))
		{
			int soundLevelInt = (int)Enum.ToObject(typeof(SoundLevel), value);
			PlayerPrefs.SetInt(key, soundLevelInt);
		}
	}
	#endregion
}
