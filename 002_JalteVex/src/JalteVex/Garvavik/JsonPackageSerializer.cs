/*
 * Converts a PersistDataPackage to and from a JSON string with Json.NET. Each method catches any
 * exception, logs it with its stack trace and returns null, so callers must test the result for
 * null rather than catch.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using BRAROZA;
using Newtonsoft.Json;

namespace JalteVex.Garvavik
{
    public static class JsonPackageSerializer
    {
        public static string SerializeDataPackage(PersistDataPackage dataPackage)
        {
            string serializedData = null;
            try
            {
                serializedData = JsonConvert.SerializeObject(dataPackage);
            }
            catch (System.Exception e)
            {
                Log.DoError(DebugPriority.DEBUG, "SerializeDataPackage: " + e.Message + e.StackTrace);
            }
            return serializedData;
        }

        public static PersistDataPackage DeserializeDataPackage(string data)
        {
            PersistDataPackage deserializedDataPackage = null;
            try
            {
                // Malformed JSON throws here and leaves the result null.
                deserializedDataPackage = JsonConvert.DeserializeObject<PersistDataPackage>(data);
            }
            catch (System.Exception e)
            {
                Log.DoError(DebugPriority.DEBUG, "DeserializeDataPackage: " + e.Message + e.StackTrace);
            }
            return deserializedDataPackage;
        }
    }
}
