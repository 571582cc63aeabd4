using System;
using System.Reflection;
using System.Collections.Generic;

using UnityEngine;

namespace JalteVex.Garvavik {
    /// <summary>
    /// State for one encode call. objectID and collectionID are pre-incremented, so the first
    /// object gets 1; descriptor IDs are post-incremented, so the first descriptor gets 0.
    /// </summary>
    public class PackageDataAnalizeInfo {
        public bool includeProperties = false;
        public int objectID = 0;//각 오브젝트별 ID
        public int collectionID = 0;
        public int objectDescriptorID = 0;
        public int collectionDescriptorID = 0;
        public Dictionary<Type, PersistObjectDescriptor> packageObjectDescriptors = new Dictionary<Type, PersistObjectDescriptor>();//Descriptor는 unique Type 별로 1개씩 만든다.
        public Dictionary<Type, PersistCollectionDescriptor> packageCollectionDescriptors = new Dictionary<Type, PersistCollectionDescriptor>();
        public Dictionary<PersistObjectDescriptor, MemberInfo[]> packageFieldMembers = new Dictionary<PersistObjectDescriptor, MemberInfo[]>();
        /// <summary>
        /// Keys use the default equality comparer, so distinct objects that override Equals to
        /// compare equal are shared as one.
        /// </summary>
        public Dictionary<object, int> encodedObjects = new Dictionary<object, int>();//중복 감지:Ref Encoded 캠지(Object Reference)
        public Dictionary<object, int> encodedCollections = new Dictionary<object, int>();//중복 감지:Ref Encoded 캠지(Collection Reference)
        public List<IPersistCompleteNotifyable> encodedNotifyables = new List<IPersistCompleteNotifyable>();//인코딩된 최초 Element(IPersistCompleteNotifyable)를 이 Instance에서 관리한다.
    }
}
