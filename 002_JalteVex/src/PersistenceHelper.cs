using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using UnityEngine;
using BRAROZA;
using System.Text;
using JalteVex.Garvavik;

/// <summary>
/// Static helper class, containing essential methods, used within serialization and deserialization
/// </summary>
public static class PersistenceHelper
{
    #region Strings & Tokens

    /// <summary>
    /// Converts any string to a base64 encoded string and returns it
    /// </summary>
    /// <param name="inputText">The input text, encoded in a standard C# string</param>
    /// <returns></returns>
    public static string ToBase64(string inputText)
    {
        // converts the string to its byte representation (of the UTF-8 type)
        byte[] inputDeSerialized = System.Text.Encoding.UTF8.GetBytes(inputText);
        
        // returns the UTF8 string encoded within the base64 scheme and type
        return System.Convert.ToBase64String(inputDeSerialized);
    }
    
    /// <summary>
    /// Converts any passed base64 encoded string back to a normal
    /// String and returs it
    /// </summary>
    /// <param name="encodedText">The text base64 encoded (to bytes, convert these byte to a string with UTF8</param>
    /// <returns></returns>
    public static string FromBase64(string encodedText)
    {
        byte[] inputSerialized = System.Convert.FromBase64String(encodedText);
        return System.Text.Encoding.UTF8.GetString(inputSerialized);
    }
    
    /// <summary>
    /// Concatenates a list of values with the valueSeparator and returns an encoded string
    /// </summary>
    /// <param name="values"></param>
    /// <returns></returns>
    public static string ConcatenateValues(params string[] values)
    {
		if(values == null || values.Length == 0)
			return string.Empty;
        
		if(values.Length > 1)
		{
			StringBuilder sBuilder = new StringBuilder();
			sBuilder.Append(values[0]);
			for(int i = 1; i < values.Length; i++)
			{
	            sBuilder.Append(PersistEnvironment.valueSeparator);
	            sBuilder.Append(values[i]);
			}
			return sBuilder.ToString();
		}
		else return values[0];
    }

    /// <summary>
    /// Selects the token values <see cref="valueSeparator"/> from an encoded string
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string[] SeparateValues(string value)
    {
		if(value == null || value == string.Empty)
			return null;
        return value.Split(new string[] {PersistEnvironment.valueSeparator}, System.StringSplitOptions.None);
    }

    /// <summary>
    /// Converts any string, containing an id (supposedly positive or 0) or a triplet of ids, seperated via
    /// <see cref="valueSeparator"/>, to an int-array 
    /// </summary>
    /// <param name="stringValue"></param>
    /// <returns></returns>
    public static int[] ParseIDS(string stringValue)
    {
        if (stringValue == null || stringValue == string.Empty)
        {
			Log.Do(DebugPriority.DEBUG, "ParseIDS Error: " + stringValue);
            return null;
        }
        string[] separated = SeparateValues(stringValue);
        int sepLength = separated.Length;
        int[] resultArray = new int[sepLength];
        while((sepLength = sepLength-1)  > -1)
        {
            resultArray[sepLength] = Int32.Parse(separated[sepLength]);
        }
        return resultArray;
    }
    #endregion
	
