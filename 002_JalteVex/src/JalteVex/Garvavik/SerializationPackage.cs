/*
 * Plain data classes that carry a saved object graph, each tagged with matching short XML and JSON
 * names so both serializers produce the same compact keys. A PersistDataPackage holds arrays of
 * object and collection descriptors, each carrying an integer uniqueID, plus one root
 * PersistObject. PersistObject and PersistCollection both inherit PersistBaseData, whose arrays
 * nest further objects and collections, so the root forms a tree. Dispose methods walk that tree
 * depth-first, clearing each node and then dropping the parent's reference to it. The Savable
 * attribute marks members for the serialization utility, as SafeInt does on its private fields.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace JalteVex.Garvavik
{
    /// <summary>
    /// Serializable Data Classes for the Garvavik Game SerializationUtility
    /// Collaboration of ScriptableObjects and Serialization both
    /// will cause Unity to crap in your pants. 
    /// A SerializableObject will be prevented from serialization when it is childed
    /// in a scriptable object.
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute (ElementName = "pa")]    
    [Newtonsoft.Json.JsonObject("pa")]
    [HideInInspector]
    public class PersistDataPackage
    {
        /// <summary>
        /// Flag carried with the package; Dispose resets it to false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "incProp")]     
        [Newtonsoft.Json.JsonProperty("incProp")]
        public bool includeProperties;

        /// <summary>
        /// May be null, and entries may be null; Dispose skips null entries and null arrays.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "objDes")]     
        [Newtonsoft.Json.JsonProperty("objDes")]
        public PersistObjectDescriptor[] objectDescriptors;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "collDes")]    
        [Newtonsoft.Json.JsonProperty("collDes")]
        public PersistCollectionDescriptor[] collectionDescriptors;

        /// <summary>
        /// Top of the tree; every other PersistObject and PersistCollection hangs below it through
        /// PersistBaseData's arrays.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "root")]   
        [Newtonsoft.Json.JsonProperty("root")]
        public PersistObject rootElement;

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor on each type it creates, so
        /// every class here declares one.
        /// </summary>
        public PersistDataPackage()
        {
        }


        /// <summary>
        /// Disposes the descriptors, then the root tree, and nulls each array afterwards. A second
        /// call finds every field already null and only resets the flag again.
        /// </summary>
        public void Dispose()
        {
            includeProperties = false;
            if (objectDescriptors != null)
            {
                int i = objectDescriptors.Length;
                // With `--i > -1`, a length of 3 visits indices 2, 1 and 0; an empty array runs no
                // iterations.
                while (--i > -1)
                {
                    if (objectDescriptors[i] != null)
                    {
                        objectDescriptors[i].Dispose();
                    }
                }
                objectDescriptors = null;
            }

            if (collectionDescriptors != null)
            {
                int i = collectionDescriptors.Length;
                while (--i > -1)
                {
                    if (collectionDescriptors[i] != null)
                    {
                        collectionDescriptors[i].Dispose();
                    }
                }
                collectionDescriptors = null;
            }

            if (rootElement != null)
            {
                // Recurses through PersistBaseData.Dispose into every nested object and collection
                // before the root reference is dropped.
                rootElement.Dispose();
                rootElement = null;
            }
        }
    }


    /// <summary>
    /// For object signup
    /// </summary>
    [Serializable]
    [HideInInspector]
    [System.Xml.Serialization.XmlRootAttribute (ElementName = "ob")]     
    [Newtonsoft.Json.JsonObject("ob")]
    public class PersistObject : PersistBaseData
    {
        /// <summary>
        /// Adds nothing to the base class; its own root names "ob" and "col" are what distinguish
        /// it from PersistCollection when it is the top element.
        /// </summary>
        public PersistObject()
        {
        }

    }

    
    /// <summary>
    /// For collection signup
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute (ElementName = "col")]     
    [Newtonsoft.Json.JsonObject("col")]
    [HideInInspector]
    public class PersistCollection : PersistBaseData
    {
        /// <summary>
        /// Same shape as PersistObject; only the root name "col" differs.
        /// </summary>
        public PersistCollection()
        {
        }
    }


    /// <summary>
    /// Generic base for containment types for saving and signup for reference ID's
    /// </summary>
    [Serializable]
    [HideInInspector]
    public class PersistBaseData
    {
        /// <summary>
        /// Generic storage for primitive values
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "p")]
        [Newtonsoft.Json.JsonProperty("p")]
        public string primitiveValues;

        /// <summary>
        /// Children are themselves PersistObjects, so a nesting depth of N means Dispose recurses N
        /// levels.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("o")]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "o")]
        public PersistObject[] objectReferences;

        /// <summary>
        /// Nested collections; each one can again hold objects and collections of its own.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("c")]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "c")]
        public PersistCollection[] collections;

        /// <summary>
        /// I was tagging the id on these but down to a string and its going away in favor of reference ids.
        /// LOOK FOR THIS TO CAUSE PROBLEMS WITH SHARED DATA!
        /// </summary>
        public string IDS = "-1"; 

        public PersistBaseData()
        {
        }

        /// <summary>
        /// Clears IDS and primitiveValues first, then disposes non-null children last-to-first and
        /// nulls both arrays. Derived classes can override it because it is virtual.
        /// </summary>
        public virtual void Dispose()
        {
            IDS = null;
            primitiveValues = null;
            if (objectReferences != null)
            {
                int i = objectReferences.Length;
                while (--i > -1)
                {
                    if (objectReferences[i] != null)
                    {
                        objectReferences[i].Dispose();
                    }
                }
                objectReferences = null;
            }

            if (collections != null)
            {
                int i = collections.Length;
                while (--i > -1)
                {
                    if (collections[i] != null)
                    {
                        collections[i].Dispose();
                    }
                }
                collections = null;
            }
        }
    }


    /// <summary>
    /// Describes an object, unique by the unique ID's
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute (ElementName = "pDesc")]     
    [Newtonsoft.Json.JsonObject("pDesc")]
    [HideInInspector]
    public class PersistObjectDescriptor
    {
        /// <summary>
        /// Integer key for the described object type; Dispose resets it to 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ID")]     
        [Newtonsoft.Json.JsonProperty("ID")]
        public int uniqueID;

        /// <summary>
        /// Name of the represented type, kept as a plain string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "rt")]     
        [Newtonsoft.Json.JsonProperty("rt")]
        public string representingInstanceType;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "fn")]     
        [Newtonsoft.Json.JsonProperty("fn")]
        public string[] fieldNames;


        /// <summary>
        /// PersistDataType values describing the fields; Dispose drops the array without touching
        /// its elements.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ft")]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ft")]    
        public PersistDataType[] fieldTypes;


        public PersistObjectDescriptor()
        {
        }

        /// <summary>
        /// Only drops references and zeroes the ID; none of the arrays hold anything that needs
        /// disposing.
        /// </summary>
        public void Dispose()
        {
            uniqueID = 0;
            representingInstanceType = null;
            fieldNames = null;
            fieldTypes = null;
        }

    }


    /// <summary>
    /// Describes a Collection
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute (ElementName = "cDesc")]     
    [Newtonsoft.Json.JsonObject("cDesc")]
    [HideInInspector]
    public class PersistCollectionDescriptor
    {
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ID")]     
        [Newtonsoft.Json.JsonProperty("ID")]
        public int uniqueID;

        /// <summary>
        /// Dispose resets this to PersistDataType.unknown rather than to the enum's default value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ce")]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ce")]    
        public PersistDataType collectionElementType;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "rc")]     
        [Newtonsoft.Json.JsonProperty("rc")]
        public string representingCollectionType;

        [Newtonsoft.Json.JsonProperty("re")]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "re")]    
        public string representingElementType;

        public PersistCollectionDescriptor()
        {
        }

        /// <summary>
        /// Resets every field: ID to 0, element type to unknown, and both type names to null.
        /// </summary>
        public void Dispose()
        {
            uniqueID = 0;
            collectionElementType = PersistDataType.unknown;
            representingCollectionType = null;
            representingElementType = null;
        }
    }


    /// <summary>
    /// Used to flag a member as savable, to flag it for serialization to SerializationUtility.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class Savable : System.Attribute
    {
    }
}
