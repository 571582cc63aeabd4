using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace JalteVex.Garvavik
{
    /* This class instaciates and rebuilds a gameState from a local savegame or a server download.
	 * All data will be kept in PersistentObject-Descriptor format until this is called.
	 * As soon as this is called, Properties and Fields will be created and filled with
	 * values, form the descriptor format.
	 * 
	 */
    public static class PersistedDataDecoder
	{
		public static string ErrorLog = string.Empty;
		
		// Entry-Point, to re-build the GameState
		// from a PersistDataPackage,
		// containing GameState data
		public static object DecodeDataPackage(PersistDataPackage package)
		{
			ErrorLog = string.Empty;
			if(package == null)
			{
				// this shouldn't happen after a download
				// call this method, only when you know,
				// you have a valid package
				return null;
			}
			
			// create object, containing all info needed,
			// from the package and hand it to
			// any recursion.

			// the objects and collection that have already been instantiated and filled
			// within THIS specific ReBuild process, ONLY
			// do NOT reuse this object, it would cause
			// wrong references!
			PackageDataDecodeInfo packageInfo = new PackageDataDecodeInfo(package.objectDescriptors,package.collectionDescriptors, package.includeProperties);
            object tempGameState = RebuildObjectRecursively(package.rootElement, packageInfo);
			
			// Now call all notifyables (that have decoded)
			// OnComplete-Method
			for(int i = 0; i < packageInfo.decodedNotifyables.Count; i++)
			{
				packageInfo.decodedNotifyables[i].DecodeComplete();	
			}	
			if(ErrorLog != string.Empty)
				BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, ErrorLog);
			return tempGameState;
		}

        // Depth-first Recursion, that re-creates an Object and all of its children
        private static object RebuildObjectRecursively(PersistObject persistObject, PackageDataDecodeInfo packageInfo)
        {
			if(persistObject == null)
				return null;
			
			// Handle SurrogateObject, do returns null() ONLY IN CASE OF ERROR!
			int[] ids = PersistenceHelper.ParseIDS(persistObject.IDS);
			if(ids == null || ids.Length < 3){ return null; }
			int localID = ids[0], surrogateID = ids [1], descriptorID = ids [2];
			
			// handle SURROGATE case
			if(surrogateID > -1)
			{
				if(packageInfo.decodedObjects.ContainsKey(surrogateID))
					return packageInfo.decodedObjects[surrogateID];
				else
				{
					ErrorLog += "Object marked as Surrogate, but wasn't encoded (yet)\n";
					return null;
				}
			}
			
			// if localID is -1, my surrogateID is SMALLER, do NOT encode
			// this is how surrogates are recognized, that may not be
			// added to the savegame (because they would be added multiple times in the reverse order)
			if(localID == -1) { return null; }
			
			PersistObjectDescriptor objectDescriptor = packageInfo.GetObjectDescriptorByID(descriptorID);
			Type objectType = packageInfo.GetObjectTypeByID(descriptorID);
			if(objectDescriptor == null || objectType == null)
			{
				string tempError = ErrorLog;
				ErrorLog = tempError+"RebuildDataRecursively ERROR: type/descriptor could not be found! (descriptor ID: "+descriptorID+")"
									+"\ndescriptor: "+objectDescriptor+"\nobjectType: "+objectType+"\n\n";
				return null;
			}
			
			object reinstatiatedObject = FormatterServices.GetUninitializedObject(objectType);
			if(reinstatiatedObject == null)
			{
				ErrorLog += "RebuildDataRecursively ERROR: "+objectType.FullName+" could not be instaciated using \"FormatterServices.GetUninitializedObject\"\n\n";
				return null;
			}
			
			// WAIT! In cases of reference loops, objects may return values
			// within their constructor. These objects would be encoded _after_
			// their content field objects (which might be looped back and need the reference query).
            // if this Object is not a struct, handle reference/surrogate
            if (objectType.IsClass)
            {
                packageInfo.decodedObjects.Add(localID, reinstatiatedObject);
            }
			
			// Check for Notifyable Interfaces
			bool canDecodeNotify = PersistEnvironment.iPersistDecodeNotifyable.IsAssignableFrom(objectType);
            if (canDecodeNotify)
            {
                (reinstatiatedObject as IPersistDecodeNotifyable).PreDataSet();
			}
			
			if(PersistEnvironment.iPersistCompleteNotifyable.IsAssignableFrom(objectType))
				packageInfo.decodedNotifyables.Add((IPersistCompleteNotifyable)reinstatiatedObject);		
			
			// as long as there are no fields, there is no need
			// to continue through this method
			int primaryFieldPos = 0, objectFieldPos = 0, collectionFieldPos = 0;
			if(objectDescriptor.fieldNames == null)
				return reinstatiatedObject;
			
			
			// now fill all fields within the type with their
			// respective values
			string[] primitiveValues = null;
			if(persistObject.primitiveValues != null && persistObject.primitiveValues != string.Empty)
				primitiveValues = PersistenceHelper.SeparateValues(persistObject.primitiveValues);
			
			int fieldCount = objectDescriptor.fieldNames.Length;
			
			// prepare List, to prevent looking values twice
			List<MemberInfo> fieldList = new List<MemberInfo>(fieldCount);
			
			// go through all fields
			for(int i = 0; i < fieldCount; i++)
			{
				string fName = objectDescriptor.fieldNames[i];
				PersistDataType fType = objectDescriptor.fieldTypes[i];
				MemberInfo fieldInfo = objectType.GetFieldFromInheritanceChain(fName, PersistEnvironment.fieldFlags);
				
				// if no field found, and properties are included...
				if(packageInfo.includeProperties && fieldInfo == null)
				{
					try
					{
						fieldInfo = objectType.GetPropertyFromInheritanceChain(fName, PersistEnvironment.propertyFlags);
					}
					catch(Exception e)
					{
						ErrorLog += e.Message + e.StackTrace+"\n\n";
					}
				}
				
				if(fieldInfo == null)
				{
					// Error in this hour!
					// found no field/property with the given name!
					// do not increase if we don't know if our save object has
					// any values at this position!
					string tempError = ErrorLog;
					ErrorLog = tempError+"RebuildDataRecursively ERROR: Field \""+fName+"\" could not be found on type: "+objectType.FullName+"\n";
					
					switch(fType)
					{
					case PersistDataType.coll:
                        collectionFieldPos++; break;
					case PersistDataType.obj:
                        objectFieldPos++; break;
					case PersistDataType.prim:	
                        primaryFieldPos++; break;
					}
				}
				else
				{
					// allow any return, because we are already in a
					// state of errors (being null or a mal-typed value),
					// we don't have to worry about anything within the deeper recursive layers
					fieldList.Add(fieldInfo);
					try
					{
						switch(fType)
						{
						
							case PersistDataType.prim:	
								string unparsedFieldValue = primitiveValues[primaryFieldPos];
								if(unparsedFieldValue != PersistEnvironment.nullPrimitive)
								{

									fieldInfo.SetValue(reinstatiatedObject, ParsePrimaryValue(unparsedFieldValue,fieldInfo.GetFieldPropertyType()), ref ErrorLog);
								}
								primaryFieldPos++;
								break;
						
							case PersistDataType.obj:
								PersistObject fieldObject = persistObject.objectReferences[objectFieldPos];
								
								object returnedObject = RebuildObjectRecursively(fieldObject, packageInfo);
								if(returnedObject != null)
								{	
									fieldInfo.SetValue(reinstatiatedObject, returnedObject, ref ErrorLog);
								}
								objectFieldPos++;
								break;
							
							case PersistDataType.coll:
	                            PersistCollection fieldCollection = persistObject.collections[collectionFieldPos];
		
								object returnedCollection = RebuildCollectionRecursively(fieldCollection, packageInfo);	
								if(returnedCollection != null)
								{
									fieldInfo.SetValue(reinstatiatedObject, returnedCollection, ref ErrorLog);
								}
								collectionFieldPos++;
								break;
						}
					}
					catch(Exception e)
					{
						ErrorLog += "RebuildObjectRecursively - ERROR: "+e.Message+e.StackTrace;
					}
				}
			}	
			// if there were fields, that were not found on the type, set them to default (which is null or some stuff)
			try
			{
				List<MemberInfo> allLeftOvers = new List<MemberInfo>(objectType.GetFieldsFromInheritanceChain(PersistEnvironment.fieldFlags));
				foreach(MemberInfo memInfo in allLeftOvers)
				{
					// we have dealt with that one already, because it was on our descriptor list
					// we don't want to again fill it with something random
					if(fieldList.Contains(memInfo))
						continue;
					
					try
					{
                        if (memInfo.GetValue(reinstatiatedObject) == null)
                        {
                            Type memType = memInfo.GetFieldPropertyType();
                            // we don't want to set it null, but instead, if possible, fill it as empty as possible:
                            // lists and arrays are created empty; strings and value types remain untouched
                            if (memType.IsGenericType && memType.GetGenericTypeDefinition() == PersistEnvironment.genericListType)
                            {
                                Type[] types = memType.GetGenericArguments();
                                if (types != null && types.Length > 0)
                                {
                                    Type constructed = PersistEnvironment.genericListType.MakeGenericType(types[0]);
                                    IList emptyList = (IList)Activator.CreateInstance(constructed);
                                    memInfo.SetValue(reinstatiatedObject, emptyList, ref ErrorLog);
                                }
                            }
                            else if (memType.IsArray)
                            {
                                Type arrayElementType = memType.GetElementType();
                                if (arrayElementType != null)
                                {
                                    Array emptyArray = Array.CreateInstance(arrayElementType, 0);
                                    memInfo.SetValue(reinstatiatedObject, emptyArray, ref ErrorLog);
                                }
                            }
                            else if (memType.IsPrimitive || memType.IsValueType)
                            {
                                // KEEP NULL
                            }
                        }
                    }
					catch(Exception e)
					{
						ErrorLog += "RebuildObjectRecursively - Fill default values ERROR: "+e.Message+e.StackTrace;
					}
				}
			}
			catch(Exception e)
			{
				ErrorLog += "RebuildObjectRecursively - Fill default values ERROR: "+e.Message+e.StackTrace;
			}
			
            PersistEnvironment.RevertFromTable(ref reinstatiatedObject);
			
			// we call PostDataSet at the end, so that all fields _and_ collections are
			// valid and filled properly
			if(canDecodeNotify)
			{
				(reinstatiatedObject as IPersistDecodeNotifyable).PostDataSet();
			}
				
            return reinstatiatedObject;
        }
		
		private static object RebuildCollectionRecursively(PersistCollection persistCollection, PackageDataDecodeInfo packageInfo)
		{
			if(persistCollection == null) return null;
			
			int[] ids = PersistenceHelper.ParseIDS(persistCollection.IDS);
			if(ids == null || ids.Length < 3){ return null; }
			int localID = ids[0], surrogateID = ids[1], descriptorID = ids[2];
			// handle SURROGATE case
			if(surrogateID > -1)
			{
				if(packageInfo.decodedCollections.ContainsKey(surrogateID))
					return packageInfo.decodedCollections[surrogateID];
				else
				{
					ErrorLog += "Object marked as Surrogate, but wasn't encoded (yet)\n";
					return null;
				}
			}
			
			// if localID is -1, my surrogateID is SMALLER, do NOT encode
			// this is how surrogates are recognized, that may not be
			// added to the savegame (because they would be added multiple times in the reverse order)
			if(localID == -1) { return null; }
			
			PersistCollectionDescriptor colDescriptor = packageInfo.GetCollectionDescriptorByID(descriptorID);
			if(colDescriptor == null)
			{
				string tempError = ErrorLog;
				ErrorLog = tempError+"RebuildCollectionRecursively ERROR: type/descriptor could not be found! (descriptor ID: "+descriptorID+")"
					+"\ndescriptor: NULL \nrepresentingElementType: Null \n";
				return null;
			}
			
			// Decode collection subtype and element, handle Primitive Types and References
			Object[] collectionElements = null;
			switch(colDescriptor.collectionElementType)
			{
				case PersistDataType.unknown:
					ErrorLog += "RebuildCollectionRecursively ERROR: persistCollection.elementType set to \"Unknown\" !";
					return null;
				
				case PersistDataType.prim:	
					collectionElements = PersistenceHelper.SeparateValues(persistCollection.primitiveValues);
					break;
				
				case PersistDataType.obj:
					collectionElements = persistCollection.objectReferences;
					break;
				
				case PersistDataType.coll:	
					collectionElements = persistCollection.collections;
					break;
			}
			
			Type elementType = PersistEnvironment.SlimTypeToNormalType(Type.GetType(colDescriptor.representingElementType));
			if(elementType == null)
			{
				ErrorLog += "RebuildCollectionRecursively ERROR: invalid elementType: "+colDescriptor.representingElementType+"\n";
				return null;
			}
			
			object returnCollection = null;
			if(colDescriptor.representingCollectionType == PersistEnvironment.genericListTypeName)
			{
				Type genericListType = PersistEnvironment.genericListType.MakeGenericType(elementType);
				IList emptyList = (IList)Activator.CreateInstance(genericListType);
				
				if(collectionElements != null && collectionElements.Length > 0)
				for(int i = 0; i < collectionElements.Length; i++)
				{
					emptyList.Add(HandlePolymorphicElement(colDescriptor.collectionElementType, collectionElements, i, elementType, packageInfo));
				}
				
				returnCollection = emptyList;
			}
			else
			{
				Array newArray = Array.CreateInstance(elementType,collectionElements == null ? 0 : collectionElements.Length);
				
				if(collectionElements != null && collectionElements.Length > 0)
				for(int i = 0; i < collectionElements.Length; i++)
				{
					newArray.SetValue(HandlePolymorphicElement(colDescriptor.collectionElementType, collectionElements, i, elementType, packageInfo),i);
				}
				
				returnCollection = newArray;
			}
			
			if(returnCollection != null)
			{
				PersistEnvironment.RevertFromTable(ref returnCollection);
				packageInfo.decodedCollections.Add(localID, returnCollection);
			}
		
			
			return returnCollection;
		}
		
		private static object HandlePolymorphicElement(PersistDataType collectionElementType, object[] elementData, int idx, Type elementType, PackageDataDecodeInfo packageDecodeInfo)
		{
			switch(collectionElementType)
			{
				
				case PersistDataType.prim:	
					return ParsePrimaryValue((string)elementData[idx],elementType);
				
				case PersistDataType.coll:	
					return RebuildCollectionRecursively((PersistCollection)elementData[idx],packageDecodeInfo);
				
				case PersistDataType.obj:
					return RebuildObjectRecursively((PersistObject)elementData[idx],packageDecodeInfo);
				
				default:
					return null;
			}	
		}
		
		private static object ParsePrimaryValue(string data, Type type)
		{
			
			if(type == typeof(string))
				return data;
			if(type == typeof(bool))
				return Convert.ToBoolean(data);
			if(type.IsEnum)
				return Enum.Parse(type, data);
			if(type == typeof(float))
				return Convert.ToSingle(data);
			if(type == typeof(double))
				return Convert.ToDouble(data);
			if(type == typeof(Int16))
				return Convert.ToInt16(data);
			if(type == typeof(Int32))
				return Convert.ToInt32(data);
			if(type == typeof(Int64))
				return Convert.ToInt64(data);
			if(type == typeof(UInt16))
				return Convert.ToUInt16(data);
			if(type == typeof(UInt32))
				return Convert.ToUInt32(data);
			if(type == typeof(UInt64))
				return Convert.ToUInt64(data);
			
			return null;
		}
	}
}