	public static double GetUnixTimeStamp()
	{
		double unixTime = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1,0,0,0)).TotalSeconds;
		return unixTime;
	}
    #region Storage & Misc

    /// <summary>
    /// Checks, if a file exists at <see cref="Application.persistentDataPath"/> + "/"'+ fileName'
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static bool CheckPersistentDataPath(string fileName)
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, fileName));
    }

    /// <summary>
    /// Saves any data to the filePath 'Application.persistentDataPath + "/" + fileName'
    /// </summary>
    /// <param name="fileName">The file name, no slahes, just the name itself</param>
    /// <param name="saveData">The data, that is to be saved. Acceptable data is byte[] and string,
    /// Strings will be saved as TextFiles, byte[] as binary
    /// </param>
    /// <returns>Success of IO-Action</returns>
    public static bool SaveToPersistentDataPath(string fileName, System.Object saveData)
    {
        try
        {
            string filePath = Application.persistentDataPath + "/" + fileName;
            System.Type dataType = saveData.GetType();
            if (dataType == typeof(string))
            {
                string stringData = (string)saveData;
                File.WriteAllText(filePath, stringData);
            }
            else if (dataType == typeof(byte[]))
            {
                byte[] binaryData = (byte[])saveData;
                File.WriteAllBytes(filePath, binaryData);
            }
            return true;
        }
        catch (Exception e)
        {
            Log.DoError(DebugPriority.DEBUG, e.Message + e.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Loads any file at Application.persistentDataPath + "/" + fileName 
    /// </summary>
    /// <param name="fileName">The file name to be opened, with '/' separated subfolders if needed</param>
    /// <param name="loadedData">The out data (is null if save-data doesn't exist</param>
    /// <param name="isBinary">If true, reads data as byte[], else as string</param>
    /// <returns>Returns the success of IO-operation. It also returns FALSE, if the file doesn't exist, so check for this
    /// explicitly with File.Exists(), before calling, if you don't want this edge case</returns>
    public static bool LoadFromPersistentDataPath(string fileName, out System.Object loadedData, bool isBinary)
    {
        try
        {
            string filePath = Application.persistentDataPath + "/" + fileName;
            if(System.IO.File.Exists(filePath))
            {
                if (isBinary)
                    loadedData = System.IO.File.ReadAllBytes(filePath);
                else
                    loadedData = System.IO.File.ReadAllText(filePath);
                return true;
            }
            else
            {
                loadedData = null;
                return false;
            }
        }
        catch (Exception e)
        {
            Log.DoError(DebugPriority.DEBUG, e.Message + e.StackTrace);
            loadedData = null;
            return false;
        }
    }

    /// <summary>
    /// If a file exists at fromSaveKey, a new binary at toBackupKey is created
    /// </summary>
    /// <param name="fromSaveKey"></param>
    /// <param name="toBackupKey"></param>
    public static void MakeBackup(string fromSaveKey, string toBackupKey, ref string ErrorLog)
    {
        string fromSavePath = Application.persistentDataPath + "/" + fromSaveKey;
        if (File.Exists(fromSavePath))
        {
            string toBackupPath = Application.persistentDataPath + "/" + toBackupKey;
            File.Copy(fromSavePath, toBackupPath, true);
        }
        else
        {
            ErrorLog += "Could not find original save game at path: " + fromSavePath + "!\n";
        }
    }

    /// <summary>
    /// Checks, if the original file doesn't exist
    /// restores an old backup of this old file, if one exists
    /// </summary>
    /// <param name="saveKey">The file name of the current save data file</param>
    /// <param name="backupKey">The file name of the old save data file, if no savegame file exists on loading</param>
    /// <param name="ErrorLog">Gets filled with debugging information</param>
    public static void RestoreBackupIfSaveGameMissing(string saveKey, string backupKey, ref string ErrorLog)
    {
        string savePath = Application.persistentDataPath + "/" + saveKey;
        if (!File.Exists(savePath))
        {
            string backupPath = Application.persistentDataPath + "/" + backupKey;
            if (File.Exists(backupPath))
            {
                File.Copy(backupPath, savePath);
                ErrorLog += "Backup file found! Restoring old file:\n" + backupPath;
            }
        }
    }

    /// <summary>
    /// Restores the backup, if one can be found. Returns its success.
    /// </summary>
    /// <param name="savegameKey"></param>
    /// <param name="backupKey"></param>
    /// <param name="ErrorLog"></param>
    public static bool RestoreBackup(string savegameKey, string backupKey, ref string ErrorLog)
    {
        string savePath = Application.persistentDataPath + "/" + savegameKey;
        string backupPath = Application.persistentDataPath + "/" + backupKey;
        if (File.Exists(backupPath))
        {
            if(File.Exists(savePath))
                File.Delete(savePath);
            File.Copy(backupPath, savePath);
            ErrorLog += "Backup file found! Restoring old file:\n" + backupPath;
            return true;
        }
        return false;
    }
    #endregion
    #region Version Upgrade

    /// <summary>
    /// Sets all properties in "to", which were found in "from" (without C#-reflection)
    /// 
    /// 
    /// The Parameter/Flag ("preserveNonSavables") controls, if to-values, that are marked
    /// as non-savable (with the pseudo-Attribute [Savable])should be preseved or not.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public static bool MigrateSavableFields(System.Object from, System.Object to, bool preserveNonSavables, out string errorString)
    {
        bool success = true;
        errorString = string.Empty;
        MirgrateSavableFieldsRecursive(ref from, ref to, preserveNonSavables, ref success, ref errorString, true);
        return success;
    }

    private static void MirgrateSavableFieldsRecursive(ref System.Object from, ref System.Object to, bool preserveNonSavables, ref bool succes, ref string errorString, bool isRootObject = false)
    {
        // preparation tests
        if (from == null || to == null)
        {
            errorString += "'from' or 'to' is null. from: " + from + ", to: " + to + "\n";
            succes = false;
            return;
        }
        Type fromType = from.GetType(), toType = to.GetType();
        if (fromType != toType)
        {
            errorString += "MirgrateSavableFieldsRecursive ERROR: FromType & ToType are not equal! from: " + fromType.FullName + ", to: " + toType.FullName + "\n";
            succes = false;
            return;
        }

        if(!isRootObject && !preserveNonSavables)
        {
            to = from;
        }
        // test for primitive, no fields, so make a hard copy
        else if (fromType.IsPrimitive || fromType.IsValueType)
        {
            to = from;
        }
        else if (fromType.IsArray)
        {
            Array fromA = (Array)from, toA = (Array)to;
            MigrateArrayValues(ref fromA, ref toA, preserveNonSavables, ref succes, ref errorString);
        }
        // if generic, mostly we have a list
        // or in Persist-Cases arrays (which are evaluadted the same way in the end)
        else if (fromType.IsGenericType && fromType.GetGenericTypeDefinition() == PersistEnvironment.genericListType)
        {
            Type elementType = fromType.GetGenericArguments()[0];
            IList fromL = (IList)from, toL = (IList)to;
            try
            {
                Array fromA = GenericListToArray(fromL), toA = GenericListToArray(toL);
                Array returnResult = MigrateArrayValues(ref fromA, ref toA, preserveNonSavables, ref succes, ref errorString);
                // we return a converted list
                to = ArrayToGenericList(elementType, returnResult);
            }
            catch (Exception e)
            {
                errorString += "MigrateArrayValues ERROR THROWN: 'GenericListToArray' or 'ArrayToGenericList' failed!\n" + e.Message + e.StackTrace + "\n";
                succes = false;
            }
        }
        // otherwise, we have any generic, other object(s), with fields in it
        else
        {
            try
            {
                FieldInfo[] fields = fromType.GetFieldsFromInheritanceChain(PersistEnvironment.fieldFlags);
                bool alreadySlim = PersistEnvironment.normal_to_slim.ContainsValue(fromType);
                // go through fields, which are
                foreach (FieldInfo field in fields)
                {

                    // only allow saveable fields (if not already slim - these should never have attributes, because they get auto generated)
                    if (!alreadySlim && !Attribute.IsDefined(field, PersistEnvironment.savableAttribute))
                        continue;
                    System.Object fromValue = field.GetValue(from);
                    if (fromValue == null)
                        field.SetValue(to, null);
                    else
                    {
						// We don't want to preserve existing settings - simply overwrite them
                        if (!preserveNonSavables)
                        {
                            field.SetValue(to, fromValue);
                        }
                        // otherwise, preserve default settings - no overwrites
                        else
                        {
                            System.Object toValue = field.GetValue(to);
                            if (toValue == null)
                            {
                                field.SetValue(to, fromValue);
                            }
                            else
                            {
                                MirgrateSavableFieldsRecursive(ref fromValue, ref toValue, preserveNonSavables, ref succes, ref errorString);
                                field.SetValue(to, toValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorString += "MigrateArrayValues ERROR THROWN: Recursive 'MirgrateSavableFieldsRecursive' or field.SetValue failed!\n" + e.Message + e.StackTrace + "\n";
                succes = false;
            }
        }
    }

    public static IList ArrayToGenericList(Type elementType, Array data)
    {
        Type genericListType = typeof(List<>).MakeGenericType(elementType);
        IList list = (IList)Activator.CreateInstance(genericListType);

        foreach (var element in data)
        {
            list.Add(element);
        }
        return list;
    }

    public static Array GenericListToArray(IList list)
    {
        Type listType = list.GetType();
        Type[] types = list.GetType().GetGenericArguments();
        if (types == null || types.Length == 0)
        {
            Array newArray = Array.CreateInstance(listType.GetElementType(), list.Count);
            list.CopyTo(newArray, 0);
            return newArray;
        }
        else
        {
            Array newArray = Array.CreateInstance(types[0], list.Count);
            list.CopyTo(newArray, 0);
            return newArray;
        }
    }

    static private Array MigrateArrayValues(ref Array fromArray, ref Array toArray, bool preserveNonSavables, ref bool succes, ref string errorString)
    {
        try
        {
            if (fromArray == null)
                return null;
            // anything is better by defeult, that: values can be kept:
            // under all circumstances, keep values as they are, if one array or
            // the other is empty/has no length
            if (toArray == null || fromArray.Length == 0)
                return fromArray;

            int maxLength = Mathf.Min(toArray.Length, fromArray.Length);
            for (int i = 0; i < maxLength; i++)
            {
                System.Object fromValue = fromArray.GetValue(i);
                if (fromValue == null)
                    continue;
                // the to-value IS supposed to be set here
                System.Object toValue = toArray.GetValue(i);
                if (toValue == null)
                    toValue = fromValue;
                else
                    MirgrateSavableFieldsRecursive(ref fromValue, ref toValue, preserveNonSavables, ref succes, ref errorString);
                toArray.SetValue(toValue, i);
            }
            return toArray;
        }
        catch (Exception e)
        {
            errorString += "MigrateArrayValues ERROR THROWN:\n" + e.Message + e.StackTrace + "\n";
            succes = false;
            return null;
        }
    }
    #endregion
}
