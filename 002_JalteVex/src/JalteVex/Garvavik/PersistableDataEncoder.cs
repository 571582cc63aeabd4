/*
 * Turns an object graph into a PersistDataPackage by walking it with reflection. EncodeDataPackage
 * creates one PackageDataAnalizeInfo and passes it through the mutually recursive
 * AnalyzeObjectRecursively and AnalyzeCollectionRecursively. These number each node, reuse the
 * number of a reference object or non-primitive collection already seen, and build per-type
 * descriptors the first time a type appears. Afterwards the descriptors are copied into the
 * package, the completion callbacks run, and the messages gathered in ErrorLog are logged as one
 * warning. Only fields and properties marked Savable are written, except that every field of a
 * slim type is.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace JalteVex.Garvavik {
    public static class PersistableDataEncoder {
        /// <summary>
        /// Static and cleared at the start of each EncodeDataPackage; it collects messages until
        /// the end of that call.
        /// </summary>
        public static string ErrorLog = string.Empty;

        public static PersistDataPackage EncodeDataPackage(object dataObject, bool includeProperties = false) {
    	    if (dataObject == null) {
                return null;
            }

            ErrorLog = string.Empty;
        	var dataPackage = new PersistDataPackage();
      	    var packageInfo = new PackageDataAnalizeInfo();

            dataPackage.includeProperties = includeProperties;
            packageInfo.includeProperties = includeProperties;
            dataPackage.rootElement = PersistableDataEncoder.AnalyzeObjectRecursively(dataObject, packageInfo);//인코딩 진행중에 packageInfo에 데이터를 채우고, 인코딩 과정에서 만들어진 Descriptor들을 따로 뺀다.
            // Descriptors are created lazily during the walk, so they can only be read out once it
            // is done. The arrays follow the dictionaries' enumeration order, not uniqueID order;
            // each descriptor carries its own ID, which PackageDataDecodeInfo indexes by.
            dataPackage.objectDescriptors = new PersistObjectDescriptor[packageInfo.packageObjectDescriptors.Count];//인코딩된 Object Type 갯수만큼의 Descriptor 배열
            var i = 0;

            foreach (var descriptor in packageInfo.packageObjectDescriptors) {
                dataPackage.objectDescriptors[i] = descriptor.Value;

                i++;
            }

            dataPackage.collectionDescriptors = new PersistCollectionDescriptor[packageInfo.packageCollectionDescriptors.Count];
            i = 0;

            foreach (var descriptor in packageInfo.packageCollectionDescriptors) {
                dataPackage.collectionDescriptors[i] = descriptor.Value;
                
                i++;
            }

            //데이터를 인코드한 (최초의) 밑단의 노티파이어블 객체들의 EncodeCompleted를 불러준다.
            for (int j = 0; j < packageInfo.encodedNotifyables.Count; j++) {
                // Runs only after the full graph is encoded, in the order objects were first met;
                // a repeated object was added to the list only once.
                packageInfo.encodedNotifyables[j].EncodeComplete();
            }

            if (PersistableDataEncoder.ErrorLog != string.Empty) {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority._3_Warning, PersistableDataEncoder.ErrorLog);
            }

            return dataPackage;
        }

        private static PersistObject AnalyzeObjectRecursively(object dataObject, PackageDataAnalizeInfo packageInfo) {
            if (dataObject == null) {
                return null;
            }
        	
        	// Conversion comes first, so a Vector3 is described and walked as a slimVector3.
        	PersistEnvironment.ConvertFromTable(ref dataObject);

        	var persistObject = new PersistObject();
            // Pre-increments from the initial 0, so the root gets 1 and each later object the next
            // number, including objects that only refer back.
            var analyzeID = ++packageInfo.objectID;
            var referencedID = -1;
            var objectDescriptorID = -1;
            var dataType = dataObject.GetType();

            // Only reference types are tracked; a struct is written out in full each time it
            // appears. referencedID stays -1 for a new object.
            if (dataType.IsClass && packageInfo.encodedObjects.ContainsKey(dataObject)) {
                referencedID = packageInfo.encodedObjects[dataObject];//referencedID가 0이 가능하기 때문에 에러 체크용으로 -1을 넣어줌
            }

            if (referencedID == -1) {//아직 Referencing 되지 않은 새로운 Object이면,
                var isPersistEncodeNotifyable = PersistEnvironment.iPersistEncodeNotifyable.IsAssignableFrom(dataType);

                if (isPersistEncodeNotifyable) {
                    (dataObject as IPersistEncodeNotifyable).PreDataGet();
                }

                if (PersistEnvironment.iPersistCompleteNotifyable.IsAssignableFrom(dataType)) {
                    packageInfo.encodedNotifyables.Add(dataObject as IPersistCompleteNotifyable);
                }

                // Recorded before the fields are walked, so a field that leads back to this object
                // (a cycle) is written as a reference instead of recursing without end.
                if (dataType.IsClass) {
                    packageInfo.encodedObjects.Add(dataObject, analyzeID);
                }

                var dataDescriptor = PersistableDataEncoder.GetDataDescriptor(dataType, packageInfo);
                var primitiveCount = 0;
                var objectCount = 0;
                var collectionCount = 0;
                var index = 0;

                objectDescriptorID = dataDescriptor.uniqueID;

                // The first pass counts each kind to size the arrays: fieldTypes [prim, obj, prim]
                // gives two primitive slots and one object slot. The counters are then reset so
                // the second pass fills those arrays in the same order.
                for (index = 0; index < dataDescriptor.fieldTypes.Length; index++) {
                    var decoder = dataDescriptor.fieldTypes[index];

                    switch (decoder) {
                        case PersistDataType.prim: primitiveCount++; break;
                        case PersistDataType.obj : objectCount++; break;
                        case PersistDataType.coll: collectionCount++; break;
                    }
            }

                var primitives  = new string[primitiveCount];
                var objectsArr  = new PersistObject[objectCount];
                var collections = new PersistCollection[collectionCount];
            	
                primitiveCount      = 0;
                objectCount         = 0;
                collectionCount     = 0;

                // Members line up with fieldTypes by index; a member that couldn't be resolved is
                // null and is skipped.
                var cachedMembers = PersistableDataEncoder.GetFieldMembersByDescriptor(dataDescriptor, dataType, packageInfo);

                for (index = 0; index < cachedMembers.Length; index++) {
                    MemberInfo field = cachedMembers[index];

                    if (field != null) {
                        var decoder = dataDescriptor.fieldTypes[index];
                        var value = field.GetValue(dataObject);

                        // Null values become the shared markers. Non-null objects and collections
                        // recurse with the same packageInfo, so numbering and reference tracking
                        // span the whole graph.
                        switch (decoder) {
                            case PersistDataType.prim: primitives[primitiveCount] = (value == null) ? PersistEnvironment.nullPrimitive : PersistableDataEncoder.PrimitiveToString(value); primitiveCount++; break;
                            case PersistDataType.obj : objectsArr[objectCount] = (value == null) ? PersistEnvironment.nullObject      : AnalyzeObjectRecursively(value, packageInfo); objectCount++; break;
                            case PersistDataType.coll: collections[collectionCount] = (value == null) ? PersistEnvironment.nullCollection : PersistableDataEncoder.AnalyzeCollectionRecursively(value, packageInfo); collectionCount++; break;
                        }
                    }
                }
 
                persistObject.primitiveValues = PersistenceHelper.ConcatenateValues(primitives);
                persistObject.objectReferences = objectsArr;
                persistObject.collections = collections;

                // PostDataGet comes after the whole subtree is encoded, just as PreDataGet came
                // before any field was read.
                if (isPersistEncodeNotifyable) {//last Post
                    (dataObject as IPersistEncodeNotifyable).PostDataGet();
                }
            }

            // For a reference, only the first two parts carry meaning: object 5 repeating object 2
            // is written as 5, 2 and -1, with no field data.
            persistObject.IDS = PersistenceHelper.ConcatenateValues(analyzeID.ToString(), referencedID.ToString(), objectDescriptorID.ToString());
            
            return persistObject;
        }

        /// <summary>
        /// There is no null check here, because both callers pass only non-null values.
        /// Registration and IDS follow the object path but draw on the separate collectionID
        /// counter.
        /// </summary>
        private static PersistCollection AnalyzeCollectionRecursively(object dataObject, PackageDataAnalizeInfo packageInfo) {
        	PersistEnvironment.ConvertFromTable(ref dataObject);

            var persistCollection = new PersistCollection();
            var analyzeID = ++packageInfo.collectionID;
            var referencedID = -1;
            var collectionDescriptorID = -1;

            if (packageInfo.encodedCollections.ContainsKey(dataObject)) {
                referencedID = packageInfo.encodedCollections[dataObject];
            }

            if (referencedID == -1) {//아직 Referencing 되지 않은 새로운 Collection이면,
                Type collectionType = dataObject.GetType();
                PersistCollectionDescriptor collectionDescriptor = PersistableDataEncoder.GetCollectionDescriptor(collectionType, packageInfo);

                collectionDescriptorID = collectionDescriptor.uniqueID;

                // A collection of primitives is never recorded, so one that appears in two fields
                // is written out in full both times.
                if (collectionDescriptor.collectionElementType != PersistDataType.prim) {//모든 Element가 Primitive일 경우에만 참조 캐싱을 하지 않는다.
                    packageInfo.encodedCollections.Add(dataObject, analyzeID);
                }

                var i = 0;
                
                if (dataObject is System.Collections.IList) {
                    var collection = dataObject as System.Collections.IList;
                    
                    // Objects and collections are walked from first to last, the order in which the
                    // decoder rebuilds them, so a repeated element refers back to one already
                    // rebuilt. Null elements stay null rather than using the null markers.
                    switch (collectionDescriptor.collectionElementType) {//리스트, 배열인 상태
                        // Primitives are filled from last to first; the result is the same array,
                        // since each element goes to its own index.
                        case PersistDataType.prim: var strprimitiveArr = new string[collection.Count]; i = collection.Count; while (--i > -1) { strprimitiveArr[i] = (collection[i] == null) ? null : PersistableDataEncoder.PrimitiveToString(collection[i]);}     persistCollection.primitiveValues = PersistenceHelper.ConcatenateValues(strprimitiveArr);  break;

                        case PersistDataType.obj : var objectsArr     = new PersistObject[collection.Count]; for (i = 0; i < collection.Count; i++) { objectsArr    [i] = (collection[i] == null) ? null : AnalyzeObjectRecursively(collection[i], packageInfo);    } persistCollection.objectReferences = objectsArr; break;
                        case PersistDataType.coll: var collectionArr  = new PersistCollection[collection.Count]; for (i = 0; i < collection.Count; i++) { collectionArr [i] = (collection[i] == null) ? null : AnalyzeCollectionRecursively(collection[i], packageInfo); } persistCollection.collections = collectionArr; break;
                    }
                } else {
                    // The entry still gets its IDS and descriptor ID but carries no values.
                    PersistableDataEncoder.ErrorLog += "It should be a list or array: " + dataObject.GetType().FullName + "\n";//리스트, 배열이 아닌 컬렉션을 인코딩하려고 해서 생긴 에러
                }
            }

            persistCollection.IDS = PersistenceHelper.ConcatenateValues(analyzeID.ToString(), referencedID.ToString(), collectionDescriptorID.ToString());
            return persistCollection;
        }

        // "R" keeps every digit, so a float or double reads back as the same number; the text stays
        // in the device's number format, which the decoder reads.
        private static string PrimitiveToString(object value) {
            if (value is float) {
                return ((float)value).ToString("R");
            }
            if (value is double) {
                return ((double)value).ToString("R");
            }
            return value.ToString();
        }

        /// <summary>
        /// Primitive types, enums and string are written as text, and arrays and List&lt;T&gt; as
        /// collections. Everything else, including decimal, DateTime and dictionaries, becomes a
        /// nested object.
        /// </summary>
        private static PersistDataType GetObjectPersistType(Type type) {
        	if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
                return PersistDataType.prim;
            } else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == PersistEnvironment.genericListType)) {
                return PersistDataType.coll;
            }
            
            return PersistDataType.obj;
        }

        /// <summary>
        /// Built once per runtime type and cached. IDs start at 0 and rise by one per new type, so
        /// the first type described gets 0.
        /// </summary>
        private static PersistObjectDescriptor GetDataDescriptor(Type objectType, PackageDataAnalizeInfo packageInfo) {
            if (packageInfo.packageObjectDescriptors.ContainsKey(objectType)) {
                return packageInfo.packageObjectDescriptors[objectType];
            }

            var dataDescriptor = new PersistObjectDescriptor();

            dataDescriptor.uniqueID = packageInfo.objectDescriptorID;
            packageInfo.packageObjectDescriptors.Add(objectType, dataDescriptor);
            packageInfo.objectDescriptorID++;

            var fields = new List<MemberInfo>(ITypeExtension.GetFieldsFromInheritanceChain(objectType, PersistEnvironment.fieldFlags));

            // Properties are considered only when includeProperties is set, and only those
            // carrying Savable. A reflection exception is recorded, and the fields gathered so far
            // are kept.
            if (packageInfo.includeProperties) {
                
                try {
                    PropertyInfo[] properties = ITypeExtension.GetPropertiesFromInheritanceChain(objectType, PersistEnvironment.propertyFlags);
                
                    foreach (PropertyInfo property in properties) {
                        if (Attribute.IsDefined(property, PersistEnvironment.savableAttribute)) {
                            fields.Add(property);
                        }
                    }
                } catch (Exception e){
                   PersistableDataEncoder.ErrorLog += e.Message + e.StackTrace + "\n\n";
                }
            }

            #region Mapping Types
            var boolean = false;
            var fieldNames = new List<string>();
            var fieldTypes = new List<PersistDataType>();
            var index = 0;

            foreach (var mapField in fields) {
                Type type = mapField.GetFieldPropertyType();

                // True when the described type is itself a slim type, such as slimVector3, in
                // which case every field is kept without Savable. For other types an unmarked
                // member is left out.
                boolean = PersistEnvironment.normal_to_slim.ContainsValue(objectType);

                if (!boolean && !Attribute.IsDefined(mapField, PersistEnvironment.savableAttribute)) {
                    continue;
                }

                fieldNames.Add(mapField.Name);
                fieldTypes.Add(PersistableDataEncoder.GetObjectPersistType(type));

                index++;
            }

            // fieldNames and fieldTypes are parallel: entry i names a member and gives its kind.
            // GetFieldMembersByDescriptor and the second pass in AnalyzeObjectRecursively rely on
            // that order.
            dataDescriptor.representingInstanceType = objectType.FullName;
            dataDescriptor.fieldNames = fieldNames.ToArray();
            dataDescriptor.fieldTypes = fieldTypes.ToArray();

            fieldNames = null;
            fieldTypes = null;
            #endregion Mapping Types

            return dataDescriptor;
        }

        /// <summary>
        /// Resolves a descriptor's names to members once and caches them by descriptor. A field is
        /// looked up first, and a property only when includeProperties is set and no field matched.
        /// An unresolved name keeps a null entry so that positions stay aligned with fieldTypes.
        /// </summary>
        private static MemberInfo[] GetFieldMembersByDescriptor(PersistObjectDescriptor descriptor, Type objectType, PackageDataAnalizeInfo packageInfo) {
            if (packageInfo.packageFieldMembers.ContainsKey(descriptor)) {
                return packageInfo.packageFieldMembers[descriptor];
            }

            var fieldGets = new List<MemberInfo>();

            foreach (string fieldName in descriptor.fieldNames) {
                MemberInfo field = ITypeExtension.GetFieldFromInheritanceChain(objectType, fieldName, PersistEnvironment.fieldFlags);

                if (packageInfo.includeProperties && field == null) {
                    try {
                        field = ITypeExtension.GetPropertyFromInheritanceChain(objectType, fieldName, PersistEnvironment.propertyFlags);
                    } catch (Exception e){
                       PersistableDataEncoder.ErrorLog += e.Message + e.StackTrace + "\n\n";
                    }
                }

                if (field == null) {
                   PersistableDataEncoder.ErrorLog += "MemberInfo Null! fieldName: " + fieldName + ", dataObjectType: " + objectType.FullName + "\n";
                }

                fieldGets.Add(field);
            }
                
            var gets = fieldGets.ToArray();
            packageInfo.packageFieldMembers.Add(descriptor, gets);
            
            return gets;
        }

        /// <summary>
        /// Built once per collection type and cached. An array records its full type name
        /// (System.Int32[] for int[]), and a List&lt;T&gt; records the shared GenericList name. The
        /// element type is first mapped to its slim form, so List&lt;Vector3&gt; gets the element
        /// type slimVector3 and the kind obj. Any other collection type is marked unknown, and a
        /// critical error is logged.
        /// </summary>
        private static PersistCollectionDescriptor GetCollectionDescriptor(Type objectType, PackageDataAnalizeInfo packageInfo) {
            if (packageInfo.packageCollectionDescriptors.ContainsKey(objectType)) {
        	    return packageInfo.packageCollectionDescriptors[objectType];
            }

            var collectionDescriptor = new PersistCollectionDescriptor();

            collectionDescriptor.uniqueID = packageInfo.collectionDescriptorID;
            packageInfo.packageCollectionDescriptors.Add(objectType, collectionDescriptor);
            packageInfo.collectionDescriptorID++;

            Type elementType = null;
            
            if (objectType.IsArray) {
            	elementType = PersistEnvironment.NormalTypeToSlimType(objectType.GetElementType());
                collectionDescriptor.representingCollectionType = objectType.FullName;
            } else if (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == PersistEnvironment.genericListType) {
                elementType = PersistEnvironment.NormalTypeToSlimType(objectType.GetGenericArguments()[0]);
                collectionDescriptor.representingCollectionType = PersistEnvironment.genericListTypeName;
            } else {//지원하지 않는 Collection Type, 기본형 리스트/배열이 아닌 경우
                collectionDescriptor.collectionElementType = PersistDataType.unknown;
            }
            
            if (elementType != null) {
            	collectionDescriptor.collectionElementType = PersistableDataEncoder.GetObjectPersistType(elementType);
                collectionDescriptor.representingElementType = elementType.FullName;
            } else {
            	BRAROZA.Log.DoError(BRAROZA.DebugPriority._1_Critical, "Elementype == null");
            }

            return collectionDescriptor;
        }
    }
}
