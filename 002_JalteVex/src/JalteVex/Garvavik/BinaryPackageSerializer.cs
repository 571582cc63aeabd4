/*
 * Turns a PersistDataPackage into a byte array with BinaryFormatter and back again. Both methods
 * catch any exception, log it with its stack trace and return null instead of throwing, so callers
 * must check for null. Deserializing resolves type names through a binder that looks only inside
 * the package type's assembly and namespace.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using BRAROZA;

namespace JalteVex.Garvavik
{
    public static class BinaryPackageSerializer
    {
        public static byte[] SerializeDataPackage(PersistDataPackage dataPackage)
        {
            byte[] serializedData = null;
            try
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                using (MemoryStream mStream = new MemoryStream())
                {
                    bFormatter.Serialize(mStream, dataPackage);
                    // ToArray copies just the written bytes, not the stream's whole internal
                    // buffer.
                    serializedData = mStream.ToArray();
                }
            }
            catch (System.Exception e)
            {
                Log.DoError(DebugPriority.DEBUG, "SerializeDataPackage: " + e.Message + e.StackTrace);
            }
            return serializedData;
        }

        public static PersistDataPackage DeserializeDataPackage(byte[] data)
        {
            PersistDataPackage deserializedDataPackage = null;
            try
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Binder = new PackageBinder();
                using (MemoryStream mStream = new MemoryStream())
                {
                    // A null array throws here and is caught, so the method returns null.
                    mStream.Write(data, 0, data.Length);
                    // Writing leaves the position at the end; without rewinding, Deserialize would
                    // find no bytes to read.
                    mStream.Seek(0, SeekOrigin.Begin);
                    deserializedDataPackage = (PersistDataPackage)bFormatter.Deserialize(mStream);
                }
            }
            catch (System.Exception e)
            {
                Log.DoError(DebugPriority.DEBUG, "DeserializeDataPackage: " + e.Message + e.StackTrace);
            }
            return deserializedDataPackage;
        }

        // Reads back the package's own classes alone (and arrays of them); any other type in the bytes ends the read.
        private sealed class PackageBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// The assemblyName argument is ignored, so every name is looked up in the package
            /// type's own assembly.
            /// </summary>
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                System.Type type = typeof(PersistDataPackage).Assembly.GetType(typeName);
                // For arrays the element type's namespace is checked, so PersistObject[] passes
                // when PersistObject does.
                if (type == null || (type.IsArray ? type.GetElementType() : type).Namespace != typeof(PersistDataPackage).Namespace)
                    throw new System.Runtime.Serialization.SerializationException("Not a package type: " + typeName);
                return type;
            }
        }
    }
}
