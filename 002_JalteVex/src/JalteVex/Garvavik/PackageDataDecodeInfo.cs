/*
 * Holds the lookups a decoder needs, all keyed by the integer IDs the encoder wrote. The
 * constructor indexes object and collection descriptors by uniqueID and resolves each object
 * descriptor's type name once. The three getters then answer by ID and return null for an unknown
 * ID. The decoded-object and decoded-collection maps and the notifyable list start empty, for the
 * decoder to fill as it goes.
 */
using System;
using System.Collections.Generic;

namespace JalteVex.Garvavik {
    public class PackageDataDecodeInfo {
        public bool includeProperties = false;
        public Dictionary<int, Type> representingObjectTypes = new Dictionary<int, Type>();
        public Dictionary<int, PersistObjectDescriptor> objectDescriptors = new Dictionary<int, PersistObjectDescriptor>();
        public Dictionary<int, PersistCollectionDescriptor> collectionDescriptors = new Dictionary<int, PersistCollectionDescriptor>();
        public Dictionary<int, object> decodedObjects = new Dictionary<int, object>();//레퍼런스된 데이터인 경우 재사용될 Object Dictionary
        public Dictionary<int, object> decodedCollections = new Dictionary<int, object>();//레퍼런스된 데이터인 경우 재사용될 Collection Dictionary
        public List<IPersistCompleteNotifyable> decodedNotifyables = new List<IPersistCompleteNotifyable>();//디코딩이 끝난 (최초의) Element(IPersistCompleteNotifyable)를 이 Instance에서 관리한다.

        public PackageDataDecodeInfo(PersistObjectDescriptor[] dataDescriptors, PersistCollectionDescriptor[] collectionDescriptors, bool includeProperties) {
            this.includeProperties = includeProperties;
            
            foreach (var descriptor in dataDescriptors) {
                // Type.GetType gives null when the stored name can't be resolved in the loaded
                // assemblies. Such a descriptor is still indexed below, so GetObjectDescriptorByID
                // finds it while GetObjectTypeByID returns null for the same ID.
                var generatedType = Type.GetType(descriptor.representingInstanceType);

                if (generatedType != null) {
                    this.representingObjectTypes.Add(descriptor.uniqueID, generatedType);
                }

                // Dictionary.Add throws on a repeated key, so each object and collection
                // descriptor ID must appear only once in a package.
                this.objectDescriptors.Add(descriptor.uniqueID, descriptor);
            }
            
            foreach (var collectionDescriptor in collectionDescriptors) {
                this.collectionDescriptors.Add(collectionDescriptor.uniqueID, collectionDescriptor);
            }
        }

        public Type GetObjectTypeByID(int descriptorID) {
            if (this.representingObjectTypes.ContainsKey(descriptorID)) {
                return this.representingObjectTypes[descriptorID];
            }
            
            return null;
        }

        public PersistObjectDescriptor GetObjectDescriptorByID(int descriptorID) {
            if (this.objectDescriptors.ContainsKey(descriptorID)) {
                return this.objectDescriptors[descriptorID];
            }

            return null;
        }

        public PersistCollectionDescriptor GetCollectionDescriptorByID(int descriptorID) {
            if (this.collectionDescriptors.ContainsKey(descriptorID)) {
                return this.collectionDescriptors[descriptorID];
            }

            return null;
        }
    }
}
