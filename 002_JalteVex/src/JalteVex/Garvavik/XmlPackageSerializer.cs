/*
 * Converts persisted data packages and arbitrary objects to XML strings and back, using
 * XmlSerializer over in-memory string streams. The two package methods share one lazily built
 * serializer that also knows the listed persist types. The two single-object methods build a new
 * serializer on each call from the runtime or generic type, plus any extra types passed in. Every
 * method catches any exception, logs it with its stack trace, and returns null or default instead
 * of throwing, so callers must check the result.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;

namespace JalteVex.Garvavik
{
    /// <summary>
    /// A Static Utility class for Serialization of Garvavik data packages to XML and back.
    /// </summary>
    public static class XmlPackageSerializer
    {
        /// <summary>
        /// Shared package serializer. Whichever package method runs first creates it, and later
        /// calls reuse it, so the costly serializer construction happens only once.
        /// </summary>
        private static XmlSerializer packageSerializer;

        #region Garvavik Data SerializationUtility

        /// <summary>
        /// Serializes a given data package into a XML string.
        /// </summary>
        /// <param name="dataPackage"></param>
        /// <returns></returns>
        public static string SerializeDataPackage(PersistDataPackage dataPackage)
        {
            string output = null;
            try
            {
                StringWriter stream = new StringWriter();
                // Extra types let the serializer handle members declared as a base type that hold
                // these derived types. They only matter on the first call, because after that the
                // cached serializer is returned and this array is ignored.
                Type[] classTypes = new Type[] {
                    typeof(PersistBaseData),
                    typeof(PersistObject),
                    typeof(PersistCollection),
                    typeof(PersistObjectDescriptor),
                    typeof(PersistCollectionDescriptor),
                    typeof(PersistDataType)
                };
                XmlSerializer serializer = packageSerializer ?? (packageSerializer = new XmlSerializer(typeof(PersistDataPackage), classTypes));
                serializer.Serialize(stream, dataPackage);
                output = stream.ToString(); //need to cache since the stream gets closed here
                stream.Close();
                stream = null;
            }
            catch (Exception e)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, "SerializeDataPackage: " + e.Message + e.StackTrace, null);
            }
            return output;
        }

        /// <summary>
        /// Deserializes a given XML string into a data package.
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public static PersistDataPackage DeserializeDataPackage(string dataString)
        {
            PersistDataPackage output = null;
            try
            {
                // A null dataString makes StringReader throw ArgumentNullException, which the
                // catch below turns into a null return.
                StringReader stream = new StringReader(dataString);
                XmlReaderSettings settings = new XmlReaderSettings();
                // With no resolver set, external resources that the XML refers to, such as
                // external DTDs or entities, are not fetched while reading.
                settings.XmlResolver = null;
                Type[] classTypes = new Type[] {
                    typeof(PersistBaseData),
                    typeof(PersistObject),
                    typeof(PersistCollection),
                    typeof(PersistObjectDescriptor),
                    typeof(PersistCollectionDescriptor),
                    typeof(PersistDataType)
                };
                XmlSerializer serializer = packageSerializer ?? (packageSerializer = new XmlSerializer(typeof(PersistDataPackage), classTypes));
                // The cast is needed because Deserialize returns object. XML whose root element
                // does not match the package type throws and ends up in the catch.
                output = (PersistDataPackage)serializer.Deserialize(XmlReader.Create(stream, settings));
                stream.Close();
                stream = null;
            }
            catch (Exception e)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, "DeserializeDataPackage: " + e.Message + e.StackTrace, null);
            }
            return output;
        }

        /// <summary>
        /// Serializes an object of any serializable type into a XML string.
        /// </summary>
        /// <param name="dataObject"></param>
        /// <param name="includedTypes"></param>
        /// <returns></returns>
        public static string SerializeSingleObject(object dataObject, System.Type[] includedTypes = null)
        {
            string output = null;
            try
            {
                StringWriter stream = new StringWriter();
                // Without includedTypes, the serializer knows only the object's runtime type, so
                // derived types in members must be passed in. A null dataObject throws
                // NullReferenceException at GetType, which is logged, and the method returns null.
                XmlSerializer serializer = includedTypes == null ?
                    new XmlSerializer(dataObject.GetType()) :
                    new XmlSerializer(dataObject.GetType(), includedTypes);
                serializer.Serialize(stream, dataObject);
                output = stream.ToString(); //need to cache since the stream gets closed here
                stream.Close();
                stream = null;
            }
            catch (Exception e)
            {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, "SerializeSingleObject: " + e.Message + e.StackTrace, null);
            }
            return output;
        }

        /// <summary>
        /// Deserializes a given XML string into an object of any serializable type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataString"></param>
        /// <param name="includedTypes"></param>
        /// <returns></returns>
        public static T DeserializeSingleObject<T>(string dataString, System.Type[] includedTypes = null)
        {
            T output = default(T);
            try
            {
                StringReader stream = new StringReader(dataString);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                // The target type comes from T, not from the XML, so the string must have been
                // written for T or for a type listed in includedTypes.
                XmlSerializer serializer = includedTypes == null ?
                    new XmlSerializer(typeof(T)) :
                    new XmlSerializer(typeof(T), includedTypes);
                output = (T)serializer.Deserialize(XmlReader.Create(stream, settings));
                stream.Close();
                stream = null;
            }
            catch (Exception e)
            {
                // On failure the result is default(T): null for reference types and zero-valued
                // for structs, which callers cannot tell apart from a real zero.
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.Error, "DeserializeSingleObject: " + e.Message + e.StackTrace, null);
            }
            return output;
        }

        #endregion Garvavik Data SerializationUtility
    }
}
