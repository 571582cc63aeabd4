/*
 * Converts Unity value types to and from plain field-only structs, and holds the reflection
 * settings and null markers the persistence code shares. Two inverse tables map each Unity type to
 * its slim counterpart and back. ConvertFromTable runs during encoding and RevertFromTable during
 * decoding. Both rebuild the value through TransferFieldValues, which copies fields by name into a
 * fresh instance of the target type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine;

namespace JalteVex.Garvavik {
    public static class PersistEnvironment {
        public static Type savableAttribute = typeof(Savable);
        public static Type serializableAttribute = typeof(SerializableAttribute);
        public static Type genericListType = typeof(List<>);
        public static Type iPersistDecodeNotifyable = typeof(IPersistDecodeNotifyable);
        public static Type iPersistEncodeNotifyable = typeof(IPersistEncodeNotifyable);
        public static Type iPersistCompleteNotifyable = typeof(IPersistCompleteNotifyable);

        public static string genericListTypeName    = "GenericList";
        public static BindingFlags fieldFlags       = BindingFlags.NonPublic |  BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        public static BindingFlags propertyFlags    = BindingFlags.NonPublic |  BindingFlags.Instance | BindingFlags.Public  | BindingFlags.GetProperty | BindingFlags.SetProperty;

        //convert 해야 할 Type 매칭 테이블
        public static Dictionary<Type, Type> normal_to_slim = new Dictionary<Type, Type>() {
            { typeof(Vector2), typeof(slimVector2) }, 
            { typeof(Vector3), typeof(slimVector3)}, 
            { typeof(Vector4), typeof(slimVector4)}, 
            { typeof(Color), typeof(slimColor)}, 
            { typeof(Color32), typeof(slimColor32)},
            { typeof(Quaternion), typeof(slimQuaternion)} 
        };

        /// <summary>
        /// Must stay the exact inverse of normal_to_slim: a type added to one table and not the
        /// other is converted on encode but never turned back on decode.
        /// </summary>
        public static Dictionary<Type, Type> slim_to_normal = new Dictionary<Type, Type>() {
            { typeof(slimVector2), typeof(Vector2) }, 
            { typeof(slimVector3), typeof(Vector3) }, 
            { typeof(slimVector4), typeof(Vector4) }, 
            { typeof(slimColor), typeof(Color) }, 
            { typeof(slimColor32), typeof(Color32) },
            { typeof(slimQuaternion), typeof(Quaternion) } 
        };


        /// <summary>
        /// Written in place of a null primitive, object or collection field. nullObject and
        /// nullCollection are single shared instances, so every null field points at the same one.
        /// </summary>
        public static string nullPrimitive = "[NULL]";
        public static PersistObject nullObject = new PersistObject();
        public static PersistCollection nullCollection = new PersistCollection();
        public static string valueSeparator = "||";
    
        #region Convert, Revert
        /// <summary>
        /// Returns the slim counterpart, or the given type itself when it has no entry; for
        /// example, Vector3 gives slimVector3 while int gives int.
        /// </summary>
        public static Type NormalTypeToSlimType(Type key) {
            if (normal_to_slim != null && normal_to_slim.ContainsKey(key)) {
                return normal_to_slim[key];
            }
            return key;
        }

        /// <summary>
        /// The object is replaced through ref only when its exact runtime type is a key. A boxed
        /// Vector3 becomes a boxed slimVector3; anything else is left as it is.
        /// </summary>
        public static void ConvertFromTable(ref object dataObject) {//Table로 데이터 변환: 인코딩 시 호출
            if (dataObject == null) {
                return;
            }

            var from = dataObject.GetType();

            if (normal_to_slim.ContainsKey(from)) {
                dataObject = PersistEnvironment.TransferFieldValues(dataObject, normal_to_slim[from]);
            }
        }

        public static Type SlimTypeToNormalType(Type key) {
            if (slim_to_normal != null && slim_to_normal.ContainsKey(key)) {
                return slim_to_normal[key];
            }
            return key;
        }

        public static void RevertFromTable(ref object dataObject) {//Table로부터 데이터 복원: 디코딩 시 호출
            if (dataObject == null) {
                return;
            }

            var from = dataObject.GetType();

            if (slim_to_normal.ContainsKey(from)) {
                dataObject = PersistEnvironment.TransferFieldValues(dataObject, slim_to_normal[from]);
            }
        }
        #endregion

        /// <summary>
        /// GetUninitializedObject builds the target without running a constructor, so a target
        /// field with no matching source keeps its default, zero for the slim structs. Fields are
        /// matched by name: for a Vector3 source, x, y and z go into the slimVector3 fields of the
        /// same names. A missing target field or a failed set is logged as a warning and skipped,
        /// and the copy goes on.
        /// </summary>
        public static object TransferFieldValues(object o, Type targetType) {//o 데이터의 각 필드 정보를 targetType에 할당
            var originalType = o.GetType();
            var targetInstance = FormatterServices.GetUninitializedObject(targetType);
            var fields = new List<MemberInfo>(ITypeExtension.GetFieldsFromInheritanceChain(originalType, PersistEnvironment.fieldFlags));

            foreach (var f in fields) {
                var newField = ITypeExtension.GetFieldFromInheritanceChain(targetType, f.Name, PersistEnvironment.fieldFlags);
                var errorMessage = string.Empty;

                if (newField != null) {
                    newField.SetValue(targetInstance, f.GetValue(o), ref errorMessage);

                    if (errorMessage != string.Empty) {
                        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority._3_Warning, errorMessage);
                    }
                } else {
                    BRAROZA.Log.DoWarning(BRAROZA.DebugPriority._3_Warning, "PersistEnvironment.TransferFieldValues ERROR: Could not transfer field " + f.Name);
                }
            }
            
            return targetInstance;
        }
    }

    #region For Slim Types
    #region Vector
    /// <summary>
    /// Plain two-float struct that a Vector2 is encoded as; the implicit operators let either type
    /// be assigned where the other is expected.
    /// </summary>
    public struct slimVector2 {
        public float x;
        public float y;

        public static implicit operator Vector2(slimVector2 value) {
            return new Vector2(value.x, value.y);
        }

        public static implicit operator slimVector2(Vector2 value) {
            return new slimVector2() { x = value.x, y = value.y };
        }
    }

    public struct slimVector3 {
        public float x;
        public float y;
        public float z;

        public override string ToString() {
            return "x: " + x +", y: " + y + ", z: " + z;
        }

        public static implicit operator Vector3(slimVector3 value) {
            return new Vector3(value.x, value.y, value.z);
        }

        public static implicit operator slimVector3(Vector3 value) {
            return new slimVector3() { x = value.x, y = value.y, z = value.z };
        }
    }

    public struct slimVector4 {
        public float x;
        public float y;
        public float z;
        public float w; 

        public static implicit operator Vector4(slimVector4 value) {
            return new Vector4(value.x, value.y, value.z, value.w);
        }

        public static implicit operator slimVector4(Vector4 value) {
            return new slimVector4() { x = value.x, y = value.y, z = value.z, w = value.w };
        }
    }
    #endregion Vector
    #endregion For Slim Types
}
